/*
 * Drives the battle results screen. JTI or ETI loads a finished battle into the NAF view IG and
 * records how many continues were already used. GMA and QMA show and hide that view, and they pair
 * the gem-change subscription on AH.VisibleProgress. HTI charges the next revive price from the
 * shop before resuming, RTI routes off the screen by battle type, and OMA either calls WW.AWF or
 * runs a coroutine that forces a scripted tutorial continue. JTI or ETI must run before YMA, RTI,
 * GTI or OMA, because those read battleResult.
 */
using System.Collections;
using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Map;
using GameLogic.Tutorials;
using JetBrains.Annotations;
using Support;
using UnityEngine;

#pragma warning disable 169

namespace A
{
    public sealed class OAF
        : XTA,
          ZWF
    {
        [UsedImplicitly, SerializeField] private NAF IG;
        [SXF] private OWA            KA;
        [SXF] private ALA          AH;
        [SXF] private CTF           RC;
        [SXF] private ZRF   LD;
        [SXF] private TQA LS;

        public override string LA
        {
            get { return "BattleResults"; }
        }

        public override GameObject XMA
        {
            get { return IG.gameObject; }
        }

        public override bool LMA
        {
            get { return true; }
        }

        public WNF NNF
        {
            get { return AH.RXF; }
        }

        public XNF FTI
        {
            get { return KA.PA; }
        }

        public bool JZF
        {
            get { return LS.JZF; }
        }

        public bool ITI
        {
            get
            {
                // True while RC.PFJ is set; OMA branches on the same check.
                return RC.PFJ != null;
            }
        }

        /// <summary>
        /// Set by JTI or ETI as the shared VZF type, so later members need not know which result
        /// kind was shown; it stays null until one of them runs.
        /// </summary>
        private VZF battleResult;

        /// <summary>
        /// Continues already used in this battle, copied from the result's UA; HTI prices the next
        /// continue at this index and GetTotalContinueCost sums every index below it.
        /// </summary>
        private int continueCount;

        /// <summary>
        /// Setup for a BZF result; ETI does the same for an AVF result and differs only in calling
        /// IG.XE instead of IG.OE.
        /// </summary>
        public void JTI(
            [NotNull] BZF result,
            [NotNull] AEI   terminology,
            [NotNull] PAF     callbacks)
        {
            NHF(ref IG);

            battleResult = result;
            continueCount = result.UA;

            IG.OE(
                this,
                result,
                terminology,
                AH.RXF.DA.JA,
                callbacks,
                continueCount);

            // When battleResult.Z is false, the summed price of the continues already used goes to
            // VisibleProgress.JA, and the view is refreshed once straight away instead of waiting
            // for a change event.
            if (!battleResult.Z)
            {
                AH.VisibleProgress.JA(
                    GetTotalContinueCost(continueCount));

                OnProgressChanged(new GemsChangedEvent(0, AH.VisibleProgress.Gems));
            }
        }

        public void ETI(
            [NotNull] AVF   result,
            [NotNull] AEI terminology,
            [NotNull] PAF     callbacks)
        {
            NHF(ref IG);

            battleResult       = result;
            continueCount = result.UA;

            IG.XE(
                this,
                result,
                terminology,
                AH.RXF.DA.JA,
                callbacks,
                continueCount);

            if (!battleResult.Z)
            {
                AH.VisibleProgress.JA(
                    GetTotalContinueCost(continueCount));

                OnProgressChanged(new GemsChangedEvent(0, AH.VisibleProgress.Gems));
            }
        }

        public QuestLineConfig CTI(string id)
        {
            return LD.CTI(id);
        }

        public override void GMA()
        {
            // Subscribing here and unsubscribing in QMA keeps one handler per showing; a second
            // GMA without QMA in between would add the handler twice.
            AH.VisibleProgress.I += OnProgressChanged;

            WW.AWF();

            IG.gameObject.SetActive(true);

            IG.QE();
        }

        public override void YMA()
        {
            // Re-sends the current gem total to the view, but only for PvE results whose Z is
            // false.
            if (battleResult.BA == BattleType.PvE
                && !battleResult.Z)
            {
                OnProgressChanged(new GemsChangedEvent
                          (0,
                           AH.VisibleProgress.Gems));
            }
        }

        public override void QMA()
        {
            AH.VisibleProgress.I -= OnProgressChanged;
            AH.VisibleProgress.RA();

            IG.DE();

            IG.gameObject.SetActive(false);
        }

        public override bool DMA()
        {
            // Leaving through DMA takes the same route as RTI and reports the request as handled.
            RTI();
            return true;
        }

        private void OnProgressChanged(GemsChangedEvent progress)
        {
            IG.WE(progress.Z, continueCount);
        }

        /// <summary>
        /// PvE and Quest first pass the result to AH.XLF when Z is false. PvE and the onboarding
        /// tutorial then go to WW.DYF, Titan goes to WW.VYF and Quest goes to WW.XSF. Any other
        /// type is only logged, so no navigation happens.
        /// </summary>
        public void RTI()
        {
            switch (battleResult.BA)
            {
                case BattleType.PvE:
                {
                    if (!battleResult.Z)
                    {
                        AH.XLF(battleResult, null);
                    }

                    WW.DYF(battleResult, false, null);
                    break;
                }
                case BattleType.OnBoardingTutorial:
                {
                    WW.DYF(battleResult, false, null);
                    break;
                }
                case BattleType.Titan:
                {
                    WW.VYF(null);
                    break;
                }
                case BattleType.Quest:
                {
                    if (!battleResult.Z)
                    {
                        AH.XLF(battleResult, null);
                    }

                    WW.XSF();

                    break;
                }
                default:
                {
                    Debug.LogError("Unknown battle type " + battleResult.BA);
                    break;
                }
            }
        }

        /// <summary>
        /// With the FreeBattleContinue modifier the battle resumes at once and nothing is charged.
        /// Otherwise the price is the shop's revive price at index continueCount, which is the next
        /// continue. WW.QUF asks the player to confirm that price and resumes through
        /// ContinueBattle, and WW.STF runs instead when gems fall short. Gems equal to the price
        /// count as enough.
        /// </summary>
        public void HTI()
        {
            if (AH.RXF.PA.JA(GameLogicModifier.FreeBattleContinue))
            {
                WW.YWF(WW.HYF);
                return;
            }

            int continueBattleCost
                = KA.PA.Shop.GetReviveHeroesPrice(continueCount);
            if (AH.VisibleProgress.Gems >= continueBattleCost)
            {
                WW.QUF(
                    continueBattleCost,
                    ContinueBattle);
            }
            else
            {
                WW.STF();
            }
        }

        public void GTI()
        {
            LevelId levelId = battleResult.I;

            WW.BGF(
                TeamEditType.PveBattlePreparation,
                levelId,
                -1);
        }

        /// <summary>
        /// YTI and STI differ only in where the battleground id comes from, the map level config or
        /// the quest's level; both resolve the sprite through KA.VA.
        /// </summary>
        public Sprite YTI(LevelId id)
        {
            string bgId
                = KA.PA.Map.IA(id).BattlegroundId;
            return KA.VA.MA(bgId).Z;
        }

        public Sprite STI(LevelId id)
        {
            string bgId
                = KA.PA.Quests.KA(id).Level.BattlegroundId;
            return KA.VA.MA(bgId).Z;
        }

        /// <summary>
        /// Sums revive prices for indices 0 to battleIndex - 1, so battleIndex 3 gives price(0) +
        /// price(1) + price(2) and battleIndex 0 gives 0.
        /// </summary>
        private int GetTotalContinueCost(int battleIndex)
        {
            int cost = 0;
            for (int i = 0; i < battleIndex; i++)
            {
                cost += KA.PA.Shop.GetReviveHeroesPrice(i);
            }

            return cost;
        }

        /// <summary>
        /// Without RC.PFJ it calls WW.AWF. With a step set it only starts CompleteTutorialStep
        /// through MXF.Z, so when that coroutine matches no step, neither branch navigates.
        /// </summary>
        public void OMA()
        {
            if (RC.PFJ == null)
            {
                WW.AWF();
            }
            else
            {
                MXF.Z(this, CompleteTutorialStep());
            }
        }

        /// <summary>
        /// Acts only when battleResult.Z is true and the current step id is one of the four listed.
        /// Steps battle_1_3 and battle_1_4 count as demo and battle_1_2 and battle_1_5 as special,
        /// and only a special step clears IG.CE.LF first.
        /// </summary>
        private IEnumerator CompleteTutorialStep()
        {
            if (battleResult.Z)
            {
                // The id is captured before waiting, so the callback completes the step that was
                // current at the start even if PFJ changes while the loop yields.
                string currentStepId
                = RC.PFJ.Id;
                bool demo
                    = currentStepId == "battle_1_3"
                      || currentStepId == "battle_1_4";
                bool special
                    = currentStepId == "battle_1_2"
                      || currentStepId == "battle_1_5";
                if (demo
                    || special)
                {
                    if (special)
                    {
                        IG.CE.LF = null;
                    }

                    WW.KWF();

                    // Yields one frame at a time until IG.RE turns false, so BSF is shown only
                    // after that.
                    while (IG.RE)
                    {
                        yield return null;
                    }

                    JLA.SDF(
                        "Forcing continue, special flow: "
                        + special
                        + ", step to complete: "
                        + currentStepId);

                    // Should be only one step for this completely hardcoded flow :)
                    WW.BSF(
                        IG.CE.ZFF,
                        () => RC.JIJ(currentStepId),
                        ArrowPosition.Up,
                        null,
                        TextAnchor.MiddleCenter,
                        true,
                        false);
                }
            }
        }

        private void ContinueBattle()
        {
            WW.YWF(WW.HYF);
        }
    }
}
