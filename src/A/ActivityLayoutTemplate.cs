/*
 * Three Unity UI components are defined here. LRA builds an activity screen frame: on first use it
 * takes the transform returned by QQF.AA for its template, looks up the frame's parts by path, and
 * attaches its own content containers. Refresh then applies one of six layout presets, button
 * visibility, background colours and resource displays from the serialized fields. ZRA fills a
 * horizontal row with reward views, reusing existing children, and reveals them one by one with
 * sounds and scrolling, or shows them all in their final state through OFF. VRA is a Slider that
 * shows a trail bar for each rise or fall of its value and shrinks the bar away every frame.
 */
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A {
    [RequireComponent(typeof(RectTransform))]
    [ExecuteInEditMode]
    public sealed class LRA : MonoBehaviour {
        /// <summary>
        /// Static, so every instance passes the same template key to QQF.AA in EnsureInitialized.
        /// </summary>
        private static readonly DQF Template = new DQF("ActivityLayoutTemplate");

        /// <summary>
        /// Selects which case of ApplyLayout runs.
        /// </summary>
        [UsedImplicitly, SerializeField] private LayoutMode DA;
        /// <summary>
        /// Serialized title text; Refresh writes it back through XF, so the title survives
        /// re-initialization and layout changes.
        /// </summary>
        [UsedImplicitly, SerializeField] private string NA;

        /// <summary>
        /// Shows the shop button and also sets the right resource column's inset in Refresh: 25
        /// when true, -40 when false.
        /// </summary>
        [UsedImplicitly, SerializeField] private bool PA;
        /// <summary>
        /// When true the back button is shown and the close button hidden, otherwise the reverse,
        /// so exactly one of the two is active after Refresh.
        /// </summary>
        [SerializeField, UsedImplicitly] private bool ZA;
        /// <summary>
        /// VA shows the bottom stone texture, BA hides the top one, and MA hides the decoration
        /// glow.
        /// </summary>
        [SerializeField, UsedImplicitly] private bool VA;
        [SerializeField, UsedImplicitly] private bool BA;
        [SerializeField, UsedImplicitly] private bool MA;
        /// <summary>
        /// Mapped to a pair of colours for the background in Refresh.
        /// </summary>
        [UsedImplicitly, SerializeField] private BackgroundType KF;
        /// <summary>
        /// Resource types for the left, middle and right columns, created in list order; only AF is
        /// checked for null, and a null AF skips the rebuild of all three columns.
        /// </summary>
        [UsedImplicitly, SerializeField] private System.Collections.Generic.List<ResourceType> AF;
        [UsedImplicitly, SerializeField] private System.Collections.Generic.List<ResourceType> FF;
        [UsedImplicitly, SerializeField] private System.Collections.Generic.List<ResourceType> IF;

        private RectTransform titleBar;
        private GameObject titleBarDecoration, decorationGlow, greyLineAbove, greyLineUnder, stoneTextureBottom;
        private RectTransform stoneTextureTop;

        /// <summary>
        /// Besides holding the title, a non-null title marks the cached references as filled, which
        /// is the test EnsureInitialized uses.
        /// </summary>
        private MyText title;
        private BHA background;
        private XHA closeButton;
        private XHA backButton;
        private XHA shopButton;

        /// <summary>
        /// maskTarget is the template's own MaskedContents object; maskedContents is this
        /// component's child of the same name, reparented under maskTarget in play mode.
        /// </summary>
        private RectTransform maskTarget;
        private RectTransform maskedContents;
        private RectTransform contents;
        private RectTransform leftResources;
        private RectTransform middleResources;
        private RectTransform rightResources;

        private enum LayoutMode {
            Layout1,
            Layout2,
            Layout3,
            Layout4,
            Layout5,
            Layout6
        }

        /// <summary>
        /// These read the cached buttons without initializing, so they need OnEnable or one of the
        /// setters below to have run first.
        /// </summary>
        public RectTransform SF { get { return closeButton.ZFF; } }
        public RectTransform WF { get { return backButton.ZFF; } }

        /// <summary>
        /// Each setter initializes first and keeps the action in a field so that Refresh can assign
        /// it to the button's LF again.
        /// </summary>
        public System.Action TF { set { EnsureInitialized(); closeAction = value; closeButton.LF = closeAction; } }
        public System.Action UF { set { EnsureInitialized(); backAction = value; backButton.LF = backAction; } }
        public System.Action OF { set { EnsureInitialized(); shopAction = value; shopButton.LF = shopAction; } }

        /// <summary>
        /// A null value is stored as an empty string so that Refresh never passes null to title.VF.
        /// </summary>
        public string XF { set { EnsureInitialized(); NA = value ?? string.Empty; title.VF(NA); } }

        /// <summary>
        /// Setting the background type runs a full Refresh, not just a colour change.
        /// </summary>
        public BackgroundType LF { set { KF = value; Refresh(); } }

        private System.Action closeAction;
        private System.Action backAction;
        private System.Action shopAction;

        /// <summary>
        /// In every preset the top stone height equals the amount removed from the masked contents
        /// height. It is the title bar's downward offset plus its 120 height, for example Layout5:
        /// 140 + 120 = 260. Layout1 and Layout6 keep the bar at 0 and use 140.
        /// </summary>
        private void ApplyLayout() {
            EnsureInitialized();

            // Only Layout1 and Layout6 set the title, button and left resource positions, so the
            // other presets keep whatever positions were last applied.
            switch (DA) {
                case LayoutMode.Layout1:
                    titleBar.anchoredPosition = new Vector2(0f, 0f);
                    title.rectTransform.anchoredPosition = new Vector2(0f, -10f);
                    closeButton.ZFF.anchoredPosition = new Vector2(-20f, -10f);
                    backButton.ZFF.anchoredPosition = new Vector2(-20f, -10f);
                    titleBarDecoration.SetActive(false);
                    greyLineAbove.SetActive(false);
                    greyLineUnder.SetActive(true);
                    title.TF = TextAnchor.MiddleCenter;
                    title.rectTransform.sizeDelta = new Vector2(-300f, 0f);
                    maskedContents.sizeDelta = new Vector2(0f, -140f);
                    stoneTextureTop.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 140f);
                    titleBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 120f);
                    break;
                case LayoutMode.Layout2:
                    titleBar.anchoredPosition = new Vector2(0f, -120f);
                    titleBarDecoration.SetActive(false);
                    greyLineAbove.SetActive(true);
                    greyLineUnder.SetActive(false);
                    title.TF = TextAnchor.MiddleCenter;
                    title.rectTransform.sizeDelta = new Vector2(-300f, 0f);
                    maskedContents.sizeDelta = new Vector2(0f, -240f);
                    stoneTextureTop.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 240f);
                    titleBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 120f);
                    break;
                case LayoutMode.Layout3:
                    titleBar.anchoredPosition = new Vector2(0f, -120f);
                    titleBarDecoration.SetActive(true);
                    greyLineAbove.SetActive(false);
                    greyLineUnder.SetActive(false);
                    title.TF = TextAnchor.MiddleCenter;
                    title.rectTransform.sizeDelta = new Vector2(-300f, 0f);
                    maskedContents.sizeDelta = new Vector2(0f, -240f);
                    stoneTextureTop.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 240f);
                    titleBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 120f);
                    break;
                case LayoutMode.Layout4:
                    titleBar.anchoredPosition = new Vector2(0f, -40f);
                    titleBarDecoration.SetActive(true);
                    greyLineAbove.SetActive(false);
                    greyLineUnder.SetActive(false);
                    title.TF = TextAnchor.MiddleCenter;
                    // Layout4 is the only preset that also gives the title a height of 120 beyond
                    // its anchors.
                    title.rectTransform.sizeDelta = new Vector2(-300f, 120f);
                    maskedContents.sizeDelta = new Vector2(0f, -160f);
                    stoneTextureTop.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 160f);
                    titleBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 120f);
                    break;
                case LayoutMode.Layout5:
                    titleBar.anchoredPosition = new Vector2(0f, -140f);
                    titleBarDecoration.SetActive(true);
                    greyLineAbove.SetActive(false);
                    greyLineUnder.SetActive(false);
                    // Layout5 alone anchors the title text to the top instead of the middle.
                    title.TF = TextAnchor.UpperCenter;
                    title.rectTransform.sizeDelta = new Vector2(-300f, 0f);
                    maskedContents.sizeDelta = new Vector2(0f, -260f);
                    stoneTextureTop.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 260f);
                    titleBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 120f);
                    break;
                case LayoutMode.Layout6:
                    titleBar.anchoredPosition = new Vector2(0f, 0f);
                    title.rectTransform.anchoredPosition = new Vector2(0f, -10f);
                    closeButton.ZFF.anchoredPosition = new Vector2(-20f, -10f);
                    backButton.ZFF.anchoredPosition = new Vector2(-20f, -10f);
                    leftResources.anchoredPosition = new Vector2(0f, -10f);
                    titleBarDecoration.SetActive(false);
                    greyLineAbove.SetActive(false);
                    greyLineUnder.SetActive(false);
                    title.TF = TextAnchor.MiddleCenter;
                    // Layout6 narrows the title by 550 instead of 300, leaving room beside it for
                    // the left resource column moved above.
                    title.rectTransform.sizeDelta = new Vector2(-550f, 0f);
                    maskedContents.sizeDelta = new Vector2(0f, -140f);
                    stoneTextureTop.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 140f);
                    titleBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 120f);
                    break;
            }

            // Keeps the unmasked contents the same size as the masked area, so both containers
            // cover the same region below the title bar.
            contents.sizeDelta = maskedContents.sizeDelta;
        }

        [UsedImplicitly]
        private void OnEnable() {
            Refresh();
            if (Application.isPlaying) {
                MoveContentsToMask();
            }
        }

        /// <summary>
        /// Passes the close button and a to ChameleonUtil.SA; closeButton must already be
        /// initialized.
        /// </summary>
        public void DF(float a) { ChameleonUtil.SA(closeButton, a); }

        /// <summary>
        /// ApplyLayout comes first because it calls EnsureInitialized, which fills every reference
        /// used in the later steps.
        /// </summary>
        private void Refresh() {
            ApplyLayout();
            XF = NA;
            closeButton.LF = closeAction;
            backButton.LF = backAction;
            shopButton.LF = shopAction;
            shopButton.gameObject.SetActive(PA);
            backButton.gameObject.SetActive(ZA);
            closeButton.gameObject.SetActive(!ZA);
            stoneTextureBottom.SetActive(VA);
            stoneTextureTop.gameObject.SetActive(!BA);
            decorationGlow.SetActive(!MA);
            // The background type is looked up through XYA.LA.BA, and the two colours from the
            // result go to the background's IA and JA.
            XYA.BackgroundColors colors = XYA.LA.BA(KF);
            background.IA = colors.Color1;
            background.JA = colors.Color2;
            // Pins the right column to the right edge at a width of 1000. Example: with PA false
            // the inset is -40, so the column reaches 40 units past the parent's right edge.
            rightResources.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, PA ? 25 : -40, 1000);
            RebuildResources();
        }

        /// <summary>
        /// Runs its body once per instance; every later call returns at the title check.
        /// </summary>
        private void EnsureInitialized() {
            if (title != null) {
                return;
            }

            RectTransform root = GetComponent<RectTransform>();
            Transform layout = QQF.AA(root, Template);
            ZOF.Z(root);
            // The root's size delta is zeroed after ZOF.Z is applied to it.
            root.sizeDelta = Vector2.zero; 

            title = layout.Find("TitleBar/Title").GetComponent<MyText>();
            // The buttons are fetched as BGA and stored in XHA fields.
            closeButton = layout.Find("TitleBar/CloseButton").GetComponent<BGA>();
            backButton = layout.Find("TitleBar/BackButton").GetComponent<BGA>();
            titleBar = layout.Find("TitleBar").GetComponent<RectTransform>();
            titleBarDecoration = layout.Find("TitleBar/TitleBar").gameObject;
            decorationGlow = layout.Find("TitleBar/DecorationGlow").gameObject;
            greyLineAbove = layout.Find("TitleBar/GreyLineAbove").gameObject;
            greyLineUnder = layout.Find("TitleBar/GreyLineUnder").gameObject;
            stoneTextureBottom = layout.Find("StoneTextureBottom").gameObject;
            stoneTextureTop = layout.Find("StoneTextureTop").GetComponent<RectTransform>();
            background = layout.Find("Background").GetComponent<BHA>();

            leftResources = layout.Find("Resources/Left").GetComponent<RectTransform>();
            middleResources = layout.Find("Resources/Middle").GetComponent<RectTransform>();
            rightResources = layout.Find("Resources/Right").GetComponent<RectTransform>();
            shopButton = layout.Find("Resources/ShopButton").GetComponent<BGA>();

            maskTarget = layout.Find("MaskedContents").GetComponent<RectTransform>();
            // The containers are found or created among this component's children and set to
            // sibling indices 2 and 3, matched to the template objects of the same name.
            maskedContents = AttachContainer(layout, "MaskedContents", 2);
            contents = AttachContainer(layout, "Contents", 3);

            ZOF.Z(maskedContents);
            // With the pivot at the bottom centre, the negative height set by ApplyLayout is
            // removed from the top edge, so the area below the title bar stays anchored to the
            // bottom.
            maskedContents.pivot = new Vector2(0.5f, 0f);

            ZOF.Z(contents);
            contents.pivot = new Vector2(0.5f, 0f);
        }

        /// <summary>
        /// Reuses a child with the given name or creates one on layer 5 (Unity's UI layer). Only a
        /// reused child is moved to siblingIndex; a new one keeps its place as the last child. The
        /// optional callback receives the template object and then the container.
        /// </summary>
        private RectTransform AttachContainer(Transform layout, string name, int siblingIndex, System.Action<GameObject, GameObject> onAttached = null) {
            Transform existing = transform.Find(name);

            RectTransform container;
            if (existing == null) {
                GameObject created = new GameObject(name);
                created.layer = 5;
                created.transform.SetParent(transform, false);
                container = created.AddComponent<RectTransform>();
            } else {
                container = existing.GetComponent<RectTransform>();
                container.SetSiblingIndex(siblingIndex);
            }

            RectTransform source = layout.Find(name).GetComponent<RectTransform>();
            ZOF.AA(container, source, layout);

            if (onAttached != null) {
                onAttached(source.gameObject, container.gameObject);
            }

            return container;
        }

        /// <summary>
        /// Needs EnsureInitialized to have run; OnEnable guarantees this because it calls Refresh
        /// first.
        /// </summary>
        private void MoveContentsToMask() { maskedContents.transform.SetParent(maskTarget); ZOF.Z(maskedContents); }

        private void RebuildResources() {
            if (AF == null) {
                return;
            }

            // Each column is passed to ChameleonUtil.GA before it is filled again.
            ChameleonUtil.GA(leftResources);
            ChameleonUtil.GA(middleResources);
            ChameleonUtil.GA(rightResources);

            if (AF.Count > 0) {
                foreach (ResourceType a in AF) {
                    AddResource(leftResources, a);
                }
            }

            if (FF.Count > 0) {
                foreach (ResourceType a in FF) {
                    AddResource(middleResources, a);
                }
            }

            if (IF.Count > 0) {
                foreach (ResourceType a in IF) {
                    AddResource(rightResources, a);
                }
            }
        }

        /// <summary>
        /// A None entry creates nothing. Any type not named in the switch still gets a display
        /// instance and is activated, but OCF and XCF keep the values they had on the instance.
        /// </summary>
        private void AddResource(Transform parent, ResourceType type) {
            if (type == ResourceType.None) {
                return;
            }

            DGA display = Instantiate(XYA.LA.TA, parent, false);
            LayoutElement element = display.GetComponent<LayoutElement>();
            // Each display is fixed at 192 by 70 for the parent's layout group.
            element.preferredWidth = 192f;
            element.preferredHeight = 70f;

            switch (type) {
                case ResourceType.Food:
                case ResourceType.Iron:
                case ResourceType.Recruits:
                    display.OCF = type;
                    display.XCF = DGA.DisplayType.ValueAndFill;
                    break;
                case ResourceType.Gems:
                case ResourceType.Trophies:
                    display.OCF = type;
                    display.XCF = DGA.DisplayType.ValueOnly;
                    break;
                case ResourceType.PveEnergy:
                case ResourceType.PvpEnergy:
                case ResourceType.AllianceEnergy:
                    display.OCF = type;
                    display.XCF = DGA.DisplayType.ValueAndMaxValue;
                    break;
            }

            // The display is activated only after its type and display mode are set.
            display.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows a set of rewards as views in row ZA inside scroll rect VA, adding copies of BA when
    /// the row runs short, and uses MA as the skip button.
    /// </summary>
    public sealed class ZRA : Service {
        [UsedImplicitly, SerializeField] private RectTransform ZA;
        [UsedImplicitly, SerializeField] private UnityEngine.UI.ScrollRect VA;
        [UsedImplicitly, SerializeField] private IFF BA;
        [UsedImplicitly, SerializeField] private XHA MA;

        /// <summary>
        /// When true, HFF recentres the row; setting it to false later does not undo that.
        /// </summary>
        [UsedImplicitly, SerializeField] private bool KF;

        private System.Action onFinished;

        [SXF] private OWA gameData;

        /// <summary>
        /// One entry per reward, in the order given to HFF, and the same order the reveal follows.
        /// </summary>
        private readonly System.Collections.Generic.List<RewardEntry> rewardEntries = new System.Collections.Generic.List<RewardEntry>();
        private readonly TaskTag animationHandle = new TaskTag("AnimatedRewards");

        private bool animatingRewards;

        public bool AnimatingRewards { get { return animatingRewards; } private set { animatingRewards = value; } }

        public bool RFF { set { KF = value; } }

        private struct RewardEntry {
            public int Rarity;
            public CatalogueEntity Reward;
            public IFF View;
        }

        /// <summary>
        /// Children are reused in order and new views are appended only past the existing count.
        /// Example: with 5 children and 3 rewards, children 0 to 2 are filled and 3 and 4 are
        /// deactivated; with 7 rewards two views are added and none are hidden.
        /// </summary>
        public void HFF(System.Collections.Generic.IEnumerable<CatalogueEntity> a) {
            {
                KHJ();
                rewardEntries.Clear();

                int used = 0;
                int count = ZA.childCount;
                foreach (CatalogueEntity reward in a) {
                    IFF view;
                    if (used < count) {
                        Transform child = ZA.GetChild(used);
                        child.gameObject.SetActive(true);
                        view = child.GetComponent<IFF>();
                    } else {
                        view = Instantiate(BA);
                        view.transform.SetParent(ZA, false);
                        ++count;
                    }

                    // Each reward is passed to the view as its type, id and amount, then its
                    // rarity goes to VTI.
                    view.BJF(reward.Type, reward.Id, reward.Amount, true);
                    ++used;

                    int rarity = GetRarity(reward);
                    view.VTI(rarity);
                    rewardEntries.Add(new RewardEntry {Rarity = rarity, Reward = reward, View = view});
                }

                // Walks backwards from the last child to deactivate only the children left over.
                for (int l = count - 1; l >= used; --l) {
                    ZA.GetChild(l).gameObject.SetActive(false);
                }
            }

            // Hides child 0 of every row child, including deactivated ones, so the reveal starts
            // with every visual hidden.
            HideRewardVisuals();

            if (KF) {
                ZA.GetComponent<HorizontalLayoutGroup>().childAlignment = TextAnchor.UpperCenter;
                ZA.pivot = new Vector2(0.5f, 0.5f);
                ZA.anchorMin = new Vector2(0.5f, 0.5f);
                ZA.anchorMax = new Vector2(0.5f, 0.5f);
            }
        }

        /// <summary>
        /// A later call replaces any earlier onFinished. The AnimateRewards iterator goes to MXF.Z
        /// under animationHandle, the same handle TFF checks.
        /// </summary>
        public void GFF(System.Action a = null) {
            onFinished = a;
            AnimatingRewards = true;
            SetSkipButtonVisible(true);
            MXF.Z(this, AnimateRewards(), animationHandle);
        }

        private System.Collections.IEnumerator AnimateRewards() {
            // The delegate given to TaskObject.Current.XA runs OFF, clears AnimatingRewards and
            // passes onFinished to GVN.I.
            TaskObject.Current.XA(delegate {
                OFF();
                AnimatingRewards = false;
                GVN.I(onFinished);
            });

            yield return RevealRewards(0f);
        }

        private System.Collections.IEnumerator RevealRewards(float delay) {
            // Scroll goes back to the start before the first reward is shown.
            VA.horizontalNormalizedPosition = 0f;

            yield return new OLA(delay);

            for (int i = 0; i < rewardEntries.Count; i++) {
                RewardEntry entry = rewardEntries[i];

                // The row scrolls so that the reward about to appear comes into view.
                ScrollToIndex(i, 0.2f);

                Transform visual = entry.View.transform.GetChild(0);
                visual.gameObject.SetActive(true);
                Animation animation = visual.GetComponent<Animation>();

                DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("item_appear");
                DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(GetAppearSound(entry.Rarity), 1f, null, 0.15f);

                entry.View.BTI(false);

                // Yields an OLA built from the clip length times a rarity factor. Example: a
                // 4-star reward with a 0.5 second clip gives 1.5.
                yield return new OLA(animation.clip.length*GetRevealDurationFactor(entry.Rarity));
            }

            // Reached only after the last reward, so the skip button goes away when the reveal
            // runs to the end.
            SetSkipButtonVisible(false);
        }

        [UsedImplicitly]
        private void OnEnable() {
            // The skip button's LF is set to TFF each time this component is enabled.
            MA.LF = TFF;
        }

        private void SetSkipButtonVisible(bool visible) {
            MA.gameObject.SetActive(visible);
        }

        /// <summary>
        /// TaskManager.GA is called only when TaskManager.WA reports the handle; the skip button is
        /// hidden in both cases.
        /// </summary>
        public void TFF() {
            if (TaskManager.WA(animationHandle)) {
                TaskManager.GA(animationHandle);
            }

            SetSkipButtonVisible(false);
        }

        private void HideRewardVisuals() {
            for (int a = ZA.childCount, b = 0; b < a; b++) {
                Transform c = ZA.GetChild(b);
                c.GetChild(0).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// For each entry the "ItemReward" state is sampled at normalized time 1 and then stopped,
        /// so the view shows the clip's final frame, and the scroll moves to the end. Each visual
        /// needs an Animation with that state.
        /// </summary>
        public void OFF() {
            if (ZA == null) {
                return;
            }

            for (int x = 0; x < rewardEntries.Count; x++) {
                RewardEntry entry = rewardEntries[x];
                Transform visual = entry.View.transform.GetChild(0);
                visual.gameObject.SetActive(true);
                Animation animation = visual.GetComponent<Animation>();
                entry.View.BTI(true);

                AnimationState state = animation["ItemReward"];
                state.normalizedTime = 1f;
                animation.Sample();
                animation.Stop();
            }

            VA.horizontalNormalizedPosition = 1f;
        }

        /// <summary>
        /// Moves the content left by the amount the row up to index runs past the viewport.
        /// Example: spacing 10 and width 200 give a step of 210; index 4 gives 210 × 5 - 10 = 1040;
        /// with a 800 viewport the target is x = -240. The target's y is 0, and if nothing
        /// overflows there is no scroll.
        /// </summary>
        private void ScrollToIndex(int index, float duration) {
            Vector2 start = VA.content.anchoredPosition;
            float spacing = ZA.GetComponent<HorizontalLayoutGroup>().spacing;
            float step = spacing + BA.GetComponent<LayoutElement>().preferredWidth;
            float viewportWidth = VA.viewport.rect.width;
            float contentWidth = step*(index + 1) - spacing;
            float overflow = contentWidth - viewportWidth;

            if (overflow <= 0f) {
                return;
            }

            Vector2 target = Vector2.left*overflow;

            // The delegate given to TaskObject.LA lerps the content from its start position to the
            // target by its argument.
            MXF.Z(this, "ScrollToCurrentIndex", TaskObject.LA(duration, delegate(float x) { VA.content.anchoredPosition = Vector2.Lerp(start, target, x); }));
        }

        /// <summary>
        /// Rarities are small integers, with 3 and 4 treated as higher tiers by the sound and
        /// reveal-time helpers. Gems give 4 for ten or more, 3 for five to nine, otherwise 1. Item
        /// types not listed, and entity types not handled, fall through to 1.
        /// </summary>
        private int GetRarity(CatalogueEntity a) {
            XNF data = gameData.PA;

            switch (a.Type) {
                case GameLogic.Shop.EntityType.Hero:
                    return data.Battle.Heroes[a.Id].AA();
                case GameLogic.Shop.EntityType.Troop:
                    return data.Battle.Troops[a.Id].Rarity;
                case GameLogic.Shop.EntityType.Gem:
                    return a.Amount >= 10 ? 4 : a.Amount >= 5 ? 3 : 1;
                case GameLogic.Shop.EntityType.Item:
                    ItemConfig c = data.Inventory.Items[a.Id];
                    switch (c.ItemType) {
                        case GameLogic.Items.ItemType.HeroCrafting:
                        case GameLogic.Items.ItemType.ItemCrafting:
                        case GameLogic.Items.ItemType.Battle:
                        case GameLogic.Items.ItemType.Refill:
                            return c.Rarity;
                        case GameLogic.Items.ItemType.LotteryToken:
                            // Lottery tokens are 4 for the two elite ids and 3 for every other
                            // token.
                            return a.Id == "lottery_elite_hero" || a.Id == "lottery_elite_troop" ? 4 : 3;
                    }
                    break;
            }

            return 1;
        }

        private string GetAppearSound(int a) {
            // Only rarity 3 and rarity 4 or above get a named appear sound.
            return a >= 4 ? "item_appear_4star" : a == 3 ? "item_appear_3star" : string.Empty;
        }

        private float GetRevealDurationFactor(int a) {
            // Rarity 4 or above holds the reveal for three clip lengths, rarity 3 for two,
            // everything else for one.
            return a >= 4 ? 3f : a == 3 ? 2f : 1f;
        }
    }

    /// <summary>
    /// Slider whose two trail bars, children of the fill rect, briefly show the amount gained or
    /// lost on each value change.
    /// </summary>
    public class VRA : UnityEngine.UI.Slider {
        private RectTransform sliderRect;
        private RectTransform increaseTrail;
        private RectTransform decreaseTrail;

        private float width;
        private float decreaseStart;
        private float decreaseSize;
        private bool decreasing;
        private float increaseStart;
        private float increaseSize;
        private bool increasing;
        /// <summary>
        /// The old value is read before the base setter runs, so OA receives the previous and the
        /// requested value.
        /// </summary>
        public override float value {
            get { return base.value; }
            set {
                float a = base.value;
                base.value = value;
                OA(a, value);
            }
        }
        /// <summary>
        /// Looks the trails up once, using increaseTrail as the initialized flag; the fill rect
        /// must contain children named IncreaseTrail and DecreaseTrail.
        /// </summary>
        protected virtual void UA() {
            if (increaseTrail != null) {
                return;
            }

            increaseTrail = base.fillRect.Find("IncreaseTrail").GetComponent<RectTransform>();
            decreaseTrail = base.fillRect.Find("DecreaseTrail").GetComponent<RectTransform>();
            sliderRect = GetComponent<RectTransform>();
        }

        protected override void OnEnable() {
            base.OnEnable();
            ResetTrails();
        }

        [UsedImplicitly]
        private void Update() {
            if (decreasing) {
                decreaseSize -= decreaseStart*Time.deltaTime*1.2f;
                decreaseTrail.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Max(decreaseSize, 0f));

                if (decreaseSize < 0f) {
                    decreasing = false;
                }
            }

            if (increasing) {
                increaseSize -= increaseStart*Time.deltaTime*1.2f;
                increaseTrail.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Max(increaseSize, 0f));

                if (increaseSize < 0f) {
                    increasing = false;
                }
            }
        }

        /// <summary>
        /// Collapses both trails to zero width; the stored sizes and flags are left unchanged.
        /// </summary>
        private void ResetTrails() {
            StopAllCoroutines();
            UA();
            increaseTrail.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
            decreaseTrail.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
        }

        /// <summary>
        /// The change is scaled by maxValue and the slider's current width. Example: maxValue 100,
        /// a change from 80 to 50 and a width of 400 gives c = 0.3, adding 120 to the decrease
        /// trail. No trail starts while the object is inactive or the value barely changes.
        /// </summary>
        protected virtual void OA(float a, float b) {
            if (Mathf.Approximately(b, a) || !gameObject.activeInHierarchy) {
                return;
            }

            width = sliderRect.rect.width;
            float c = Mathf.Abs(Mathf.Clamp(b, 0f, maxValue) - a)/maxValue;

            if (b > a) {
                StartIncreaseTrail(c);
            } else {
                StartDecreaseTrail(c);
            }
        }

        private void StartDecreaseTrail(float a) {
            // Adds to whatever trail is left, so quick successive drops build into one longer
            // trail. The start size is reset to the new total, which sets the new shrink rate.
            decreaseSize += width*a;
            decreaseStart = decreaseSize;
            decreaseTrail.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, decreaseSize);
            decreasing = true;
        }

        private void StartIncreaseTrail(float a) {
            increaseSize += width*a;
            increaseStart = increaseSize;
            increaseTrail.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, increaseSize);
            increasing = true;
        }
    }
}
