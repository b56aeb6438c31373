/*
 * Holds a troop's per-mil stat values keyed by TroopStat. It answers single lookups with a
 * fallback to TroopConfiguration.FA and sums the steps above each default into a power bonus in
 * KA.
 */
namespace A
{
    using GameLogic;
    using GameLogic.Battle;
    using GameLogic.Characters;
    using Support;
    using System.Collections.Generic;

    public sealed class TroopStatsSet
    {
        private readonly IndexedDictionary<TroopStat, int> stats;

        public TroopStatsSet(IndexedDictionary<TroopStat, int> stats)
        {
            this.stats = stats;
        }

        public KeyValuePair<TroopStat, int> Z(int i)
        {
            return this.stats.GetAt(i);
        }

        public int JA(TroopStat troopStat)
        {
            if (this.stats.ContainsKey(troopStat))
            {
                return this.stats[troopStat];
            }

            return TroopConfiguration.FA(troopStat);
        }

        public int KA(BattleConfiguration info)
        {
            int level = 0;
            foreach (TroopStat stat in this.stats.Keys)
            {
                if (stat == TroopStat.None)
                {
                    continue;
                }

                // Counts 10-per-mil steps above each stat's default: a non-crit stat at 1030 and
                // CriticalIncrement at 20 give 3 + 2 = 5, and TroopPowerBonusPerStatPerMil 200
                // then yields 5 * 200 / 1000 = 1.
                level += (this.stats[stat] - TroopConfiguration.FA(stat)) / 10;
            }

            return level * info.TroopPowerBonusPerStatPerMil / 1000;
        }
    }
}
