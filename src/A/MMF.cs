using System.Collections.Generic;
using GameLogic.Characters;

namespace A
{
    /// <summary>
    /// A troop's stats at one level, in the order its config lists them.
    /// </summary>
    public sealed class MMF
    {
        private readonly List<KeyValuePair<TroopStat, int>> stats;

        public MMF(List<KeyValuePair<TroopStat, int>> stats)
        {
            this.stats = stats;
        }

        /// <summary>
        /// The stat at the position; a position past the list gives TroopStat.None.
        /// </summary>
        public KeyValuePair<TroopStat, int> Z(int index)
        {
            return index < stats.Count ? stats[index] : new KeyValuePair<TroopStat, int>(TroopStat.None, 0);
        }

        /// <summary>
        /// The stat's value; a stat the troop lacks has its no-troop value.
        /// </summary>
        public int JA(TroopStat stat)
        {
            foreach (var pair in stats)
            {
                if (pair.Key == stat)
                {
                    return pair.Value;
                }
            }
            return PMF.FA(stat);
        }

        /// <summary>
        /// Power the troop adds to its team member: each stat's gain over the no-troop value, weighted
        /// per mil by the battle config.
        /// </summary>
        public int KA(DZF battle)
        {
            var power = 0;
            foreach (var pair in stats)
            {
                power += (pair.Value - PMF.FA(pair.Key)) * battle.TroopPowerBonusPerStatPerMil / 1000;
            }
            return power;
        }
    }
}
