using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Troop levelling tables, one per rarity; rarity 1 is the first.
    /// </summary>
    public sealed class KKI
    {
        [Json]
        public List<AKI> Rarities;

        public AKI I(int rarity)
        {
            return Rarities[rarity - 1];
        }
    }
}
