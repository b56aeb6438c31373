/*
 * Keeps the game's stack of screens, OW, and owns every move between screens. SwitchTo empties the
 * stack before showing one screen, Push lays a screen over the current one, and YWF pops the top
 * and resumes the screen below it. Each of these hides the XU overlay first, logs the move, sets
 * each screen's Status, refreshes the overlay and raises GX. Each then tries to run one action
 * from a queue, which holds reward and result dialogs until BHF allows them. Dialogs are cloned
 * from prefab fields, wrapped in a PXA frame and pushed like any other screen. Game events
 * subscribed in Awake feed the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DarkTonic.MasterAudio;
using Facebook.Unity;
using Fabric.Crashlytics;
using GameLogic;
using GameLogic.Alliance;
using GameLogic.Inbox;
using GameLogic.Map;
using GameLogic.Tutorials;
using GameUI.View.Battle;
using JetBrains.Annotations;
using Networking.Main;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace A
{
    /// <summary>
    /// Tracks the screens with Status values: LTA.KA for the top screen, LTA.Z for screens below it
    /// and LTA.I for closed ones. Other code reads LTA.Z to know which screens need a refresh when
    /// they resume.
    /// </summary>
    public sealed class UXA : Service
    {
        /// <summary>
        /// The screen stack. It is a List, but the code uses it only through Push, Pop and Peek,
        /// plus Contains and index loops. Only SwitchTo, Push and YWF change it.
        /// </summary>
        [UsedImplicitly] public List<XTA> OW = new List<XTA>();
        /// <summary>
        /// Prefab references set in the inspector. Screens such as DW, NW, UT and JU are reused
        /// each time they are shown; the dialog prefabs below are cloned with Object.Instantiate
        /// each time.
        /// </summary>
        [SerializeField, UsedImplicitly, Header("Activities")] private Battle XW;
        [SerializeField, UsedImplicitly] private VAF LW;
        [SerializeField, UsedImplicitly] private OAF QW;
        [SerializeField, UsedImplicitly] private ICF DW;
        [SerializeField, UsedImplicitly] private WNA NW;
        [SerializeField, UsedImplicitly] private DJF PW;
        [SerializeField, UsedImplicitly] private KSF ZW;
        [SerializeField, UsedImplicitly] private TitanInfoDialog VW;
        [SerializeField, UsedImplicitly] private TitanResultsDialog BW;
        [SerializeField, UsedImplicitly] private ReconnectScene MW;
        [SerializeField, UsedImplicitly] private EVA KT;
        [SerializeField, UsedImplicitly] private NVA AT;
        [SerializeField, UsedImplicitly] private WatchtowerController FT;
        [SerializeField, UsedImplicitly] private EPA IT;
        [SerializeField, UsedImplicitly] private TPA JT;
        [SerializeField, UsedImplicitly] private IJF ET;
        [SerializeField, UsedImplicitly] private PZA CT;
        [SerializeField, UsedImplicitly] private TIF RT;
        [SerializeField, UsedImplicitly] private OIF HT;
        [SerializeField, UsedImplicitly] private TroopAdvancingScreenWidget GT;
        [SerializeField, UsedImplicitly] private TroopAdvancingResultsWidget YT;
        [SerializeField, UsedImplicitly] private FIF WT;
        [SerializeField, UsedImplicitly] private IIF TT;
        [SerializeField, UsedImplicitly] private KYF UT;
        [SerializeField, UsedImplicitly] private FEF OT;
        [SerializeField, UsedImplicitly] private OEF XT;
        [SerializeField, UsedImplicitly] private LEF QT;
        [SerializeField, UsedImplicitly] private ZHF DT;
        [SerializeField, UsedImplicitly] private OHF NT;
        [SerializeField, UsedImplicitly] private IGF PT;
        [SerializeField, UsedImplicitly] private SHF ZT;
        [SerializeField, UsedImplicitly] private LeaderBoardType VT;
        [SerializeField, UsedImplicitly] private AHF BT;
        [SerializeField, UsedImplicitly] private GEF MT;
        [SerializeField, UsedImplicitly] private InventoryMenu KU;
        [SerializeField, UsedImplicitly] private PFF AU;
        [SerializeField, UsedImplicitly] private PCF FU;
        [SerializeField, UsedImplicitly] private ARF IU;
        [SerializeField, UsedImplicitly] private VWF JU;
        [SerializeField, UsedImplicitly] private WWF EU;
        [SerializeField, UsedImplicitly] private RFF CU;
        [SerializeField, UsedImplicitly] private ERF RU;
        [SerializeField, UsedImplicitly] private InboxMenu HU;
        [SerializeField, UsedImplicitly] private BLA GU;
        [SerializeField, UsedImplicitly] private TitanHuntResultsDialog YU;
        [SerializeField, UsedImplicitly] private XGF SU;
        [SerializeField, UsedImplicitly] private LRF WU;
        [SerializeField, UsedImplicitly] private LGA TU;
        [SerializeField, UsedImplicitly] private UGA UU;
        [SerializeField, UsedImplicitly, Header("Misc")] private GGA XU;
        [SerializeField, UsedImplicitly] private NWF LU;
        [SerializeField, UsedImplicitly] private TSA QU;
        [SerializeField, UsedImplicitly] private HZA DU;
        /// <summary>
        /// Time of the last back press that showed the exit toast, in the units of XLF.HA.WA. It
        /// starts at 0, so the first press only quits if the clock reads 3000 or less.
        /// </summary>
        private long lastBackPressTime;
        /// <summary>
        /// Container handed to every PXA dialog frame in CreateDialog, and exposed as SWF.
        /// </summary>
        [SerializeField, UsedImplicitly, Header("Dialogs")] private RectTransform ZU;
        [SerializeField, UsedImplicitly] private PXA VU;
        [SerializeField, UsedImplicitly] private MGA BU;
        [SerializeField, UsedImplicitly] private XZA MU;
        [SerializeField, UsedImplicitly] private MZA KO;
        [SerializeField, UsedImplicitly] private DZA AO;
        [SerializeField, UsedImplicitly] private APA FO;
        [SerializeField, UsedImplicitly] private MPA IO;
        [SerializeField, UsedImplicitly] private PHA JO;
        [SerializeField, UsedImplicitly] private KGA EO;
        [SerializeField, UsedImplicitly] private HYA CO;
        [SerializeField, UsedImplicitly] private OVA RO;
        [SerializeField, UsedImplicitly] private YGF HO;
        [SerializeField, UsedImplicitly] private SGF GO;
        [SerializeField, UsedImplicitly] private WGF YO;
        [SerializeField, UsedImplicitly] private IYF SO;
        [SerializeField, UsedImplicitly] private UGF WO;
        [SerializeField, UsedImplicitly] private NCF TO;
        [SerializeField, UsedImplicitly] private PGF UO;
        [SerializeField, UsedImplicitly] private ReadMailDialog OO;
        [SerializeField, UsedImplicitly] private SDA XO;
        [SerializeField, UsedImplicitly] private GDA LO;
        [SerializeField, UsedImplicitly] private UDA QO;
        [SerializeField, UsedImplicitly] private WDA DO;
        [SerializeField, UsedImplicitly] private ZGF NO;
        [SerializeField, UsedImplicitly] private PQA PO;
        [SerializeField, UsedImplicitly] private DQA ZO;
        [SerializeField, UsedImplicitly] private FacebookConnectDialog VO;
        [SerializeField, UsedImplicitly] private DYA BO;
        [SerializeField, UsedImplicitly] private TGA MO;
        [SerializeField, UsedImplicitly] private KRF KX;
        [SerializeField, UsedImplicitly] private UHA AX;
        [SerializeField, UsedImplicitly] private IYA FX;
        [SerializeField, UsedImplicitly] private TGF IX;
        [SerializeField, UsedImplicitly] private WPA JX;
        [SerializeField, UsedImplicitly] private LFF EX;
        [SerializeField, UsedImplicitly] private KIF CX;
        [SerializeField, UsedImplicitly] private TFF RX;
        [SerializeField, UsedImplicitly] private FacebookLikeUsDialog HX;
        /// <summary>
        /// Backing delegate for GX. It is raised with the new top screen after each switch, push,
        /// or pop that leaves a screen on the stack.
        /// </summary>
        private Action<XTA> activityChanged;
        /// <summary>
        /// Backing delegate for YX. Only JGF raises it, just before it switches to the reconnect
        /// scene.
        /// </summary>
        private Action fullscreenOpening;
        /// <summary>
        /// Actions held back by KGF until BHF is true. They are run one at a time, oldest first, by
        /// RunPendingAction.
        /// </summary>
        private readonly Queue<Action> pendingActions = new Queue<Action>();

        public bool PHF
        {
            // True when any screen is on the stack. ZHF and BHF check this first, so neither peeks
            // into an empty stack.
            get { return OW.Count > 0; }
        }

        public XTA ZHF
        {
            get { return PHF ? OW.Peek() : null; }
        }

        public bool AutomaticallySwitchingActivities
        {
            get { return automaticallySwitchingActivities; }
            set { automaticallySwitchingActivities = value; }
        }

        /// <summary>
        /// Only read and written through its property. Nothing in this class acts on its value.
        /// </summary>
        private bool automaticallySwitchingActivities;

        public bool VHF
        {
            // Tracks whether the LU guide overlay's component is active and enabled. The VSF, BSF,
            // MSF and KWF overloads activate it, and AWF deactivates it. RTF, YTF, WTF and TTF
            // check it and show no dialog while it is on.
            get { return LU.isActiveAndEnabled; }
        }

        public bool BHF
        {
            get
            {
                // Gate for queued actions. All four must hold: a screen is on the stack, the top
                // screen's PMA is true, game.LIJ is true, and the player's tutorial state passes
                // IA(TutorialType.Onboarding). If any one fails, KGF queues its action instead of
                // running it.
                return PHF && ZHF.PMA && game.LIJ &&
                       game.RXF.PA.IA(TutorialType.Onboarding);
            }
        }

        public HZA MHF
        {
            get { return DU; }
        }

        public bool ZMA
        {
            get
            {
                // Scans the whole stack, not just the top. One screen with ZMA set is enough to
                // make this true.
                for (int index = 0; index < OW.Count; index++)
                    if (OW[index].ZMA)
                        return true;

                return false;
            }
        }

        [UsedImplicitly]
        private void Update()
        {
            // On Android, Unity reports the hardware back button as KeyCode.Escape, so this one
            // check covers both the key and the button.
            if (Input.GetKeyUp(KeyCode.Escape))
                HandleBackButton();
        }

        public event Action<XTA> GX
        {
            // The add and remove accessors are marked Synchronized, so they lock on this instance
            // while they change the delegate. Raising the event takes no lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.activityChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.activityChanged -= value; }
        }

        public event Action YX
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.fullscreenOpening += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.fullscreenOpening -= value; }
        }

        /// <summary>
        /// Runs the action at once when BHF allows it. Otherwise the action is queued, and a later
        /// transition runs it. Every reward, purchase and result dialog raised by a game event goes
        /// through here.
        /// </summary>
        public void KGF(Action action)
        {
            if (BHF)
                action.I();
            else
                this.pendingActions.Enqueue(action);
        }

        /// <summary>
        /// Runs at most one queued action per call. Push, SwitchTo and YWF all end by calling this,
        /// so the queue drains one entry per transition. An action that pushes a dialog starts the
        /// next check itself.
        /// </summary>
        private void RunPendingAction()
        {
            if (!BHF)
                return;

            // Pending PvP results come before the queue. If ZYF finds any, it pushes their screen
            // and returns true, and queued actions wait for a later transition.
            if (ZYF())
                return;

            if (this.pendingActions.Count == 0)
                return;

            this.pendingActions.Dequeue().I();
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Sets up the LU overlay before this class subscribes to lightweight notifications
            // from the server connection.
            LU.ZAJ();
            this.messenger.TEJ<ShowLightweightNotification>(OnLightweightNotification);
        }

        [UsedImplicitly]
        protected override void Awake()
        {
            base.Awake();
            // Game events turn into queued dialogs: granted rewards, gem purchases, completed
            // mystic visions and applied pending operations.
            game.HQ += OnRewardsGranted;
            game.GQ += OnProductPurchased;
            game.XQ += OnMysticVisionCompleted;
            game.LQ += OnPendingOperationApplied;
        }

        private void HandleBackButton()
        {
            if (OW.Count <= 0)
                return;

            XTA top = OW.Peek();

            bool loggedIn = game.LIJ;
            // During any tutorial, both the top screen's own back handling and the pop are
            // skipped, so Back can only arm or trigger the quit.
            bool inTutorial = loggedIn && game.RXF.PA.CurrentTutorialType != TutorialType.None;

            // DMA lets the top screen handle Back itself. A true result means it did, and nothing
            // else happens.
            if (!inTutorial && top.DMA())
                return;

            // Back pops the top screen only if another screen lies under it. When there is only
            // one screen, or a tutorial is running, Back goes to the double-press quit instead.
            if (!inTutorial && OW.Count > 1)
                YWF();
            else
            {
                long now = XLF.HA.WA;

                // A second press within 3000 units of the first quits. For example, a toast at
                // 10000 followed by a press at 12500 quits, since 13000 >= 12500. A press at 14000
                // instead shows the toast again and restarts the window.
                if (this.lastBackPressTime + 3000 >= now)
                {
                    JLA.SDF("Quitting app due to \"Back\" button");
                    Application.Quit();
                }
                else
                {
                    this.lastBackPressTime = now;
                    // The toast lasts 3000, the same length as the quit window.
                    PCA.KA(JQF.WF("toast.press_back_to_exit", null), 3000);
                }
            }
        }

        private void OnLightweightNotification(ShowLightweightNotification notification)
        {
            // When JQF.OF accepts the key, the notification's Params are passed as format
            // arguments. Null Params become an empty array. When JQF.OF rejects the key, the text
            // comes from JQF.ZA with no arguments. Both toasts use duration 300.
            if (JQF.OF(notification.Key))
            {
                object[] parameters = notification.Params != null ? notification.Params.ToArray() : new object[0];
                object[] arguments = parameters;
                EQF text = EQF.JA(notification.Key, arguments);
                this.NSF(text, 300);
            }
            else
            {
                this.NSF(JQF.ZA(notification.Key), 300);
            }
        }

        /// <summary>
        /// DW and WU each set up their own overlay. Any other screen updates the MHF overlay with
        /// its SW value, but only when its LMA is true; otherwise the overlay is left as it is.
        /// </summary>
        private void UpdateOverlay(XTA activity)
        {
            if (activity == DW)
                DW.IGF();
            else if (activity == WU)
                WU.IGF(false);
            else if (activity.LMA)
                MHF.JFI(activity.SW);
        }

        /// <summary>
        /// Hides the LU guide overlay and raises YX, then clears the whole stack down to the
        /// reconnect scene MW. When openShop is true, the shop UT also gets HMI during setup.
        /// </summary>
        public void JGF(bool openShop)
        {
            AWF();
            this.fullscreenOpening.I();
            SwitchTo(MW, delegate
            {
                DW.WDI();
                MW.ED = openShop;

                if (openShop)
                {
                    UT.HMI();
                }
            });
        }

        public void EGF(LevelId level)
        {
            // Each small wrapper below pushes one screen. The delegate is Push's prepare step: it
            // runs after the screens below are suspended and before the screen is pushed and gets
            // GMA, so the screen is set up before it shows.
            this.Push(this.PW, delegate { this.PW.ECF(level); });
        }

        public void CGF(LevelId level)
        {
            this.Push(this.ZT, delegate { this.ZT.ECF(level); });
        }

        public void RGF()
        {
            this.Push(ET);
        }

        public void HGF(string id)
        {
            this.Push(RT, delegate { RT.ECF(id); });
        }

        public void GGF(string id, int first, int second, int third, List<Sprite> sprites)
        {
            this.Push(HT, delegate { HT.ECF(id, first, second, third, sprites); });
        }

        public void YGF(string id)
        {
            this.Push(WT, delegate { WT.ECF(id); });
        }

        public void SGF(string id, KNF details)
        {
            this.Push(TT, delegate { TT.ECF(id, details); });
        }

        public void WGF()
        {
            this.Push(CT);
        }

        public void TGF(string id)
        {
            this.Push(GT, delegate { GT.Initialize(id); });
        }

        public void UGF(string id, int first, int second, List<Sprite> sprites)
        {
            this.Push(YT, delegate { YT.Initialize(id, first, second, sprites); });
        }

        /// <summary>
        /// Marks screens that are currently suspended (Status LTA.Z) to refresh when they resume.
        /// JSF calls this before pushing XT; other callers are not shown.
        /// </summary>
        public void OGF()
        {
            ET.RefreshViewOnResume = ET.Status == LTA.Z;
            RT.RefreshViewOnResume = RT.Status == LTA.Z;
            ZW.RefreshViewOnResume = ZW.Status == LTA.Z;
            PT.RefreshViewOnResume = PT.Status == LTA.Z;
            DT.RefreshViewOnResume = DT.Status == LTA.Z;
        }

        public void XGF()
        {
            // The same pattern as OGF, but for a different set of screens. ZW, PT and DT are in
            // both sets.
            CT.RefreshViewOnResume = this.CT.Status == LTA.Z;
            GT.RefreshViewOnResume = this.GT.Status == LTA.Z;
            ZW.RefreshViewOnResume = ZW.Status == LTA.Z;
            PT.RefreshViewOnResume = PT.Status == LTA.Z;
            DT.RefreshViewOnResume = DT.Status == LTA.Z;
        }

        public void LGF()
        {
            // Only the inventory menu KU is marked. WUF calls this after using a refill item.
            KU.RefreshViewOnResume = KU.Status == LTA.Z;
        }

        /// <summary>
        /// Passes level straight to DT.ECF, including null when no level is given.
        /// </summary>
        public void QGF(LevelId level = null)
        {
            this.Push(DT, delegate { DT.ECF(level); });
        }

        public void DGF(string id, int value)
        {
            this.Push(DT, delegate { DT.VVI(id, value); });
        }

        public void NGF()
        {
            this.Push(PT);
        }

        public void PGF(string playerId, bool flag = false)
        {
            this.Push(NT, delegate { NT.ECF(playerId, this.GU.HPF, flag); });
        }

        public void ZGF(TabType tab)
        {
            this.Push(VT, delegate { VT.ECF(tab); });
        }

        public void VGF(Dictionary<int, PvpBattleResult> entries)
        {
            this.Push(BT, delegate { BT.ECF(entries); });
        }

        public void BGF(TeamEditType editType, LevelId level = null, int slot = -1)
        {
            // Default slot is -1. ECF receives null for the titan id and -1 for the quest index,
            // which MGF and KYF fill in for their own team-edit types.
            this.Push(ZW, delegate { ZW.ECF(editType, level, null, -1, slot); });
        }

        public void MGF(LevelId level, int questIndex)
        {
            this.Push(ZW, delegate { ZW.ECF(TeamEditType.QuestBattlePreparation, level, null, questIndex); });
        }

        public void KYF(string titanId)
        {
            this.Push(ZW, delegate { ZW.ECF(TeamEditType.TitanBattlePreparation, null, titanId); });
        }

        public void AYF(string titanId)
        {
            // mustBeAlive is false, so the titan only has to match the current online titan's id.
            // Its health and escape time are not checked before the info screen shows.
            WithTitan(titanId, false, ShowTitan);
        }

        public void FYF(KVF info)
        {
            // The results dialog needs the titan object, so WithTitan resolves it first. The
            // results then replace the whole stack through SwitchTo.
            WithTitan(info.DA, false, delegate(TitanBattle titan)
            {
                SwitchTo(this.BW, delegate { this.BW.Setup(titan, info); });
            });
        }

        public void IYF(LevelId level, int value)
        {
            // Battles always replace the whole stack through SwitchTo, never Push.
            SwitchTo(XW, delegate { XW.StartPveBattle(level, value); });
        }

        public void JYF(LevelId level, int value, bool flag)
        {
            SwitchTo(XW, delegate { XW.StartPvpBattle(level, value, flag); });
        }

        public void EYF(string titanId, int value)
        {
            // Starting a battle requires a live titan: WithTitan is called with mustBeAlive true.
            WithTitan(titanId, true, delegate(TitanBattle titan)
            {
                SwitchTo(this.XW, delegate { this.XW.StartTitanBattle(titan, value); });
            });
        }

        public void CYF(LevelId level, int first, int second)
        {
            SwitchTo(XW, delegate { XW.BeforeQuestBattleMethod(level, first, second); });
        }

        public void RYF(Action callback, LevelId level)
        {
            SwitchTo(XW, delegate { XW.OnboardingTutorial(callback, level); });
        }

        public void HYF()
        {
            // Acts on the battle screen directly, with no screen transition.
            XW.ConfirmAction();
        }

        public void GYF(MZF battle, bool first, PAF result, bool second)
        {
            SwitchTo(LW, delegate { LW.ECF(battle, first, result, second); });
        }

        public void YYF(BZF battle, AEI rewards, PAF result)
        {
            this.Push(QW, delegate { QW.JTI(battle, rewards, result); });
        }

        public void SYF(AVF battle, AEI rewards, PAF result)
        {
            this.Push(QW, delegate { QW.ETI(battle, rewards, result); });
        }

        public void WYF(TitanResultOperation data)
        {
            this.Push(YU, delegate { YU.Setup(data); });
        }

        public void TYF()
        {
            // Pushes the offer screen SU only when logged in and the shop reports an active offer.
            // Otherwise it does nothing.
            if (game.LIJ && game.RXF.FF.HasActiveOffer)
                this.Push(SU);
        }

        public void UYF(string id)
        {
            this.Push(KT, delegate { KT.ECF(id); });
        }

        public void OYF(string id)
        {
            this.Push(AT, delegate { AT.ECF(id); });
        }

        public void XYF(string id)
        {
            // IT and JT get the base screen NW as a second argument, whether or not NW is on the
            // stack.
            this.Push(IT, delegate { IT.ECF(id, this.NW); });
        }

        public void LYF(string id)
        {
            this.Push(JT, delegate { JT.ECF(id, this.NW); });
        }

        public void QYF()
        {
            this.Push(FT);
        }

        public void DYF(VZF target = null, bool flag = false, Action onSwitched = null)
        {
            // The optional onSwitched runs after DW is on the stack and active, just before the
            // pending-action check.
            SwitchTo(DW, delegate { DW.ECF(target, flag); }, onSwitched);
        }

        public void NYF(LevelId level, bool flag = false)
        {
            // WDI and ECF(null, false) run while the stack is empty. After DW is active, TDI runs
            // only when flag is true, and then ODI(level) runs.
            SwitchTo(DW, delegate
            {
                DW.WDI();
                DW.ECF(null, false);
            }, delegate
            {
                if (flag)
                    DW.TDI();

                DW.ODI(level);
            });
        }

        [UsedImplicitly, ContextMenu("Start base")]
        public void PYF()
        {
            VYF();
        }

        public bool ZYF()
        {
            // Reads pending PvP results from game.RXF.SF.AA(). If there are any, it pushes the
            // results screen BT and returns true; that true result makes RunPendingAction stop.
            Dictionary<int, PvpBattleResult> entries = game.RXF.SF.AA();
            if (entries.Count > 0)
            {
                VGF(entries);
                return true;
            }

            return false;
        }

        public void VYF(Action prepare = null)
        {
            SwitchTo(this.NW, prepare);
        }

        /// <summary>
        /// Runs the action on the base screen NW. If NW is not on top, even if it is lower in the
        /// stack, the whole stack is replaced by NW and the action runs after the switch. If NW is
        /// already on top, the action runs at once.
        /// </summary>
        public void BYF(Action action)
        {
            if (ZHF != this.NW)
                SwitchTo(this.NW, null, action);
            else
                action.I();
        }

        public void MYF(bool flag)
        {
            BYF(delegate { this.NW.ZMF(flag); });
        }

        public bool KSF()
        {
            // Looks through the whole stack. It switches to NW and returns true only when NW is
            // nowhere on it; if NW is anywhere in the stack, nothing changes and it returns false.
            if (!OW.Contains(this.NW))
            {
                SwitchTo(this.NW);
                return true;
            }

            return false;
        }

        public void ASF(TabType tab = TabType.ShopGems)
        {
            this.Push(UT, delegate { UT.ECF(tab); });
        }

        public void FSF()
        {
            this.Push(this.OT);
        }

        public void ISF(LotteryProduct data)
        {
            this.Push(MT, delegate { MT.ECF(data); });
        }

        public void JSF(List<CatalogueEntity> items, Action onDone)
        {
            // An empty list calls onDone at once and shows no screen. Otherwise suspended screens
            // are marked for refresh before XT opens, and XT receives onDone.
            if (items.Count == 0)
            {
                onDone.I();
                return;
            }

            OGF();

            this.Push(XT, delegate { XT.ECF(items, onDone); });
        }

        public void ESF(List<CatalogueEntity> items, List<HeroDefinition> equipment)
        {
            this.Push(QT, delegate { QT.ECF(items, equipment); });
        }

        public void CSF()
        {
            this.Push(KU);
        }

        public void RSF()
        {
            this.Push(AU);
        }

        public void HSF()
        {
            this.Push(FU);
        }

        public void GSF()
        {
            this.Push(IU);
        }

        public void YSF(TutorialStep step, Action onDone)
        {
            // Read before SwitchTo, which changes the top screen. ECF therefore learns whether JU
            // was already showing before this call.
            bool wasHidden = ZHF != this.JU;
            SwitchTo(JU, delegate { JU.ECF(onDone, step, wasHidden); });
        }

        public void SSF()
        {
            SwitchTo(this.EU);
        }

        public void WSF(ChatChannel channel)
        {
            this.Push(CU, delegate { CU.ECF(channel); });
        }

        public void TSF()
        {
            this.Push(this.RU);
        }

        public void USF()
        {
            this.Push(this.HU);
        }

        public void OSF()
        {
            // The prepare step is GU's own ECF method, passed as a method group.
            this.Push(this.GU, this.GU.ECF);
        }

        public void XSF()
        {
            SwitchTo(this.WU);
        }

        [UsedImplicitly, ContextMenu("Show Rating Dialog")]
        public void LSF()
        {
            this.Push(this.TU, this.TU.ECF);
        }

        public void QSF(bool flag)
        {
            this.Push(this.UU, delegate { UU.ECF(flag); });
        }

        public void QHF(EQF title, EQF text, RectTransform target, int offset = 0, TextAnchor alignment = TextAnchor.MiddleCenter,
            GGA.VerticalPosition position = GGA.VerticalPosition.Auto, TNF details = null)
        {
            // Both QHF overloads only forward to the XU overlay. Every screen transition hides XU
            // again through DSF.
            XU.YA(title, text, offset, target, alignment, position, details);
        }

        public void QHF(EQF text, RectTransform target, GGA.VerticalPosition position = GGA.VerticalPosition.Auto,
            params EHA[] buttons)
        {
            XU.YA(text, target, position, buttons);
        }

        public void DSF()
        {
            // Called at the start of every SwitchTo, Push and YWF, so an XU overlay never outlives
            // a screen change.
            XU.gameObject.SetActive(false);
        }

        public void NSF(EQF text, int duration = 0, bool clear = false)
        {
            QU.HHF(text, duration, clear);
        }

        public void PSF(string error)
        {
            // The error string goes through JQF.IE, and the result is wrapped with EQF.RA before
            // it is shown as a toast.
            NSF(EQF.RA(JQF.IE(error)));
        }

        public void ZSF(string key)
        {
            NSF(JQF.DI(key));
        }

        public void YHF(ResourceType resource, int amount, AYA source, Transform target, float delay,
            float duration = 1, Action onDone = null)
        {
            QU.YHF(resource, amount, source, target, delay, duration, onDone);
        }

        public void VSF(HandOrientation orientation, EQF text, TextAnchor alignment, bool flag, MessageBoxAnchors anchors, RectTransform first,
            RectTransform second)
        {
            // Each of these overlay entry points sets LU's GameObject active before calling into
            // LU, which makes VHF true until AWF turns it off.
            LU.gameObject.SetActive(true);
            LU.VSF(orientation, text, alignment, flag, anchors, first, second);
        }

        public void BSF(Action onClick, ArrowPosition arrow, EQF text, TextAnchor alignment,
            bool flag, MessageBoxAnchors anchors, params RectTransform[] targets)
        {
            LU.gameObject.SetActive(true);
            // This overload always passes false as LU.VAJ's third argument.
            LU.VAJ(onClick, arrow, false, text, alignment, flag, anchors, targets);
        }

        public void BSF(RectTransform target, Action onClick, ArrowPosition arrow = ArrowPosition.None, EQF text = null,
            TextAnchor alignment = TextAnchor.MiddleCenter, bool first = true, bool second = true)
        {
            LU.gameObject.SetActive(true);
            LU.VAJ(target, onClick, arrow, text, alignment, first, second);
        }

        public void MSF(Action onClick, EQF text, TextAnchor textAlignment = TextAnchor.MiddleCenter, Sprite image = null,
            TextAnchor imageAlignment = TextAnchor.MiddleCenter, bool flag = true)
        {
            LU.gameObject.SetActive(true);
            LU.MAJ(onClick, text, textAlignment, image, imageAlignment, flag);
        }

        public void KWF()
        {
            LU.gameObject.SetActive(true);
            LU.KFJ();
        }

        public void AWF()
        {
            // Turning LU off makes VHF false, so the dialogs that check VHF can show again.
            LU.gameObject.SetActive(false);
        }

        /// <summary>
        /// These fields are marked [SXF] and are never assigned in this class.
        /// </summary>
        [SXF] private ALA game;
        [SXF] private OWA content;
        [SXF] private UOF analytics;
        [SXF] private TQA onlineService;
        [SXF] private ServerConnection messenger;
        private void WithTitan(string titanId, bool mustBeAlive, Action<TitanBattle> action)
        {
            // Only the titan in onlineService.DNF can be used. With mustBeAlive, it also needs YA
            // above 0 and an EscapeTime later than the player's current Time.
            TitanBattle titan = this.onlineService.DNF;
            if (titan != null && titan.Id == titanId && (!mustBeAlive || (titan.YA > 0 && titan.EscapeTime > this.game.RXF.Time)))
            {
                action(titan);
            }
            else
            {
                // On a miss, the stack is first replaced with DW through DYF, and then the
                // TitanNotFound dialog is pushed on top of it.
                DYF();
                WWF("TitanNotFound", EQF.RA("titan.notfound.title"), EQF.RA("titan.notfound.message"));
            }
        }

        public OperationResult IWF(HZF building, Action onDone = null)
        {
            // Forwards to the base screen and returns its OperationResult without switching
            // screens.
            return this.NW.LBF(building, onDone);
        }

        private void SwitchTo(XTA activity, Action prepare = null, Action onSwitched = null)
        {
            // Captured before the stack is cleared, so OnSwitched and the log can still name the
            // screen being left.
            XTA previous = OW.Count > 0 ? OW.Peek() : null;

            try
            {
                DSF();

                // Every screen is closed: its Status is set to LTA.I and QMA is called. This
                // happens before prepare runs, so prepare always sees an empty stack.
                while (OW.Count > 0)
                {
                    XTA closing = OW.Pop();
                    closing.Status = LTA.I;
                    closing.QMA();
                }

                LogTransition("Switch", previous, activity);

                prepare.I();

                OW.Push(activity);
                activity.Status = LTA.KA;

                UpdateOverlay(activity);

                // OnSwitched runs only for SwitchTo; Push and YWF do not call it. It runs before
                // the new screen's GMA.
                OnSwitched(previous, activity);

                activity.GMA();
                // Order matters: GX listeners and onSwitched see the new screen already active.
                // The pending-action check comes last, so a queued dialog lands on top of the new
                // screen.
                this.activityChanged.I(activity);

                onSwitched.I();

                RunPendingAction();
            }
            catch (Exception exception)
            {
                // Any exception in the steps above goes to ReportFailure, which schedules a crash
                // unless the app is quitting.
                ReportFailure("Failed to switch to activity " + ActivityName(activity) + ".", exception);
            }
        }

        private void OnSwitched([CanBeNull] XTA previous, XTA current)
        {
            // Every switch except one to JU calls EWF on JU.
            if (current != JU)
                JU.EWF();

            // Unused assets are unloaded whenever a switch enters or leaves the base screen NW,
            // and on no other switch.
            if (previous == NW || current == NW)
            {
                Resources.UnloadUnusedAssets();
            }
        }

        private void ReportFailure(string message, Exception exception)
        {
            // While QXA.Quitting is set, failures are only logged.
            if (QXA.Quitting)
                JLA.GDF(message + ". Ignored because quitting.", exception);
            else
            {
                JLA.GDF("FATAL: " + message, exception);
                // In all other cases the failure is logged as FATAL and RWF is started, which
                // forces a Crashlytics crash one frame later.
                StartCoroutine(RWF());
            }
        }

        public static IEnumerator RWF()
        {
            // Waits one frame before Crashlytics.Crash() ends the process.
            yield return null;
            Crashlytics.Crash();
        }

        private void Push(XTA activity, Action prepare = null)
        {
            try
            {
                DSF();

                XTA previous = null;

                if (OW.Count > 0)
                {
                    previous = OW.Peek();
                    // The screens below are suspended only when the stack was not empty. The new
                    // screen's LMA is the starting value for SuspendActivities.
                    SuspendActivities(activity.LMA);
                }

                LogTransition("Push", previous, activity);

                // prepare runs after the screens below are suspended and before the new screen
                // joins the stack. So a failing prepare leaves the old screens suspended with no
                // new screen on top, and the failure goes to ReportFailure.
                prepare.I();

                OW.Push(activity);
                activity.Status = LTA.KA;

                // Push uses the same order as SwitchTo from here on, except that OnSwitched is
                // skipped.
                UpdateOverlay(activity);

                activity.GMA();
                this.activityChanged.I(activity);

                RunPendingAction();
            }
            catch (Exception exception)
            {
                ReportFailure("Failed to push activity " + ActivityName(activity), exception);
            }
        }

        /// <summary>
        /// Walks the stack from the highest index down to 0. Each screen gets BMA(!covered) and
        /// Status LTA.Z. Once a screen with LMA true has been passed, every lower-index screen gets
        /// BMA(false).
        /// </summary>
        private void SuspendActivities(bool covered)
        {
            for (int index = OW.Count - 1; index >= 0; index--)
            {
                XTA activity = OW[index];

                activity.BMA(!covered);
                activity.Status = LTA.Z;

                // Worked example: a new screen with LMA false, over [P with LMA true, Q with LMA
                // false]. Q gets BMA(true) and covered stays false. P gets BMA(true) and covered
                // becomes true, so any screens below P would get BMA(false). A new screen with LMA
                // true gives both BMA(false).
                covered |= activity.LMA;
            }
        }

        private void LogTransition(string kind, [CanBeNull] XTA from, XTA to)
        {
            string fromName = ActivityName(from);
            string toName = ActivityName(to);

            // Each transition is logged, and the target's name goes to Crashlytics under the key
            // "Activity" and to analytics through TCJ.
            JLA.SDF(kind + ": " + fromName + " -> " + toName);
            Crashlytics.SetKeyValue("Activity", toName);
            this.analytics.TCJ(toName);
        }

        private static string ActivityName(XTA activity)
        {
            // A null screen is named "N/A". This happens for Push onto an empty stack, and for a
            // pop that empties the stack.
            return activity == null ? "N/A" : activity.LA;
        }

        /// <summary>
        /// Pops the top screen and resumes the one below. Dialog buttons call this to close
        /// themselves. onResumed runs after the screen below is active again, so it can start the
        /// next transition safely.
        /// </summary>
        public void YWF(Action onResumed = null)
        {
            try
            {
                DSF();

                XTA closed = null;

                if (OW.Count > 0)
                {
                    closed = OW.Pop();
                    closed.Status = LTA.I;
                    closed.QMA();

                    // SuspendActivities(false) runs over every remaining screen, top one included,
                    // to reset BMA and set Status to LTA.Z. The screen on top is then marked
                    // LTA.KA again below.
                    SuspendActivities(false);
                }

                XTA resumed = null;

                // If the pop empties the stack, nothing is resumed, GX is not raised, and the log
                // reads "-> N/A". onResumed and the pending-action check still run.
                if (OW.Count > 0)
                {
                    resumed = OW.Peek();
                    resumed.Status = LTA.KA;
                    // A resumed screen gets YMA, not GMA; GMA is only called for a screen that has
                    // just been pushed or switched to.
                    resumed.YMA();

                    UpdateOverlay(resumed);
                    this.activityChanged.I(resumed);
                }

                LogTransition("Pop", closed, resumed);

                onResumed.I();

                RunPendingAction();
            }
            catch (Exception exception)
            {
                ReportFailure("Failed to resume parent activity.", exception);
            }
        }

        public RectTransform SWF
        {
            get { return ZU; }
        }

        public void WWF(string dialogId, EQF title, EQF message, DialogType type = DialogType.Normal, params EHA[] buttons)
        {
            // WWF, TWF and UWF differ only in dialog size: Default, DefaultPlus and MediumThin.
            // Each uses sort order 0 and keeps the current screens.
            OWF(dialogId, title, message, 0, false, type, LHA.DialogSize.Default, buttons);
        }

        public void TWF(string dialogId, EQF title, EQF message, DialogType type = DialogType.Normal, params EHA[] buttons)
        {
            OWF(dialogId, title, message, 0, false, type, LHA.DialogSize.DefaultPlus, buttons);
        }

        public void UWF(string dialogId, EQF title, EQF message, DialogType type = DialogType.Normal, params EHA[] buttons)
        {
            OWF(dialogId, title, message, 0, false, type, LHA.DialogSize.MediumThin, buttons);
        }

        /// <summary>
        /// Builds a simple message dialog from the BU prefab. sortingOrder above 0 gives it its own
        /// Canvas with that order. leaveCurrent first replaces the whole stack with the reconnect
        /// scene through JGF(false).
        /// </summary>
        public void OWF(string dialogId, EQF title, EQF message, int sortingOrder, bool leaveCurrent, DialogType type = DialogType.Normal, LHA.DialogSize size = LHA.DialogSize.Default, params EHA[] buttons)
        {
            MGA dialog = Object.Instantiate(this.BU);
            dialog.SimpleDialogId = dialogId;
            dialog.HRF = message;
            dialog.GRF = size;

            if (leaveCurrent)
            {
                JGF(false);
            }

            if (sortingOrder > 0)
            {
                // The dialog gets its own Canvas and a GraphicRaycaster. A separate Canvas needs
                // its own raycaster for its buttons to receive clicks.
                Canvas canvas = dialog.gameObject.AddComponent<Canvas>();
                dialog.gameObject.AddComponent<GraphicRaycaster>();
                MXF.I(this, delegate
                {
                    // The sort order is set inside the delegate passed to MXF.I. The delegate
                    // checks canvas == null, which is Unity's test for a destroyed object, so a
                    // dialog destroyed before the delegate runs is only logged.
                    if (canvas == null)
                    {
                        JLA.YDF("Dialog " + dialogId + " automatically closed within a frame");
                        return;
                    }


                    canvas.overrideSorting = true;
                    canvas.sortingOrder = sortingOrder;
                });
            }

            ShowDialog(title, dialog, type, buttons);
        }

        public void XWF(string itemId, params EHA[] buttons)
        {
            PHA dialog = Object.Instantiate(this.JO);
            dialog.MFF(itemId);
            ShowDialog(EQF.RA("teamedit.equiptoother.title"), dialog, DialogType.Normal, buttons);
        }

        public void LWF(HeroDefinition item, bool canEquip, string text, params EHA[] buttons)
        {
            KGA dialog = Object.Instantiate(this.EO);
            dialog.MFF(item, canEquip, text, buttons);
            // LWF and QWF show bare dialogs. The item dialog is given its own buttons, and the
            // frame adds none.
            ShowBareDialog(EQF.RA(string.Empty), dialog, DialogType.Normal);
        }

        public void QWF(TroopState item, bool flag)
        {
            HYA dialog = Object.Instantiate(this.CO);
            dialog.MFF(item, flag);
            ShowBareDialog(EQF.RA(string.Empty), dialog, DialogType.Normal);
        }

        public void DWF(EQF title, NAI data, XZA.DialogType type, params EHA[] buttons)
        {
            XZA dialog = Object.Instantiate(this.MU);
            dialog.XFA = type;
            dialog.PFF(data, this.content, this.game.RXF);
            ShowDialog(title, dialog, DialogType.Normal, buttons);
        }

        private void ShowForgeResult(EQF title, string itemId, int amount, MZA.DialogType type, params EHA[] buttons)
        {
            MZA dialog = Object.Instantiate(this.KO);
            dialog.PFF(itemId, amount, this.content, type);
            ShowDialog(title, dialog, DialogType.Normal, buttons);
        }

        public void PWF(EQF title, TrainingCampRecipe data, XZA.DialogType type, params EHA[] buttons)
        {
            XZA dialog = Object.Instantiate(this.MU);
            dialog.XFA = type;
            dialog.PFF(data, this.content);
            ShowDialog(title, dialog, DialogType.Normal, buttons);
        }

        /// <summary>
        /// Shows one dialog per item, starting from the last. Each OK removes the last item and
        /// calls this method again, so the caller's list is emptied as it goes. For example, [a, b,
        /// c] shows c, then b, then a, and then calls onDone with the list empty.
        /// </summary>
        public void ZWF(List<HeroDefinition> items, Action onDone)
        {
            if (items.Count == 0)
            {
                onDone.I();
                return;
            }

            VWF(items[items.Count - 1], delegate
            {
                // Guards the removal in case the list was emptied between showing the dialog and
                // confirming it.
                if (items.Count > 0)
                {
                    items.RemoveAt(items.Count - 1);
                }

                ZWF(items, onDone);
            });
        }

        public void VWF(HeroDefinition item, Action onDone)
        {
            KGA dialog = Object.Instantiate(this.EO);
            // OK first pops this dialog, then calls onDone. So ZWF's next dialog is pushed onto
            // the screen below rather than stacking on this one.
            dialog.MFF(item, true, string.Empty, new EHA("button.ok", delegate
            {
                YWF();
                onDone.I();
            }));
            MasterAudio.PlaySoundAndForget("item_appear");
            // DecisionNeeded is passed for this item dialog. Its only button is the OK set up
            // above.
            ShowBareDialog(new EQF("training.finished"), dialog, DialogType.DecisionNeeded);
        }

        public void BWF(TII mission)
        {
            NCF dialog = Object.Instantiate(this.TO);
            dialog.PFF(mission);
            ShowDialog(EQF.RA("missions.completed"), dialog, DialogType.Normal,
                new EHA("common.claim", delegate
                {
                    // Claiming is decided by game.RXF.JF.JA on the mission's TrackId. Every
                    // outcome pops the dialog first.
                    OperationResult result = this.game.RXF.JF.JA(mission.TrackId);
                    switch (result)
                    {
                        case OperationResult.Ok:
                            YWF();
                            MasterAudio.PlaySoundAndForget(dialog.HNI);
                            this.game.ZXF(mission.TrackId);
                            // The toast shows the sum of all reward amounts returned by THA.OA for
                            // the mission definition.
                            NSF(new EQF("inbox.mailcollected", THA.OA(mission.Definition).Sum(reward => reward.Amount)), 300);
                            break;
                        case OperationResult.OutOfStorage:
                        {
                            YWF();
                            // The full-storage dialog is for food when the mission has any food
                            // reward, and for iron otherwise.
                            ResourceType resource = mission.Definition.FoodReward > 0
                                ? ResourceType.Food
                                : ResourceType.Iron;
                            TTF(resource);
                        }
                            break;
                        default:
                            YWF();
                            break;
                    }
                }));
        }

        public void MWF(GemProduct product)
        {
            PGF dialog = Object.Instantiate(this.UO);
            dialog.PFF(product, this.content);
            // Gems are added to the visible progress counter with JA before the dialog opens. The
            // Claim button calls RA before the gem animation starts.
            game.VisibleProgress.JA(product.Gems);
            ShowDialog(EQF.RA("purchasing.purchasecompleted"), dialog, DialogType.DecisionNeeded,
                new EHA("common.claim", () =>
                {
                    this.game.VisibleProgress.RA();
                    // The gems fly from dialog.AMI to dialog.KMI, with a 1 delay and a 2.4
                    // duration. The dialog is popped only in the animation's onDone, so it stays
                    // open until the animation ends.
                    YHF(ResourceType.Gems, product.Gems, dialog.AMI, dialog.KMI, 1f, 2.4f,
                        () => { YWF(); });
                }));
        }

        public void KTF(string productId, int amount)
        {
            PGF dialog = Object.Instantiate(this.UO);
            dialog.FMI(productId, amount, this.content);
            ShowDialog(EQF.RA("purchasing.purchasecompleted"), dialog, DialogType.Normal,
                new EHA("common.claim"));
        }

        public void ATF(List<HeroDefinition> items)
        {
            OVA dialog = Object.Instantiate(this.RO);
            dialog.PFF(items);
            ShowDialog(EQF.RA("common.youreceived"), dialog, DialogType.Normal,
                new EHA("common.claim"));
        }

        public void FTF(string itemId)
        {
            YGF dialog = Object.Instantiate(this.HO);
            dialog.PFF(itemId, this.content);
            ShowBareDialog(EQF.RA(JQF.KJ(itemId)), dialog, DialogType.Normal);
        }

        public void ITF(CatalogueProduct bundle, TNF details = null)
        {
            SGF dialog = Object.Instantiate(this.GO);
            dialog.PFF(bundle, details, this.content);
            BEI shop = game.RXF.FF;
            // The price is read once, when the dialog is built, and shown on the Buy button.
            int price = shop.GetGemPrice(bundle.Id);
            ShowDialog(EQF.RA("shop.bundledialog.title"), dialog, DialogType.Normal,
                new EHA("shop.buy", HHA.IA(ResourceType.Gems), CQF.Z(price.ToString()), delegate
                {
                    // The dialog is popped before purchase is checked. A result other than Ok or
                    // NotEnoughGems only closes it. CanPurchase is called again for the second
                    // branch.
                    YWF();
                    if (shop.CanPurchase(bundle.Id) == OperationResult.Ok)
                    {
                        game.WXF(bundle.Id);
                    }
                    else if (shop.CanPurchase(bundle.Id) ==
                             OperationResult.NotEnoughGems)
                    {
                        STF();
                    }
                }, ZHA.ButtonStyle.Green));
        }

        public void JTF(string title, List<CatalogueEntity> rewards, Action onClaimed = null, EQF message = null, bool first = true,
            bool second = false)
        {
            WGF dialog = Object.Instantiate(this.YO);
            dialog.PFF(rewards, first, message, second);
            VisibleProgress progress = game.VisibleProgress;
            // Rewards are totalled per resource type. Food, iron and gem totals go to the visible
            // progress counter through EA, CA and JA, and other types are skipped. Claim later
            // calls RA on the same VisibleProgress.
            Dictionary<ResourceType, int> totals = THA.ZA(rewards);
            foreach (KeyValuePair<ResourceType, int> total in totals)
                switch (total.Key)
                {
                    case ResourceType.Food:
                        progress.EA(total.Value);
                        break;
                    case ResourceType.Iron:
                        progress.CA(total.Value);
                        break;
                    case ResourceType.Gems:
                        progress.JA(total.Value);
                        break;
                    default:
                        continue;
                }

            ShowDialog(EQF.RA(title), dialog, DialogType.DecisionNeeded, new EHA("common.claim", delegate
            {
                // On Claim: pop, then onClaimed, then the sound, then progress.RA().
                YWF();
                onClaimed.I();
                MasterAudio.PlaySoundAndForget("collect_valuable");
                progress.RA();
            }));
        }

        public void ETF(CatalogueProduct product, Action onConfirmed)
        {
            IYF dialog = Object.Instantiate(this.SO);
            dialog.PFF(product);
            // The title comes from JQF.YJ on the product id. The confirm button shows the gem
            // price with the "D" format, and its only action is to pop the dialog and then run
            // onConfirmed.
            ShowDialog(EQF.RA(JQF.YJ(product.Id)), dialog, DialogType.Normal, new EHA(HHA.IA(ResourceType.Gems),
                game.RXF.FF.GetGemPrice(product.Id).ToString("D"), delegate
                {
                    YWF(onConfirmed);
                }, ZHA.ButtonStyle.Green));
        }

        public void CTF(int oldCap, int newCap, Sprite icon)
        {
            UGF dialog = Object.Instantiate(this.WO);
            dialog.PFF(oldCap, newCap, icon);
            ShowDialog(EQF.RA("shop.herocapincrease.title"), dialog, DialogType.Normal);
        }

        public void RTF(string cancelText = "common.cancel", Action onCancel = null, string expandText = "herocap.notenough.expand")
        {
            // While the LU overlay is active, no dialog is shown and onCancel runs at once, as if
            // the player had cancelled.
            if (VHF)
            {
                onCancel.I();
                return;
            }

            // The cast assumes the hero_cap_increase product entry is of type HeroCapIncreaseProduct; any other type
            // throws here.
            HeroCapIncreaseProduct product = (HeroCapIncreaseProduct) this.content.PA.Shop.Products["hero_cap_increase"];
            int price = game.RXF.FF.GetGemPrice("hero_cap_increase");

            TWF("HeroTrainingCap", EQF.RA("herocap.notenough.title"), EQF.RA("herocap.notenough.message"),
                DialogType.Normal,
                new EHA(cancelText, delegate
                {
                    YWF();
                    onCancel.I();
                }),
                new EHA(expandText, HHA.IA(ResourceType.Gems), CQF.Z(price.ToString()), delegate
                {
                    // The expand button closes this dialog first. It then checks the player's gems
                    // against the price read when the dialog was built. If there are enough, a
                    // confirm dialog opens; if not, the out-of-gems dialog opens.
                    YWF();
                    if (game.RXF.Gems >= price)
                    {
                        int increase = product.Amount;
                        ETF(product, delegate
                        {
                            // The cap is read before WXF buys the product, and the new value shown
                            // is computed rather than read back. For example, a cap of 20 and an
                            // Amount of 5 show CTF(20, 25).
                            int currentCap = game.RXF.DA.JA;
                            game.WXF(product.Id);
                            CTF(currentCap, currentCap + increase,
                                content.KF.Z[product.Id].I());
                        });
                    }
                    else
                        STF();
                }, ZHA.ButtonStyle.Normal));
        }

        public void HTF(EQF title, HZF building, params EHA[] buttons)
        {
            DZA dialog = Object.Instantiate(this.AO);
            dialog.PFF(building, this.game.RXF);
            ShowDialog(title, dialog, DialogType.Normal, buttons);
        }

        public void GTF(EQF title, HZF building, params EHA[] buttons)
        {
            APA dialog = Object.Instantiate(this.FO);
            dialog.PFF(building);
            ShowDialog(title, dialog, DialogType.Normal, buttons);
        }

        public void YTF(BDF cost, ResourceType resource, Action onBought = null)
        {
            // While the LU overlay is active, nothing is shown, and onBought never runs.
            if (VHF)
                return;

            WNF player = game.RXF;

            // missing is how much of the resource the cost still needs, as reported by
            // cost.CA(resource, player).
            int missing = cost.CA(resource, player);

            // Only food and iron have a gem conversion. Any other resource gives a price of 0,
            // which is raised to 1. The conversions return a value that is cast down to int, so a
            // fraction is dropped before the minimum is applied.
            int foodPrice = resource == ResourceType.Food
                ? (int) this.content.PA.Shop.FoodToGems(missing)
                : 0;
            int ironPrice = resource == ResourceType.Iron
                ? (int) this.content.PA.Shop.IronToGems(missing)
                : 0;

            int price = foodPrice + ironPrice;
            price = Math.Max(price, 1);

            OperationResult result = player.FF.CanRefillResource(resource, missing);
            // The colour reflects CanRefillResource when the dialog is built. Clicking the button
            // checks again, so the outcome can differ from the colour.
            TextColor priceColor = result == OperationResult.NotEnoughGems
                ? TextColor.Red
                : TextColor.White;


            EHA buyButton =
                new EHA(
                    "common.getwith", HHA.IA(ResourceType.Gems), priceColor, CQF.Z(price.ToString()), delegate
                    {
                        // Ok buys the missing amount through game.XXF, pops, and then calls
                        // onBought. OutOfStorage and NotEnoughGems pop, then open their own
                        // follow-up dialogs. Any other result leaves the dialog open.
                        switch (player.FF.CanRefillResource(resource, missing))
                        {
                            case OperationResult.Ok:
                                game.XXF(resource, missing);
                                YWF();
                                onBought.I();
                                break;
                            case OperationResult.OutOfStorage:
                                YWF();
                                TTF(resource);
                                break;
                            case OperationResult.NotEnoughGems:
                                YWF();
                                STF();
                                break;
                        }
                    }, ZHA.ButtonStyle.Green);
            EHA laterButton = new EHA("common.notnow");
            // The Not now button comes before the buy button. The MPA content also offers a
            // shortcut to the gem shop.
            LTF(EQF.RA("base.getmaterials.title"), resource, laterButton, buyButton);
        }

        public void STF()
        {
            WWF("NotEnoughGems", EQF.RA("shop.outofgems.title"), EQF.RA("shop.outofgems.message"), DialogType.Normal,
                new EHA("common.go", GoToGemShop));
        }

        public void WTF()
        {
            if (VHF)
                return;

            WWF("NotEnoughRecruits", EQF.RA("base.insufficientrecruits.title"), EQF.RA("base.insufficientrecruits.message"));
        }

        /// <summary>
        /// Returns true only when a dialog was shown. Food and iron go through ShowStorageFull,
        /// recruits get the houses-full dialog, and any other resource returns false.
        /// </summary>
        public bool TTF(ResourceType resource)
        {
            if (VHF)
                return false;

            switch (resource)
            {
                case ResourceType.Food:
                    return ShowStorageFull("foodStorage", resource);
                case ResourceType.Iron:
                    return ShowStorageFull("ironStorage", resource);
                case ResourceType.Recruits:
                    // The houses-full dialog's id is "OutOfStorage" followed by the resource name,
                    // like the storage dialogs, so all of them share one id pattern.
                    TWF("OutOfStorage" + resource, EQF.RA("base.housesfull.title"),
                        EQF.RA("base.housesfull.message"), DialogType.Normal,
                        new EHA("button.upgradehouse", UpgradeHouse),
                        new EHA("button.trainvillagers", TrainVillagers));
                    return true;
                default:
                    return false;
            }
        }

        public void UTF(ResourceType resource, int duration = 300)
        {
            // The toast key ends in the resource enum's name in lower case, for example
            // "base.outofstorage.food".
            NSF(new EQF("base.outofstorage." + resource.ToString().ToLower()), duration);
        }

        /// <summary>
        /// Picks the house slot to act on, in three steps. First, the first house whose BA() is one
        /// of the four listed results. Next, a free build slot, if the village has fewer houses
        /// than its maximum; only this step sets isEmptySlot. Last, the first Active house, or else
        /// the first house.
        /// </summary>
        private string FindHouseSlot(out bool isEmptySlot)
        {
            isEmptySlot = false;
            RZF village = game.RXF.VA;
            List<HZF> houses = village.QA("house", true);

            foreach (HZF house in houses)
            {
                switch (house.BA())
                {
                    // These four results are treated as the house being open to the action; any
                    // other result moves on to the next house.
                    case OperationResult.Ok:
                    case OperationResult.NotEnoughFood:
                    case OperationResult.NotEnoughIron:
                    case OperationResult.OtherConstructionOngoing:
                        return house.Slot;
                }
            }

            int maxHouses = village.NA("house");

            if (houses.Count < maxHouses)
            {
                // Free slots come from the base screen NW.AMF, and the first one is used.
                List<string> freeSlots = this.NW.AMF("house");

                if (freeSlots.Count > 0)
                {
                    isEmptySlot = true;
                    return freeSlots.First();
                }
            }

            foreach (HZF house in houses)
            {
                if (house.Active)
                    return house.Slot;
            }

            return houses[0].Slot;
        }

        /// <summary>
        /// Tries three options in order. First, upgrade an existing storage whose BA() is one of
        /// the four listed results. Next, build a new storage in a free slot if under the limit.
        /// Last, upgrade the stronghold. It returns false only when none applies, which means the
        /// stronghold is at max level.
        /// </summary>
        private bool ShowStorageFull(string buildingType, ResourceType resource)
        {
            RZF village = game.RXF.VA;
            List<HZF> storages = village.QA(buildingType, true);

            foreach (HZF storage in storages)
                switch (storage.BA())
                {
                    case OperationResult.Ok:
                    case OperationResult.NotEnoughFood:
                    case OperationResult.NotEnoughIron:
                    case OperationResult.OtherConstructionOngoing:
                        string dialogId = "OutOfStorage" + resource;
                        EQF title = EQF.RA("base.outofstorage.title");
                        EQF message = new EQF("base.upgradestorage." + resource.ToString().ToLower());
                        DialogType type = DialogType.Normal;
                        string buttonText = resource == ResourceType.Iron
                            ? "base.outofstorage.upgrade.iron"
                            : "base.outofstorage.upgrade.food";
                        // The slot is copied into a local, so the button's closure upgrades this
                        // storage even after the loop has gone on.
                        string slot = storage.Slot;
                        EHA upgradeButton = new EHA(buttonText, delegate
                        {
                            // The button closes the dialog. After the screen below resumes, BYF
                            // makes sure the base screen is on top, and then DBF opens that
                            // storage slot.
                            YWF(delegate { BYF(delegate { this.NW.DBF(slot); }); });
                        });
                        WWF(dialogId, title, message, type, upgradeButton);
                        return true;
                    default:
                        continue;
                }

            int maxStorages = village.NA(buildingType);

            if (storages.Count < maxStorages)
            {
                List<string> freeSlots = this.NW.AMF(buildingType);

                if (freeSlots.Count > 0)
                {
                    string dialogId = "OutOfStorage" + resource;
                    EQF title = EQF.RA("base.outofstorage.title");
                    EQF message = new EQF("base.buildstorage." + resource.ToString().ToLower());
                    DialogType type = DialogType.Normal;
                    string buttonText = resource == ResourceType.Iron
                        ? "base.outofstorage.build.iron"
                        : "base.outofstorage.build.food";
                    EHA buildButton = new EHA(buttonText, delegate
                    {
                        // The button builds in the first free slot found when the dialog was
                        // built, using the same close, then base, then NBF chain.
                        YWF(delegate { BYF(delegate { this.NW.NBF(freeSlots[0]); }); });
                    });
                    WWF(dialogId, title, message, type, buildButton);
                    return true;
                }
            }

            int strongholdLevel = village.CA.Level;
            // The stronghold's level in the village is compared with the catalogue's MaxLevel for
            // "stronghold". At max, no dialog is shown and false is returned.
            if (strongholdLevel == this.content.PA.Base.Buildings["stronghold"].MaxLevel)
                return false;

            WWF("OutOfStorage" + resource, EQF.RA("base.outofstorage.title"),
                EQF.RA("base.outofstorage.upgradestronghold." + resource.ToString().ToLower()),
                DialogType.Normal,
                new EHA("base.upgrade", "buildings.name.stronghold", UpgradeStronghold, ZHA.ButtonStyle.Normal));
            return true;
        }

        public void LTF(EQF title, ResourceType resource, params EHA[] buttons)
        {
            MPA dialog = Object.Instantiate(this.IO);
            // The MPA content receives OpenGemShop, so it can open the gem shop without closing
            // this dialog.
            dialog.MFF(resource, OpenGemShop);
            ShowDialog(title, dialog, DialogType.Normal, buttons);
        }

        public void QTF(string itemId, MZA.DialogType type, Action onCollected)
        {
            // Research results pass 0 as the amount. Crafting results in DTF pass crafting.UA.
            // Both close, call onCollected, and then play the collect sound.
            ShowForgeResult(new EQF("forge.researchfinished"), itemId, 0, type,
                new EHA("base.collect", delegate
                {
                    YWF();
                    onCollected.I();
                    MasterAudio.PlaySoundAndForget("collect_valuable");
                }));
        }

        public void DTF(AII crafting, Action onCollected)
        {
            ShowForgeResult(new EQF("forge.craftingfinished"), crafting.TA.Id, crafting.UA, MZA.DialogType.CraftingDone,
                new EHA("base.collect", delegate
                {
                    YWF();
                    onCollected.I();
                    MasterAudio.PlaySoundAndForget("collect_valuable");
                }));
        }

        public void NTF(SFI mail)
        {
            ReadMailDialog dialog = Object.Instantiate(this.OO);
            // Delete calls game.OQF on the mail id and then pops the dialog.
            EHA deleteButton = new EHA("button.delete", delegate
            {
                this.game.OQF(mail.Id);
                YWF();
            });
            EHA claimButton = new EHA("common.claim", delegate
            {
                // Claim calls UQF and then OQF on the mail, and pops the dialog. It then casts the
                // mail to RFI and sums the amounts of its KA items for the toast. The toast passes
                // clear = true to NSF.
                MasterAudio.PlaySoundAndForget(dialog.SoundOnInit);
                this.game.UQF(mail.Id);
                this.game.OQF(mail.Id);
                YWF();

                RFI donation = (RFI) mail;
                int total = donation.KA.Select(item => item.Amount).Sum();
                NSF(new EQF("inbox.mailcollected", total), 300, true);
            });
            EHA actionButton;
            // TQF runs on the mail and the dialog is set up before the mail type is checked. So a
            // mail type other than Text or Donation gets both calls but no dialog.
            this.game.TQF(mail.Id);
            dialog.Setup(mail, this.content);
            switch (mail.MailType)
            {
                case MailType.Text:
                    XFI textMail = (XFI)mail;
                    // A text mail's second button depends on what the mail holds, checked in this
                    // order: a link opens that URL, a reply address starts a reply, and otherwise
                    // the button is a plain OK.
                    if (textMail.Link != null)
                    {
                        actionButton = new EHA("button.more_info", delegate
                        {
                            Application.OpenURL(textMail.Link);
                            YWF();
                        });
                    }
                    else if (textMail.ReplyTo != null)
                    {
                        actionButton = new EHA("button.reply", delegate
                        {
                            string playerId = this.messenger.WJJ;
                            // The reply subject is "Re: " plus the title, followed by the player's
                            // id from messenger.WJJ in parentheses after a '#'.
                            THA.MA(textMail.ReplyTo, "Re: " + textMail.Title + " (#" + playerId + ")");
                            YWF();
                        });
                    }
                    else
                    {
                        actionButton = new EHA("button.ok");
                    }

                    ShowDialog(EQF.RA(string.Empty), dialog, DialogType.Normal, deleteButton, actionButton);
                    break;
                case MailType.Donation:
                    ShowDialog(EQF.RA(string.Empty), dialog, DialogType.Normal, claimButton);
                    break;
            }
        }

        public void PTF()
        {
            GDA dialog = Object.Instantiate(this.LO);
            dialog.PFF();
            ShowDialog(EQF.RA("blockedplayers.title"), dialog, DialogType.Normal);
        }

        public void ZTF(string titanId)
        {
            UDA dialog = Object.Instantiate(this.QO);
            ShowDialog(EQF.RA("titans.topdmg"), dialog, DialogType.Normal);
            // The dialog is shown empty first, and the top-damage list arrives later. Both
            // callbacks check !dialog, Unity's test for a destroyed object, so a dialog already
            // closed is left alone.
            this.onlineService.XZF(titanId, delegate(List<GetTopPlayersOperationResult> entries)
            {
                if (!dialog)
                {
                    return;
                }

                dialog.ZVF(entries);
            }, delegate(string error)
            {
                if (!dialog)
                {
                    return;
                }

                // On error, YWF pops whatever screen is on top at that moment, and then the error
                // toast is shown.
                YWF();
                PSF(error);
            });
        }

        public void VTF(PlayerAllianceData alliance, Action first, Action second)
        {
            SDA dialog = Object.Instantiate(this.XO);
            dialog.PFF(alliance, first, second);
            ShowDialog(EQF.RA("alliance.title"), dialog, DialogType.Normal);
            this.onlineService.OZF(alliance.Id, delegate(List<AllianceMemberData> members)
            {
                if (!dialog)
                {
                    return;
                }

                // Each member entry opens that player's profile through PGF, pushed over this
                // dialog.
                dialog.TVF(members, delegate(string playerId)
                {
                    PGF(playerId, false);
                });
            }, delegate(string error)
            {
                if (!dialog)
                {
                    return;
                }

                YWF();
                PSF(error);
            });
        }

        public void BTF(AllianceInfoType infoType, params object[] arguments)
        {
            WDA dialog = Object.Instantiate(this.DO);
            dialog.OVF(infoType, arguments);
            ShowDialog(EQF.RA("alliance.title"), dialog, DialogType.Normal);
        }

        public void MTF(EQF message, params EHA[] buttons)
        {
            WDA dialog = Object.Instantiate(this.DO);
            dialog.OVF(message);
            ShowDialog(EQF.RA("alliance.title"), dialog, DialogType.Normal, buttons);
        }

        public void KUF(AllianceInfoType infoType, AllianceRank rank, Action onConfirmed, params object[] arguments)
        {
            WDA dialog = Object.Instantiate(this.DO);
            dialog.XVF(infoType, rank, arguments);

            string confirmText = "common.yes";
            // The confirm button's label depends on infoType. Any type not listed keeps
            // "common.yes".
            switch (infoType)
            {
                case AllianceInfoType.ConfirmLeave:
                    confirmText = "common.leave";
                    break;
                case AllianceInfoType.ConfirmDemote:
                    confirmText = "alliance.demote";
                    break;
                case AllianceInfoType.ConfirmPromote:
                    confirmText = "alliance.promote";
                    break;
                case AllianceInfoType.ConfirmKick:
                    confirmText = "button.kick";
                    break;
            }

            ShowDialog(EQF.RA("alliance.title"), dialog, DialogType.Normal, new EHA("common.cancel"), new EHA(confirmText, delegate
            {
                YWF();
                // Confirm pops before onConfirmed runs. Its style is Normal only for a promotion
                // where rank is not 0, and Red in every other case. Cancel has no delegate of its
                // own.
                onConfirmed.I();
            }, infoType == AllianceInfoType.ConfirmPromote && rank != 0 ? ZHA.ButtonStyle.Normal : ZHA.ButtonStyle.Red));
        }

        public void AUF(PlayerAllianceData alliance, Action<PlayerAllianceData> onSaved, Action onClosed)
        {
            PQA dialog = Object.Instantiate(this.PO);
            dialog.PFF(alliance);
            ShowDialog(EQF.RA("alliance.settings"), dialog, DialogType.Normal, new EHA("common.save", delegate
            {
                YWF();
                // onSaved gets the settings the dialog holds in GVF when Save is pressed, after
                // the dialog is popped.
                onSaved.I(dialog.GVF);
            }));
        }

        public void FUF(PlayerAllianceData alliance, Action<string> onSend)
        {
            DQA dialog = Object.Instantiate(this.ZO);
            dialog.PFF(alliance);
            ShowDialog(EQF.RA("alliance.requestjoin.title"), dialog, DialogType.Normal, new EHA("common.cancel", delegate { YWF(); }, ZHA.ButtonStyle.Red), new EHA("common.send", delegate
            {
                YWF();
                // onSend receives the dialog's HVF text, read after the dialog is popped. The
                // Cancel button only pops.
                onSend.I(dialog.HVF);
            }));
        }

        public void IUF()
        {
            FacebookConnectDialog dialog = Object.Instantiate(this.VO);
            dialog.ConfigureContent(false);
            ShowBareDialog(EQF.RA("dialog.facebook.title"), dialog, DialogType.Normal);
        }

        public void JUF()
        {
            FacebookConnectDialog dialog = Object.Instantiate(this.VO);
            dialog.ConfigureContent(true);
            ShowBareDialog(EQF.RA("facebook.connected"), dialog, DialogType.DecisionNeeded);
        }

        public void EUF(string heroId)
        {
            // Sample loot comes from the first entry in WantedMissionLootTiers, passed to THA.VA
            // together with the value 10.
            LootTierConfig lootTier = this.content.PA.Missions.WantedMissionLootTiers[0];
            List<CatalogueEntity> loot = THA.VA(this.content.PA, lootTier, 10);

            DYA dialog = Object.Instantiate(this.BO);
            dialog.PFF(heroId, loot);

            ShowDialog(new EQF("missions.wanted", new EQF(JQF.LJ(heroId))), dialog, DialogType.Normal);
        }

        public void CUF()
        {
            TGA dialog = Object.Instantiate(this.MO);
            ShowBareDialog(EQF.RA(string.Empty), dialog, DialogType.Normal);
        }

        public void RUF(string questId, EQF message, params EHA[] buttons)
        {
            WDA dialog = Object.Instantiate(this.DO);
            dialog.QVF(questId, message);
            ShowDialog(EQF.RA("quests.title"), dialog, DialogType.Normal, buttons);
        }

        public void HUF(string raidId, EQF message, params EHA[] buttons)
        {
            WDA dialog = Object.Instantiate(this.DO);
            dialog.LVF(raidId, message);
            ShowDialog(EQF.RA("raids.title"), dialog, DialogType.Normal, buttons);
        }

        public void GUF(string id, params EHA[] buttons)
        {
            WDA dialog = Object.Instantiate(this.DO);
            dialog.DVF(id, EQF.RA("levelinfo.notenoughenergy.message"));
            ShowDialog(EQF.RA("levelinfo.notenoughenergy.title"), dialog, DialogType.Normal, buttons);
        }

        public void YUF(string id, params EHA[] buttons)
        {
            WDA dialog = Object.Instantiate(this.DO);
            dialog.NVF(id, EQF.RA("raids.notenoughenergy.message"));
            ShowDialog(EQF.RA("raids.notenoughenergy.title"), dialog, DialogType.Normal, buttons);
        }

        public void SUF(string id, params EHA[] buttons)
        {
            WDA dialog = Object.Instantiate(this.DO);
            dialog.PVF(id, EQF.RA("titaninfo.notenoughenergy.message"));
            ShowDialog(EQF.RA("titaninfo.notenoughenergy.title"), dialog, DialogType.Normal, buttons);
        }

        public void WUF(RefillItemConfig item)
        {
            ZGF dialog = Object.Instantiate(this.NO);
            dialog.PFF(item);
            ShowDialog(EQF.RA(JQF.KJ(item.Id)), dialog, DialogType.Normal,
                new EHA("common.use", delegate
                {
                    this.game.SXF(item.Id);
                    LGF();
                    YWF();
                }));
        }

        public void TUF()
        {
            KRF dialog = Object.Instantiate(this.KX);
            dialog.PFF();
            ShowDialog(EQF.RA("languages.title"), dialog, DialogType.Normal, new EHA("common.cancel"));
        }

        public void UUF()
        {
            LFF dialog = Object.Instantiate(this.EX);
            dialog.PFF();
            ShowDialog(EQF.RA("chat.rooms"), dialog, DialogType.Normal, new EHA("common.cancel"));
        }

        public void OUF()
        {
            KIF dialog = Object.Instantiate(this.CX);
            dialog.NFF(this.content.PA.Profile);
            ShowBareDialog(EQF.RA(string.Empty), dialog, DialogType.DecisionNeeded);
        }

        public void XUF()
        {
            TFF dialog = Object.Instantiate(this.RX);
            ShowDialog(EQF.RA(string.Empty), dialog, DialogType.DecisionNeeded);
        }

        public void LUF()
        {
            FacebookLikeUsDialog dialog = Object.Instantiate(this.HX);
            // The dialog is shown only once its PrepareAssets coroutine calls back. Until then,
            // the cloned dialog is not on the stack.
            StartCoroutine(dialog.PrepareAssets(() => { ShowBareDialog(EQF.RA(string.Empty), dialog, DialogType.DecisionNeeded); }));
        }

        public void QUF(int gems, Action onConfirmed)
        {
            UHA dialog = Object.Instantiate(this.AX);
            dialog.PFF(gems);
            ShowDialog(EQF.RA("dialog.consumegems.title"), dialog, DialogType.Normal, new EHA(HHA.IA(ResourceType.Gems), CQF.Z(gems.ToString("D")), delegate
            {
                // Confirm pops first; onConfirmed is passed to YWF, so it runs once the screen
                // below is active again.
                YWF(onConfirmed);
            }, ZHA.ButtonStyle.Green));
        }

        public void DUF(AccountOverview otherAccount, Action onSwitch)
        {
            IYA dialog = Object.Instantiate(this.FX);
            WNF player = game.RXF;
            // The current player's name, avatar, gems, XP level, stronghold level and trophies are
            // copied into an AccountOverview so the dialog can show both accounts side by side.
            AccountOverview currentAccount = new AccountOverview
            {
                Name = player.QA.Name,
                AvatarId = player.QA.AvatarId,
                Gems = player.Gems,
                XpLevel = player.DA.XpLevel,
                StrongholdLevel = player.VA.CA.Level,
                Trophies = player.Trophies
            };
            dialog.PFF(currentAccount, otherAccount, CloseAccountSwitch, onSwitch);
            ShowBareDialog(EQF.RA("accountswitch.title"), dialog, DialogType.DecisionNeeded);
        }

        public void NUF()
        {
            WWF("NotEnoughItems", EQF.RA("common.insufficientitems.title"),
                new EQF("common.insufficientitems.message"), DialogType.Normal,
                new EHA("common.go", OpenCurrentLevel));
        }

        public void PUF([NotNull] string reason = "inappropriate", EHA button = null)
        {
            string messageKey = "commanderinfo.invalidname.message." + reason;
            // When JQF.OF rejects the key built from reason, the message falls back to the
            // "inappropriate" text.
            if (!JQF.OF(messageKey))
                messageKey = "commanderinfo.invalidname.message.inappropriate";

            if (button == null)
                button = new EHA("common.ok", CloseInvalidName);

            WWF("InvalidName", EQF.RA("commanderinfo.invalidname.title"), EQF.RA(messageKey),
                DialogType.DecisionNeeded, button);
        }

        public void ZUF(int value, EQF message, Action onDone)
        {
            WPA dialog = Object.Instantiate(this.JX);
            dialog.PFF(value, message, onDone);
            ShowBareDialog(EQF.RA("base.buildinginprogress.title"), dialog, DialogType.Normal);
        }

        private void ShowDialog(EQF title, ORA content, DialogType type,
            params EHA[] buttons)
        {
            // A dialog with no buttons gets a single OK button. ShowBareDialog skips this, so its
            // dialogs keep an empty button list.
            if (buttons.Length == 0)
                buttons = new[] {new EHA("button.ok")};

            XTA activity = CreateDialog(content, title, type, buttons);
            this.Push(activity);
        }

        private void ShowBareDialog(EQF title, ORA content, DialogType type)
        {
            XTA activity = CreateDialog(content, title, type);
            this.Push(activity);
        }

        private XTA CreateDialog(ORA content, EQF title, DialogType type,
            params EHA[] buttons)
        {
            // Every dialog is a PXA frame cloned from VU and parented to this object. Its content
            // is placed in the ZU container. The frame is then pushed like any screen.
            PXA dialog = Object.Instantiate(this.VU);
            dialog.transform.SetParent(transform);
            dialog.NFF(ZU, content, title, type, buttons);
            return dialog;
        }

        private void OnRewardsGranted(ShopPendingEvent reward)
        {
            // If the top screen is an XGF, it is popped at once. The rewards dialog is queued
            // through KGF and waits until BHF allows it.
            if (ZHF is XGF)
                YWF();

            KGF(delegate
            {
                // The title comes from JQF.YJ on the reward's DA. The false argument goes to JTF's
                // first flag, which defaults to true.
                JTF(JQF.YJ(reward.DA), reward.AA, null, null, false);
            });
        }

        private void OnProductPurchased(GemProductReceivedEvent purchase)
        {
            // The product is looked up and cast when the event arrives. Only the dialog waits in
            // the queue.
            GemProduct product = (GemProduct) this.content.PA.Shop.Products[purchase.ProductId];

            KGF(delegate
            {
                MWF(product);
            });
        }

        public void KOF()
        {
            KGF(ShowExtraBuilder);
        }

        private void OnMysticVisionCompleted(RPF vision)
        {
            // Analytics are recorded at once, while the rewards dialog waits in the queue.
            this.analytics.ZCJ();
            KGF(delegate
            {
                UXA manager = this;
                EQF message = new EQF("common.rewardgiven");
                manager.JTF("mysticvision.completed", vision.AA, null, message, true, true);
            });
        }

        /// <summary>
        /// A titan hunt's result and a PvP defence's result come from the server as pending
        /// operations; their screens are held back through KGF like the reward dialogs.
        /// </summary>
        private void OnPendingOperationApplied(PendingOperation operation)
        {
            // Any other operation type is ignored here.
            if (operation.OperationType == PendingOperationType.TitanResult)
                KGF(delegate { WYF((TitanResultOperation)operation); });
            else if (operation.OperationType == PendingOperationType.ApplyPvpBattleResult)
                KGF(delegate { ZYF(); });
        }

        private void ShowTitan(TitanBattle titan)
        {
            this.Push(VW, delegate { VW.Setup(titan); });
        }

        private void GoToGemShop()
        {
            // Closes the out-of-gems dialog first. If the shop UT is then on top, it is reused
            // through JMI; otherwise ASF pushes it with the default ShopGems tab.
            YWF();

            if (UT == ZHF)
                UT.JMI();
            else
                ASF();
        }

        private void UpgradeHouse()
        {
            // UpgradeHouse, TrainVillagers and UpgradeStronghold each close their dialog and pass
            // the base-screen step to YWF, so it runs once the screen below has resumed.
            YWF(SelectHouseInBase);
        }

        private void TrainVillagers()
        {
            YWF(OpenTrainingInBase);
        }

        private void UpgradeStronghold()
        {
            YWF(OpenStrongholdInBase);
        }

        /// <summary>
        /// Unlike GoToGemShop, this pushes the shop over the open dialog without closing it.
        /// </summary>
        private void OpenGemShop()
        {
            ASF();
        }

        private void CloseAccountSwitch()
        {
            // CloseAccountSwitch and CloseInvalidName only pop the top screen, so the dialog that
            // holds them closes.
            YWF();
        }

        private void OpenCurrentLevel()
        {
            // Opens DW at the player's current level through NYF, which replaces the whole stack.
            NYF(game.RXF.BA.CurrentLevelId);
        }

        private void CloseInvalidName()
        {
            YWF();
        }

        private void ShowExtraBuilder()
        {
            TGF dialog = Object.Instantiate(this.IX);
            ShowDialog(EQF.RA("shop.extrabuilder.title"), dialog, DialogType.Normal);
        }

        private void SelectHouseInBase()
        {
            // BYF first makes sure the base screen NW is on top, and then SelectHouseSlot chooses
            // the slot.
            BYF(SelectHouseSlot);
        }

        private void OpenTrainingInBase()
        {
            BYF(NW.FMF);
        }

        private void OpenStrongholdInBase()
        {
            BYF(NW.BMF);
        }

        private void SelectHouseSlot()
        {
            bool isEmptySlot;
            string slot = FindHouseSlot(out isEmptySlot);

            // A free slot from FindHouseSlot gets a build through NBF. Any other slot gets an
            // upgrade through DBF.
            if (isEmptySlot)
                NW.NBF(slot);
            else
                NW.DBF(slot);
        }
    }
}
