/*
 * Fills up to four stat rows of a troop advancing popup, each comparing a stat's value at one
 * level with its value at another. Setup stores the click callback and builds both stat sets from
 * the same level configuration. It then runs DisplayStat once per row with slot indexes 0 to 3.
 * DisplayStat hides a row whose stat is TroopStat.None and otherwise sets its icon, both values,
 * the improvement figure, colours and click handler.
 */
using System;
using GameLogic.Characters;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// Widget that handles the advancing item's popup during the troop advancing process
    /// displaying the current vs.next stats
    /// </summary>
    public sealed class TroopAdvancingItemsPopupWidget : MonoBehaviour
    {
        /// <summary>
        /// Each row has six serialized references, in the same order for all four rows; Setup
        /// passes each row's group to DisplayStat together with that row's slot index.
        /// </summary>
        [UsedImplicitly][SerializeField] private GameObject _firstStatObject;
        [UsedImplicitly][SerializeField] private AYA _firstStatCurrentValue;
        [UsedImplicitly][SerializeField] private AYA _firstStatNextValue;
        [UsedImplicitly][SerializeField] private AYA _firstStatImprovement;
        [UsedImplicitly][SerializeField] private Image _firstStatIcon;
        [UsedImplicitly][SerializeField] private XHA _firstStatButton;
        [UsedImplicitly][SerializeField] private GameObject _secondStatObject;
        [UsedImplicitly][SerializeField] private AYA _secondStatCurrentValue;
        [UsedImplicitly][SerializeField] private AYA _secondStatNextValue;
        [UsedImplicitly][SerializeField] private AYA _secondStatImprovement;
        [UsedImplicitly][SerializeField] private Image _secondStatIcon;
        [UsedImplicitly][SerializeField] private XHA _secondStatButton;
        [UsedImplicitly][SerializeField] private GameObject _thirdStatObject;
        [UsedImplicitly][SerializeField] private AYA _thirdStatCurrentValue;
        [UsedImplicitly][SerializeField] private AYA _thirdStatNextValue;
        [UsedImplicitly][SerializeField] private AYA _thirdStatImprovement;
        [UsedImplicitly][SerializeField] private Image _thirdStatIcon;
        [UsedImplicitly][SerializeField] private XHA _thirdStatButton;
        [UsedImplicitly][SerializeField] private GameObject _fourthStatObject;
        [UsedImplicitly][SerializeField] private AYA _fourthStatCurrentValue;
        [UsedImplicitly][SerializeField] private AYA _fourthStatNextValue;
        [UsedImplicitly][SerializeField] private AYA _fourthStatImprovement;
        [UsedImplicitly][SerializeField] private Image _fourthStatIcon;
        [UsedImplicitly][SerializeField] private XHA _fourthStatButton;
        /// <summary>
        /// This field is read when a row's button delegate runs, not when the delegate is built, so
        /// a later Setup call also changes which callback earlier delegates use.
        /// </summary>
        private Action<TroopStat, RectTransform> _onStatClick;

        public void Setup(TroopConfiguration troopSpec, TroopLevelConfiguration levelUpConfig, int currentLevel, int nextLevel, Action<TroopStat, RectTransform> onStatClick, bool ignoreStatsImprovement = false)
        {
            _onStatClick = onStatClick;

            // Both sets come from troopSpec.KA with the same levelUpConfig and false flag, so the
            // two sets differ only by the level passed in.
            var oldTroopStats = troopSpec.KA(currentLevel, levelUpConfig, false);
            var newTroopStats = troopSpec.KA(nextLevel, levelUpConfig, false);
            
            // The slot index picks which entry of each set the row shows. Rows are handled
            // independently, so an empty slot 1 does not stop slot 2 from being shown.
            DisplayStat(
                oldTroopStats, newTroopStats, 0,
                _firstStatObject, _firstStatIcon, _firstStatCurrentValue, _firstStatNextValue, _firstStatImprovement, _firstStatButton, ignoreStatsImprovement);
            
            DisplayStat(
                oldTroopStats, newTroopStats, 1,
                _secondStatObject, _secondStatIcon, _secondStatCurrentValue, _secondStatNextValue, _secondStatImprovement, _secondStatButton, ignoreStatsImprovement);

            DisplayStat(
                oldTroopStats, newTroopStats, 2,
                _thirdStatObject, _thirdStatIcon, _thirdStatCurrentValue, _thirdStatNextValue, _thirdStatImprovement, _thirdStatButton, ignoreStatsImprovement);

            DisplayStat(
                oldTroopStats, newTroopStats, 3,
                _fourthStatObject, _fourthStatIcon, _fourthStatCurrentValue, _fourthStatNextValue, _fourthStatImprovement, _fourthStatButton, ignoreStatsImprovement);
        }

        private void DisplayStat(TroopStatsSet currentStats, TroopStatsSet nextStats, int statOrder,
            GameObject attributeGameObject, Image icon, AYA currentValue, AYA nextValue, AYA improvement, XHA onClick, bool ignoreStatsImprovement)
        {
            var statInfo = currentStats.Z(statOrder);
            var nextStatInfo = nextStats.Z(statOrder);
            
            attributeGameObject.SetActive(statInfo.Key != TroopStat.None);

            // An empty slot returns before anything else is touched, so its icon, texts and button
            // keep whatever an earlier Setup left on them, hidden along with the row.
            if (statInfo.Key == TroopStat.None)
            {
                return;
            }

            icon.sprite = HHA.RA(statInfo.Key);
            // The delegate captures this call's statInfo and onClick, so each row passes its own
            // stat key and its own button's ZFF, together with the stored callback, to GVN.I.
            onClick.LF = delegate { GVN.I(_onStatClick, statInfo.Key, onClick.ZFF); };

            currentValue.KI(FormatStatValue(statInfo.Key, statInfo.Value));
            nextValue.KI(FormatStatValue(nextStatInfo.Key, nextStatInfo.Value));
            // The difference is divided by 10 with integer division, which drops the remainder:
            // values 150 and 175 give 25 / 10 = 2, and a fall from 175 to 150 gives -2.
            improvement.KI(JQF.LI((nextStatInfo.Value - statInfo.Value) / 10, true));

            // When ignoreStatsImprovement is set, the improvement object's active state is left as
            // it is and only its colour changes: Green for a rise, White otherwise. When it is not
            // set, the object is shown only for a rise.
            if (ignoreStatsImprovement)
            {
                improvement.PF = nextStatInfo.Value > statInfo.Value
                    ? TextColor.Green
                    : TextColor.White;
            }
            else
            {
                improvement.gameObject.SetActive(nextStatInfo.Value > statInfo.Value);
            }

            // Only a strictly higher next value gets Blue; an equal or lower value gets Gray.
            nextValue.PF = nextStatInfo.Value > statInfo.Value
                ? TextColor.Blue
                : TextColor.Gray;
        }

        private static string FormatStatValue(TroopStat troopStat, int value)
        {
            // TroopConfiguration.AA decides, per stat, which of the two JQF calls turns the raw
            // integer into text.
            return TroopConfiguration.AA(troopStat)
                       ? JQF.OI(value)
                       : JQF.XI(value);
        }
    }
}
