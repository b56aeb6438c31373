using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Hero level-up tables: for each rarity one table per ascension level, numbered from 1.
    /// </summary>
    public sealed class AMF
    {
        [Json] public List<List<IMF>> AscensionsByRarity;
        [Json] public List<int> TrainerXpByRarity;
        [Json] public int SpecialLevelUpChancePerSameHeroSacrificePerMil;
        [Json] public int SpecialLevelUpChanceMultiplierPerSacrificeRarityPerMil;
        [Json] public int SpecialLevelUpChanceMultiplierPerSameColorSacrificePerMil;

        public IMF KA(int rarity, int ascensionLevel)
        {
            return AscensionsByRarity[rarity - 1][ascensionLevel - 1];
        }

        /// <summary>
        /// Highest ascension level of a rarity.
        /// </summary>
        public int Z(int rarity)
        {
            return AscensionsByRarity[rarity - 1].Count;
        }

        /// <summary>
        /// Xp a trainer hero of this rarity gives when sacrificed.
        /// </summary>
        public int I(int rarity)
        {
            return TrainerXpByRarity[rarity - 1];
        }
    }
}
