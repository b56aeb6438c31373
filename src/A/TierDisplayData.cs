/*
 * Serializable display values for one tier: default trail, map, prize and requirement texts, a
 * navigation amount and a gold-unlock string. All fields are readonly and set once in the
 * constructor.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    [System.Serializable]
    [Renamable]
    public sealed class TierDisplayData
    {
        public readonly string DefaultTrail;

        public readonly string Map;

        public readonly string PrizeAmountText;

        public readonly double NavigationBlockAmount;

        public readonly string RequirementText;

        public readonly string UnlockedWithGold;

        /// <summary>
        /// The argument order differs from the field order: requirementText comes before
        /// navigationBlockAmount.
        /// </summary>
        public TierDisplayData(string defaultTrail, string map, string prizeAmountText, string requirementText, double navigationBlockAmount, string unlockedWithGold)
        {
            DefaultTrail = defaultTrail;
            Map = map;
            PrizeAmountText = prizeAmountText;
            RequirementText = requirementText;
            NavigationBlockAmount = navigationBlockAmount;
            UnlockedWithGold = unlockedWithGold;
        }
    }
}
