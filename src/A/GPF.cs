using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Alliance settings of the game config. Titan lives are drawn between TitanLivesMin and
    /// TitanLivesMax; the loot tiers are indexed by the tier a titan hunt ends in.
    /// </summary>
    public sealed class GPF
    {
        [Json] public bool Enabled;
        [Json] public int PlayerLevelRequirement;
        [Json] public int MaxMembers;
        [Json] public int TitanCooldownHours;
        [Json] public int TitanLivesMin;
        [Json] public int TitanLivesMax;
        [Json] public int CreateCostGems;
        [Json] public int MaxAllianceEnergy;
        [Json] public TimedResourceConfig AllianceEnergy;
        [Json] public List<YCI> TitanLootTiers;
    }
}
