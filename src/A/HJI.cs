using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Mission settings of the game config: the mission tracks, the wanted missions by id and the
    /// loot of each wanted mission tier (tier 1 is the first entry). A rare wanted mission takes a
    /// slot after a random number (RareWantedMissionCooldownMin to Max) of common ones is done.
    /// </summary>
    public sealed class HJI
    {
        [Json, BUF("id")]
        public Support.IndexedDictionary<string, MissionTrackConfig> MissionTracks;

        [Json, BUF("id")]
        public Support.IndexedDictionary<string, YJI> WantedMissions;

        [Json]
        public List<YCI> WantedMissionLootTiers;

        [Json] public int RareWantedMissionCooldownMin;
        [Json] public int RareWantedMissionCooldownMax;
        [Json] public int RareWantedMissionInitialCooldown;
        [Json] public int SkipCooldownFullCost;
        [Json] public int MaxSkips;
        [Json] public int WantedPauseDuration;
        [Json] public TimedResourceConfig SkipsResourceConfig;

        /// <summary>
        /// The common wanted missions in config order: the one at a slot's index is that slot's
        /// own mission.
        /// </summary>
        public List<YJI> NonRareWantedMissions
        {
            get
            {
                var missions = new List<YJI>();
                foreach (var mission in WantedMissions.Values)
                {
                    if (!mission.Rare)
                    {
                        missions.Add(mission);
                    }
                }
                return missions;
            }
        }
    }
}
