using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// A troop's config. Stats and BaseValues run in parallel; multipliers and bonuses are per mil.
    /// </summary>
    public sealed class PMF
    {
        [Json]
        public string Id;

        [Json]
        public ElementType Element;

        [Json]
        public int Rarity;

        [Json]
        public List<TroopStat> Stats;

        [Json]
        public List<int> BaseValues;

        /// <summary>
        /// Stats at the level. Each stat's gain over its no-troop value grows by the rarity's rate
        /// for every level above the first; with atFirstLevel the level is ignored.
        /// </summary>
        public MMF KA(int level, KKI levelUp, bool atFirstLevel)
        {
            var increasePerMil = atFirstLevel ? 0 : levelUp.I(Rarity).StatIncreasePerLevelPerMil * (level - 1);
            var list = new List<KeyValuePair<TroopStat, int>>();
            for (var i = 0; i < Stats.Count; i++)
            {
                var stat = Stats[i];
                var gain = BaseValues[i] - FA(stat);
                list.Add(new KeyValuePair<TroopStat, int>(stat, FA(stat) + gain + gain * increasePerMil / 1000));
            }
            return new MMF(list);
        }

        /// <summary>
        /// True for stats shown as a percentage.
        /// </summary>
        public static bool AA(TroopStat stat)
        {
            return stat != TroopStat.None && stat != TroopStat.CriticalIncrement;
        }

        /// <summary>
        /// A stat's value when no troop is present: 1000 per mil for multipliers and bonuses, 0 for
        /// increments.
        /// </summary>
        public static int FA(TroopStat stat)
        {
            switch (stat)
            {
                case TroopStat.HealthMultiplier:
                case TroopStat.AttackMultiplier:
                case TroopStat.DefenseMultiplier:
                case TroopStat.HealingBonus:
                case TroopStat.ManaBonus:
                    return 1000;
                default:
                    return 0;
            }
        }
    }
}
