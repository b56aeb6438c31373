    /*
     * Positions, shows and hides the main HUD and keeps its counters, timers and button states in
     * step with game state. OnEnable gives each serialized control's LF a callback, subscribes to
     * game-state, tutorial, login, tribute, quest and notification events, and runs the counter
     * refreshers once. OnDisable removes those subscriptions. JFI switches between LayoutMode
     * values and moves panels either instantly or with a lerp. It remembers the previous mode in
     * layoutMode, so only paired map modes animate. ApplyVisibility derives which controls appear
     * from the tutorial step, and Update polls three countdowns plus the event timer every frame.
     */
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using GameLogic.Items;
    using UnityEngine;
    using GameLogic.Quests;
    using JetBrains.Annotations;
    using UnityEngine.UI;
    
    namespace A
    {
        /// <summary>
        /// Controls positioning and showing/hiding of GUI elements
        /// </summary>
        public sealed class HZA : Service
        {
            #region Enums

            /// <summary>
            /// Layout mode
            /// </summary>
            public enum LayoutMode
            {
                /// <summary>
                /// No controls, but events
                /// </summary>
                None,

                /// <summary>
                /// Base, shop, missions, tasks, heroes, etc
                /// </summary>
                Base,

                /// <summary>
                /// Map of the world
                /// </summary>
                MapWorld,

                /// <summary>
                /// Map of the province
                /// </summary>
                MapProvince,

                /// <summary>
                /// Quests map (global/alliance)
                /// </summary>
                QuestsMap,

                /// <summary>
                /// Quests province (global/alliance)
                /// </summary>
                QuestsProvince
            }

            /// <summary>
            /// Order matters: ApplyVisibility compares these values with &gt; and &gt;=, so each
            /// later member reveals at least what the earlier ones do. Inserting or reordering
            /// members changes which controls appear at each tutorial step.
            /// </summary>
            private enum VisibilityState
            {
                MostlyHidden, SummonRevealed, MissionsRevealed, NavigationRevealed, HeroesRevealed, EverythingRevealed
            }

            #endregion

            #region Inspector

            #region Constants

            private static float scale;

            #endregion

            #region Scene references

            [UsedImplicitly]
            [SerializeField]
            private GameObject WM;

            [SerializeField]
            [UsedImplicitly]
            private GameObject TM;

            [SerializeField]
            [UsedImplicitly]
            private GameObject UM;

            [SerializeField]
            [UsedImplicitly]
            private RectTransform OM;

            [SerializeField]
            [UsedImplicitly]
            private RectTransform XM;

            [UsedImplicitly]
            [SerializeField]
            private GameObject LM;

            [SerializeField]
            [UsedImplicitly]
            private RectTransform QM;

            [UsedImplicitly]
            [SerializeField]
            private GameObject DM;

            [UsedImplicitly]
            [SerializeField]
            private ZYA NM;

            [SerializeField]
            [UsedImplicitly]
            private GameObject PM;

            [UsedImplicitly]
            [SerializeField]
            private AYA ZM;

            [UsedImplicitly]
            [SerializeField]
            private AYA VM;

            [SerializeField]
            [UsedImplicitly]
            private AYA BM;

            [UsedImplicitly]
            [SerializeField]
            private GameObject MM;

            [SerializeField]
            [UsedImplicitly]
            private GameObject KKA;

            [SerializeField]
            [UsedImplicitly]
            private Slider AKA;

            [UsedImplicitly]
            [SerializeField]
            private AYA FKA;

            [SerializeField]
            [UsedImplicitly]
            private XHA IKA;

            [UsedImplicitly]
            [SerializeField]
            private Image JKA;

            [UsedImplicitly]
            [SerializeField]
            private AYA EKA;

            [UsedImplicitly]
            [SerializeField]
            private CGA CKA;

            [UsedImplicitly]
            [SerializeField]
            private XHA RKA;

            [UsedImplicitly]
            [SerializeField]
            private CGA HKA;

            [UsedImplicitly]
            [SerializeField]
            private CGA GKA;

            [SerializeField]
            [UsedImplicitly]
            private CGA YKA;

            [UsedImplicitly]
            [SerializeField]
            private CGA SKA;

            [SerializeField]
            [UsedImplicitly]
            private CGA WKA;

            [UsedImplicitly]
            [SerializeField]
            private GameObject TKA;

            [SerializeField]
            [UsedImplicitly]
            private XHA UKA;

            [UsedImplicitly]
            [SerializeField]
            private TZA OKA;

            [UsedImplicitly]
            [SerializeField]
            private GameObject XKA;

            [SerializeField]
            [UsedImplicitly]
            private AYA LKA;

            [UsedImplicitly]
            [SerializeField]
            private CGA QKA;

            [SerializeField]
            [UsedImplicitly]
            private LGF DKA;

            [UsedImplicitly]
            [SerializeField]
            private GameObject NKA;

            [UsedImplicitly]
            [SerializeField]
            private CGA PKA;

            [SerializeField]
            [UsedImplicitly]
            private XHA ZKA;

            [UsedImplicitly]
            [SerializeField]
            private CGA VKA;

            [UsedImplicitly]
            [SerializeField]
            private CGA BKA;

            [UsedImplicitly]
            [SerializeField]
            private CGA MKA;

            [UsedImplicitly]
            [SerializeField]
            private CGA KAA;

            [UsedImplicitly]
            [SerializeField]
            private CGA AAA;

            [SerializeField]
            [UsedImplicitly]
            private CGA FAA;

            [UsedImplicitly]
            [SerializeField]
            private CGA ZB;

            [SerializeField]
            [UsedImplicitly]
            private RectTransform IAA;

            [UsedImplicitly]
            [SerializeField]
            private RectTransform JAA;

            /// <summary>
            /// Indexed by selectedEventButton. OnNextEventButtonClicked wraps that index with
            /// EAA.Length, and SetEventButtonsProgress moves each entry's localPosition.
            /// </summary>
            [SerializeField]
            [UsedImplicitly]
            private Transform[] EAA;

            /// <summary>
            /// Curve used only for the entry at selectedEventButton as it slides into its shown
            /// position.
            /// </summary>
            [SerializeField]
            [UsedImplicitly]
            private AnimationCurve CAA;

            /// <summary>
            /// Shared easing curve: the quests button slide, both legs of the map button bounce and
            /// every unselected event button sliding out evaluate it.
            /// </summary>
            [SerializeField]
            [UsedImplicitly]
            private AnimationCurve RAA;

            [SerializeField]
            [UsedImplicitly]
            private I HAA;

            /// <summary>
            /// Full sizeDelta of this object when the chat is expanded; ExpandChatStep lerps from
            /// zero to it and ShrinkChatStep lerps back.
            /// </summary>
            [SerializeField]
            [UsedImplicitly]
            private Vector2 GAA;

            #endregion

            /// <summary>
            /// Local positions for event buttons: the selected one ends at the shown position, the
            /// rest end 350 units lower at the hidden position.
            /// </summary>
            private readonly Vector3 eventButtonShownPosition = Vector3.zero;

            private readonly Vector3 eventButtonHiddenPosition = new Vector3(0.0f, -350.0f, 0.0f);

            /// <summary>
            /// Anchored positions for HKA's ZFF. BounceMapButton moves it 230 units left to the
            /// bounce position and back, and CleanUpOverlay resets it to rest.
            /// </summary>
            private readonly Vector3 mapButtonRestPosition = new Vector3(0.0f, 15.0f, 0.0f);

            private readonly Vector3 mapButtonBouncePosition = new Vector3(-230.0f, 15.0f, 0.0f);

            /// <summary>
            /// Index into EAA of the shown event button. OnNextEventButtonClicked keeps it in range
            /// with a modulo, while GII assigns it as given.
            /// </summary>
            private int selectedEventButton;

            /// <summary>
            /// Whether ZM, VM and BM are currently active, so UpdateTimers calls SetActive only
            /// when a countdown crosses zero rather than on every frame.
            /// </summary>
            private bool firstTimerVisible;

            private bool secondTimerVisible;

            private bool thirdTimerVisible;

            /// <summary>
            /// Last value passed to each timer's AI; AI is called again only when the polled value
            /// differs from this.
            /// </summary>
            private long firstTimerLastValue = -1;

            private long secondTimerLastValue;

            private long thirdTimerLastValue;

            /// <summary>
            /// Mirrors whether OKA is active. It starts true and is flipped only by ToggleOverlay.
            /// </summary>
            private bool overlayVisible = true;

            [SXF]
            private UXA navigation;

            [SXF]
            private ALA gameState;

            [SXF]
            private ServerConnection serverTime;

            [SXF]
            private UFF notifications;

            [SXF]
            private OWA gameConstants;

            [SXF]
            private CTF tutorial;

            [SXF]
            private FacebookSocialLoginHelper facebookLogin;

            [SXF]
            private SRA tributes;

            [SXF]
            private TQA allianceState;

            [SXF]
            private ZRF quests;

            /// <summary>
            /// UA seen by the last UpdateEventTimer run. Starting at -1 lets the first run proceed
            /// unless UA is itself -1.
            /// </summary>
            private long lastEventTimeLeft = -1;

            /// <summary>
            /// Null until the first UpdateEventTimer call, which JFI makes; Update skips the event
            /// timer while it is null.
            /// </summary>
            private TNF currentEvent;

            /// <summary>
            /// Tags grouping animation tasks: this one covers the quests button slide. The next
            /// covers the fade and map bounce that PlayOverlayTransition starts together.
            /// </summary>
            private readonly TaskTag eventsButtonAnimation = new TaskTag("events_button_animation");

            private readonly TaskTag overlayTransitionAnimation = new TaskTag("overlay_transition_animation");

            /// <summary>
            /// Mode from the previous JFI call. JFI reads it before overwriting it, both to decide
            /// on animation and to decide whether to move the quests button.
            /// </summary>
            private LayoutMode layoutMode;

            /// <summary>
            /// Set by UpdateLotteryFlag; when true, UpdateEventTimer treats the event as finished.
            /// </summary>
            private bool hasLotteryTokens;

            private RectTransform cachedRectTransform;

            #endregion

            #region Properties

            /// <summary>
            /// Gets the position of the button which opens destinations
            /// </summary>
            public RectTransform ZAI
            {
                get
                {
                    return this.VKA.ZFF;
                }
            }

            /// <summary>
            /// Gets the position of the button which opens Quests
            /// </summary>
            public RectTransform VAI
            {
                get
                {
                    return this.CKA.ZFF;
                }
            }

            /// <summary>
            /// Gets the position of the button which opens Bonuses
            /// </summary>
            public RectTransform BAI
            {
                get
                {
                    return this.IAA;
                }
            }

            /// <summary>
            /// Gets the position of the button which opens Abilities
            /// </summary>
            public RectTransform MAI
            {
                get
                {
                    return this.JAA;
                }
            }

            /// <summary>
            /// Gets the position of the button which summons a new Mummificator
            /// </summary>
            public RectTransform KFI
            {
                get
                {
                    return this.PKA.ZFF;
                }
            }

            /// <summary>
            /// Gets the position of the alternative button which summons a new Mummificator
            /// </summary>
            public RectTransform AFI
            {
                get
                {
                    return this.HKA.ZFF;
                }
            }

            /// <summary>
            /// Gets the own rect transform
            /// </summary>
            private RectTransform SelfRect
            {
                get
                {
                    // Fetches the component on first read and stores it, so later reads reuse the
                    // cached reference.
                    return this.cachedRectTransform ?? (this.cachedRectTransform = this.GetComponent<RectTransform>());
                }
            }

            #endregion

            #region Methods

            #region Lifecycle

            /// <summary>
            /// Subscribes to events
            /// </summary>
            [UsedImplicitly]
            private void OnEnable()
            {
                // Several of these callbacks point straight at navigation methods, the rest at
                // handlers in this class. They are not cleared in OnDisable and are simply
                // reassigned on the next enable.
                this.IKA.LF = this.navigation.RSF;
                this.ZKA.LF = this.OnGemsClicked;
                this.ZB.LF = this.OnMembershipClicked;
                this.PKA.LF = this.navigation.RGF;
                this.YKA.LF = this.YII;
                this.WKA.LF = this.OnQuestsClicked;
                this.GKA.LF = this.OnNextEventButtonClicked;
                this.CKA.LF = this.navigation.FSF;
                this.AAA.LF = this.navigation.CSF;
                this.VKA.LF = this.navigation.HSF;
                this.FAA.LF = this.navigation.GSF;
                this.BKA.LF = this.OnAllianceClicked;
                this.MKA.LF = this.OpenTopPlayers;
                this.UKA.LF = this.OpenChat;
                this.KAA.LF = this.navigation.USF;
                this.SKA.LF = this.ToggleOverlay;
                this.RKA.LF = this.navigation.FSF;
                this.QKA.LF = this.navigation.IUF;
                // DKA receives navigation.TYF and the current countdown UA cast to int;
                // UpdateTributes later passes fresh values through VBI.
                this.DKA.BJF(
                    this.navigation.TYF,
                    (int)this.gameState.RXF.FF.Countdown.UA);
                // Each subscription here has a matching removal in OnDisable; adding one without
                // the other leaves a handler attached after this object is disabled. tributes.GA
                // shares the login handler, so it also recomputes visibility.
                this.gameState.UQ += this.UpdateGold;
                this.gameState.LQ += this.OnOperationRushed;
                this.gameState.WL += this.UpdateTributes;
                this.tutorial.NPA += this.OnTutorialProgressed;
                this.facebookLogin.OnStateChange += this.OnLoginStateChanged;
                this.tributes.GA += this.OnLoginStateChanged;
                this.quests.BXA += this.UpdateQuestCompletion;
                this.notifications.PYA += this.UpdateInboxButton;
                // Initial refresh so the counters reflect current state instead of waiting for the
                // next event.
                this.UpdateLotteryFlag();
                this.UpdateGold();
                this.UpdateTributeTokens();
                this.UpdateMembershipDays();
                this.UpdateLotteryTokens();
                this.UpdateQuestCompletion();
                this.UpdateInboxButton();
            }

            /// <summary>
            /// Unsubscribes to events
            /// </summary>
            [UsedImplicitly]
            private void OnDisable()
            {
                this.gameState.UQ -= this.UpdateGold;
                this.gameState.LQ -= this.OnOperationRushed;
                this.gameState.WL -= this.UpdateTributes;
                this.tutorial.NPA -= this.OnTutorialProgressed;
                this.facebookLogin.OnStateChange -= this.OnLoginStateChanged;
                this.tributes.GA -= this.OnLoginStateChanged;
                this.quests.BXA -= this.UpdateQuestCompletion;
                this.notifications.PYA -= this.UpdateInboxButton;
                // Removes a fade left over if this object is disabled partway through FadeOverlay,
                // turns PM off and returns the map button to rest.
                this.CleanUpOverlay();
            }

            /// <summary>
            /// Handles the FacebookLoginStateHandler events
            /// </summary>
            private void OnLoginStateChanged()
            {
                // Visibility depends on login state through the Facebook button, and
                // ApplyVisibility also reruns UpdateTributes.
                this.ApplyVisibility(this.GetVisibilityState());
            }

            #endregion

            #region Event Handlers

            /// <summary>
            /// Opens the chat on the channel of the latest message.
            /// </summary>
            private void OpenChat()
            {
                // With no notifications the chat opens on the global channel. Otherwise it opens on
                // the channel stored in the last notification.
                this.navigation.WSF(
                    this.notifications.XYA.Count == 0
                        ? ChatChannel.Global
                        : (ChatChannel)this.notifications.XYA.Last<OFF>().I);
            }

            /// <summary>
            /// Handles rushed operations
            /// </summary>
            private void OnOperationRushed(PendingOperation operation)
            {
                // The lottery flag is refreshed for every rushed operation, but tribute tokens
                // only for QuestTimed operations.
                this.UpdateLotteryFlag();
                switch (operation.OperationType)
                {
                    case GameLogic.PendingOperationType.QuestTimed:
                        {
                            this.UpdateTributeTokens();
                            break;
                        }
                }
            }

            #endregion

            #region Logic


            /// <summary>
            /// Switches the HUD to layout mode a. b is the back-button action, used only in the two
            /// province modes. c requests animation and is cleared while tutorial.PFJ is not null,
            /// and d shifts the tracker in the quests modes. Example: MapProvince after MapWorld
            /// with c true animates, but MapProvince after Base snaps.
            /// </summary>
            public void JFI(
                LayoutMode a,
                Action b = null,
                bool c = true,
                bool d = false)
            {
                KHJ();
                this.UpdateLotteryFlag();
                this.OKA.GA(this.serverTime, this.notifications, this.ToggleOverlay);
                c = c && this.tutorial.PFJ == null;
                // Every case reads this.layoutMode, which still holds the previous mode, so the
                // assignment below must stay after the switch.
                switch (a)
                {
                    case LayoutMode.Base:
                        {
                            this.SetupLayout(false, false);
                            this.OM.gameObject.SetActive(true);
                            this.QM.gameObject.SetActive(true);
                            this.UpdateQuestCompletion();
                            // Skipped when coming from QuestsMap or MapWorld. Those are the modes
                            // whose HKA button calls CFI, which already slides the quests button
                            // in through PlayOverlayTransition.
                            if (this.layoutMode != LayoutMode.QuestsMap
                                && this.layoutMode != LayoutMode.MapWorld)
                            {
                                this.ShowQuestsButton(true, false);
                            }
                            // HKA is rebound in every mode: the map icon opens the map here, the
                            // base icon calls CFI on the maps, and the back icon calls b in the
                            // provinces.
                            this.HKA.IIF(IconType.ButtonMap, "button.map", this.OnMapClicked);
                            break;
                        }
                    case LayoutMode.MapWorld:
                        {
                            this.SetupLayout(false, c && this.layoutMode == LayoutMode.MapProvince);
                            // Coming from Base, the quests button is left where it is; from other
                            // modes it is placed hidden at once.
                            if (this.layoutMode != LayoutMode.Base)
                            {
                                this.ShowQuestsButton(false, false);
                            }
                            this.HKA.IIF(IconType.ButtonBase, "button.base", this.CFI);
                            break;
                        }
                    case LayoutMode.MapProvince:
                        {
                            this.SetupLayout(true, c && this.layoutMode == LayoutMode.MapWorld);
                            this.ShowQuestsButton(false, false);
                            this.HKA.IIF(IconType.ButtonBack, "button.back", b);
                            break;
                        }
                    case LayoutMode.QuestsMap:
                        {
                            this.SetupLayout(false, c && this.layoutMode == LayoutMode.QuestsProvince, true, d);
                            this.HKA.IIF(IconType.ButtonBase, "button.base", this.CFI);
                            break;
                        }
                    case LayoutMode.QuestsProvince:
                        {
                            this.SetupLayout(true, c && this.layoutMode == LayoutMode.QuestsMap, true, d);
                            this.ShowQuestsButton(false, false);
                            this.HKA.IIF(IconType.ButtonBack, "button.back", b);
                            break;
                        }
                    // Returns early, so layoutMode is still recorded but the overlay, level,
                    // player, timer and visibility refreshes below are skipped.
                    case LayoutMode.None:
                        {
                            base.gameObject.SetActive(false);
                            this.layoutMode = a;
                            return;
                        }
                }

                this.layoutMode = a;
                base.gameObject.SetActive(a != LayoutMode.None);
                // These refreshes run only for visible modes, after layoutMode already holds the
                // new mode.
                this.ShowOnboardingOverlay();
                this.UpdateLevel();
                this.UpdatePlayerInfo();
                this.UpdateEventTimer();
                this.ApplyVisibility(this.GetVisibilityState());
            }

            /// <summary>
            /// Sets the inbox button
            /// </summary>
            private void UpdateInboxButton()
            {
                // Counts of 50 or more show as the text 50+ and smaller positive counts as plain
                // digits, e.g. 7 gives 7 and 64 gives 50+. Zero calls OEF.
                int unread = this.notifications.ROI();
                if (unread > 0)
                {
                    this.BKA.UEF(unread > 49 ? "50+" : unread.ToString("D"));
                }
                else
                {
                    this.BKA.OEF();
                }
            }

            /// <summary>
            /// Handles the closing of the world/province map
            /// </summary>
            public void CFI()
            {
                // Passes true so the quests button slides back in during the fade; OpenBase is
                // handed to FadeOverlay as its onCovered action.
                this.PlayOverlayTransition(this.OpenBase, true);
            }

            /// <summary>
            /// Expands the button that shows the chat
            /// </summary>
            public void RFI()
            {
                // Hands ExpandChatStep and 0.3 to TaskObject.LA and starts the result through
                // MXF.Z. Unlike HFI, there is no instant variant.
                MXF.Z(
                    this, TaskObject.LA(0.3f, this.ExpandChatStep));
            }

            /// <summary>
            /// Shrinks the button that shows the chat
            /// </summary>
            public void HFI(bool a)
            {
                // With a false, the size collapses to zero at once and PM is left as it is. With a
                // true, the collapse runs over 0.3 through ShrinkChatStep.
                if (!a)
                {
                    this.SelfRect.sizeDelta = Vector2.zero;
                    return;
                }

                MXF.Z(
                    this,
                    TaskObject.LA(0.3f, this.ShrinkChatStep));
            }

            /// <summary>
            /// Sets up the layout for a specific mode
            /// </summary>
            /// <param name="toProvince">Whether a province is shown</param>
            /// <param name="animate">Whether to play animation</param>
            /// <param name="isQuests">Whether the quests map is shown</param>
            /// <param name="shifted">Whether the tracker moves aside</param>
            private void SetupLayout(bool toProvince, bool animate, bool isQuests = false, bool shifted = false)
            {
                Vector2 dashboardHidden = new Vector2(750.0f, 0.0f);

                Vector2 bottomBarShown = new Vector2(0.0f, 15.0f);
                Vector2 topLeft = new Vector2(-20.0f, 405.0f);
                Vector2 topRight = new Vector2(230.0f, 405.0f);
                Vector2 bottomBarHidden = new Vector2(0.0f, -450.0f);
                Vector2 raidsLeft = new Vector2(-250.0f, 215.0f);
                Vector2 raidsCentered = new Vector2(0.0f, 215.0f);

                Vector2 summonLeft = new Vector2(-20.0f, -221.0f);
                Vector2 summonRight = new Vector2(230.0f, -221.0f);
                Vector2 trackerCentered = new Vector2(0.0f, -315.0f);
                Vector2 trackerShifted = new Vector2(-300.0f, -315.0f);

                RectTransform raidsButton = this.YKA.GetComponent<RectTransform>();
                RectTransform summonPanel = this.UM.GetComponent<RectTransform>();
                RectTransform tracker = this.NM.GetComponent<RectTransform>();

                // Animation is attempted only when this object is active in the hierarchy;
                // otherwise the else branch snaps every panel to its end position.
                if (animate && this.gameObject.activeInHierarchy)
                {
                    // Each To value equals what the else branch assigns, so animated and instant
                    // paths finish in the same layout; keep both in step when changing either.
                    // Example: toProvince true and isQuests false moves the dashboard from zero to
                    // 750 and the bottom bar from 15 down to -450.
                    Vector2 dashboardFrom = !toProvince && !isQuests ? dashboardHidden : Vector2.zero;
                    Vector2 dashboardTo = toProvince && !isQuests ? dashboardHidden : Vector2.zero;
                    Vector2 summonFrom = toProvince && isQuests ? summonLeft : summonRight;
                    Vector2 summonTo = toProvince && isQuests ? summonRight : summonLeft;
                    // The tracker starts shifted only when leaving toward a non-province mode with
                    // shifted true, and ends shifted only when entering a quests province with
                    // shifted true.
                    Vector2 trackerFrom = toProvince && isQuests ? trackerCentered : (shifted ? trackerShifted : trackerCentered);
                    Vector2 trackerTo = toProvince && isQuests && shifted ? trackerShifted : trackerCentered;
                    Vector2 topFrom = toProvince ? topLeft : topRight;
                    Vector2 topTo = toProvince ? topRight : topLeft;
                    Vector2 bottomFrom = toProvince ? bottomBarShown : bottomBarHidden;
                    Vector2 bottomTo = toProvince ? bottomBarHidden : bottomBarShown;
                    Vector2 raidsFrom = toProvince ? raidsCentered : raidsLeft;
                    Vector2 raidsTo = toProvince ? raidsLeft : raidsCentered;

                    // ChameleonUtil.SA receives HKA and the full UYA.GA.Z.Duration, while the
                    // panel lerp below uses half of that duration.
                    ChameleonUtil.SA(
                        this.HKA,
                        UYA.GA.Z.Duration);

                    // All six panels share one lerp parameter t, so they move in lockstep.
                    MXF.Z(
                        this,
                        TaskObject.LA(
                            UYA.GA.Z.Duration / 2.0f,
                            t =>
                            {
                                this.QM.anchoredPosition = Vector2.Lerp(dashboardFrom, dashboardTo, t);
                                summonPanel.anchoredPosition = Vector2.Lerp(summonFrom, summonTo, t);
                                this.XM.anchoredPosition = Vector2.Lerp(topFrom, topTo, t);
                                this.OM.anchoredPosition = Vector2.Lerp(bottomFrom, bottomTo, t);
                                raidsButton.anchoredPosition = Vector2.Lerp(raidsFrom, raidsTo, t);
                                tracker.anchoredPosition = Vector2.Lerp(trackerFrom, trackerTo, t);
                            }));
                }
                else
                {
                    this.QM.anchoredPosition = toProvince && !isQuests ? dashboardHidden : Vector2.zero;
                    summonPanel.anchoredPosition = toProvince && isQuests ? summonRight : summonLeft;
                    tracker.anchoredPosition = toProvince && isQuests && shifted ? trackerShifted : trackerCentered;
                    this.XM.anchoredPosition = toProvince ? topRight : topLeft;
                    this.OM.anchoredPosition = toProvince ? bottomBarHidden : bottomBarShown;
                    raidsButton.anchoredPosition = toProvince ? raidsLeft : raidsCentered;
                }
            }

            /// <summary>
            /// Hides or shows the quests button
            /// </summary>
            /// <param name="show">Whether the button is shown</param>
            /// <param name="animate">Whether to animate the transition</param>
            private void ShowQuestsButton(bool show, bool animate)
            {
                // Animation also needs the object active in the hierarchy; otherwise the button
                // jumps straight to its end position.
                bool transition = animate && this.gameObject.activeInHierarchy;

                // The hidden position sits 230 units left of the shown one at the same height.
                Vector2 hiddenPosition = new Vector2(-230.0f, 420.0f);
                Vector2 shownPosition = new Vector2(0.0f, 420.0f);

                if (!transition)
                {
                    this.WKA.ZFF.anchoredPosition = show ? shownPosition : hiddenPosition;
                    return;
                }

                Vector2 from = show ? hiddenPosition : shownPosition;
                Vector2 to = show ? shownPosition : hiddenPosition;

                TaskManager.GA(this.eventsButtonAnimation);
                MXF.Z(this, this.AnimateQuestsButton(from, to, show), this.eventsButtonAnimation);
            }

            /// <summary>
            /// delayed is the show flag. Showing yields an OLA of 0.18 before a 0.12 move, while
            /// hiding moves over 0.18 at once. 0.18 plus 0.12 equals 0.3, the duration
            /// PlayOverlayTransition gives FadeOverlay and BounceMapButton. Both moves ease through
            /// RAA.
            /// </summary>
            private IEnumerator AnimateQuestsButton(Vector2 from, Vector2 to, bool delayed)
            {
                if (delayed)
                {
                    yield return new OLA(0.18f);
                    yield return TaskObject.LA(
                        0.12f,
                        t => this.WKA.ZFF.anchoredPosition = Vector3.Lerp(from, to, this.RAA.Evaluate(t)));
                }
                else
                {
                    yield return TaskObject.LA(
                        0.18f,
                        t => this.WKA.ZFF.anchoredPosition = Vector3.Lerp(from, to, this.RAA.Evaluate(t)));
                }
            }

            /// <summary>
            /// Shows onboarding overlay
            /// </summary>
            private void ShowOnboardingOverlay()
            {
                // Only hides: ToggleOverlay runs when OKA is visible during the Onboarding
                // tutorial, and an overlay that is already hidden stays hidden.
                if (this.gameState.RXF.PA.CurrentTutorialType
                    == GameLogic.Tutorials.TutorialType.Onboarding
                    && this.overlayVisible)
                {
                    this.ToggleOverlay();
                }
            }

            /// <summary>
            /// Hide/show FakeOverlay
            /// </summary>
            private void PlayOverlayTransition(Action onCovered, bool showQuestsButton)
            {
                // When TaskManager.WA reports true for this tag, the call returns without starting
                // anything or moving the quests button.
                if (TaskManager.WA(this.overlayTransitionAnimation))
                {
                    return;
                }

                // FadeOverlay and BounceMapButton start under one tag with the same 0.3 duration.
                MXF.Z(
                    this,
                    this.FadeOverlay(
                        0.3f,
                        onCovered),
                    this.overlayTransitionAnimation);

                MXF.Z(
                    this,
                    this.BounceMapButton(
                        0.3f),
                    this.overlayTransitionAnimation);

                this.ShowQuestsButton(showQuestsButton, true);
            }

            private IEnumerator FadeOverlay(float duration, Action onCovered)
            {
                // PM is activated for the fade; CleanUpOverlay turns it off again at the end.
                this.PM.SetActive(true);
                // The name BlackFade is what CleanUpOverlay searches for, so renaming one without
                // the other leaves the object behind.
                GameObject fade = new GameObject("BlackFade");
                RectTransform fadeRect = fade.AddComponent<RectTransform>();
                fadeRect.SetParent(this.transform, false);
                // Index 0 makes it the first child, so Unity UI draws it before, and beneath, the
                // other children of this transform.
                fadeRect.SetSiblingIndex(0);
                ZOF.Z(fadeRect);
                Image fadeImage = fade.AddComponent<Image>();

                // The first half raises alpha from 0 to 1, the action then runs through GVN.I, and
                // the second half lowers alpha back to 0. With a duration of 0.3, each half lasts
                // 0.15.
                yield return TaskObject.LA(
                    duration / 2.0f,
                    t => fadeImage.color = new Color(0.0f, 0.0f, 0.0f, t));

                GVN.I(onCovered);

                yield return TaskObject.LA(
                    duration / 2.0f,
                    t => fadeImage.color = new Color(0.0f, 0.0f, 0.0f, 1.0f - t));

                this.CleanUpOverlay();
            }

            /// <summary>
            /// Destroys black fade and deactivates map
            /// </summary>
            private void CleanUpOverlay()
            {
                // Also runs from OnDisable when no fade exists: Transform.Find then returns null,
                // and otherwise only the first direct child named BlackFade is destroyed.
                this.PM.SetActive(false);
                Transform fade = this.transform.Find("BlackFade");
                if (fade != null)
                {
                    Destroy(fade.gameObject);
                }
                // Resetting here undoes a BounceMapButton that was cut off partway.
                this.HKA.ZFF.anchoredPosition =
                    this.mapButtonRestPosition;
            }

            #endregion

            #region Events

            /// <summary>
            /// Checks run in order. A disabled feature gives the ComingSoon info, and EZF false
            /// gives the level-requirement message with PlayerLevelRequirement. Only when both pass
            /// is OSF called.
            /// </summary>
            private void OnAllianceClicked()
            {
                if (!this.gameConstants.PA.Alliance.Enabled)
                {
                    this.navigation.BTF(AllianceInfoType.ComingSoon);
                    return;
                }

                if (!this.allianceState.EZF)
                {
                    this.navigation.MTF(
                        new EQF(
                            "alliance.info.level_requirement",
                            this.gameConstants.PA.Alliance.PlayerLevelRequirement));

                    return;
                }

                this.navigation.OSF();
            }

            /// <summary>
            /// Below the required XpLevel, e.g. level 4 against a requirement of 5, RUF is called
            /// with QuestsLocked and no transition plays. Otherwise the transition runs OpenQuests
            /// and slides the quests button out.
            /// </summary>
            private void OnQuestsClicked()
            {
                int requiredLevel = this.gameConstants.PA.Quests.PlayerLevelRequirement;
                if (this.gameState.RXF.DA.XpLevel < requiredLevel)
                {
                    this.navigation.RUF(
                        "QuestsLocked",
                        new EQF("quests.level_requirement", (object)requiredLevel));
                    return;
                }

                this.PlayOverlayTransition(this.OpenQuests, false);
            }

            private void ToggleOverlay()
            {
                // Also bound to SKA and passed to OKA.GA in JFI, so the flag and OKA's active
                // state flip together whichever one triggers it.
                this.overlayVisible = !this.overlayVisible;
                this.OKA.gameObject.SetActive(this.overlayVisible);
            }

            #endregion

            #region Updaters

            /// <summary>
            /// Updates the level display
            /// </summary>
            private void UpdateLevel()
            {
                KEI player = this.gameState.RXF.DA;
                this.FKA.KI(player.XpLevel.ToString());
                // maxValue is set before value, so the Slider clamps the new progress against the
                // new range rather than the old one.
                this.AKA.maxValue = (float)player.IA;
                this.AKA.value = (float)player.XpProgress;
            }

            /// <summary>
            /// Sets the portrait and name of the player.
            /// </summary>
            private void UpdatePlayerInfo()
            {
                this.JKA.sprite = this.PFI();
                this.EKA.KI(this.ZFI());
            }

            /// <summary>
            /// Gets the portrait
            /// </summary>
            public Sprite PFI()
            {
                string avatarId = this.gameState.RXF.QA.AvatarId;
                return this.gameConstants.AF.KA(avatarId);
            }

            /// <summary>
            /// Gets the name
            /// </summary>
            public string ZFI()
            {
                return this.gameState.RXF.QA.Name;
            }

            /// <summary>
            /// Sets the value of gold
            /// </summary>
            private void UpdateGold()
            {
                // A gold value of zero calls OEF instead of showing 0; the tribute token and
                // membership counters use the same zero and nonzero split.
                int gold = this.gameState.RXF.JF.AA;
                if (gold == 0)
                {
                    this.VKA.OEF();
                }
                else
                {
                    this.VKA.UEF(gold.ToString());
                }
            }

            private void UpdateLotteryTokens()
            {
                List<LFI> tokens = this.gameState.RXF.IF.AA(ItemType.LotteryToken);
                if (tokens.Count == 0)
                {
                    this.CKA.OEF();
                    return;
                }

                // Sums Amount over every LotteryToken entry, e.g. entries of 2 and 3 show 5. An
                // empty list calls OEF, but entries summing to zero would show 0.
                int total = tokens.Sum(token => token.Amount);
                this.CKA.UEF(total.ToString());
            }

            /// <summary>
            /// Sets the number of tribute tokens
            /// </summary>
            private void UpdateTributeTokens()
            {
                int tokens = this.gameState.RXF.YF.Z;
                if (tokens == 0)
                {
                    this.KAA.OEF();
                }
                else
                {
                    this.KAA.UEF(tokens.ToString());
                }
            }

            /// <summary>
            /// Updates the days of membership
            /// </summary>
            private void UpdateMembershipDays()
            {
                int days = this.gameState.RXF.FF.Slot1And2And3NewlyUnlockedItems;
                if (days == 0)
                {
                    this.ZB.OEF();
                    return;
                }

                this.ZB.UEF(days.ToString());
            }

            /// <summary>
            /// Sets the quest completion
            /// </summary>
            private void UpdateQuestCompletion()
            {
                int completed = this.quests.PZI();

                // Hidden when PZI returns less than one or quests.EZF is false.
                if (completed < 1 || !this.quests.EZF)
                {
                    this.WKA.OEF();
                    return;
                }

                this.WKA.UEF(completed.ToString());
            }

            /// <summary>
            /// Called every frame from Update once currentEvent is set; the cached UA makes it
            /// return early until the countdown value changes.
            /// </summary>
            private void UpdateEventTimer()
            {
                WNF state = this.gameState.RXF;
                BEI features = state.FF;
                this.currentEvent = features.FreeMagicLotteryCountdown;

                if (this.lastEventTimeLeft == this.currentEvent.UA)
                {
                    return;
                }

                this.lastEventTimeLeft = this.currentEvent.UA;
                // Having lottery tokens counts as finished: XKA and NKA then show and LKA's parent
                // is hidden. Otherwise LKA.AI receives UA cast to int.
                bool finished = this.currentEvent.Finished || this.hasLotteryTokens;

                if (!finished)
                {
                    this.LKA.AI((int)this.currentEvent.UA, 2);
                }

                this.XKA.SetActive(finished);
                this.NKA.SetActive(finished);

                this.LKA.transform.parent.gameObject.SetActive(!finished);
            }

            private void UpdateLotteryFlag()
            {
                // Short-circuit: when gameState.LIJ is false the item list is not queried and the
                // flag is false.
                this.hasLotteryTokens = this.gameState.LIJ
                           && this.gameState.RXF.IF.AA(ItemType.LotteryToken).Count > 0;
            }

            [UsedImplicitly]
            private void Update()
            {
                // UpdateTimers runs on every frame; the event timer runs only after currentEvent
                // has been set.
                this.UpdateTimers();
                if (this.currentEvent != null)
                {
                    this.UpdateEventTimer();
                }
            }

            /// <summary>
            /// Updates the time displays
            /// </summary>
            private void UpdateTimers()
            {
                // Nothing is polled while gameState.LIJ is false, and the visibility flags keep
                // their values.
                if (!this.gameState.LIJ)
                {
                    return;
                }

                WNF state = this.gameState.RXF;
                // All three blocks follow one pattern: a positive value activates the display once
                // and calls AI only on change, and zero or below deactivates it once. Example:
                // polled values 5, 5, 4 give two AI calls. Values are cast from long to int for
                // AI.
                long firstTimeLeft = state.CF.JA();
                if (firstTimeLeft > 0)
                {
                    if (!this.firstTimerVisible)
                    {
                        this.ZM.gameObject.SetActive(true);
                        this.firstTimerVisible = true;
                    }

                    if (firstTimeLeft != this.firstTimerLastValue)
                    {
                        this.firstTimerLastValue = firstTimeLeft;
                        this.ZM.AI((int)firstTimeLeft, 2);
                    }
                }
                else
                {
                    if (this.firstTimerVisible)
                    {
                        this.ZM.gameObject.SetActive(false);
                        this.firstTimerVisible = false;
                    }
                }

                long secondTimeLeft = state.RF.JA();
                if (secondTimeLeft > 0)
                {
                    if (!this.secondTimerVisible)
                    {
                        this.VM.gameObject.SetActive(true);
                        this.secondTimerVisible = true;
                    }

                    if (secondTimeLeft != this.secondTimerLastValue)
                    {
                        this.secondTimerLastValue = secondTimeLeft;
                        this.VM.AI((int)secondTimeLeft, 2);
                    }
                }
                else
                {
                    if (this.secondTimerVisible)
                    {
                        this.VM.gameObject.SetActive(false);
                        this.secondTimerVisible = false;
                    }
                }

                long thirdTimeLeft = state.HF.JA();
                if (thirdTimeLeft > 0)
                {
                    if (!this.thirdTimerVisible)
                    {
                        this.BM.gameObject.SetActive(true);
                        this.thirdTimerVisible = true;
                    }

                    if (thirdTimeLeft != this.thirdTimerLastValue)
                    {
                        this.thirdTimerLastValue = thirdTimeLeft;
                        this.BM.AI((int)thirdTimeLeft, 2);
                    }
                }
                else
                {
                    if (this.thirdTimerVisible)
                    {
                        this.BM.gameObject.SetActive(false);
                        this.thirdTimerVisible = false;
                    }
                }
            }

            #endregion

            #region Animations

            #region Buttons

            /// <summary>
            /// The outward leg takes 60 percent of duration and the return 40 percent: with 0.3
            /// that is 0.18 out to the bounce position and 0.12 back, both eased by RAA.
            /// </summary>
            private IEnumerator BounceMapButton(float duration)
            {
                yield return TaskObject.LA(
                    duration * 0.6f,
                    t => this.HKA.ZFF.anchoredPosition = Vector3.Lerp(
                        this.mapButtonRestPosition,
                        this.mapButtonBouncePosition,
                        this.RAA.Evaluate(t)));

                yield return TaskObject.LA(
                    duration * 0.4f,
                    t => this.HKA.ZFF.anchoredPosition = Vector3.Lerp(
                        this.mapButtonBouncePosition,
                        this.mapButtonRestPosition,
                        this.RAA.Evaluate(t)));
            }

            private void OnNextEventButtonClicked()
            {
                // Unity's StopAllCoroutines stops every coroutine started on this MonoBehaviour
                // before the new slide begins.
                this.StopAllCoroutines();
                this.selectedEventButton++;
                // Wraps past the last button, e.g. with three buttons an index of 2 becomes 0.
                this.selectedEventButton = this.selectedEventButton % this.EAA.Length;
                this.HAA.KA(this.selectedEventButton);
                // UMA is set to false here and back to true by the callback AnimateEventButtons
                // registers.
                this.GKA.UMA(false);
                MXF.Z(this, this.AnimateEventButtons());
            }

            private IEnumerator AnimateEventButtons()
            {
                // The callback given to TaskObject.Current.XA sets UMA(true) and places every
                // button at progress 1.0, the same end state GII produces.
                TaskObject.Current.XA(() =>
                {
                    this.GKA.UMA(true);
                    this.SetEventButtonsProgress(1.0f);
                });

                // The 0.4 lerp passes its progress straight to SetEventButtonsProgress.
                yield return TaskObject.LA(0.4f, this.SetEventButtonsProgress);
            }

            /// <summary>
            /// The button at selectedEventButton rises from 350 units below to its shown position
            /// along CAA, while every other button sinks along RAA. At progress 1 the positions are
            /// exact only if both curves evaluate to 1 there.
            /// </summary>
            private void SetEventButtonsProgress(float progress)
            {
                for (int i = 0; i < this.EAA.Length; i++)
                {
                    bool selected = i == this.selectedEventButton;
                    Vector3 from = selected ? this.eventButtonHiddenPosition : this.eventButtonShownPosition;
                    Vector3 to = selected ? this.eventButtonShownPosition : this.eventButtonHiddenPosition;
                    AnimationCurve curve = selected ? this.CAA : this.RAA;

                    this.EAA[i].localPosition = Vector3.Lerp(
                        from,
                        to,
                        curve.Evaluate(progress));
                }
            }

            /// <summary>
            /// Jumps to button a with no slide and without calling HAA.KA, which
            /// OnNextEventButtonClicked does call.
            /// </summary>
            public void GII(int a)
            {
                this.selectedEventButton = a;
                this.GKA.UMA(true);
                this.SetEventButtonsProgress(1.0f);
            }

            #endregion
            #endregion

            #region Events

            /// <summary>
            /// When VA.RA is true, NGF is called. Otherwise, if YA's result lacks the string
            /// watchtower, HUF shows RaidsUnavailable with a common.go button wired to
            /// GoToWatchtower.
            /// </summary>
            public void YII()
            {
                if (this.gameState.RXF.VA.RA)
                {
                    this.navigation.NGF();
                    return;
                }

                var buildings = this.gameState.RXF.VA.YA();
                if (!buildings.Contains("watchtower"))
                {
                    this.navigation.HUF(
                        "RaidsUnavailable",
                        EQF.RA("raids.missingwatchtower.message"),
                        new EHA(
                            "common.go",
                            this.GoToWatchtower));
                }
            }

            private void OnTutorialProgressed()
            {
                this.ApplyVisibility(
                    this.GetVisibilityState());
            }

            /// <summary>
            /// Gets the visibility state
            /// </summary>
            private VisibilityState GetVisibilityState()
            {
                // A negative step means EverythingRevealed. Otherwise the markers are checked from
                // latest to earliest and the first one reached wins. Example: if open_roster were
                // step 30 and battle_1_2_menu step 20, step 25 gives NavigationRevealed. Below
                // summon_great_open_menu the result is MostlyHidden.
                int step = this.tutorial.ZFJ;
                if (step < 0)
                {
                    return VisibilityState.EverythingRevealed;
                }

                int rosterStep = this.tutorial.VFJ("open_roster");
                if (step >= rosterStep)
                {
                    return VisibilityState.HeroesRevealed;
                }

                int battleStep = this.tutorial.VFJ("battle_1_2_menu");
                if (step >= battleStep)
                {
                    return VisibilityState.NavigationRevealed;
                }

                int missionsStep = this.tutorial.VFJ("missions_open_menu");
                if (step >= missionsStep)
                {
                    return VisibilityState.MissionsRevealed;
                }

                int summonStep = this.tutorial.VFJ("summon_great_open_menu");
                if (step >= summonStep)
                {
                    return VisibilityState.SummonRevealed;
                }

                return VisibilityState.MostlyHidden;
            }

            /// <summary>
            /// Handles the visibility of GUI elements
            /// </summary>
            /// <param name="state">New state</param>
            private void ApplyVisibility(VisibilityState state)
            {
                // LM uses > while UM uses >=, so at SummonRevealed only UM is active.
                this.LM.SetActive(state > VisibilityState.SummonRevealed);
                this.UM.SetActive(state >= VisibilityState.SummonRevealed);
                this.VKA.SEF = state >= VisibilityState.MissionsRevealed;
                this.HKA.SEF = state >= VisibilityState.NavigationRevealed;
                this.PKA.SEF = state >= VisibilityState.HeroesRevealed;
                this.YKA.SEF = state >= VisibilityState.EverythingRevealed;
                this.ZB.SEF = state >= VisibilityState.EverythingRevealed;
                this.KAA.SEF = state >= VisibilityState.EverythingRevealed;
                this.GKA.SEF = state >= VisibilityState.EverythingRevealed;
                this.SKA.SEF = state >= VisibilityState.EverythingRevealed;
                this.BKA.SEF = state >= VisibilityState.EverythingRevealed;
                this.MKA.SEF = state >= VisibilityState.EverythingRevealed;
                this.WM.SetActive(state >= VisibilityState.EverythingRevealed);
                this.HAA.gameObject.SetActive(state >= VisibilityState.EverythingRevealed);
                this.NM.FHF(state >= VisibilityState.EverythingRevealed);

                // The quests button needs the Quests feature enabled as well as full reveal.
                bool questsEnabled = this.gameConstants.PA.Quests.Enabled;
                this.WKA.SEF = state >= VisibilityState.EverythingRevealed && questsEnabled;

                // KKA and MM follow alliance and game state directly, regardless of the tutorial
                // state.
                this.KKA.SetActive(this.allianceState.JZF);
                this.MM.SetActive(this.gameState.RXF.VA.RA);

                bool rewardReceived = this.gameState.RXF.FF.FacebookRewardReceived;
                bool loggedOut = this.facebookLogin.CurrentState != FacebookSocialLoginHelper.State.LoggedIn;
                // The Facebook button's parent shows only with full reveal, when not LoggedIn,
                // when the reward is not received, and while OTF.JA minus JRF.PA stays below
                // OverlayButtonDuration.
                bool withinOffer = OTF.JA - JRF.PA < this.gameConstants.PA.Facebook.OverlayButtonDuration;

                this.QKA.transform.parent.gameObject.SetActive(state >= VisibilityState.EverythingRevealed && loggedOut && withinOffer && !rewardReceived);

                this.UpdateTributes();

                // WEF is set for raids without VA.RA, for alliance when EZF is false or the
                // feature is off, and for quests below the level requirement. These match the
                // checks in YII, OnAllianceClicked and OnQuestsClicked.
                this.YKA.WEF = !this.gameState.RXF.VA.RA;
                this.BKA.WEF = !this.allianceState.EZF || !this.gameConstants.PA.Alliance.Enabled;
                this.WKA.WEF = this.gameState.RXF.DA.XpLevel < this.gameConstants.PA.Quests.PlayerLevelRequirement;

                bool starred = this.quests.TZI;
                // Reads WKA.SEF assigned above, so this line must stay after that assignment.
                this.TKA.SetActive(starred && this.WKA.SEF); // Red dot
                this.WKA.TEF = starred ? IconType.ButtonQuestsStarred : IconType.ButtonQuests;
            }

            private void UpdateTributes()
            {
                // DKA is hidden unless HasActiveOffer and tributes.QAF are both true; only then
                // does VBI receive the countdown UA cast to int.
                bool enabled = this.gameState.RXF.FF.HasActiveOffer
                         && this.tributes.QAF;

                this.DKA.gameObject.SetActive(enabled);

                if (!enabled)
                {
                    return;
                }

                this.DKA.VBI(
                    (int)this.gameState.RXF.FF.Countdown.UA);
            }

            private void OnGemsClicked()
            {
                this.navigation.ASF(TabType.ShopGems);
            }

            private void OnMembershipClicked()
            {
                this.navigation.ASF(TabType.ShopGems);
            }

            private void OpenTopPlayers()
            {
                this.navigation.ZGF(TabType.TopPlayers);
            }

            private void OnMapClicked()
            {
                // Passes false, so the quests button slides out while the map opens.
                this.PlayOverlayTransition(this.OpenMap, false);
            }

            private void OpenBase()
            {
                this.navigation.VYF(null);
            }

            private void ExpandChatStep(float progress)
            {
                // PM stays active until progress reaches 0.8 and is off for the rest of the lerp.
                // At progress 0.5 the size is half of GAA.
                this.PM.SetActive(progress < 0.8f);
                this.SelfRect.sizeDelta = Vector2.Lerp(Vector2.zero, this.GAA, progress);
            }

            private void ShrinkChatStep(float progress)
            {
                // Mirrors ExpandChatStep, lerping from GAA down to zero with the same PM cutoff at
                // 0.8.
                this.PM.SetActive(progress < 0.8f);
                this.SelfRect.sizeDelta = Vector2.Lerp(this.GAA, Vector2.zero, progress);
            }

            private void OpenQuests()
            {
                this.navigation.XSF();
            }
            #endregion

            #region Transitions

            private void GoToWatchtower()
            {
                this.navigation.MYF(false);
            }

            private void OpenMap()
            {
                this.navigation.DYF(null);
            }
            #endregion
            #endregion
        }
    }
