/*
 * Holds the watchtower's per-level production tables for iron and food, read from JSON, and turns
 * a resource and a level into a production speed or a storage capacity. Both lookups return 0 for
 * a level below 1 or for any resource other than iron or food. Otherwise they pass the matching
 * list to GetValueForLevel, which maps level 1 to index 0 and clamps higher levels to the last
 * entry.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogicSupport.Json;

namespace GameLogicSupport.Buildings
{
    public sealed class WatchtowerConfig
    {
        [Json]
        public List<int> IronProductionSpeedsPerOutpost;

        [Json]
        public List<int> IronProductionCapacities;

        [Json]
        public List<int> FoodProductionSpeedsPerOutpost;

        [Json]
        public List<int> FoodProductionCapacities;

        [Json]
        public int SecondsToCollectFromWatchtower;

        public int GetProductionSpeed(ResourceType resourceType, int level)
        {
            // Levels below 1 return 0 before any list is read, so GetValueForLevel only sees
            // levels of 1 or more.
            if (level < 1)
            {
                return 0;
            }

            switch (resourceType)
            {
                case ResourceType.Iron:
                    return GetValueForLevel(IronProductionSpeedsPerOutpost, level);

                case ResourceType.Food:
                    return GetValueForLevel(FoodProductionSpeedsPerOutpost, level);

                default:
                    return 0;
            }
        }

        public int GetProductionCapacity(ResourceType resourceType, int level)
        {
            if (level < 1)
            {
                return 0;
            }

            switch (resourceType)
            {
                case ResourceType.Iron:
                    return GetValueForLevel(IronProductionCapacities, level);

                case ResourceType.Food:
                    return GetValueForLevel(FoodProductionCapacities, level);

                default:
                    return 0;
            }
        }

        // Levels past the end of the list use the last entry
        private static int GetValueForLevel(List<int> values, int level)
        {
            // An empty list yields 0 instead of an index out of range.
            if (values.Count == 0)
            {
                return 0;
            }

            // For a list of three entries, level 1 reads index 0 and level 5 reads index
            // Math.Min(2, 4) = 2, the last entry.
            return values[Math.Min(values.Count - 1, level - 1)];
        }
    }
}
