/*
 * A screen that waits for the server to confirm a PvP result before showing the BAF panel. ECF
 * stores the local result and flags, prepares IG and fills it. GMA shows the panel and checks at
 * once, and Update polls each frame while the status is LTA.KA and a result is still awaited. When
 * a non-defense ApplyPvpBattleResult operation is pending, its server figures replace those in the
 * stored result and LC is called. QTI and RTI choose retry or return routes by whether the result
 * has a level id.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using GameLogic.Battle;
using GameLogic.Map;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class VAF : XTA
    {
        [UsedImplicitly]
        [SerializeField]
        private BAF IG;

        [SXF]
        private ALA serverState;

        [SXF]
        private OWA gameData;

        [SXF]
        private TQA allianceService;

        /// <summary>
        /// Local result from ECF, replaced by server figures in CheckForBattleResult; it also
        /// decides the retry and return routes.
        /// </summary>
        private MZF battleResult;

        private bool returnDirectly;

        private bool hasFled;

        /// <summary>
        /// Set by ECF and cleared by ShowResults; clearing it stops polling and lets DMA run RTI.
        /// </summary>
        private bool isWaitingForResult;

        private HBF lastPvpOpponentData;

        public override string LA
        {
            get
            {
                return "WaitForBattleResults";
            }
        }

        public override GameObject XMA
        {
            get
            {
                return null;
            }
        }

        public override bool LMA
        {
            get
            {
                return true;
            }
        }

        public HBF LastPvpOpponentData
        {
            get
            {
                return this.lastPvpOpponentData;
            }
            private set
            {
                this.lastPvpOpponentData = value;
            }
        }

        [UsedImplicitly]
        private void Update()
        {
            if (base.Status != LTA.KA || !this.isWaitingForResult)
            {
                return;
            }
            this.CheckForBattleResult();
        }

        public WNF NNF
        {
            get
            {
                return this.serverState.RXF;
            }
        }

        public OWA MPA
        {
            get
            {
                return this.gameData;
            }
        }

        public string OTI
        {
            get
            {
                return (!this.allianceService.JZF) ? string.Empty : this.allianceService.CurrentAlliance.Name;
            }
        }

        public void ECF(MZF result, bool returnDirectly, PAF stats, bool hasFled)
        {
            this.NHF<BAF>(ref this.IG);
            this.battleResult = result;
            this.isWaitingForResult = true;
            this.LastPvpOpponentData = result.QA;
            this.returnDirectly = returnDirectly;
            this.hasFled = hasFled;
            this.IG.XC(this, stats);
        }

        public override void GMA()
        {
            this.IG.gameObject.SetActive(true);
            this.CheckForBattleResult();
        }

        public override void QMA()
        {
            this.IG.DE();
            this.IG.gameObject.SetActive(false);
        }

        public override bool DMA()
        {
            // Returns true in both cases; while the result is pending, nothing else happens.
            if (this.isWaitingForResult)
            {
                return true;
            }
            this.RTI();
            return true;
        }

        private void CheckForBattleResult()
        {
            // With nothing pending the flag stays set, so the next Update checks again.
            if (!this.serverState.QQF(GameLogic.PendingOperationType.ApplyPvpBattleResult))
            {
                return;
            }
            List<PendingOperation> operations = this.serverState.PQF(GameLogic.PendingOperationType.ApplyPvpBattleResult);
            foreach (PendingOperation operation in operations)
            {
                ApplyPvpBattleResultOperation pvpResult = (ApplyPvpBattleResultOperation)operation;
                // Only the first operation with a non-defense result is used; the loop breaks
                // after it.
                if (pvpResult.Result != null && !pvpResult.Result.IsDefense)
                {
                    // Keeps the local level id and the other fields, takes the server's KA, food
                    // and iron deltas, and makes the trophy delta positive: -25 becomes 25.
                    this.battleResult = new MZF(this.battleResult.I, pvpResult.Result.KA, pvpResult.Result.FoodDelta, pvpResult.Result.IronDelta, Math.Abs(pvpResult.Result.TrophyDelta), this.battleResult.FA, this.battleResult.RA, this.battleResult.IA, this.battleResult.JA, this.battleResult.EA, this.battleResult.QA, this.battleResult.CA);
                    this.ShowResults();
                    break;
                }
            }
        }

        private void ShowResults()
        {
            this.isWaitingForResult = false;
            this.IG.LC(this.battleResult, this.hasFled);
        }

        public void QTI()
        {
            // A null level id takes the route whose callbacks are OnPvpRetryReady and WW.NGF;
            // otherwise the level goes through WW.DYF.
            if (LevelId.EqualsImpl(this.battleResult.I, null))
            {
                this.serverState.NLF();
                WW.BYF(new Action(this.OnPvpRetryReady));
            }
            else
            {
                WW.DYF(null, false, new Action(this.OnLevelRetryReady));
            }
        }

        public void RTI()
        {
            if (LevelId.EqualsImpl(this.battleResult.I, null))
            {
                if (this.returnDirectly)
                {
                    // returnDirectly from ECF selects WW.MYF instead of going through WW.BYF.
                    WW.MYF(true);
                }
                else
                {
                    WW.BYF(new Action(WW.NGF));
                }
            }
            else
            {
                WW.DYF(this.battleResult, false, null);
            }
        }

        private void OnPvpRetryReady()
        {
            WW.NGF();
            WW.QGF(null);
        }

        private void OnLevelRetryReady()
        {
            WW.CGF(this.battleResult.I);
            WW.QGF(this.battleResult.I);
        }
    }
}
