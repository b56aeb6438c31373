/*
 * Drives the screen for advancing one owned troop by spending other owned troops selected as food.
 * AdvanceTroop gets an OperationResult from the barracks' OA. On Ok it works out the XP and levels
 * gained and asks for confirmation when food troops of rarity 3 or higher are included. It then
 * passes the ids to the state provider's HLF, rebuilds the screen and calls WW.UGF with the
 * outcome. On NotEnoughFood it computes the food required and hands WW a retry that repeats the
 * same selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using GameLogic.Characters;
using UnityEngine;

namespace A
{
    /// <summary>
    /// The widget that handles the upgrading troop's items process
    /// </summary>
    public sealed class TroopAdvancingScreenWidget : XTA
    {
        [SerializeField]
        private SWF _screen;

        [SXF]
        private OWA _gameData;
        [SXF]
        private ALA _stateProvider;

        private string _ownedTroopId;
        /// <summary>
        /// Can be set from outside; YMA reads it once on resume to decide whether the screen is
        /// rebuilt.
        /// </summary>
        private bool _refreshViewOnResume;

        #region Properties
        public override string LA => "TroopLevelUp";

        /// <summary>
        /// Config object for the GameObject that should be activated/deactivated based on the widget's lifecycle
        /// </summary>
        public override GameObject XMA => _screen.gameObject;

        public override bool LMA => true;

        public WNF PlayerState => _stateProvider.RXF;

        public OWA GameData => _gameData;

        public string OwnedTroopId
        {
            get => _ownedTroopId;
            private set => _ownedTroopId = value;
        }

        public bool RefreshViewOnResume
        {
            get => _refreshViewOnResume;
            set => _refreshViewOnResume = value;
        }
        #endregion

        #region Functions
        public void Initialize(string ownedTroopId)
        {
            NHF<SWF>(ref _screen);
            OwnedTroopId = ownedTroopId;
        }

        public override void GMA()
        {
            _screen.LA(this);
            // Cleared on start so that a flag left over from an earlier session does not cause a
            // rebuild on the first resume.
            RefreshViewOnResume = false;
            _screen.gameObject.SetActive(true);
        }

        public override void YMA()
        {
            // NA runs on every resume, while QA runs only when a refresh was requested. The flag
            // is cleared before QA, so each request triggers one rebuild.
            _screen.NA();
            
            if (!RefreshViewOnResume)
            {
                return;
            }

            RefreshViewOnResume = false;
            _screen.QA();
        }

        public override void QMA()
        {
            _screen.gameObject.SetActive(false);
        }

        public void ShowMaxSelectionDialog()
        {
            WW.NSF(
                new EQF("troops.maxselection", 10), 0,
                false);
        }

        public void ShowMaxLevelDialog()
        {
            WW.NSF(
                new EQF("levelup.maxlevel"), 0,
                false);
        }

        public void AdvanceTroop(HashSet<string> foodTroopIds)
        {
            // The copy keeps this exact selection for the retry and result closures, even if the
            // caller later changes its own set.
            var selectedFoodTroopIds = new HashSet<string>(foodTroopIds);
            Action retryTroopAdvancing = delegate { AdvanceTroop(selectedFoodTroopIds); };

            var barracks = GetBarracks();
            var result = barracks.OA(OwnedTroopId, selectedFoodTroopIds);
            var currentTroopState = PlayerState.AF.SA(OwnedTroopId);
            var currentTroopBattleSpec = _gameData.PA.Battle.Troops[currentTroopState.Id];
            var currentTroopAdvancingRate = _gameData.PA.TroopLevelUp.I(currentTroopBattleSpec.Rarity);

            // Only Ok and NotEnoughFood are handled; any other result ends the call with nothing
            // shown.
            switch (result)
            {
                case OperationResult.Ok:
                    // The XA value is both the XP fed into the level calculation and the XP figure
                    // passed on to WW.UGF.
                    var neededFood =
                        barracks.XA(selectedFoodTroopIds);

                    // Levels are computed from the troop state read before HLF runs in the closure
                    // below.
                    var additionalLevelsGained = 
                        CalculateLevelsGained(currentTroopState, currentTroopAdvancingRate, neededFood, out int xpDiff, out int consummedFoodXPTotal);

                    // There is one sprite per selected troop, looked up through that troop's
                    // config id, so several copies of the same troop give several entries.
                    var selectedFood =
                        selectedFoodTroopIds.Select(a => PlayerState.AF.SA(a).Id)
                            .Select(a => _gameData.VA.UA[a].I())
                            .ToList();

                    // The steps run in this order: HLF, WW.XGF, rebuild the screen, call
                    // WW.YWF(null) (as Close does) when the troop is at its cap, then WW.UGF with
                    // the values computed above.
                    Action showTroopLevelUpResult = delegate
                    {
                        _stateProvider.HLF(OwnedTroopId, selectedFoodTroopIds);
                        WW.XGF();

                        //refresh character screen
                        _screen.QA();
                        
                        var maxLevel = GetMaxLevel(currentTroopState, currentTroopAdvancingRate);
                        if (currentTroopState.Level >= maxLevel)
                        {
                            WW.YWF(null);
                        }

                        //show results screen
                        WW.UGF(OwnedTroopId, neededFood, additionalLevelsGained, selectedFood);
                    };
                    var unexpectedLoss = GetUnexpectedLosses(selectedFoodTroopIds);
                    // Count is the number of distinct troop config ids, not of individual troops,
                    // so two copies of one such troop give the single-troop message.
                    if (unexpectedLoss.Count > 0)
                    {
                        var firstTroopId = unexpectedLoss.First();

                        var troopName = new EQF(JQF.WJ(firstTroopId));
                        EQF customMessage;
                        if (unexpectedLoss.Count == 1)
                        {
                            customMessage = new EQF("levelup.troop.warning_troop", troopName);
                        }
                        else
                        {
                            // The first id, which is the highest-level type, is named and the rest
                            // are counted: three types give the name plus 2.
                            customMessage = EQF.JA("levelup.troop.warning_troops", troopName,
                                unexpectedLoss.Count - 1);
                        }

                        ConfirmTroopSacrifice(customMessage, showTroopLevelUpResult);
                    }
                    else
                    {
                        showTroopLevelUpResult.Invoke();
                    }

                    break;
                case OperationResult.NotEnoughFood:
                    // The amount is the per-troop value at the current level times the number of
                    // selected troops: a value of 50 with 4 troops gives 200.
                    var neededResources = new MDF(currentTroopAdvancingRate.Z(currentTroopState.Level) * selectedFoodTroopIds.Count, ResourceType.Food);
                    WW.YTF(neededResources, ResourceType.Food, retryTroopAdvancing);
                    break;
            }
        }

        private void ConfirmTroopSacrifice(EQF customMessage, Action onConfirm)
        {
            // Only the yes button carries an action, which passes onConfirm to WW.YWF; no sets
            // only its text key.
            WW.WWF("ConfirmTroopSacrifice",
                EQF.RA("troops.levelup"),
                customMessage,
                DialogType.Normal,
                new[]
                {
                    new EHA("common.no"),
                    new EHA("common.yes", () => WW.YWF(onConfirm), ZHA.ButtonStyle.Red, false)
                }
            );
        }

        /// <summary>
        /// Returns config ids, not owned ids, of the food troops with rarity 3 or higher, ordered
        /// by the highest level at which each type appears.
        /// </summary>
        private List<string> GetUnexpectedLosses(IEnumerable<string> foodTroopIds)
        {
            List<TroopState> unexpectedLossOfTroops = new List<TroopState>();
            
            foreach (var foodTroopId in foodTroopIds)
            {
                var foodTroop = PlayerState.AF.SA(foodTroopId);
                var troopBattleSpec = _gameData.PA.Battle.Troops[foodTroop.Id];

                if (troopBattleSpec.Rarity >= 3)
                {
                    unexpectedLossOfTroops.Add(foodTroop);
                }
            }

            unexpectedLossOfTroops.Sort(SortByDescendingLevel);
            
            var unexpectedLossOfTroopsIds = new List<string>();
            
            foreach (var lostTroop in unexpectedLossOfTroops)
            {
                // The first occurrence is kept, and after the sort that is the highest-level copy
                // of that type.
                if (!unexpectedLossOfTroopsIds.Contains(lostTroop.Id)) { unexpectedLossOfTroopsIds.Add(lostTroop.Id);}
            }

            return unexpectedLossOfTroopsIds;
        }

        /// <summary>
        /// Method that computes how many of the requested food items it can consume without surpassing the max
        /// level threshold. Also returns how many levels the selected troop will gain by the end of the process.
        /// </summary>
        /// <param name="troop"></param>
        /// <param name="advancingRate"></param>
        /// <param name="availableFoodCount"></param>
        /// <param name="extraXP">XP not assigned to the maximum level</param>
        /// <param name="consummedFoodXP">XP taken from selected food</param>
        /// <returns>gained levels</returns>
        public int CalculateLevelsGained(TroopState troop, TroopLevelConfigurationPerRarity advancingRate, int availableFoodCount, out int extraXP, out int consummedFoodXP)
        {
            // Both outputs start from the food XP alone; the troop's existing XP is added to the
            // pool only afterwards.
            extraXP = availableFoodCount;
            consummedFoodXP = availableFoodCount;
            
            availableFoodCount += troop.Xp;

            int levels = 0;
            var maxLevel = GetMaxLevel(troop, advancingRate);

            // Each pass pays the cost of the next level out of the pool. Example: troop XP 30,
            // food 200, costs 100 then 150, cap not reached. The pool of 230 drops to 130, giving
            // one level and extraXP 130. It then drops to -20, which ends the loop without a
            // second level, so 1 is returned and consummedFoodXP stays 200.
            while (availableFoodCount > 0)
            {
                // At the cap, the unspent pool is taken back out of consumed XP. At level 9 with
                // cap 10, XP 0, food 300 and cost 100, the pool is 200 after one level, so
                // consummedFoodXP becomes 100 and extraXP becomes 0.
                if (troop.Level + levels >= maxLevel)
                {
                    consummedFoodXP -= availableFoodCount;
                    extraXP = 0;

                    break;
                }

                int xpCost = advancingRate.I(troop.Level + levels);

                availableFoodCount -= xpCost;

                // A negative pool means the last level could not be paid for: the level is not
                // counted, and extraXP keeps its previous value.
                if (availableFoodCount >= 0)
                {
                    extraXP = availableFoodCount;
                    levels++;
                }
            }

            return levels;
        }

        public PPF GetBarracks()
        {
            var cell = PlayerState.VA.TA("barracks") as PPF;
            if (cell == null || !cell.Active)
            {
                Debug.LogError("Invalid barracks state");
                return null;
            }

            return cell;
        }
        
        public int GetMaxLevel(TroopState troop, TroopLevelConfigurationPerRarity advancingRate)
        {
            var barracks = GetBarracks();

            var defaultMaxLevel = advancingRate.MaxLevel;
            
            var troopBattleSpec = _gameData.PA.Battle.Troops[troop.Id];
            var effectiveMaxLevel = _gameData.PA.Barracks.Z(barracks.Level, troopBattleSpec.Rarity);

            // Same rule as on the results layer: the lower of the rarity cap and the barracks cap.
            return Math.Min(defaultMaxLevel, effectiveMaxLevel);
        }

        public void ShowStatInfo(TroopStat stat, RectTransform target)
        {
            THA.IF(stat, target, WW);
        }

        public void ShowTroopDetails(string troopId)
        {
            WW.QWF(PlayerState.AF.SA(troopId), true);
        }

        public void Close()
        {
            WW.YWF(null);
        }

        private static int SortByDescendingLevel(TroopState ownedTroop, TroopState otherTroop)
        {
            // Comparing the second troop's level against the first gives descending order, so
            // levels 3 and 8 sort as 8, 3.
            return otherTroop.Level.CompareTo(ownedTroop.Level);
        }
        #endregion
    }
}
