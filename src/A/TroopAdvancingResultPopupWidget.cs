/*
 * Shows the outcome of advancing a troop: the troop's card, a stat comparison between its old and
 * new level, XP and level gains, XP progress and a max-level marker. Setup must run before the
 * object is enabled, because OnEnable reads the _layer and food sprites that Setup stores;
 * TroopAdvancingResultsWidget.GMA keeps that order. On enable the results content is hidden and
 * the consume animation is started through FLI. OnUIAnimFinished, passed to XA, reveals the
 * content again.
 */
using System.Collections.Generic;
using GameLogic.Shop;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class TroopAdvancingResultPopupWidget : MonoBehaviour
    {
        [UsedImplicitly, SerializeField] private XHA _closeButton;
        [UsedImplicitly, SerializeField] private BJF _troopItem;
        [UsedImplicitly, SerializeField] private TroopAdvancingItemsPopupWidget _statsPopup;
        [UsedImplicitly, SerializeField] private AYA _levelsGainedText;
        [UsedImplicitly, SerializeField] private AYA _xpGainedText;
        [UsedImplicitly, SerializeField] private Slider _xpSlider;
        [UsedImplicitly, SerializeField] private AYA _xpProgressText;
        [UsedImplicitly, SerializeField] private AYA _previousLevelText;
        [UsedImplicitly, SerializeField] private AYA _newLevelText;
        [UsedImplicitly, SerializeField] private GameObject _maxLevelObject;
        [UsedImplicitly, SerializeField] private RectTransform _resultsContent;
        [UsedImplicitly, SerializeField] private BIF _consumeAnimationPrefab;
        /// <summary>
        /// Set by Setup and read by OnEnable for the close button, so it must be set before the
        /// first enable.
        /// </summary>
        private TroopAdvancingResultsWidget _layer;
        private List<Sprite> _consumedFoodSprites;
        private BIF _consumeAnimation;

        #region Properties
        /// <summary>
        /// True while the results content is inactive in the hierarchy. Because activeInHierarchy
        /// also checks parents, this is true whenever the popup itself is inactive.
        /// </summary>
        public bool IsAnimationPlaying => !_resultsContent.gameObject.activeInHierarchy;
        #endregion

        #region Functions
        [UsedImplicitly]
        private void OnEnable()
        {
            _closeButton.LF = _layer.Close;
            // The animation object is instantiated once and reused on later enables; SetParent
            // with false keeps its local transform values relative to this popup.
            if (_consumeAnimation == null)
            {
                _consumeAnimation = Instantiate(_consumeAnimationPrefab);
                _consumeAnimation.transform.SetParent(transform, false);
            }
            // The content is hidden before the animation starts, so it only appears again through
            // OnUIAnimFinished.
            _resultsContent.gameObject.SetActive(false);
            _consumeAnimation.FLI(GetComponent<RectTransform>().position, _troopItem.WA, _consumedFoodSprites, false, true).XA(OnUIAnimFinished);
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            _consumeAnimation.ILI();
        }
        
        public void StopAnimation()
        {
            _consumeAnimation.ILI();
        }

        public void Setup(TroopAdvancingResultsWidget layer, string ownedTroopId, int xpGained, int levelsGained, List<Sprite> consumedFoodSprites)
        {
            _layer = layer;
            
            var troop = _layer.PlayerState.AF.SA(ownedTroopId);
            var characterDef = _layer.GameData.PA.Battle.Troops[troop.Id];
            TroopLevelConfiguration troopAdvanceInfo = _layer.GameData.PA.TroopLevelUp;
            var targetAdvancingRate = troopAdvanceInfo.I(characterDef.Rarity);
            
            var sprite = _layer.GameData.VA.UA[characterDef.Id].I();
            var colorTheme = _layer.GameData.VA.I[characterDef.Element].KA;
            var colorThemeSecondary = _layer.GameData.VA.I[characterDef.Element].AA;
            _troopItem.HA(new KEF
            {
                Z = EntityType.Troop,
                I = characterDef.Id,
                KA = sprite,
                FA = colorTheme,
                IA = colorThemeSecondary
            });
            
            // The troop state already holds the new level, so the earlier level is found by
            // subtraction: a troop now at level 7 that gained 2 levels is compared as level 5
            // against level 7. The true argument makes the stats popup recolour improvement
            // figures instead of hiding them.
            _statsPopup.Setup(characterDef, troopAdvanceInfo, troop.Level - levelsGained, troop.Level, _layer.ShowStatInfo, true);

            var newMaxLevel = _layer.GetMaxLevel(troop, targetAdvancingRate);
            var isAtMaxLevel = troop.Level >= newMaxLevel;

            // At max level no further XP is required, and the zero stored here selects the max
            // text below.
            var requiredXPForLevelUp =
                isAtMaxLevel ? 0 : targetAdvancingRate.I(troop.Level);
            
            _xpGainedText.KI(JQF.LI(xpGained, false));
            
            _levelsGainedText.KI(JQF.LI(levelsGained, false));
            _levelsGainedText.PF = levelsGained > 0 ? TextColor.Green : TextColor.White;

            _xpGainedText.PF = xpGained > 0 ? TextColor.Green : TextColor.White;
            
            // Below max, the text shows current XP over the amount needed for the next level, for
            // example 40/120.
            _xpProgressText.KI(requiredXPForLevelUp <= 0
                ? JQF.WF(new EQF("common.max"))
                : $"{troop.Xp}/{requiredXPForLevelUp}");

            _previousLevelText.KI((troop.Level - levelsGained).ToString());
            _newLevelText.KI(troop.Level.ToString());
            _newLevelText.PF = levelsGained > 0 ? TextColor.Blue : TextColor.Gray;
            
            _maxLevelObject.SetActive(isAtMaxLevel);

            // At max level both the slider's maximum and its value become 1, so the bar reads as
            // full.
            _xpSlider.maxValue = isAtMaxLevel ? 1 : requiredXPForLevelUp;

            _xpSlider.value = isAtMaxLevel ? 1 : troop.Xp;
            
            _consumedFoodSprites = consumedFoodSprites;
        }

        private void OnUIAnimFinished()
        {
            // The callback can arrive after the popup was disabled. In that case the results stay
            // hidden until the next OnEnable starts the animation again.
            if (!isActiveAndEnabled)
            {
                return;
            }

            _resultsContent.gameObject.SetActive(true);
        }
        #endregion
    }
}
