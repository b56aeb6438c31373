/*
 * Drives the raid opponent screen for a ZHF controller. AF stores the controller and binds the
 * player header and the team selector OA. IF shows a found opponent's level, loot, trophy stakes
 * and team, then clears the busy state through FF(false). The team chosen in OA flows back into
 * controller.SelectedTeamId through the FA event, and JF re-applies that id. In revenge mode the
 * reroll button is hidden. OnEnable reads the controller, so AF must run before the component is
 * enabled.
 */
using System.Collections.Generic;
using GameLogic;
using Networking.Main;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace A
{
    public sealed class RaidScreen : MonoBehaviour
    {
        public void AF(ZHF controller)
        {
            this.controller = controller;
            ((Component)this.AA).gameObject.SetActive(!this.controller.IsRevenge);
            // RF is called after the controller is stored, because it reads IsRevenge and the
            // player's data.
            this.RF();

            this.LA.KI(this.controller.NNF.DA.XpLevel.ToString("D"));
            this.QA.AA(this.controller.NNF.QA.Name, this.controller.QNF, null);
            this.DA.sprite = this.controller.IBI();
            this.NA.NFF(ResourceType.Trophies, Mathf.Max(0, this.controller.NNF.Trophies), false, false);

            this.PA.KI("-");

            this.OA.JA(this.controller.NNF.AF.Teams, this.controller.NNF.ZA.LastTeamIdUsed, this.controller.NNF,
                this.controller.MXI);
            this.UpdateTeamPower();
        }

        /// <summary>
        /// Turning the BA overlay on also calls Z.IIF() with no arguments; turning it off leaves Z
        /// as it is.
        /// </summary>
        public bool KF { set { this.BA.SetActive(value); if (value) { this.Z.IIF(); } } }

        [UsedImplicitly]
        private void OnEnable()
        {
            this.Z.LF = this.controller.RTI;
            this.AA.LF = this.controller.ABI;
            this.FA.LF = this.controller.HLI;
            this.I.TF = this.controller.RJI;
            MXF.I(this, this.RequestLeaderboard);
            // Subscribed here and removed in OnDisable, so disabling and enabling again never adds
            // a second handler.
            this.OA.FA += this.UpdateTeamPower;
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            this.OA.FA -= this.UpdateTeamPower;
        }

        /// <summary>
        /// While busy, the ZA indicator shows and the content, reroll and attack buttons are hidden
        /// or disabled.
        /// </summary>
        public void FF(bool busy)
        {
            this.ZA.SetActive(busy);
            this.VA.SetActive(!busy);
            ((Component)this.AA).gameObject.SetActive(!busy && !this.controller.IsRevenge);
            ((Component)this.Z).gameObject.SetActive(!busy);
            this.FA.UMA(!busy);
            // The refill shortcut appears only when not busy, the PvP energy is below 1 and a
            // PvpEnergy refill offer exists.
            this.KA.SetActive(!busy && this.controller.NNF.RF.AA() < 1
                                 && this.controller.NNF.IF.KA(GameLogic.Shop.RefillType.PvpEnergy) != null);
        }

        public void IF(HBF opponent)
        {
            ((Component)this.AA).gameObject.SetActive(!this.controller.IsRevenge);
            if (!this.controller.IsRevenge)
            {
                MDF raidConfig = this.controller.NNF.ZA.CA();
                // The reroll cost turns red when raidConfig.AA for the player returns anything
                // other than 0; otherwise the text keeps the default colour.
                this.AA.IIF("raids.reroll",
                    HHA.IA(raidConfig.Z),
                    raidConfig.AA(this.controller.NNF) == 0 ? default(TextColor) : TextColor.Red,
                    CQF.Z(raidConfig.I.ToString("D"))
                );
            }

            this.CA.KI(opponent.XpLevel.ToString("D"));
            this.RA.AA(opponent, null);
            this.HA.sprite = this.controller.MPA.AF.KA(opponent.AvatarId);
            // The opponent's team power is computed with the player's own AF.LA, the same measure
            // used for the player's teams.
            this.EA.KI(this.controller.NNF.AF.LA(opponent.Team).ToString("D"));

            GA.NFF(ResourceType.Trophies, opponent.Trophies, false, false);
            this.YA.KI(opponent.RankingPosition <= 0 ? "-" : opponent.RankingPosition.ToString("D"));

            this.SA.KI(opponent.FoodLoot.ToString("D"));
            this.WA.KI(opponent.IronLoot.ToString("D"));
            this.TA.KI("+" + opponent.TrophiesOnWin.ToString("D"));
            // The trophy loss shown is capped at what the player holds. With TrophiesOnDefeat 30
            // and 12 trophies, the label reads "-12".
            this.UA.KI("-" + Mathf.Min(opponent.TrophiesOnDefeat, this.controller.NNF.Trophies).ToString("D"));

            // The lambda captures this opponent, so a later IF call rebinds IA to the new
            // opponent's Id.
            this.IA.LF = () => this.controller.FBI(opponent.Id);
            ((Component)((Component)this.SA).transform.parent).GetComponent<XHA>().LF =
                () => this.controller.QHF(
                    EQF.RA(JQF.FJ(ResourceType.Food)),
                    EQF.RA(JQF.IJ(ResourceType.Food)),
                    ((Component)((Component)this.SA).transform.parent).GetComponent<RectTransform>(),
                    0
                );
            ((Component)((Component)this.WA).transform.parent).GetComponent<XHA>().LF =
                () => this.controller.QHF(
                    EQF.RA(JQF.FJ(ResourceType.Iron)),
                    EQF.RA(JQF.IJ(ResourceType.Iron)),
                    ((Component)((Component)this.WA).transform.parent).GetComponent<RectTransform>(),
                    0
                );
            ((Component)((Component)this.TA).transform.parent).GetComponent<XHA>().LF =
                () => this.controller.QHF(
                    EQF.RA("resources.name.trophiesraid"),
                    EQF.RA("resources.description.trophiesraid"),
                    ((Component)((Component)this.TA).transform.parent).GetComponent<RectTransform>(),
                    0
                );

            // The first heroCount slots show the opponent's heroes and the rest are hidden, so JA
            // needs at least as many slots as the largest team.
            int heroCount = opponent.Team.HeroDefinitions.Count;
            for (int i = 0; i < heroCount; i++)
            {
                HeroDefinition hero = opponent.Team.HeroDefinitions[i];
                AGA slot = this.JA[i];
                ((Component)slot).gameObject.SetActive(true);
                slot.CJF = hero;
                slot.LF = () => this.controller.MXI(hero);
            }

            for (int i = heroCount; i < this.JA.Count; i++)
            {
                ((Component)this.JA[i]).gameObject.SetActive(false);
            }

            // Showing an opponent ends the busy state that a reroll or search started.
            FF(false);
        }

        /// <summary>
        /// Rebuilds the selector on the controller's SelectedTeamId instead of the last team used,
        /// then updates the power shown for it.
        /// </summary>
        public void JF()
        {
            this.OA.JA(this.controller.NNF.AF.Teams, this.controller.SelectedTeamId, this.controller.NNF, this.controller.MXI);
            this.UpdateTeamPower();
        }

        private void UpdateTeamPower()
        {
            // Writes the selection back to the controller first, so the attack uses the team whose
            // power is displayed.
            this.controller.SelectedTeamId = this.OA.SelectedTeamId;
            QMF teamInfo = this.controller.NNF.AF.Teams[this.OA.SelectedTeamId];
            this.XA.KI(this.controller.NNF.AF.LA(teamInfo).ToString("D"));
        }

        private void OnLeaderboardLoaded(LeaderboardResponse response)
        {
            this.PA.KI(response.MyRankingPosition <= 0 ? "-" : response.MyRankingPosition.ToString("D"));
        }

        /// <summary>
        /// Refreshes the costs on the reroll and attack buttons. An attack costs 1 PvP energy, so
        /// the attack cost is green when the player has at least 1 and red when they have less.
        /// </summary>
        public void RF()
        {
            if (!this.controller.IsRevenge)
            {
                MDF raidConfig = this.controller.NNF.ZA.CA();
                this.AA.IIF("raids.reroll",
                    HHA.IA(raidConfig.Z),
                    raidConfig.AA(this.controller.NNF) == 0 ? default(TextColor) : TextColor.Red,
                    CQF.Z(raidConfig.I.ToString("D"))
                );
            }

            bool hasEnergy = this.controller.NNF.RF.AA() >= 1;
            this.KA.SetActive(!hasEnergy && this.controller.NNF.IF.KA(GameLogic.Shop.RefillType.PvpEnergy) != null);
            this.Z.IIF("raids.attack", HHA.IA(ResourceType.PvpEnergy), hasEnergy ? TextColor.Green : TextColor.Red, CQF.Z("1"));
        }

        private void RequestLeaderboard()
        {
            this.controller.JBI(this.OnLeaderboardLoaded);
        }

        [SerializeField, UsedImplicitly]
        private LRA I;
        [SerializeField, UsedImplicitly]
        private ZHA Z;
        [SerializeField, UsedImplicitly]
        private GameObject KA;
        [SerializeField, UsedImplicitly]
        private ZHA AA;
        [SerializeField, UsedImplicitly]
        private ZHA FA;
        [SerializeField, UsedImplicitly]
        private XHA IA;
        [SerializeField, UsedImplicitly]
        private List<AGA> JA;
        [SerializeField, UsedImplicitly]
        private AYA EA;
        [SerializeField, UsedImplicitly]
        private AYA CA;
        [SerializeField, UsedImplicitly]
        private IAF RA;
        [SerializeField, UsedImplicitly]
        private Image HA;
        [SerializeField, UsedImplicitly]
        private NGA GA;
        [SerializeField, UsedImplicitly]
        private AYA YA;
        [SerializeField, UsedImplicitly]
        private AYA SA;
        [SerializeField, UsedImplicitly]
        private AYA WA;
        [SerializeField, UsedImplicitly]
        private AYA TA;
        [SerializeField, UsedImplicitly]
        private AYA UA;
        [SerializeField, UsedImplicitly]
        private HGF OA;
        [SerializeField, UsedImplicitly]
        private AYA XA;
        [SerializeField, UsedImplicitly]
        private AYA LA;
        [SerializeField, UsedImplicitly]
        private IAF QA;
        [SerializeField, UsedImplicitly]
        private Image DA;
        [SerializeField, UsedImplicitly]
        private NGA NA;
        [SerializeField, UsedImplicitly]
        private AYA PA;
        [SerializeField, UsedImplicitly]
        private GameObject ZA;
        [SerializeField, UsedImplicitly]
        private GameObject VA;
        [SerializeField, UsedImplicitly]
        private GameObject BA;
        private ZHF controller;
    }
}
