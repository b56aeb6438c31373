/*
 * Map layout read from JSON: provinces in order and the flat level list. KA derives level ids, the
 * lookup by id and the map from item id to province numbers. Initialize checks each province's
 * hero reward weights.
 */
using System.Collections.Generic;
using GameLogic.Map;
using GameLogicSupport.Json;
using Support;

namespace A
{
    public sealed class MapConfiguration
    {
        [Json]
        [BUF("id")]
        public IndexedDictionary<string, ProvinceConfiguration> Provinces;

        [Json]
        public List<LevelConfiguration> Levels;

        public Dictionary<LevelId, LevelConfiguration> LevelById;
        private Dictionary<string, List<int>> _rewardedItems;

        public MapConfiguration()
        {
        }

        /// <summary>
        /// Must run before LevelById, IA or JA are used. The Levels order sets both
        /// Z and each level's index within its province.
        /// </summary>
        public void KA(XNF config = null)
        {
            // The index restarts at 0 whenever the province id differs from the previous level's.
            // For example, provinces a, a, b, a give a/0, a/1, b/0, a/0. The last one then
            // overwrites the first a/0 in LevelById, because the indexer replaces existing keys.
            var order = 0;
            var province = string.Empty;
            for (var i = 0; i < Levels.Count; i++)
            {
                var level = Levels[i];
                level.Z = i;
                if (level.ProvinceId != province)
                {
                    order = 0;
                    province = level.ProvinceId;
                }

                level.I = new LevelId(level.ProvinceId, order);
                order++;
            }

            LevelById = new Dictionary<LevelId, LevelConfiguration>();
            foreach (var level in Levels)
            {
                LevelById[level.I] = level;
            }

            _rewardedItems = new Dictionary<string, List<int>>();
            // Provinces are numbered from 1 in Provinces order. That number is what FirstProvince
            // values are compared with.
            var k = 1;
            foreach (var position in Provinces.Values)
            {
                position.Initialize(k, config, _rewardedItems);
                k++;
            }
        }

        /// <summary>
        /// Only runs each province's hero reward weight check.
        /// </summary>
        public void Initialize()
        {
            foreach (var position in Provinces.Values)
            {
                position.Initialize();
            }
        }

        public ProvinceConfiguration FA(string provinceId)
        {
            return XUF.IA(provinceId, Provinces);
        }

        public LevelConfiguration IA(LevelId levelId)
        {
            return XUF.IA(levelId, LevelById);
        }

        /// <summary>
        /// Returns the province numbers in which this item id has increased probability, or null if
        /// it has none.
        /// </summary>
        public List<int> JA(string key)
        {
            List<int> listItems;
            return _rewardedItems.TryGetValue(key, out listItems) ? listItems : null;
        }
    }
}
