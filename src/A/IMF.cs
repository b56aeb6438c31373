using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Levelling table of one rarity at one ascension level. The lists are indexed by level minus one.
    /// </summary>
    public sealed class IMF
    {
        [Json]
        public int MaxLevel;

        [Json]
        public int TeamCost;

        [Json]
        public int SameElementSacrificeXpBonusPerMil;

        [Json]
        public List<int> XpToNextLevel;

        [Json]
        public List<int> FoodPerSacrifice;

        [Json]
        public List<int> SacrificeXp;

        /// <summary>
        /// XP needed to go from the level to the next one; 0 at the cap.
        /// </summary>
        public int I(int level)
        {
            return level >= MaxLevel ? 0 : XpToNextLevel[level - 1];
        }

        /// <summary>
        /// Food paid for each hero sacrificed to a hero of this level.
        /// </summary>
        public int Z(int level)
        {
            return FoodPerSacrifice[level - 1];
        }

        /// <summary>
        /// XP a sacrificed hero of this level gives.
        /// </summary>
        public int KA(int level)
        {
            return SacrificeXp[level - 1];
        }
    }
}
