namespace A
{
    using GameLogic;
    using GameLogicSupport.Json;
    using System.Collections.Generic;

    /// <summary>
    /// Per-rarity level-up tables, indexed by rarity starting at 1.
    /// </summary>
    public sealed class TroopLevelConfiguration
    {
        [Json]
        public List<TroopLevelConfigurationPerRarity> LevelUpParametersPerRarity;

        public TroopLevelConfigurationPerRarity I(int rarity)
        {
            // Rarity 1 maps to list index 0. A rarity of 0 or a rarity above the list count
            // throws.
            return this.LevelUpParametersPerRarity[rarity - 1];
        }
    }

    /// <summary>
    /// Linear cost and reward curves for one rarity. Each value is Base + Increment × (level - 1).
    /// </summary>
    public sealed class TroopLevelConfigurationPerRarity
    {
        [Json]
        public int MaxLevel;
        [Json]
        public int BaseXpToLevelUp;
        [Json]
        public int XpIncrementPerLevel;
        [Json]
        public int BaseFoodCost;
        [Json]
        public int FoodCostIncrementPerLevel;
        [Json]
        public int BaseSacrificeXp;
        [Json]
        public int SacrificeXpPerLevel;

        /// <summary>
        /// Except the last level, otherwise return 0
        /// </summary>
        /// <param name="level">starting with 1</param>
        public int I(int level)
        {
            // Nothing can be gained beyond MaxLevel, so the cost there is 0.
            if (level >= this.MaxLevel)
            {
                return 0;
            }
            else
            {
                // For example, Base 100 and Increment 20 at level 3 gives 140.
                return this.BaseXpToLevelUp + this.XpIncrementPerLevel * (level - 1);
            }
        }

        /// <summary>
        /// To upgrade from level to level+1.
        /// </summary>
        /// <param name="level">starting with 1</param>
        public int Z(int level)
        {
            // Unlike I, this has no cap at MaxLevel, so callers must stop at the last
            // level themselves.
            return this.BaseFoodCost + this.FoodCostIncrementPerLevel * (level - 1);
        }

        /// <summary>
        /// Sacrifice this troop for xp.
        /// </summary>
        /// <param name="level">starting with 1 </param>
        public int KA(int level)
        {
            // For example, Base 50 and PerLevel 10 at level 4 gives 80 XP.
            return this.BaseSacrificeXp + this.SacrificeXpPerLevel * (level - 1);
        }
    }
}
