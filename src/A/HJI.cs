using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Mission settings of the game config: the wanted missions by id and the loot of each wanted
    /// mission tier (tier 1 is the first entry).
    /// </summary>
    public sealed class HJI
    {
        [Json, BUF("id")]
        public Support.IndexedDictionary<string, YJI> WantedMissions;

        [Json]
        public List<YCI> WantedMissionLootTiers;
    }
}
