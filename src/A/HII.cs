using System.Collections.Generic;
using GameLogic.Map;
using GameLogicSupport.Json;
using Support;

namespace A
{
    /// <summary>
    /// The campaign map: its provinces in order, each with its levels. Levels lists every level of
    /// every province in map order once KA has run.
    /// </summary>
    public sealed class HII
    {
        [Json][BUF("id")] public IndexedDictionary<string, YII> Provinces;

        public List<RII> Levels { get; private set; }

        /// <summary>
        /// Names every level by its province and index and numbers it in map order (RII.Z).
        /// </summary>
        public void KA(XNF config)
        {
            Levels = new List<RII>();
            foreach (YII province in Provinces.Values)
            {
                for (int i = 0; i < province.Levels.Count; i++)
                {
                    RII level = province.Levels[i];
                    level.I = new LevelId(province.Id, i);
                    level.Z = Levels.Count;
                    Levels.Add(level);
                }
            }
        }

        public YII FA(string provinceId)
        {
            return XUF.IA(provinceId, Provinces);
        }

        public RII IA(LevelId levelId)
        {
            return FA(levelId.ProvinceId).Levels[levelId.Index];
        }

        /// <summary>
        /// Numbers, from 1, of the provinces whose battles can give the item; null when none can.
        /// </summary>
        public List<int> JA(string itemId)
        {
            List<int> numbers = new List<int>();
            foreach (YII province in Provinces.Values)
            {
                if (province.I.Contains(itemId))
                {
                    numbers.Add(Provinces.GetIndex(province.Id) + 1);
                }
            }

            return numbers.Count > 0 ? numbers : null;
        }
    }
}
