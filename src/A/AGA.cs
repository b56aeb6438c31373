/*
 * Displays one hero as a portrait card. The card finds its child widgets by path on first use,
 * fills them from the hero's battle configuration, and reports clicks through three Action fields.
 * Every state setter stores its flag and calls MarkDirty, which runs Refresh at once. Refresh does
 * nothing while the object is inactive or no hero is set, so pending changes wait for OnEnable or
 * Update. The WC flag switches between a full card and a compact one, both in Refresh, which hides
 * name, power and stats, and in ZJF. The layout callbacks run ZJF to resize the portrait before
 * this rect copies the portrait's preferred size.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// Because of ExecuteInEditMode, OnEnable, Update and the layout callbacks also run in the
    /// editor, so Refresh and ZJF shape the card while the scene is edited.
    /// </summary>
    [ExecuteInEditMode]
    public sealed class AGA : Service,
                              ILayoutElement,
                              ILayoutSelfController,
                              IPointerUpHandler,
                              IPointerClickHandler,
                              IPointerDownHandler
    {
        /// <summary>
        /// Inspector flag for the compact card: true hides the name, power label, bottom
        /// background, stats and the trainer extra icon, and makes ZJF use a 206 unit portrait
        /// height instead of 466.
        /// </summary>
        [UsedImplicitly]
        [SerializeField]
        private bool WC;
        
        /// <summary>
        /// Passed to GVN.I from OnPointerClick, only while interactable is true.
        /// </summary>
        public Action LF;
        /// <summary>
        /// Passed to GVN.I by NJF, which OnEnable assigns to the info button.
        /// </summary>
        public Action TC;
        /// <summary>
        /// Passed to GVN.I by PJF, which OnEnable assigns to the close button.
        /// </summary>
        public Action UC;

        /// <summary>
        /// The widget references below stay null until Initialize finds them under the portrait
        /// template, so setters that touch them call Initialize first.
        /// </summary>
        private RectTransform ownRect;
        private RectTransform portrait;
        private AYA nameText;
        private Image heroImage;
        private AYA levelLabel;
        private AYA levelNumber;
        private AYA powerValue;
        private AYA powerLabel;
        private GameObject stats;
        private GameObject highlight;
        private RectTransform stars;
        private AHA ascensionBar;
        private GameObject equippedBadge;
        private AYA equippedText;
        private GameObject notSelectedOverlay;
        private XHA infoButton;
        private XHA closeButton;
        private GameObject teams;
        private AYA teamsText;
        /// <summary>
        /// Size of one star sprite, read once in Initialize; Refresh multiplies its width by the
        /// hero's rarity.
        /// </summary>
        private Vector2 starSize;
        private Image backgroundTop;
        private Image frame;
        private RectTransform imageMask;
        private GameObject emptyOverlay;
        private RectTransform ascensionBarBackground;
        private RectTransform level;
        private RectTransform backgroundBottom;
        private GameObject unknownOverlay;
        private Image extraIcon;

        [SXF]
        private OWA gameData;

        private HeroDefinition hero;
        private bool highlighted;
        private bool inParty;
        private bool favorite;
        private bool notSelected;
        private bool inTeams;
        private bool showInfo;
        private bool showClose;
        private string teamNumbers;
        private bool empty;
        /// <summary>
        /// Gates the click and press handlers; ShowUnknown clears it, and only the GJF setter sets
        /// it again.
        /// </summary>
        private bool interactable = true;
        /// <summary>
        /// Starts true so that the first Refresh with a hero set fills the card.
        /// </summary>
        private bool dirty = true;
        
        /// <summary>
        /// Assigning a hero refreshes at once if the object is active; a null hero leaves the card
        /// as it was, since Refresh returns early.
        /// </summary>
        public HeroDefinition CJF
        {
            get
            {
                return hero;
            }

            set
            {
                hero = value;
                MarkDirty();
            }
        }
        
        public bool RJF
        {
            get
            {
                return highlighted;
            }
            set
            {
                // Unlike most setters, this one also toggles the highlight directly, so the change
                // shows even when Refresh is skipped for an inactive object or a missing hero.
                Initialize();
                highlighted = value;
                highlight.SetActive(RJF);
                MarkDirty();
            }
        }
        
        public bool HJF
        {
            get
            {
                return empty;
            }
            // Applies straight to the frame and the empty overlay and does not mark the card
            // dirty; Refresh never changes the frame's enabled state or the empty overlay, so they
            // keep this value.
            set
            {
                Initialize();
                empty = value;
                frame.enabled = !value;
                emptyOverlay.SetActive(value);
            }
        }
        
        public bool GJF
        {
            get
            {
                return interactable;
            }
            // Does not refresh the card; it only gates the pointer handlers.
            set
            {
                interactable = value;
            }
        }
        
        public bool YJF
        {
            get
            {
                return inParty;
            }
            set
            {
                inParty = value;
                MarkDirty();
            }
        }
        
        public bool SJF
        {
            get
            {
                return notSelected;
            }
            set
            {
                notSelected = value;
                MarkDirty();
            }
        }
        
        public bool WJF
        {
            get { return favorite; }
            set
            {
                favorite = value;
                MarkDirty();
            }
        }
        
        public bool TJF
        {
            get
            {
                return showInfo;
            }
            // Info and close buttons exclude each other: turning one on turns the other off, while
            // turning one off leaves the other as it is.
            set
            {
                showInfo = value;
                if (showInfo)
                {
                    showClose = false;
                }
                MarkDirty();
            }
        }
        
        public bool UJF
        {
            get { return showClose; }
            set
            {
                showClose = value;
                if (showClose)
                {
                    showInfo = false;
                }
                MarkDirty();
            }
        }
        
        /// <summary>
        /// Stores the team numbers as a list where each number is led by a space, and shows the
        /// teams badge when there is at least one. For indices 1 and 3 the text is " 1 3"; an empty
        /// list gives an empty string and hides the badge.
        /// </summary>
        public void OJF(System.Collections.Generic.List<int> teamIndices)
        {
            var builder = new System.Text.StringBuilder();
            for (var i = 0; i < teamIndices.Count; i++)
            {
                builder.Append(" ");
                builder.Append(teamIndices[i]);
            }
            teamNumbers = builder.ToString();
            inTeams = teamIndices.Count > 0;
            // Initialize must run before teams is used, since that field is null until then.
            Initialize();
            teams.SetActive(inTeams);
            MarkDirty();
        }
        
        private bool IsInitialized
        {
            // heroImage serves as the marker that Initialize has run.
            get { return heroImage != null; }
        }
        
        [UsedImplicitly]
        protected override void Awake()
        {
            base.Awake();
            // Refresh calls Initialize itself, so this call may already find the widgets; it still
            // returns early while no hero is set.
            Refresh();
        }
        
        [UsedImplicitly]
        private void OnEnable()
        {
            Initialize();
            // The handlers are assigned rather than added, so enabling the object again replaces
            // them instead of stacking them.
            infoButton.LF = NJF;
            closeButton.LF = PJF;
            Refresh();
        }
        
        [UsedImplicitly]
        private void Update()
        {
            // Cheap when nothing has changed, since Refresh returns at once unless the card is
            // dirty.
            Refresh();
        }
        
        private void Refresh()
        {
            // The dirty flag stays set when this returns early, so a later call from OnEnable or
            // Update does the work.
            if (!dirty || !(gameObject.activeInHierarchy) || CJF == null) return;
            Initialize();
            BattleConfiguration battle = gameData.PA.Battle;
            HeroConfig heroData;
            // A hero id that is absent from the battle configuration gets the unknown look instead
            // of any data.
            if (!battle.Heroes.TryGetValue(CJF.Id, out heroData))
            {
                ShowUnknown();
                return;
            }
            bool isTrainer = heroData.IsTrainer;
            unknownOverlay.SetActive(false);
            nameText.VF(EQF.RA(JQF.JJ(heroData.Id)));
            heroImage.sprite = gameData.VA.NA(CJF.Id);
            backgroundTop.sprite = HHA.HA(heroData.Element, isTrainer);
            frame.color = gameData.VA.I[heroData.Element].Z;
            // Trainers get no level number or ascension bar, and show the max-level text instead
            // of the level text.
            ascensionBarBackground.gameObject.SetActive(!isTrainer);
            AYA levelText = levelLabel;
            string levelKey;
            if (isTrainer)
            {
                levelKey = "heroportrait.maxlevel";
            }
            else
            {
                levelKey = "heroportrait.level";
            }
            levelText.VF(EQF.RA(levelKey));
            levelNumber.gameObject.SetActive(!isTrainer);
            // The extra icon appears only for trainers, and only outside the compact mode.
            extraIcon.gameObject.SetActive(isTrainer && !WC);
            if (!isTrainer)
            {
                levelNumber.KI(CJF.Level.ToString("D"));
                // Ascension fill is the current ascension level over the rarity's maximum;
                // ascension 3 with a maximum of 6 gives 0.5.
                int maxAscension = gameData.PA.CharacterLevelUp.Z(heroData.Rarity);
                ascensionBar.WA = maxAscension;
                ascensionBar.TA = (float) CJF.AscensionLevel/maxAscension;
            }
            int power = battle.CA(CJF);
            powerValue.KI(power.ToString("D"));
            // Stars are drawn by widening the rect to rarity times one star, so a 40 by 40 sprite
            // at rarity 5 gives a 200 by 40 strip.
            stars.sizeDelta = Vector2.Scale(starSize, new Vector2(heroData.Rarity, 1));
            highlight.SetActive(RJF);
            // One badge serves both states; when the hero is both in the party and a favorite, the
            // party text wins.
            equippedBadge.SetActive(inParty || favorite);
            AYA badgeText = equippedText;
            string badgeKey;
            if (inParty)
            {
                badgeKey = "heroportrait.heroinparty";
            }
            else
            {
                badgeKey = "heroportrait.heroisfavorite";
            }
            badgeText.VF(EQF.RA(badgeKey));
            notSelectedOverlay.SetActive(notSelected);
            infoButton.gameObject.SetActive(showInfo);
            infoButton.UMA(!inParty && !favorite);
            closeButton.gameObject.SetActive(showClose);
            teams.SetActive(inTeams);
            nameText.gameObject.SetActive(!WC);
            powerLabel.gameObject.SetActive(!WC);
            backgroundBottom.gameObject.SetActive(!WC);
            stats.SetActive(!WC);
            // Resetting the scale clears any pressed look left over from OnPointerDown.
            portrait.localScale = Vector3.one;
            if (inTeams)
            {
                // The team key is passed here as it is, together with the number list built by
                // OJF, while the other texts go through EQF.RA first.
                teamsText.VF("heroportrait.team", teamNumbers);
            }
            dirty = false;
        }
        
        /// <summary>
        /// Gives the card the unknown look: overlay on, gray frame and clicks disabled. Clearing
        /// dirty stops Update from retrying the lookup until another setter marks the card dirty.
        /// </summary>
        private void ShowUnknown()
        {
            unknownOverlay.SetActive(true);
            frame.color = Color.gray;
            interactable = false;
            dirty = false;
        }
        
        /// <summary>
        /// Every state change passes through here, so the card redraws right away whenever Refresh
        /// can run.
        /// </summary>
        private void MarkDirty()
        {
            dirty = true;
            Refresh();
        }
        
        private void Initialize()
        {
            // Looks up every widget once, by fixed child paths under the template; renaming a
            // child in the prefab breaks the matching Find.
            if (IsInitialized) return;
            ownRect = GetComponent<RectTransform>();
            // The portrait root comes from QQF.AA with this transform and the template name, and
            // all later paths are relative to it.
            portrait = QQF.AA(transform, TemplateName).GetComponent<RectTransform>();
            heroImage = portrait.Find("ImageMask/Image").GetComponent<Image>();
            levelLabel = portrait.Find("Level/LevelsGroup/LevelText").GetComponent<AYA>();
            levelNumber = portrait.Find("Level/LevelsGroup/LevelNumber").GetComponent<AYA>();
            powerValue = portrait.Find("Stats/Power/StyledText").GetComponent<AYA>();
            powerLabel = portrait.Find("Stats/PowerText").GetComponent<AYA>();
            stats = portrait.Find("Stats").gameObject;
            highlight = portrait.Find("Highlight").gameObject;
            stars = portrait.Find("Stars").GetComponent<RectTransform>();
            // The star size comes from the sprite's rect rather than from the stars RectTransform,
            // so the width scaling in Refresh stays tied to one star.
            starSize = stars.GetComponent<Image>().sprite.rect.size;
            extraIcon = portrait.Find("ExtraIcon").GetComponent<Image>();
            ascensionBar = portrait.Find("AscensionBarBackground/AscensionBar").GetComponent<AHA>();
            equippedBadge = portrait.Find("CharacterEquipped").gameObject;
            equippedText = portrait.Find("CharacterEquipped/Text").GetComponent<AYA>();
            notSelectedOverlay = portrait.Find("CharacterNotSelected").gameObject;
            infoButton = portrait.Find("InfoButton").GetComponent<XHA>();
            closeButton = portrait.Find("CloseButton").GetComponent<XHA>();
            teams = portrait.Find("Teams").gameObject;
            backgroundTop = portrait.Find("ImageMask/BackgroundTop").GetComponent<Image>();
            backgroundBottom = portrait.Find("BackgroundBottom").GetComponent<RectTransform>();
            level = portrait.Find("Level").GetComponent<RectTransform>();
            ascensionBarBackground = portrait.Find("AscensionBarBackground").GetComponent<RectTransform>();
            // The team label is taken as the first child of Teams, not found by name.
            teamsText = teams.transform.GetChild(0).GetComponent<AYA>();
            nameText = portrait.Find("Name").GetComponent<AYA>();
            frame = portrait.Find("Frame").GetComponent<Image>();
            imageMask = portrait.Find("ImageMask").GetComponent<RectTransform>();
            emptyOverlay = portrait.Find("Empty").gameObject;
            unknownOverlay = portrait.Find("UnknownOverlay").gameObject;
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
            {
                GVN.I(LF);
            }
        }
        
        public void OnPointerDown(PointerEventData eventData)
        {
            if (interactable)
            {
                // Pressing shrinks the portrait to 95 percent; OnPointerUp and Refresh restore it.
                portrait.localScale = Vector3.one*0.95f;
            }
        }
        
        public void OnPointerUp(PointerEventData eventData)
        {
            if (interactable)
            {
                portrait.localScale = Vector3.one;
            }
        }
        
        public void NJF()
        {
            GVN.I(this.TC);
        }
        
        public void PJF()
        {
            GVN.I(this.UC);
        }
        
        public void ZJF()
        {
            // Sets fixed positions and heights for the two card modes and writes the same height
            // into the portrait's LayoutElement. As a result the min and preferred heights read by
            // the layout getters follow WC.
            imageMask.sizeDelta = new Vector2(imageMask.sizeDelta.x, (WC) ? 150f : 250f);
            stars.localPosition = new Vector3(stars.localPosition.x, WC ? 60 : -139, 0f);
            ascensionBarBackground.localPosition = new Vector3(ascensionBarBackground.localPosition.x, WC ? -83 : -58, 0f);
            level.localPosition = new Vector3(level.localPosition.x, WC ? -92 : -67, 0f);
            var element = portrait.gameObject.GetComponent<LayoutElement>();
            portrait.sizeDelta = new Vector2(portrait.sizeDelta.x, WC ? 206f : 466f);
            element.preferredHeight = WC ? 206f : 466f;
            element.minHeight = WC ? 206f : 466f;
        }
        
        public void SetLayoutHorizontal()
        {
            // Layout callback: ZJF runs first so that preferredWidth, which is read from the
            // portrait, is current when this rect is sized.
            Initialize();
            ZJF();
            ownRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, preferredWidth);
        }
        
        public void SetLayoutVertical()
        {
            Initialize();
            ZJF();
            ownRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, preferredHeight);
        }
        
        public void CalculateLayoutInputHorizontal()
        {
            // The input calculation performs the full layout step, so the mode sizes are applied
            // in both layout phases.
            SetLayoutHorizontal();
        }
        
        public void CalculateLayoutInputVertical() 
        {
            SetLayoutVertical();
        }
        
        /// <summary>
        /// Min and preferred sizes mirror the portrait's, so the card takes the size of its
        /// template; the flexible sizes of -1 mean the card claims no extra space.
        /// </summary>
        public float minWidth { get { return LayoutUtility.GetMinWidth(portrait); } }
        public float preferredWidth { get { return LayoutUtility.GetPreferredWidth(portrait); } }
        public float flexibleWidth  { get { return -1; } }
        public float minHeight { get { return LayoutUtility.GetMinHeight(portrait); } }
        public float preferredHeight { get { return LayoutUtility.GetPreferredHeight(portrait); } }
        public float flexibleHeight { get { return -1; } }
        public int layoutPriority { get { return 0; } }
        
        private static readonly DQF TemplateName = new DQF("HeroPortraitTemplate");
    }
}
