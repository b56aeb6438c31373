/*
 * Builds several Unity UI widgets. CGA is an icon button that creates its child hierarchy from a
 * template on first use, then copies its serialized settings onto those children each time Refresh
 * runs. RGA is an icon-and-text label built from its own template in Awake. GGA is a popup panel
 * that is filled either with title, body, footer and a count strip or with a row of buttons; it is
 * positioned next to a target and closes on a press outside it. YGA shows a sprite, title and
 * amount for an item or resource, and SGA tells a tap apart from a long press.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// Icon button whose visuals live in a content object made from the IconButtonTemplate and
    /// placed under this transform. It also acts as its own layout element and reports the
    /// content's sizes to the layout system.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public sealed class CGA : XHA, IPointerUpHandler, IPointerClickHandler,
        IPointerDownHandler, ILayoutElement, ILayoutSelfController
    {
        /// <summary>
        /// Label text key. When non-empty it goes through EQF.RA; when null or empty the label is
        /// cleared.
        /// </summary>
        [SerializeField]
        [CanBeNull]
        [UsedImplicitly]
        private string II;

        /// <summary>
        /// Shared by every instance because it is static.
        /// </summary>
        private static readonly DQF Template = new DQF("IconButtonTemplate");
        [UsedImplicitly] [SerializeField] private IconType EH = IconType.MissingGraphics;

        [CanBeNull] [UsedImplicitly] [SerializeField]
        private TextSize GI;

        /// <summary>
        /// Only Small and Medium change the size in Refresh; Tiny leaves the content at the
        /// template's size.
        /// </summary>
        [UsedImplicitly] [SerializeField] private ButtonSize HH = ButtonSize.Medium;
        /// <summary>
        /// The enum default is Closer, so an unset value still places the label with a top inset of
        /// 11.
        /// </summary>
        [CanBeNull] [UsedImplicitly] [SerializeField] private TextDistance CH;
        private RectTransform indicator;
        private MyText indicatorLabel;
        private Image image;
        [UsedImplicitly] [SerializeField] private EffectType GH = EffectType.Shadow;

        [UsedImplicitly] [SerializeField] private TextColor RH;

        [UsedImplicitly] [SerializeField] private bool SH = true;

        private AYA label;
        private RectTransform imageRect;

        [UsedImplicitly] [SerializeField] private IndicatorPosition YH;

        [CanBeNull] private Button button;

        [CanBeNull] private RectTransform content;

        /// <summary>
        /// Remembers whether UEF has shown the indicator, so Refresh can bring it back after SEF
        /// hides and then shows the button.
        /// </summary>
        private bool indicatorShown;

        [CanBeNull] private LayoutElement layoutElement;
        private RectTransform labelRect;
        private bool selected;
        /// <summary>
        /// Width and height pairs that SetSize applies to both the content and its LayoutElement.
        /// </summary>
        private readonly Vector2 smallSize = new Vector2(140, 180);
        private readonly Vector2 mediumSize = new Vector2(178, 210);

        protected override Button Button
        {
            get { return button; }
        }

        /// <summary>
        /// Shows or hides the image, label and indicator through Refresh, and also gates
        /// OnPointerClick.
        /// </summary>
        [UsedImplicitly]
        public bool SEF
        {
            get { return SH; }
            set { SH = value;
                
                Refresh(); }
        }

        [UsedImplicitly]
        public TextSize AIF
        {
            get { return GI; }
            set { GI = value; Refresh(); }
        }

        /// <summary>
        /// When set, the image gets the teal tint and SetPressed stops changing its colour.
        /// </summary>
        [UsedImplicitly]
        public bool WEF
        {
            get { return selected; }
            set { selected = value;
                
                Refresh(); }
        }

        [UsedImplicitly]
        public IconType TEF
        {
            get { return EH; }
            set { EH = value; Refresh(); }
        }

        [UsedImplicitly]
        protected override void OnEnable()
        {
            Refresh();
            OIF();
            base.OnEnable();
        }

        /// <summary>
        /// Replaces the icon, the text key and the inherited click action LF, then redraws.
        /// </summary>
        public void IIF([CanBeNull] IconType icon, [CanBeNull] string text, Action onClick)
        {
            EH = icon;
            II = text;
            Action action = onClick;
            LF = action;
            Refresh();
        }
        
        /// <summary>
        /// Shows the indicator with the given text, but only while SH is true; indicatorShown is
        /// set either way.
        /// </summary>
        public void UEF(string text)
        {
            EnsureCreated();
            indicatorShown = true;
            indicatorLabel.YI(text);
            indicator.gameObject.SetActive(SH);
        }
        
        /// <summary>
        /// Hides the indicator by deactivating the parent of IndicatorLabel, which the lookup path
        /// makes the Indicator object.
        /// </summary>
        public void OEF()
        {
            EnsureCreated();
            indicatorShown = false;
            indicatorLabel.transform.parent.gameObject.SetActive(false);
        }

        /// <summary>
        /// The first call creates the content; EnsureCreated then runs an inner Refresh, which
        /// finds image already set and returns at once, so there is no endless recursion.
        /// </summary>
        private void Refresh()
        {
            EnsureCreated();
            image.sprite = HHA.FA(EH);
            label.DF = GI;
            label.PF = RH;
            label.ZF = GH;
            label.NF = LineSpacingSize.NoneMinus;
            if (!string.IsNullOrEmpty(II))
            {
                label.VF(EQF.RA(II));
            }
            else
            {
                label.KI(string.Empty);
            }

            switch (HH)
            {
                case ButtonSize.Small:
                    SetSize(smallSize);
                    break;
                case ButtonSize.Medium:
                    SetSize(mediumSize);
                    break;
            }

            PlaceIndicator(YH);
            // Runs after SetSize so ZFF takes the content's new size.
            ZFF.sizeDelta = content.sizeDelta;
            switch (CH)
            {
                case TextDistance.Closer:
                    SetLabelTop(11);
                    break;
                case TextDistance.MuchCloser:
                    SetLabelTop(20);
                    break;
                case TextDistance.Further:
                    SetLabelTop(8);
                    break;
            }

            image.gameObject.SetActive(SH);
            label.gameObject.SetActive(SH);
            indicator.gameObject.SetActive(SH && indicatorShown);
            // The selected colour is teal; otherwise a neutral grey (0.5, 0.5, 0.5) that
            // SetPressed later shifts.
            image.color = selected ? new Color(0, 0.5f, 0.45f) : new Color(0.5f, 0.5f, 0.5f);
        }

        /// <summary>
        /// Sets both the rect and the LayoutElement's preferred size, so the rect and the layout
        /// system agree on the size.
        /// </summary>
        private void SetSize(Vector2 size)
        {
            content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
            content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
            layoutElement.preferredWidth = size.x;
            layoutElement.preferredHeight = size.y;
        }

        /// <summary>
        /// Pins the label a given number of units below the top of its parent, with a fixed height
        /// of 75.
        /// </summary>
        private void SetLabelTop(int top)
        {
            this.labelRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, (float) top, 75f);
        }

        /// <summary>
        /// TopRight hangs the indicator from the top-right corner, 20 units up. SummonPosition
        /// hangs it from the top-left corner, 70 units down.
        /// </summary>
        private void PlaceIndicator(IndicatorPosition position)
        {
            switch (position)
            {
                case IndicatorPosition.TopRight:
                    indicator.pivot = new Vector2(1, 1);
                    indicator.anchorMin = new Vector2(1, 1 );
                    indicator.anchorMax = new Vector2(1, 1 );
                    indicator.anchoredPosition = new Vector3(0, 20);
                    break;
                case IndicatorPosition.SummonPosition:
                    indicator.pivot = new Vector2(0, 1);
                    indicator.anchorMin = new Vector2(0, 1 );
                    indicator.anchorMax = new Vector2(0, 1);
                    indicator.anchoredPosition = new Vector3(0, -70);
                    break;
            }
        }

        /// <summary>
        /// A non-null image marks that the content was already built. OEF runs before Refresh so a
        /// new button starts with its indicator hidden and indicatorShown false.
        /// </summary>
        private void EnsureCreated()
        {
            if (image != null) return;

            content = QQF.AA(transform, Template).GetComponent<RectTransform>();
            image = content.Find("Image").GetComponent<Image>();
            label = content.Find("Text").GetComponent<AYA>();
            indicator = content.Find("Indicator").GetComponent<RectTransform>();
            indicatorLabel = content.Find("Indicator/IndicatorLabel").GetComponent<MyText>();
            button = content.GetComponent<Button>();
            layoutElement = content.GetComponent<LayoutElement>();
            imageRect = image.GetComponent<RectTransform>();
            labelRect = label.GetComponent<RectTransform>();

            OEF();
            Refresh();
        }

        /// <summary>
        /// Asks for a layout rebuild of ZFF only while active and enabled.
        /// </summary>
        protected void OIF()
        {
            if (isActiveAndEnabled)
                LayoutRebuilder.MarkLayoutForRebuild(ZFF);
        }

        /// <summary>
        /// The min and preferred sizes are read from the content, so the layout system sees the
        /// template's sizes.
        /// </summary>
        public float minWidth
        {
            get { return LayoutUtility.GetMinWidth(content); }
        }

        public float preferredWidth
        {
            get { return LayoutUtility.GetPreferredWidth(content); }
        }

        /// <summary>
        /// A value of -1 tells Unity's layout system to ignore this element for flexible space.
        /// </summary>
        public float flexibleWidth
        {
            get { return -1; }
        }

        public float minHeight
        {
            get { return LayoutUtility.GetMinHeight(content); }
        }

        public float preferredHeight
        {
            get { return LayoutUtility.GetPreferredHeight(content); }
        }

        public float flexibleHeight
        {
            get { return -1; }
        }

        public int layoutPriority
        {
            get { return 0; }
        }

        /// <summary>
        /// Sizes ZFF horizontally to the content's preferred width. The vertical version does the
        /// same with the height.
        /// </summary>
        public void SetLayoutHorizontal()
        {
            EnsureCreated();
            ZFF.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, preferredWidth);
        }

        public void SetLayoutVertical()
        {
            EnsureCreated();
            ZFF.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, preferredHeight);
        }

        /// <summary>
        /// The calculate passes apply the size at once by calling the matching SetLayout method.
        /// </summary>
        public void CalculateLayoutInputHorizontal()
        {
            SetLayoutHorizontal();
        }

        public void CalculateLayoutInputVertical()
        {
            SetLayoutVertical();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            SetPressed(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            SetPressed(false);
        }

        /// <summary>
        /// Runs the click only when the button is visible (SH) and QF holds. The action goes
        /// through GVN.I and sound TMA is played.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (SH && QF)
            {
                GVN.I(LF);
                MasterAudio.PlaySoundAndForget(TMA);
            }
        }

        /// <summary>
        /// Does nothing while selected, so the teal tint stays. On press the grey (0.5, 0.5, 0.5)
        /// becomes (0.4, 0.5, 0.8); on release red and blue go back to 0.5.
        /// </summary>
        private void SetPressed(bool pressed)
        {
            if (selected) return;
            var color = image.color;
            color.b = pressed ? 0.8f : 0.5f;
            color.r = pressed ? 0.4f : 0.5f;
            image.color = color;
        }

        /// <summary>
        /// Refresh has no case for Tiny.
        /// </summary>
        public enum ButtonSize
        {
            Small,
            Medium,
            Tiny
        }

        public enum IndicatorPosition
        {
            TopRight,
            SummonPosition
        }

        private enum TextDistance
        {
            Closer,
            Further,
            MuchCloser
        }
    }
    
    /// <summary>
    /// Icon with a text label built from the IconLabelTemplate. The property setters use components
    /// found in Awake, so they work only after Awake has run.
    /// </summary>
    [ExecuteInEditMode]
    public sealed class RGA : MonoBehaviour
    {
        [SerializeField] [UsedImplicitly] private IconType Z;

        [SerializeField] [UsedImplicitly] private string KA;

        /// <summary>
        /// Width override; 0 means use the template's width.
        /// </summary>
        [SerializeField] [UsedImplicitly] private int AA;

        private static readonly DQF Template = new DQF("IconLabelTemplate");

        [SerializeField] [UsedImplicitly] private Color IA = Color.white;

        /// <summary>
        /// Height override; 0 means use the template's height.
        /// </summary>
        [SerializeField] [UsedImplicitly] private int FA;

        /// <summary>
        /// Outline distance, applied as (JA, -JA).
        /// </summary>
        [SerializeField] [UsedImplicitly] private int JA;

        private MyText text;
        private Outline outline;
        private Image icon;
        private RectTransform selfRect;
        private RectTransform templateRect;
        /// <summary>
        /// Stored as an int, so the template width is cut down to a whole number.
        /// </summary>
        private int defaultWidth;
        private float defaultHeight;

        [UsedImplicitly]
        public IconType WA
        {
            get { return Z; }
            set
            {
                Z = value;
                icon.sprite = HHA.FA(Z);
            }
        }

        [UsedImplicitly]
        public EQF TA
        {
            get { return new EQF(KA); }
            set
            {
                KA = value.I;
                text.VF(value);
            }
        }

        [UsedImplicitly]
        public Color UA
        {
            get { return IA; }
            set
            {
                IA = value;
                text.color = IA;
            }
        }

        [UsedImplicitly]
        public int OA
        {
            get { return JA; }
            set
            {
                JA = value;
                outline.effectDistance = new Vector2(JA, -JA);
            }
        }

        /// <summary>
        /// Negative values are clamped to 0, and 0 brings back the default. For example, setting -5
        /// stores 0 and the width becomes defaultWidth.
        /// </summary>
        [UsedImplicitly]
        public int XA
        {
            get { return AA; }
            set
            {
                AA = Mathf.Max(0, value);
                var width = AA > 0 ? AA : defaultWidth;
                selfRect.sizeDelta = new Vector2(width, selfRect.sizeDelta.y);
            }
        }

        /// <summary>
        /// Same rule as XA, but for the height, with defaultHeight as the fallback.
        /// </summary>
        [UsedImplicitly]
        public int LA
        {
            get { return FA; }
            set
            {
                FA = Mathf.Max(0, value);
                selfRect.sizeDelta = new Vector2(selfRect.sizeDelta.x, FA > 0 ? FA : defaultHeight);
            }
        }

        /// <summary>
        /// Makes the template, finds its Text and Icon children and records the template's size as
        /// the default. Only after that is the template stretched to fill selfRect, so later size
        /// changes to selfRect carry over to it.
        /// </summary>
        [UsedImplicitly]
        private void Awake()
        {
            selfRect = GetComponent<RectTransform>();
            var template = QQF.AA(selfRect, Template);
            var textTransform = template.Find("Text");
            var iconTransform = template.Find("Icon");
            icon = iconTransform.GetComponent<Image>();
            icon.sprite = HHA.FA(Z);

            text = textTransform.GetComponent<MyText>();
            outline = text.GetComponent<Outline>();
            text.VF(KA);
            // The colour is overridden only when it is not white; otherwise the template's own
            // text colour stays.
            if (IA != Color.white) text.color = IA;

            templateRect = template.GetComponent<RectTransform>();
            var size = templateRect.rect.size;
            defaultHeight = size.y;
            defaultWidth = (int) size.x;

            if (FA > 0) size.y = FA;
            if (AA > 0) size.x = AA;

            selfRect.sizeDelta = size;

            templateRect.anchorMin = Vector2.zero;
            templateRect.anchorMax = Vector2.one;
            templateRect.offsetMin = Vector2.zero;
            templateRect.offsetMax = Vector2.zero;
        }

        /// <summary>
        /// Passes the number and style (2 by default) to the text's AI method.
        /// </summary>
        public void QA(int number, int style = 2)
        {
            text.AI(number, style);
        }
    }
    /// <summary>
    /// Popup panel whose visible body is EA. It refuses to open while already open or within 0.2 s
    /// of the last open, and closes on a press outside EA.
    /// </summary>
    public sealed class GGA : MonoBehaviour
    {
        [UsedImplicitly] [SerializeField] private AYA FA;

        [UsedImplicitly] [SerializeField] private AYA IA;

        [UsedImplicitly] [SerializeField] private AYA JA;

        [UsedImplicitly] [SerializeField] private RectTransform EA;

        [UsedImplicitly] [SerializeField] private List<ZHA> CA;

        /// <summary>
        /// Extra horizontal margin taken off the range that EA may move within.
        /// </summary>
        [UsedImplicitly] [SerializeField] private int RA;

        /// <summary>
        /// Strip whose width is its sprite's width times the count.
        /// </summary>
        [UsedImplicitly] [SerializeField] private RectTransform HA;
        /// <summary>
        /// Seconds of unscaled time left before new YA calls and outside presses are accepted
        /// again.
        /// </summary>
        private float inputDelay;

        /// <summary>
        /// Text overload. All buttons are hidden, and the title, body and footer are shown only
        /// when non-empty or non-null. A count of 3 with a 24-wide sprite makes the strip 72 wide.
        /// </summary>
        public void YA(EQF title, EQF body, int count, RectTransform target, TextAnchor alignment, VerticalPosition position, TNF footer)
        {
            if (inputDelay > 0 || gameObject.activeSelf) return;
            foreach (var zha in CA) zha.gameObject.SetActive(false);
            FA.VF(title);
            FA.gameObject.SetActive(!string.IsNullOrEmpty(title.I));
            IA.TF = alignment;
            IA.VF(body);
            IA.gameObject.SetActive(!string.IsNullOrEmpty(body.I));
            JA.gameObject.SetActive(footer != null);
            JA.VF(footer);
            HA.parent.gameObject.SetActive(count > 0);
            if (count > 0)
            {
                var size = HA.GetComponent<Image>().sprite.rect.size;
                HA.sizeDelta = Vector2.Scale(size, new Vector2(count, 1));
            }

            // Bodies whose JQF.WF sequence has more than 100 elements get the wide 580 panel;
            // others get 460.
            var length = JQF.WF(body).Count();
            if (length > 100)
                EA.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 580f);
            else
                EA.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 460f);
            Show(target, position);
        }

        /// <summary>
        /// Button overload. Buttons beyond the number of CA slots are ignored, and slots with no
        /// button are hidden. HIF is reset to 0 here and later set to a shared width in Show.
        /// </summary>
        public void YA(EQF title, RectTransform target, VerticalPosition position, params EHA[] buttons)
        {
            if (inputDelay > 0 || gameObject.activeSelf) return;
            FA.VF(title);
            FA.gameObject.SetActive(!string.IsNullOrEmpty(title.I));
            IA.gameObject.SetActive(false);
            HA.parent.gameObject.SetActive(false);
            JA.gameObject.SetActive(false);
            for (var index = 0; index < CA.Count; ++index)
            {
                var zha = CA[index];
                if (index > buttons.Length - 1)
                {
                    zha.gameObject.SetActive(false);
                }
                else
                {
                    var eha = buttons[index];
                    zha.HIF = 0;
                    zha.gameObject.SetActive(true);
                    zha.IIF(eha.Contents);
                    zha.LF = eha.OnClick;
                    zha.WIF = eha.ButtonStyle;
                }
            }

            Show(target, position, true);
        }

        /// <summary>
        /// Moves EA far off-screen (y -10000), starts the 0.2 s input delay and activates the panel
        /// before handing the layout work to MXF.I.
        /// </summary>
        private void Show(RectTransform target, VerticalPosition position, bool fitButtons = false)
        {
            EA.anchoredPosition = new Vector2(0, -10000);
            inputDelay = 0.2f;
            gameObject.SetActive(true);
            MXF.I(this, () =>
            {
                if (target == null) return;
                if (fitButtons)
                {
                    // Width is the largest preferredWidth across all CA slots, at least 380, and
                    // EA gets 70 more. For example, a widest button of 300 gives 380 for each
                    // button and 450 for the panel.
                    float width = Mathf.Max(CA.Max(button => button.preferredWidth), 380);
                    for (int index = 0; index < CA.Count; ++index)
                    {
                        ZHA zha = CA[index];
                        zha.HIF = (int) width;
                    }

                    EA.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width + 70);
                }

                // Places EA on the centre of the target's rect.
                EA.position = target.position;
                EA.anchoredPosition += target.rect.center;
                var component = GetComponent<RectTransform>();
                // Half-extent limits that keep EA inside this object's rect, with RA more margin
                // at the sides.
                var maxHAnchor = component.rect.width * 0.5f - EA.rect.width * 0.5f - RA;
                var maxVAnchor = component.rect.height * 0.5f - EA.rect.height * 0.5f;
                var y = EA.anchoredPosition.y;
                // Top gives +1 (above) and Bottom gives -1 (below). Auto goes away from the nearer
                // edge: a target above the centre (y > 0) puts the panel below it, and since
                // Mathf.Sign(0) is 1, y = 0 also goes below.
                var direction = position != VerticalPosition.Auto ? (position != VerticalPosition.Top ? -1f : 1f) : -Mathf.Sign(y);
                // Moves EA clear of the target plus 20. For example, a target 100 tall and a panel
                // 200 tall give an offset of 150 + 20 = 170.
                var targetY = y + direction * ((target.rect.height + EA.rect.height) * 0.5f + 20);
                EA.anchoredPosition = new Vector2(Mathf.Clamp(EA.anchoredPosition.x, -maxHAnchor, maxHAnchor),
                    Mathf.Clamp(targetY, -maxVAnchor, maxVAnchor));
                MXF.Z(this, THA.PA(EA, UYA.GA.IA));
            });
        }

        [UsedImplicitly]
        public void Update()
        {
            if (inputDelay > 0)
            {
                inputDelay -= Time.unscaledDeltaTime;
                return;
            }

            if (Input.touchCount > 0)
            {
                CloseIfOutside(Input.touches[0].position);
                return;
            }

            if (Input.GetMouseButtonDown(0)) CloseIfOutside(Input.mousePosition);
        }
        
        /// <summary>
        /// Corners 0 and 2 are the bottom-left and top-right of EA. A point exactly on the edge
        /// counts as inside and keeps the panel open.
        /// </summary>
        private void CloseIfOutside(Vector2 point)
        {
            var corners = new Vector3[4];
            EA.GetWorldCorners(corners);
            var left = corners[0].x;
            var right = corners[2].x;
            var bottom = corners[0].y;
            var top = corners[2].y;
            if (left <= point.x && right >= point.x && bottom <= point.y && top >= point.y) return;
            gameObject.SetActive(false);
        }

        public enum VerticalPosition
        {
            Auto,
            Top,
            Bottom
        }
    }
    /// <summary>
    /// Shows a sprite, title, amount and count strip for an item or resource; the title, amount and
    /// strip parts are skipped when their reference is not set.
    /// </summary>
    public sealed class YGA : XHA
    {
        [UsedImplicitly] [SerializeField] private Button SF;

        [UsedImplicitly] [SerializeField] private AYA ZH;

        [UsedImplicitly] [SerializeField] private AYA VH;

        [UsedImplicitly] [SerializeField] private Image XC;

        [UsedImplicitly] [SerializeField] private RectTransform KE;

        /// <summary>
        /// Its MA.I table is looked up by item id in VEF.
        /// </summary>
        [SXF] private OWA KA;

        [UsedImplicitly] [SerializeField] private XHA IR;

        protected override Button Button
        {
            get { return SF; }
        }
        [UsedImplicitly]
        public XHA PEF
        {
            get { return IR; }
        }

        [UsedImplicitly]
        public RectTransform ZEF
        {
            get { return XC.rectTransform; }
        }

        /// <summary>
        /// Calls KHJ before looking up the id. The count sets the width of the KE strip; the amount
        /// uses the plain amount text.
        /// </summary>
        public void VEF(string id, int amount = 0, int count = 0)
        {
            KHJ();
            var num = count;
            Apply(KA.MA.I[id].I(), EQF.RA(JQF.KJ(id)), amount, false, false, num);
        }

        /// <summary>
        /// Uses the default count of 0, so the KE strip ends up 0 wide.
        /// </summary>
        public void BEF(GameLogic.ResourceType type, int amount)
        {
            Apply(HHA.IA(type), EQF.RA(JQF.FJ(type)), amount);
        }

        /// <summary>
        /// Shows the amount as trophies, with the text key chosen by lost.
        /// </summary>
        public void MEF(GameLogic.ResourceType type, int amount, bool lost)
        {
            Apply(HHA.IA(type), EQF.RA(JQF.FJ(type)), amount, true, lost);
        }

        private void Apply(Sprite sprite, EQF title, int amount, bool trophies = false, bool lost = false, int count = 0)
        {
            XC.sprite = sprite;
            if (ZH != null) ZH.VF(title);
            if (VH != null) KCF(amount, trophies, lost);
            if (KE != null)
            {
                var size = KE.GetComponent<Image>().sprite.rect.size;
                KE.sizeDelta = Vector2.Scale(size, new Vector2(count, 1));
            }
        }

        /// <summary>
        /// Reads VH directly, so it needs VH to be set; Apply checks VH for null before calling it.
        /// </summary>
        public void KCF(int amount, bool trophies = false, bool lost = false)
        {
            if (trophies)
                VH.VF(lost ? "battleresults.defeat.trophieslost" : "battleresults.victory.trophies", JQF.HI(amount));
            else
                VH.VF("common.amount", JQF.HI(amount));
        }

        /// <summary>
        /// Writes a raw current/max string, for example 3/10, without going through localisation.
        /// </summary>
        public void ACF(int current, int max)
        {
            VH.KI(string.Format("{0}/{1}", current, max));
        }

        public void FCF(Material material)
        {
            XC.material = material;
        }
    }

    /// <summary>
    /// Runs KA on a tap and AA on a hold longer than 0.8 s, timed with XLF.HA.YA. Once a hold
    /// passes 1.0 s the next click is swallowed.
    /// </summary>
    public sealed class SGA : MonoBehaviour, IPointerClickHandler,
        IPointerDownHandler, IPointerExitHandler
    {
        public Action KA;

        public Action AA;
        private bool pressed;
        private bool cancelled;
        private double pressTime;

        /// <summary>
        /// When false, neither action runs, but the press timing still goes on.
        /// </summary>
        private bool actionsEnabled = true;
        private bool longPressFired;
        private bool suppressClick;
        private RectTransform rect;

        [UsedImplicitly]
        public RectTransform GA
        {
            get
            {
                if (rect == null) rect = GetComponent<RectTransform>();

                return rect;
            }
        }
        [UsedImplicitly]
        public bool YA
        {
            get { return actionsEnabled; }
            set { actionsEnabled = value; }
        }

        [UsedImplicitly]
        private void Update()
        {
            // Without a long-press action the hold is never timed, so suppressClick stays false
            // and a click always reaches KA.
            if (!pressed || suppressClick || AA == null) return;

            var elapsed = XLF.HA.YA - pressTime;
            if (elapsed > 1.0)
                suppressClick = true;

            if (longPressFired || cancelled)
                return;

            // Fires at most once per press, because longPressFired is cleared only on the next
            // pointer down or click.
            if (elapsed > 0.800000011920929)
            {
                longPressFired = true;
                if (YA)
                    GVN.I(AA);
            }
        }

        /// <summary>
        /// Clears all per-press flags and starts the hold timer.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            pressed = true;
            longPressFired = false;
            cancelled = false;
            suppressClick = false;
            pressTime = XLF.HA.YA;
        }

        /// <summary>
        /// Stops the hold timer; a click already marked to be swallowed stays marked.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (!pressed)
                return;
            pressed = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            pressed = false;
            if (longPressFired) longPressFired = false;
            if (suppressClick)
            {
                suppressClick = false;
            }
            else
            {
                if (YA)
                    GVN.I(KA);
            }
        }

        /// <summary>
        /// Stops the long press for the current press only; the next pointer down clears the flag.
        /// </summary>
        public void SA()
        {
            cancelled = true;
        }
    }
}
