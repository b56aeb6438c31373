/*
 * Drives a resource bar UI element. It finds the parts of a template instance, styles the icon,
 * fill and label for the chosen resource type, and shows that resource's amount from the game
 * state, with a capacity or maximum where one exists. In play mode, OnEnable subscribes Refresh to
 * ten game-state events and pushes the bar onto a static per-type stack, and OnDisable undoes
 * both, so DCF can find the newest enabled bar for a type. Style changes run ApplyStyle, then
 * EnsureTemplate, then UpdateLayout, and Unity's layout system also reaches UpdateLayout through
 * the ILayoutController callbacks.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A {
    /// <summary>
    /// ExecuteInEditMode makes OnEnable run in the editor too, which is why styling happens before
    /// the Application.isPlaying checks and game-state access only after them.
    /// </summary>
    [ExecuteInEditMode, RequireComponent(typeof(RectTransform))]
    public sealed class DGA : Service, IPointerClickHandler, ILayoutController {

        /// <summary>
        /// Chooses what ShowValue writes: the value alone, or the value with its maximum, in the
        /// label, and whether the slider shows a fill or is held at zero.
        /// </summary>
        public enum DisplayType {
            ValueAndFill, ValueOnly, ValueAndMaxValue, ValueMaxAndFill
        }

        [UsedImplicitly, SerializeField]
        private ResourceType TG = ResourceType.Gems;

        [SerializeField, UsedImplicitly, Range(0, 999)]
        private int SG;

        [UsedImplicitly, SerializeField]
        private TextSize GI;

        [SerializeField, UsedImplicitly]
        private DisplayType WG;

        /// <summary>
        /// When true, ApplyStyle switches to a compact variant (smaller icon, fixed Small35 text,
        /// light background) and UpdateLayout insets the label.
        /// </summary>
        [UsedImplicitly, SerializeField]
        private bool UG;

        /// <summary>
        /// Slider doubles as EnsureTemplate's built-marker: while it is null, none of the template
        /// references below have been looked up.
        /// </summary>
        private Slider slider;
        private Image fill;
        private Image icon;
        private Transform iconCenter;
        private AYA label;
        private Vector2 contentSize;
        private Image background;
        private Image backgroundLight;
        private Image border;
        private RectTransform selfRect;
        private RectTransform contents;
        private LayoutElement layoutElement;
        private RectTransform labelRect;
        private readonly TaskTag flashTag = new TaskTag("delivery_flash");
        /// <summary>
        /// Type the bar was pushed under in OnEnable; OCF can change TG while the bar is enabled,
        /// so OnDisable uses this to find the stack the bar really sits in.
        /// </summary>
        private ResourceType registeredType;

        /// <summary>
        /// Per-type registry of bars enabled in play mode, with the most recently enabled bar on
        /// top; DCF reads it.
        /// </summary>
        public static readonly Dictionary<ResourceType, Stack<DGA>> YG = new Dictionary<ResourceType, Stack<DGA>>();
        private static readonly DQF TemplateKey = new DQF("ResourceBarTemplate");

        [SXF]
        private ALA gameState;

        [SXF]
        private UXA ui;

        public Transform UCF {
            get { return iconCenter; }
        }

        /// <summary>
        /// Changing the type restyles the bar and re-reads its value, but the registry entry stays
        /// under registeredType.
        /// </summary>
        public ResourceType OCF {
            get { return TG; }
            set {
                TG = value;
                ApplyStyle();
                Refresh();
            }
        }

        public DisplayType XCF {
            set {
                WG = value;
                ApplyStyle();
                Refresh();
            }
        }

        /// <summary>
        /// Only restyles: text size does not change the shown value, so no Refresh is needed.
        /// </summary>
        public TextSize LCF {
            get { return GI; }
            set {
                GI = value;
                ApplyStyle();
            }
        }

        /// <summary>
        /// Both numbers are formatted with JQF.HI before the switch, so maxText exists even in
        /// modes that ignore it; when max is left at 0, a fill mode gets a slider whose maximum is
        /// 0.
        /// </summary>
        private void ShowValue(int current, int max = 0) {
            EnsureTemplate();
            
            string valueText = JQF.HI(current);
            string maxText = JQF.HI(max);
            switch (WG) {
            
            // maxValue is set before value because a Unity Slider clamps value to its current
            // range; in the other order a raised capacity would first clamp the new value to the
            // old maximum.
            case DisplayType.ValueAndFill:
                label.KI(valueText);
                slider.maxValue = max;
                slider.value = current;
                break;
            
            case DisplayType.ValueOnly:
                // A negative trophy count is shown as "0": -5 gives the label "0", while other
                // types show their formatted value even when negative. The slider is held at 0, so
                // no fill shows.
                label.KI(this.TG == ResourceType.Trophies && current < 0 ? "0" : valueText);
                slider.value = 0f;
                break;
            
            case DisplayType.ValueAndMaxValue:
                label.BF("common.value_and_max", valueText, maxText);
                slider.value = 0f;
                break;
            
            case DisplayType.ValueMaxAndFill:
                label.BF("common.value_and_max", valueText, maxText);
                slider.maxValue = max;
                slider.value = current;
                break;
            }
        }

        /// <summary>
        /// Returns the most recently enabled bar of that type that is still registered; a type with
        /// no bar ever enabled throws KeyNotFoundException from the dictionary indexer.
        /// </summary>
        public static DGA DCF(ResourceType type) {
            return YG[type].Peek();
        }

        [UsedImplicitly]
        private void OnEnable() {
            // Styling also runs in edit mode so the bar previews in the editor; everything after
            // the isPlaying check needs a running game state.
            ApplyStyle();
            if (!Application.isPlaying) return;

            KHJ();
            
            gameState.VisibleProgress.I += Refresh;
            gameState.VisibleProgress.Z += Refresh;
            gameState.VisibleProgress.KA += Refresh;
            gameState.LL += Refresh;
            gameState.QL += Refresh;
            gameState.DL += Refresh;
            gameState.PL += Refresh;
            gameState.ML += Refresh;
            gameState.KQ += Refresh;
            gameState.AQ += Refresh;

            // Refresh runs once now because the events only fire on later changes.
            Refresh();
            if (YG.ContainsKey(TG) == false) YG[TG] = new Stack<DGA>();
            YG[TG].Push(this);
            registeredType = TG;

            // 0.5 is the resting value that SetFlash starts from and returns to.
            fill.JA(0.5f);
        }
        
        [UsedImplicitly]
        private void OnDisable() {
            if (!Application.isPlaying) return;

            // Mirrors OnEnable event for event, so a disabled bar is no longer refreshed by
            // game-state events.
            gameState.VisibleProgress.I -= Refresh;
            gameState.VisibleProgress.Z -= Refresh;
            gameState.VisibleProgress.KA -= Refresh;
            gameState.LL -= Refresh;
            gameState.QL -= Refresh;
            gameState.DL -= Refresh;
            gameState.PL -= Refresh;
            gameState.ML -= Refresh;
            gameState.KQ -= Refresh;
            gameState.AQ -= Refresh;

            // Only popped when more than one bar is on the stack, so the last one stays and DCF
            // keeps working. This bar's own entry is removed, wherever it sits in the stack.
            if (YG[registeredType].Count > 1) RemoveFromStack(YG[registeredType], this);
        }

        /// <summary>
        /// Copying a Stack into a List enumerates it from top to bottom, so items[0] is the top.
        /// List.Remove drops the first match, and pushing back from the end restores the order.
        /// Example: A, B, C with A on top and B removed gives the list A, C; pushing C then A
        /// leaves A on top.
        /// </summary>
        private static void RemoveFromStack(Stack<DGA> stack, DGA bar) {
            var items = new List<DGA>(stack);
            items.Remove(bar);
            stack.Clear();
            for (int i = items.Count - 1; i >= 0; i--) stack.Push(items[i]);
        }

        /// <summary>
        /// The change argument is ignored and the value is re-read. Gems, Food and Iron come from
        /// VisibleProgress, the other types from RXF, and capacities from RXF.VA.XA. Gems and
        /// Trophies pass no maximum, so max is 0. A type not listed leaves the bar untouched.
        /// </summary>
        private void Refresh(GNF change = null) {
            if (!Application.isPlaying) return;

            KHJ();

            RZF capacities = gameState.RXF.VA;
            WNF progress = gameState.RXF;
            switch (TG) {
            
            case ResourceType.Gems:
                ShowValue(gameState.VisibleProgress.Gems);
                break;
            
            case ResourceType.Food:
                ShowValue(gameState.VisibleProgress.Food, capacities.XA(ResourceType.Food));
                break;            
            
            case ResourceType.Iron:
                ShowValue(gameState.VisibleProgress.Iron, capacities.XA(ResourceType.Iron));
                break;

            case ResourceType.Recruits:
                ShowValue(progress.Recruits, capacities.XA(ResourceType.Recruits));
                break;

            // Energy types show AA() of their energy object as the current amount and its FA as
            // the maximum.
            case ResourceType.PveEnergy:
                ShowValue(progress.CF.AA(), progress.CF.FA);
                break;

            case ResourceType.PvpEnergy:
                ShowValue(progress.RF.AA(), progress.RF.FA);
                break;

            case ResourceType.Trophies:
                ShowValue(progress.Trophies);
                break;

            case ResourceType.AllianceEnergy:
                ShowValue(progress.HF.AA(), progress.HF.FA);
                break;
            }
        }

        /// <summary>
        /// EnsureTemplate comes first because every reference used here comes from the template. In
        /// the UG branch the label size is forced to Small35 after GI was applied, so GI has no
        /// visible effect in that mode.
        /// </summary>
        private void ApplyStyle() {
            EnsureTemplate();
            label.DF = GI;
            icon.sprite = HHA.IA(this.TG);
            border.gameObject.SetActive(this.TG == ResourceType.Gems);
            if (this.UG) {
                icon.transform.localScale = Vector3.one * 0.6f;
                label.DF = TextSize.Small35;
                background.gameObject.SetActive(false);
                backgroundLight.gameObject.SetActive(true);
                icon.transform.localPosition = new Vector3(-37, 12, 0);
            } else {
                // Trophy icons are drawn at 80% size in the normal style; other types are drawn at
                // full size.
                icon.transform.localScale = ((this.TG == ResourceType.Trophies) ? new Vector3(0.8f, 0.8f, 1f) : Vector3.one);
            }
            fill.sprite = HHA.JA(TG);
            UpdateLayout();
        }

        /// <summary>
        /// Looks up the template instance through QQF.AA and caches its parts by child path; if a
        /// path is missing, Find returns null and the GetComponent call after it throws. ApplyStyle
        /// at the end calls back into this method, which returns at once because slider is already
        /// set, so the recursion stops after one level.
        /// </summary>
        private void EnsureTemplate() {
            if (slider != null) return;

            Transform self = QQF.AA(base.transform, TemplateKey);
            slider = self.Find("Slider").GetComponent<Slider>();
            fill = self.Find("Slider/Fill Area/Fill").GetComponent<Image>();
            icon = self.Find("Icon").GetComponent<Image>();
            label = self.Find("Label").GetComponent<AYA>();
            labelRect = label.GetComponent<RectTransform>();
            iconCenter = self.Find("Icon/IconCenter");
            background = self.Find("Slider/Background").GetComponent<Image>();
            backgroundLight = self.Find("Slider/BackgroundLight").GetComponent<Image>();
            border = self.Find("Slider/Border").GetComponent<Image>();
            ApplyStyle();
        }

        /// <summary>
        /// Resizes the TemplateContents child only when its size differs from the bar's, so
        /// repeated layout passes do nothing once the sizes match.
        /// </summary>
        private void UpdateLayout() {
            EnsureTemplate();
            if (selfRect == null || contents == null) {
                selfRect = GetComponent<RectTransform>();
                layoutElement = GetComponent<LayoutElement>();
                contents = transform.Find("TemplateContents").GetComponent<RectTransform>();
            }
            
            if (contents.rect.size != selfRect.rect.size ) {
                // True when a LayoutElement is present and takes part in layout; then its
                // preferred width and height are used, otherwise the bar's own rect size.
                bool isIgnoringLayout = layoutElement != null && layoutElement.ignoreLayout == false;
                float x = isIgnoringLayout ? layoutElement.preferredWidth : selfRect.rect.width;
                float y = isIgnoringLayout ? layoutElement.preferredHeight : selfRect.rect.height;
                
                contents.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, x);
                contents.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, y);
                
                contentSize = contents.rect.size;
            }
            
            // The label starts 20 units from the left edge and is 35 narrower than the contents: a
            // 200-wide bar gives a 165-wide label, leaving 15 on the right.
            if (UG) {
                float w = contents.rect.size.x - 35;
                labelRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 20, w);
            }
        }

        /// <summary>
        /// Unity's layout system calls both callbacks during a rebuild, and both run the same full
        /// update, which handles width and height together.
        /// </summary>
        public void SetLayoutHorizontal() {
            UpdateLayout();
        }

        public void SetLayoutVertical() {
            UpdateLayout();
        }

        /// <summary>
        /// Food, Iron and Recruits have a capacity, so their tooltip adds a line with the formatted
        /// capacity, joined to the description through EQF.JA. selfRect, the tooltip's anchor, is
        /// cached by UpdateLayout, which ApplyStyle runs in OnEnable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) {
            if (TG == ResourceType.Food || TG == ResourceType.Iron || TG == ResourceType.Recruits) {
                var max = JQF.HI(gameState.RXF.VA.XA(TG));
                var maxMessage = new EQF("resource.tooltip.max", max);
                var content = EQF.JA("$$", new EQF(JQF.IJ(TG)), maxMessage);
                ui.QHF(EQF.RA(JQF.FJ(this.TG)), content, selfRect);
            } else {
                ui.QHF(EQF.RA(JQF.FJ(this.TG)), EQF.RA(JQF.IJ(this.TG)), selfRect);
            }
        }

        /// <summary>
        /// No pulse starts when flashTag.WA() is true or the bar is inactive in the hierarchy;
        /// otherwise SetFlash is scheduled under flashTag.
        /// </summary>
        public void ZCF() {
            if (flashTag.WA() || !gameObject.activeInHierarchy) return;

            this.Z(TaskObject.LA(0.1f, SetFlash), flashTag);
        }

        /// <summary>
        /// Progress 0 gives 0.5, 0.5 gives 0.75 and 1 gives 0.5 again, so the pulse rises and falls
        /// back to the resting value set in OnEnable.
        /// </summary>
        private void SetFlash(float progress) {
            fill.JA(0.5f + 0.25f * Mathf.Sin(progress * Mathf.PI));
        }
    }
}
