using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Troop levelling table of one rarity. The lists are indexed by level minus one.
    /// </summary>
    public sealed class AKI
    {
        [Json]
        public int MaxLevel;

        [Json]
        public List<int> XpToNextLevel;

        [Json]
        public List<int> FoodPerSacrifice;

        [Json]
        public List<int> SacrificeXp;

        /// <summary>
        /// Growth of a troop's stat bonus for each level above the first.
        /// </summary>
        [Json]
        public int StatIncreasePerLevelPerMil;

        /// <summary>
        /// XP needed to go from the level to the next one; 0 at the cap.
        /// </summary>
        public int I(int level)
        {
            return level >= MaxLevel ? 0 : XpToNextLevel[level - 1];
        }

        /// <summary>
        /// Food paid for each troop sacrificed to a troop of this level.
        /// </summary>
        public int Z(int level)
        {
            return FoodPerSacrifice[level - 1];
        }

        /// <summary>
        /// XP a sacrificed troop of this level gives.
        /// </summary>
        public int KA(int level)
        {
            return SacrificeXp[level - 1];
        }
    }
}
