/*
 * Drives the battle results panel. VAF calls XC with itself and a PAF to fill names, avatars,
 * alliances and levels and to hide the outcome elements. It later calls LC with the result, which
 * picks the subtitle, shows the victory or defeat objects and sets the food and iron bars. On
 * victory, LC starts two reward count-ups through AFF.ZC; on defeat, the bars show current stock
 * at once. DE stops coroutines when the screen closes, and OnEnable wires the retry and return
 * buttons to the screen.
 */
using System;
using DarkTonic.MasterAudio;
using GameLogic;
using GameLogic.Battle;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class BAF : AFF
    {
        [UsedImplicitly]
        [SerializeField]
        private AYA BI;

        [UsedImplicitly]
        [SerializeField]
        private YGA MI;

        [UsedImplicitly]
        [SerializeField]
        private YGA KJ;

        [UsedImplicitly]
        [SerializeField]
        private Slider AJ;

        [UsedImplicitly]
        [SerializeField]
        private Slider FJ;

        [UsedImplicitly]
        [SerializeField]
        private GameObject IJ;

        [UsedImplicitly]
        [SerializeField]
        private GameObject JJ;

        [UsedImplicitly]
        [SerializeField]
        private YGA EJ;

        [UsedImplicitly]
        [SerializeField]
        private YGA CJ;

        [UsedImplicitly]
        [SerializeField]
        private XHA RJ;

        [UsedImplicitly]
        [SerializeField]
        private XHA HJ;

        [UsedImplicitly]
        [SerializeField]
        private XHA GJ;

        [UsedImplicitly]
        [SerializeField]
        private GameObject YJ;

        [UsedImplicitly]
        [SerializeField]
        private GameObject SJ;

        [UsedImplicitly]
        [SerializeField]
        private AYA WJ;

        [UsedImplicitly]
        [SerializeField]
        private AYA TJ;

        [UsedImplicitly]
        [SerializeField]
        private AYA UJ;

        [UsedImplicitly]
        [SerializeField]
        private AYA OJ;

        [UsedImplicitly]
        [SerializeField]
        private Image XJ;

        [UsedImplicitly]
        [SerializeField]
        private Image LJ;

        [UsedImplicitly]
        [SerializeField]
        private GameObject QJ;

        [UsedImplicitly]
        [SerializeField]
        private GameObject DJ;

        [UsedImplicitly]
        [SerializeField]
        private GameObject NJ;

        [UsedImplicitly]
        [SerializeField]
        private GameObject PJ;

        [UsedImplicitly]
        [SerializeField]
        private AYA ZJ;

        [UsedImplicitly]
        [SerializeField]
        private AYA VJ;

        [UsedImplicitly]
        [SerializeField]
        private Image BJ;

        [UsedImplicitly]
        [SerializeField]
        private Image MJ;

        [UsedImplicitly]
        [SerializeField]
        private Sprite KE;

        [UsedImplicitly]
        [SerializeField]
        private Sprite AE;

        [UsedImplicitly]
        [SerializeField]
        private GameObject FE;

        [UsedImplicitly]
        [SerializeField]
        [SoundGroup]
        private string JI;

        /// <summary>
        /// OnEnable binds button actions to this, so it must be assigned before the component is
        /// enabled.
        /// </summary>
        private VAF screen;

        /// <summary>
        /// Pre-battle figures: KA and AA are the starting food and iron, and IA caps the trophy
        /// loss shown on defeat.
        /// </summary>
        private PAF stats;

        /// <summary>
        /// Tag shared by both reward coroutines in AnimateRewards.
        /// </summary>
        private readonly TaskTag animationGroup = new TaskTag("BattleResultsAnimation");

        [UsedImplicitly]
        private void OnEnable()
        {
            // The delegates bind to the screen instance at enable time, and a later XC with
            // another screen doesn't rebind them until the next enable. HJ gets the retry action;
            // RJ and GJ both get the return action.
            this.HJ.LF = new Action(this.screen.QTI);
            this.RJ.LF = new Action(this.screen.RTI);
            this.GJ.LF = new Action(this.screen.RTI);
        }

        public void XC(VAF screen, PAF stats)
        {
            this.screen = screen;
            this.stats = stats;
            this.FE.SetActive(true);
            this.BI.gameObject.SetActive(true);
            this.WJ.KI(this.screen.NNF.QA.Name);
            this.TJ.KI(this.screen.LastPvpOpponentData.Name);
            Sprite playerAvatar = this.screen.MPA.AF.KA(this.screen.NNF.QA.AvatarId);
            Sprite opponentAvatar = this.screen.MPA.AF.KA(this.screen.LastPvpOpponentData.AvatarId);
            this.XJ.sprite = playerAvatar;
            this.LJ.sprite = opponentAvatar;
            string playerAlliance = this.screen.OTI;
            OPF allianceMembership = this.screen.LastPvpOpponentData.AllianceMembership;
            this.UJ.KI(playerAlliance);
            // Alliance labels are hidden rather than left blank: OTI yields an empty string
            // without an alliance, and the opponent's membership may be null.
            this.UJ.gameObject.SetActive(!string.IsNullOrEmpty(playerAlliance));
            if (allianceMembership != null)
            {
                this.OJ.KI(allianceMembership.Name);
            }
            this.OJ.gameObject.SetActive(allianceMembership != null);
            this.VJ.KI(this.screen.LastPvpOpponentData.XpLevel.ToString("D"));
            this.ZJ.KI(this.screen.NNF.DA.XpLevel.ToString("D"));
            // Resets to the pre-result state: empty subtitle, all six outcome objects hidden and
            // both side sprites set to KE; LC changes each of these.
            this.BI.KI(string.Empty);
            this.YJ.SetActive(false);
            this.SJ.SetActive(false);
            this.QJ.SetActive(false);
            this.DJ.SetActive(false);
            this.NJ.SetActive(false);
            this.PJ.SetActive(false);
            this.BJ.sprite = this.KE;
            this.MJ.sprite = this.KE;
        }

        public void LC(MZF result, bool fled)
        {
            this.FE.SetActive(false);
            // Subtitle key: victory if result.Z. Otherwise fled takes priority, then JA <= 0 gives
            // the defeat subtitle and a positive JA the time's-up one; for example, Z false, fled
            // false and JA 5 select battle.endscreen.timesup.
            this.BI.VF(EQF.RA((!result.Z) ? ((!fled) ? ((result.JA <= 0) ? "battleresults.defeat.subtitle" : "battle.endscreen.timesup") : "battleresults.defeat.fled") : "battleresults.victory.subtitle"));
            this.YJ.SetActive(result.Z);
            this.SJ.SetActive(!result.Z);
            this.QJ.SetActive(result.Z);
            this.DJ.SetActive(!result.Z);
            this.NJ.SetActive(result.Z);
            this.PJ.SetActive(!result.Z);
            // The two side sprites swap: on victory BJ gets AE and MJ gets KE, and on defeat the
            // reverse.
            this.BJ.sprite = ((!result.Z) ? this.KE : this.AE);
            this.MJ.sprite = ((!result.Z) ? this.AE : this.KE);
            RZF capacities = this.screen.NNF.VA;
            int ironCapacity = capacities.XA(ResourceType.Iron);
            int foodCapacity = capacities.XA(ResourceType.Food);
            if (result.Z)
            {
                this.MI.BEF(ResourceType.Food, 0);
                this.MI.LF = new Action(this.OnFoodClicked);
                // On victory the bars first show the pre-battle stats value, and AnimateRewards
                // then counts them up to the player's current stock.
                this.MC(this.AJ, (float)this.stats.KA, (float)foodCapacity, this.MI, this.IJ);
                this.KJ.BEF(ResourceType.Iron, 0);
                this.KJ.LF = new Action(this.OnIronClicked);
                this.MC(this.FJ, (float)this.stats.AA, (float)ironCapacity, this.KJ, this.JJ);
                this.EJ.MEF(ResourceType.Trophies, result.LA, false);
                this.EJ.LF = new Action(this.OnTrophiesClicked);
                this.AnimateRewards(result);
            }
            else
            {
                // On defeat no animation runs, so the bars jump straight to current stock.
                this.MC(this.FJ, (float)this.screen.NNF.Iron, (float)ironCapacity, this.KJ, this.JJ);
                this.MC(this.AJ, (float)this.screen.NNF.Food, (float)foodCapacity, this.MI, this.IJ);
                // Retry appears only when result.MA is false and the game data enables PvP retry.
                this.HJ.gameObject.SetActive(!result.MA && this.screen.MPA.PA.Battle.PvpRetryEnabled);
                // Shown trophy change is capped by stats.IA: LA 30 with IA 12 displays 12.
                this.CJ.MEF(ResourceType.Trophies, Math.Min(result.LA, this.stats.IA), true);
            }
        }

        public void DE()
        {
            // Stops every coroutine running on this MonoBehaviour; VAF calls it before hiding the
            // panel.
            base.StopAllCoroutines();
        }

        /// <summary>
        /// Builds one MAF per bar with KA and FA both set to capacity, so ZC animates each bar from
        /// the stats value to the current stock against one maximum. Food starts at once and iron
        /// 0.4 s later, both with sound group JI and the shared tag.
        /// </summary>
        private void AnimateRewards(MZF result)
        {
            WNF player = this.screen.NNF;
            int ironCapacity = player.VA.XA(ResourceType.Iron);
            int foodCapacity = player.VA.XA(ResourceType.Food);
            AFF.MAF ironBar = new AFF.MAF
            {
                I = this.FJ,
                AA = player.Iron,
                FA = ironCapacity,
                Z = this.stats.AA,
                KA = ironCapacity,
                IA = this.KJ,
                JA = this.JJ
            };
            AFF.MAF foodBar = new AFF.MAF
            {
                I = this.AJ,
                AA = player.Food,
                FA = foodCapacity,
                Z = this.stats.KA,
                KA = foodCapacity,
                IA = this.MI,
                JA = this.IJ
            };
            MXF.Z(this, this.ZC(this.MI, 0f, result.KA, this.JI, foodBar), new TaskTag[]
            {
                this.animationGroup
            });
            MXF.Z(this, this.ZC(this.KJ, 0.4f, result.AA, this.JI, ironBar), new TaskTag[]
            {
                this.animationGroup
            });
        }

        private void OnFoodClicked()
        {
            // The three click handlers differ only in resource type and in which icon's
            // RectTransform is passed to QHF.
            this.screen.QHF(EQF.RA(JQF.FJ(ResourceType.Food)), EQF.RA(JQF.IJ(ResourceType.Food)), this.MI.GetComponent<RectTransform>(), 0);
        }

        private void OnIronClicked()
        {
            this.screen.QHF(EQF.RA(JQF.FJ(ResourceType.Iron)), EQF.RA(JQF.IJ(ResourceType.Iron)), this.KJ.GetComponent<RectTransform>(), 0);
        }

        private void OnTrophiesClicked()
        {
            this.screen.QHF(EQF.RA(JQF.FJ(ResourceType.Trophies)), EQF.RA(JQF.IJ(ResourceType.Trophies)), this.EJ.GetComponent<RectTransform>(), 0);
        }
    }
}
