/*
 * Missions screen controller: GMA prepares and shows IG, hands it this controller and subscribes
 * IG.MNI to playerState.UQ, and QMA hides IG and removes that subscription. The query methods
 * build a sorted mission list and province and level progress from playerState and gameData, and
 * OMA steers tutorial hints, chaining into a guide and a level view for the final onboarding step.
 */
using System.Collections.Generic;
using Support;
using System.Linq;
using GameLogic.Map;
using UnityEngine;
using JetBrains.Annotations;

namespace A
{
    public sealed class PCF : XTA, ZWF
    {
        [SXF]
        private CTF tutorial;

        [UsedImplicitlyAttribute]
        [SerializeField]
        private BCF IG;

        [SXF]
        private OWA gameData;

        [SXF]
        private ALA playerState;

        public override string LA => "Missions";

        public override GameObject XMA => IG.gameObject;

        public override bool LMA => true;

        public override void GMA()
        {
            NHF(ref IG);
            IG.ECF(this);
            XMA.SetActive(true);
            // Each GMA adds the handler again, so GMA and QMA must alternate or MNI runs once per
            // extra subscription.
            playerState.UQ += IG.MNI;
        }

        public override void QMA()
        {
            XMA.SetActive(false);
            playerState.UQ -= IG.MNI;
        }

        public void GNI(TII a)
        {
            // Only missions whose IA is true are passed to WW.BWF.
            if(a.IA)
            {
                WW.BWF(a);
            }
        }

        public void ZNF()
        {
            WW.YWF(null);
        }

        public List<KeyValuePair<string, TII>> YNI()
        {
            var list = playerState.RXF.JF.FA().ToList();

            // Orders by IA descending, then by JA descending, since the ascending comparison of
            // left to right is negated.
            list.Sort((left, right) =>
            {
                var comparison = right.IA.CompareTo(left.IA);

                if(comparison != 0)
                {
                    return comparison;
                }

                return -left.JA.CompareTo(right.JA);
            });

            return list.Select(mission => new KeyValuePair<string, TII>(mission.TrackId, mission)).ToList();
        }

        public LevelId SNI()
        {
            return playerState.RXF.BA.CurrentLevelId;
        }

        public bool WNI(int a)
        {
            // True once a reaches the count: with 5 entries, 5 gives true and 4 gives false.
            return a >= gameData.BA.FA.Count;
        }

        public int TNI()
        {
            var provinceDefinitions = gameData.PA.Map.Provinces;

            // Returns the index of the first province for which BA.JA is false; if every province
            // passes, returns Count, one past the last index.
            for(int index = 0; index < provinceDefinitions.Count; index++)
            {
                var province = provinceDefinitions.GetAt(index);

                if(playerState.RXF.BA.JA(province.Value.Id))
                {
                    continue;
                }

                return index;
            }

            return provinceDefinitions.Count;
        }

        public string UNI()
        {
            var levelId = SNI();

            var provinceData = gameData.BA.FA[levelId.ProvinceId];

            // The denominator is the number of level positions in the current province, not the
            // number of levels counted below.
            int provinceLevelLimit = provinceData.LevelPositions.Count;

            var levelDefinititons = gameData.PA.Map.Levels;

            var counter = 0;

            // Counts levels of the current province for which BA.FA is true; 3 such levels out of
            // 10 positions gives "3 / 10".
            foreach(var level in levelDefinititons)
            {
                if (level.I.ProvinceId != levelId.ProvinceId)
                {
                    continue;
                }

                if(!playerState.RXF.BA.FA(level.I))
                {
                    continue;
                }

                counter++;
            }

            return counter + " / " + provinceLevelLimit;
        }

        public void ONI()
        {
            // Passes false here; CompleteGuide passes true for the same level.
            WW.NYF(playerState.RXF.BA.CurrentLevelId, false);
        }

        public void OMA()
        {
            if(tutorial.PFJ == null)
            {
                WW.AWF();
                return;
            }

            var trackingTag = tutorial.PFJ.Id;
            
            switch(trackingTag)
            {
                case "onboarding_final_step":
                    // LF on IG.BNI is cleared before the hint points at BNI.ZFF, and completion
                    // goes on to ShowNextGuide rather than ending the hint.
                    IG.BNI.LF = null;
                    WW.BSF(IG.BNI.ZFF, ShowNextGuide, ArrowPosition.Down);
                    break;
                case "missions_empire_quest":
                    WW.BSF(IG.BNI.ZFF, OnHintFinished, ArrowPosition.Down);
                    break;
                case "collect_misssion_dialog":
                    // When IG.API() returns null, the tutorial is advanced with EIJ(true) and no
                    // hint is shown; otherwise API() is called again for the hint target.
                    var rect = IG.API();

                    if(rect == null)
                    {
                        tutorial.EIJ(true);
                        break;
                    }

                    WW.BSF(IG.API(), OnHintFinished, ArrowPosition.Down);
                    break;
            }
        }

        private void OnHintFinished()
        {
            WW.KWF();
            tutorial.EIJ(false);
        }

        private void ShowNextGuide()
        {
            WW.YSF(gameData.IF.JC, CompleteGuide);
        }

        private void CompleteGuide()
        {
            // Ends the hint as the other cases do, then calls NYF for the current level with true.
            this.OnHintFinished();
            WW.NYF(playerState.RXF.BA.CurrentLevelId, true);
        }
    }
}
