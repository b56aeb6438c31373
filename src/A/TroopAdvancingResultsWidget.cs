/*
 * Hosts the troop advancing results popup as an XTA subclass. Initialize stores the owned troop
 * id, XP and level gains and the consumed food sprites. GMA hands these to the popup before
 * activating it, and QMA deactivates it. The popup calls back into this widget to close, show stat
 * info, read player and game data, and get the troop's level cap.
 */
using System.Collections.Generic;
using GameLogic.Characters;
using UnityEngine;

namespace A
{
    /// <summary>
    /// The widget that handles the results of the upgrading troop's items process
    /// </summary>
    public sealed class TroopAdvancingResultsWidget : XTA
    {
        [SerializeField] private TroopAdvancingResultPopupWidget _popup;

        [SXF]
        private OWA _gameData;
        [SXF]
        private ALA _stateProvider;

        private string _ownedTroopId;
        private int _xpGained;
        private int _levelsGained;
        private List<Sprite> _consumedFood;

        #region Properties
        public override string LA => "TroopLevelUpResults";

        /// <summary>
        /// Config object for the GameObject that should be activated/deactivated based on the widget's lifecycle
        /// </summary>
        public override GameObject XMA => _popup.gameObject;

        public override bool LMA => true;

        public WNF PlayerState => _stateProvider.RXF;

        public OWA GameData => _gameData;
        #endregion

        #region Functions
        public void Initialize(string ownedTroopId, int xpGained, int levelsGained, List<Sprite> consumedFood)
        {
            // The stored values are only read in GMA, so Initialize must run before it.
            NHF<TroopAdvancingResultPopupWidget>(ref _popup);
            _ownedTroopId = ownedTroopId;
            _xpGained = xpGained;
            _levelsGained = levelsGained;
            _consumedFood = consumedFood;
        }

        public override void GMA()
        {
            // Setup comes before SetActive because activating the popup runs its OnEnable, which
            // needs the layer and sprites passed here.
            _popup.Setup(this, _ownedTroopId, _xpGained, _levelsGained, _consumedFood);
            _popup.gameObject.SetActive(true);
        }

        public override void QMA()
        {
            _popup.gameObject.SetActive(false);
        }
        
        public void Close()
        {
            WW.YWF(null);
        }

        private PPF GetBarracks()
        {
            // Logs an error and returns null when there is no barracks cell of type PPF or the
            // cell is inactive.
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
            // barracks.Level is read directly here, so this method needs GetBarracks to find an
            // active barracks.
            var effectiveMaxLevel = _gameData.PA.Barracks.Z(barracks.Level, troopBattleSpec.Rarity);

            // The lower cap wins: a rarity cap of 30 with a barracks cap of 20 gives 20.
            return Mathf.Min(defaultMaxLevel, effectiveMaxLevel);
        }

        public void ShowStatInfo(TroopStat stat, RectTransform target)
        {
            THA.IF(stat, target, WW);
        }

        public override bool DMA()
        {
            // While the popup's results are still hidden, a call stops the animation and returns
            // true; once they are shown, it returns false.
            if (_popup.IsAnimationPlaying)
            {
                _popup.StopAnimation();
                return true;
            }
            
            return false;
        }
        #endregion
    }
}
