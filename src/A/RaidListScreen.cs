/*
 * Builds the raids screens. RaidListScreen fills one raid-history row from an FGF item, which
 * bundles a PvpBattleResult, an avatar source, a revenge index, a click callback and a defense
 * flag. IGF is a screen controller: it shows and hides an EGF view and forwards the view's button
 * actions to the navigator WW and to other services. EGF binds the player's stats, resource totals
 * and defense-team slots to widgets. IGF.GMA passes itself to EGF.WA before it activates the view,
 * and this order matters because EGF.OnEnable reads the controller to wire its buttons.
 */
using System.Collections.Generic;
using GameLogic;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace A
{
    public sealed class RaidListScreen : Service, LQF<FGF>
    {
        /// <summary>
        /// Every row reports the same fixed size, GAI, whatever the item holds.
        /// </summary>
        int LQF<FGF>.FKF(FGF item)
        {
            return this.GAI;
        }

        public int MinSize { get { return this.minSize; } private set { this.minSize = value; } }
        public int MaxSize { get { return this.maxSize; } private set { this.maxSize = value; } }
        public int GAI { get { return 200; } }
        public int Spacing { get { return 20; } }
        public float ScaleDuration { get { return this.scaleDuration; } private set { this.scaleDuration = value; } }

        private int minSize;
        private int maxSize;
        private float scaleDuration;

        /// <summary>
        /// Fills every widget of one row from the item's battle result and rebinds the row's
        /// buttons to that result, so a reused row shows only the latest item.
        /// </summary>
        public void IKF(FGF item)
        {
            PvpBattleResult result = item.RaidResult;
            // KA decides both the won/lost text and the green/red colour.
            this.PLA.VF(EQF.RA(result.KA ? "defenseresults.youwon" : "defenseresults.youlost"));
            // The same KA flag picks both the won/lost text and this tint, so the two always
            // agree.
            this.ZLA.color = result.KA ? Color.green : Color.red;
            this.ZWA.VF(JQF.AI(result.ServerTime));

            this.GP.KI(result.I.Name);
            this.CP.sprite = item.IA();
            this.HZ.NFF(ResourceType.Trophies, result.TrophyDelta, false, true);
            // Only a positive change is green, so a trophy change of 0 is shown in red.
            this.HZ.ARF(result.TrophyDelta > 0 ? TextColor.Green : TextColor.Red);

            ((Component) this.VLA).gameObject.SetActive(result.FoodDelta != 0);
            // A resource label with no change is hidden rather than shown as zero, so its colour
            // only has to cover positive (green) and negative (red) values.
            if (result.FoodDelta != 0)
            {
                this.VLA.NFF(ResourceType.Food, result.FoodDelta, false, true);
                this.VLA.ARF(result.FoodDelta > 0 ? TextColor.Green : TextColor.Red);
            }

            ((Component) this.BLA).gameObject.SetActive(result.IronDelta != 0);
            if (result.IronDelta != 0)
            {
                this.BLA.NFF(ResourceType.Iron, result.IronDelta, false, true);
                this.BLA.ARF(result.IronDelta > 0 ? TextColor.Green : TextColor.Red);
            }

            // When revenge is possible the revenge button replaces the KQA caption, and the two
            // are toggled as a pair so exactly one of them is visible.
            bool canRevenge = result.AA;
            ((Component) this.MLA).gameObject.SetActive(canRevenge);
            if (canRevenge)
            {
                // An already-revenged raid keeps the button visible but disabled, with the
                // alreadyrevenged text as its label.
                this.MLA.UMA(!result.Revenged);
                this.MLA.IIF(result.Revenged ? "raids.alreadyrevenged" : "raids.revenge");
                // The lambda captures this row's result and item, so the click sends this
                // opponent's name and RevengeIndex to FA.DGF even if other rows are rebound later.
                this.MLA.LF = () => this.FA.DGF(result.I.Name, item.RevengeIndex);
            }
            ((Component) this.KQA).gameObject.SetActive(!canRevenge);
            // The caption depends on IsDefense, Z and the item's IsDefenseResult flag. For
            // example, a defense that is not a revenge, shown with IsDefenseResult true, gets an
            // empty caption; the same result with the flag false reads raids.enemyattack; an
            // attack with Z set reads raids.playerrevenge.
            this.KQA.VF(EQF.RA(result.IsDefense
                ? result.Z
                    ? "raids.enemyrevenge"
                    : item.IsDefenseResult
                        ? string.Empty
                        : "raids.enemyattack"
                : result.Z
                    ? "raids.playerrevenge"
                    : "raids.playerattack"));
            // Clicking the row passes the opponent's Id to the item's OnClick through GVN.I.
            this.SF.LF = () => GVN.I(item.OnClick, result.I.Id);
        }

        /// <summary>
        /// Left empty, so progress updates and EKF have no effect on a row.
        /// </summary>
        public void JKF(float progress)
        {
        }

        public void EKF()
        {
        }

        [SerializeField, UsedImplicitly]
        private XHA SF;
        [SerializeField, UsedImplicitly]
        private AYA PLA;
        [SerializeField, UsedImplicitly]
        private AYA ZWA;
        [SerializeField, UsedImplicitly]
        private AYA GP;
        [SerializeField, UsedImplicitly]
        private Image CP;
        [SerializeField, UsedImplicitly]
        private Image ZLA;
        [SerializeField, UsedImplicitly]
        private NGA HZ;
        [SerializeField, UsedImplicitly]
        private NGA VLA;
        [SerializeField, UsedImplicitly]
        private NGA BLA;
        [SerializeField, UsedImplicitly]
        private ZHA MLA;
        [SerializeField, UsedImplicitly]
        private AYA KQA;
        [SXF] private UXA FA; 
    }

    /// <summary>
    /// Immutable data for one row. Every value is set once in the constructor and has only a
    /// private setter.
    /// </summary>
    public sealed class FGF
    {
        public FGF(PvpBattleResult raidResult, ITA avatars, int revengeIndex, System.Action<string> onClick, bool isDefenseResult)
        {
            RaidResult = raidResult;
            this.avatars = avatars;
            RevengeIndex = revengeIndex;
            IsDefenseResult = isDefenseResult;
            OnClick = onClick;
        }

        public PvpBattleResult RaidResult { get { return this.raidResult; } private set { this.raidResult = value; } }
        public int RevengeIndex { get { return this.revengeIndex; } private set { this.revengeIndex = value; } }
        public System.Action<string> OnClick { get { return this.onClick; } private set { this.onClick = value; } }
        public bool IsDefenseResult { get { return this.isDefenseResult; } private set { this.isDefenseResult = value; } }
        /// <summary>
        /// Looks the sprite up on each call from the opponent's AvatarId; no sprite is cached.
        /// </summary>
        public Sprite IA() { return this.avatars.KA(this.RaidResult.I.AvatarId); }

        private ITA avatars;
        private PvpBattleResult raidResult;
        private int revengeIndex;
        private System.Action<string> onClick;
        private bool isDefenseResult;
    }

    public sealed class IGF : XTA
    {
        public override string LA { get { return "Raids"; } }
        public override GameObject XMA { get { return IG.gameObject; } }
        public override bool LMA { get { return true; } }
        public WNF NNF { get { return this.AH.RXF; } }
        public PlayerAllianceData QNF { get { return this.LS.CurrentAlliance; } }

        public bool RefreshViewOnResume { get { return this.refreshViewOnResume; } set { this.refreshViewOnResume = value; } }

        /// <summary>
        /// Prepares IG through NHF and hands it this controller before activating it, so the view's
        /// OnEnable finds its controller already set.
        /// </summary>
        public override void GMA()
        {
            this.NHF(ref this.IG);
            this.IG.WA(this);
            this.IG.gameObject.SetActive(true);
        }

        public override void QMA()
        {
            this.IG.gameObject.SetActive(false);
        }

        /// <summary>
        /// Re-reads the defense team at most once per resume: the flag is cleared before TA runs,
        /// and it must be set again to trigger another refresh.
        /// </summary>
        public override void YMA()
        {
            if (!this.RefreshViewOnResume)
            {
                return;
            }
            this.RefreshViewOnResume = false;
            this.IG.TA();
        }

        public void GBI()
        {
            this.WW.ZGF(TabType.TopPlayers);
        }

        public void YBI()
        {
            this.WW.QGF(null);
        }

        /// <summary>
        /// Opens the team editor on the team that is currently the defense team.
        /// </summary>
        public void HLI()
        {
            UXA navigator = this.WW;
            int defenseTeamId = this.NNF.AF.DefenseTeamId;
            navigator.BGF(TeamEditType.EditRaidsDefenseTeam, null, defenseTeamId);
        }

        public void RJI()
        {
            this.WW.YWF(null);
        }

        public Sprite IBI()
        {
            return this.KA.AF.KA(this.NNF.QA.AvatarId);
        }

        /// <summary>
        /// Asks the top-players service for the leaderboard and passes onLoaded through as its
        /// callback.
        /// </summary>
        public void JBI(System.Action<Networking.Main.LeaderboardResponse> onLoaded)
        {
            this.ELA.EDF(onLoaded, null, true);
        }

        /// <summary>
        /// Shows the hero's details with an OK button.
        /// </summary>
        public void MXI(HeroDefinition hero)
        {
            this.WW.LWF(hero, true, string.Empty, new EHA("button.ok"));
        }

        [SerializeField]
        private EGF IG;

        [SXF] private
        OWA KA;
        [SXF] private
        ALA AH;
        [SXF] private
        ServerConnection IA;
        [SXF] private
        TQA LS;
        [SXF] private
        TopPlayersService ELA;
        private bool refreshViewOnResume;
    }

    public sealed class EGF : MonoBehaviour
    {
        /// <summary>
        /// Wires the header buttons to the controller each time the view is enabled and starts a
        /// leaderboard request through MXF.I.
        /// </summary>
        [UsedImplicitly]
        private void OnEnable()
        {
            this.Z.LF = this.controller.HLI;
            this.AA.LF = this.OpenTopPlayers;
            this.KA.LF = this.controller.YBI;
            this.I.TF = this.controller.RJI;
            MXF.I(this, this.RequestLeaderboard);
        }

        /// <summary>
        /// Stores the controller and fills the player header from NNF. It then calls TA, so the
        /// defense team is shown the first time the view opens.
        /// </summary>
        public void WA(IGF controller)
        {
            this.controller = controller;
            this.FA.KI(this.controller.NNF.DA.XpLevel.ToString("D"));
            this.IA.AA(this.controller.NNF.QA.Name, this.controller.QNF, null);
            this.JA.sprite = this.controller.IBI();
            // Negative trophy counts are clamped, so −5 is displayed as 0.
            this.EA.NFF(ResourceType.Trophies, Mathf.Max(0, this.controller.NNF.Trophies), false, false);
            // "-" stays as the rank until OnLeaderboardLoaded replaces it.
            this.CA.KI("-");

            UHI storage = this.controller.NNF.VA.DA();
            this.HA.KI(storage.JF(ResourceType.Food).ToString("D"));
            this.GA.KI(storage.JF(ResourceType.Iron).ToString("D"));
            ((Component) ((Component) this.HA).transform.parent).GetComponent<XHA>().LF = this.ShowFoodTooltip;
            ((Component) ((Component) this.GA).transform.parent).GetComponent<XHA>().LF = this.ShowIronTooltip;

            this.TA();
        }

        /// <summary>
        /// Shows the defense team's power and binds one slot per entry in YA. Member i fills slot
        /// i, so the team needs at least as many members as there are slots.
        /// </summary>
        public void TA()
        {
            int defenseTeamId = this.controller.NNF.AF.DefenseTeamId;
            QMF team = this.controller.NNF.AF.Teams[defenseTeamId];
            this.RA.KI(this.controller.NNF.AF.LA(team).ToString("D"));

            int slotCount = this.YA.Count;
            for (int i = 0; i < slotCount; i++)
            {
                AGA slot = this.YA[i];
                TeamMember member = team.TeamMembers[i];
                slot.HJF = member.AA;
                // A member with AA set only sets the slot's HJF flag and gets no click handler.
                if (member.AA)
                {
                    slot.LF = null;
                }
                else
                {
                    HeroDefinition hero = this.controller.NNF.AF.YA(member.OwnedHeroId);
                    slot.CJF = hero;
                    // hero is a fresh local on each pass, so each slot opens its own hero rather
                    // than the last one.
                    slot.LF = () => this.controller.MXI(hero);
                }
            }
        }

        private void OnLeaderboardLoaded(Networking.Main.LeaderboardResponse response)
        {
            // A ranking of 0 or below is shown as "-", the same placeholder the header starts
            // with.
            this.CA.KI(response.MyRankingPosition <= 0 ? "-" : response.MyRankingPosition.ToString("D"));
        }

        private void OpenTopPlayers()
        {
            this.controller.GBI();
        }

        private void RequestLeaderboard()
        {
            this.controller.JBI(this.OnLeaderboardLoaded);
        }

        /// <summary>
        /// Anchors the food name and description tooltip to the food amount's parent rect;
        /// ShowIronTooltip does the same for iron.
        /// </summary>
        private void ShowFoodTooltip()
        {
            this.controller.QHF(
                EQF.RA(JQF.FJ(ResourceType.Food)),
                EQF.RA(JQF.IJ(ResourceType.Food)),
                ((Component) ((Component) this.HA).transform.parent).GetComponent<RectTransform>(),
                0
            );
        }

        private void ShowIronTooltip()
        {
            this.controller.QHF(
                EQF.RA(JQF.FJ(ResourceType.Iron)),
                EQF.RA(JQF.IJ(ResourceType.Iron)),
                ((Component) ((Component) this.GA).transform.parent).GetComponent<RectTransform>(),
                0
            );
        }

        [SerializeField, UsedImplicitly]
        private LRA I;
        [SerializeField, UsedImplicitly]
        private XHA Z;
        [SerializeField, UsedImplicitly]
        private XHA KA;
        [SerializeField, UsedImplicitly]
        private XHA AA;
        [SerializeField, UsedImplicitly]
        private AYA FA;
        [SerializeField, UsedImplicitly]
        private IAF IA;
        [SerializeField, UsedImplicitly]
        private Image JA;
        [SerializeField, UsedImplicitly]
        private NGA EA;
        [SerializeField, UsedImplicitly]
        private AYA CA;
        [SerializeField, UsedImplicitly]
        private AYA RA;
        [SerializeField, UsedImplicitly]
        private AYA HA;
        [SerializeField, UsedImplicitly]
        private AYA GA;
        [SerializeField, UsedImplicitly]
        private List<AGA> YA;
        private IGF controller;
    }
}
