/*
 * JSON-loaded troop definition with an element, a rarity and four stats, each having a per-mil
 * value at level 1 and at the rarity's MaxLevel. KA turns a level into a TroopStatsSet by handing
 * out one +10 per-mil step per level-up among the four stats, in proportion to how many steps each
 * stat needs. AssertSelf checks that this schedule lands exactly on the configured maxima. FA
 * supplies the default value that TroopStatsSet falls back to and subtracts when counting steps.
 */
namespace A
{
    using GameLogic;
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogicSupport.Json;
    using Support;
    using UnityEngine;

    public sealed class TroopConfiguration
    {
        [Json]
        public string Id;
        [Json]
        public ElementType Element;
        [Json]
        public int Rarity;
        [Json]
        public TroopStat FirstTroopStat;
        [Json]
        public int FirstBaseStatValuePerMil;
        [Json]
        public int FirstMaxStatValuePerMil;
        [Json]
        public TroopStat SecondTroopStat;
        [Json]
        public int SecondBaseStatValuePerMil;
        [Json]
        public int SecondMaxStatValuePerMil;
        [Json]
        public TroopStat ThirdTroopStat;
        [Json]
        public int ThirdBaseStatValuePerMil;
        [Json]
        public int ThirdMaxStatValuePerMil;
        [Json]
        public TroopStat FourthTroopStat;
        [Json]
        public int FourthBaseStatValuePerMil;
        [Json]
        public int FourthMaxStatValuePerMil;

        public void AssertSelf(TroopLevelConfiguration troopLevelConfig)
        {
            // Each stat needs (max - base) / 10 steps; a difference that is not a multiple of 10
            // loses its remainder here, and the equality checks below then fail.
            int firstBossBoost = (this.FirstMaxStatValuePerMil - this.FirstBaseStatValuePerMil) / 10;
            int secondStatBoost = (this.SecondMaxStatValuePerMil - this.SecondBaseStatValuePerMil) / 10;
            int thirdStatBoost = (this.ThirdMaxStatValuePerMil - this.ThirdBaseStatValuePerMil) / 10;
            int fourthStatBoost = (this.FourthMaxStatValuePerMil - this.FourthBaseStatValuePerMil) / 10;

            int levelBoostSum = firstBossBoost + secondStatBoost + thirdStatBoost + fourthStatBoost;
            int maxLevel = troopLevelConfig.I(this.Rarity).MaxLevel;
            // Each level-up grants exactly one step, so the steps must add up to MaxLevel - 1;
            // e.g. MaxLevel 4 needs 3 in total.
            Debug.Assert(levelBoostSum == maxLevel - 1, "Troop Id:" + this.Id);

            // Passing true forces the full schedule instead of the MaxLevel shortcut, so the
            // checks test the schedule's output rather than comparing the stored maxima with
            // themselves.
            TroopStatsSet statsFinal = KA(maxLevel, troopLevelConfig, true);
            Debug.Assert(this.FirstMaxStatValuePerMil == statsFinal.JA(this.FirstTroopStat), "Troop Id:" + this.Id);
            Debug.Assert(this.SecondMaxStatValuePerMil == statsFinal.JA(this.SecondTroopStat), "Troop Id:" + this.Id);
            Debug.Assert(this.ThirdMaxStatValuePerMil == statsFinal.JA(this.ThirdTroopStat), "Troop Id:" + this.Id);
            Debug.Assert(this.FourthMaxStatValuePerMil == statsFinal.JA(this.FourthTroopStat), "Troop Id:" + this.Id);
        }

        public TroopStatsSet KA(int level, TroopLevelConfiguration troopLevelConfig, bool allowExtendedInterpolation = false)
        {
            int maxLevel = troopLevelConfig.I(this.Rarity).MaxLevel;
            // Only a level equal to MaxLevel takes this shortcut; levels above it still run the
            // loop and keep adding steps past the maxima.
            if (!allowExtendedInterpolation && level == maxLevel)
            {
                return new TroopStatsSet(new IndexedDictionary<TroopStat, int>
                {
                    { this.FirstTroopStat, this.FirstMaxStatValuePerMil },
                    { this.SecondTroopStat, this.SecondMaxStatValuePerMil },
                    { this.ThirdTroopStat, this.ThirdMaxStatValuePerMil },
                    { this.FourthTroopStat, this.FourthMaxStatValuePerMil }
                });
            }

            int firstBossBoost = (this.FirstMaxStatValuePerMil - this.FirstBaseStatValuePerMil) / 10;
            int secondStatBoost = (this.SecondMaxStatValuePerMil - this.SecondBaseStatValuePerMil) / 10;
            int thirdStatBoost = (this.ThirdMaxStatValuePerMil - this.ThirdBaseStatValuePerMil) / 10;
            int fourthStatBoost = (this.FourthMaxStatValuePerMil - this.FourthBaseStatValuePerMil) / 10;

            int totalLevel = maxLevel - 1;
            // A stat's k-th step is scheduled at k * totalStats / boost, which spreads a stat's
            // steps evenly over the span. The int arithmetic here and in 2 * totalStats stays in
            // range only while MaxLevel - 1 is at most 1073.
            int totalStats = totalLevel * 1000000;
            // A stat with no positive boost is placed at 2 * totalStats, later than every
            // scheduled step of the positive stats, so it is reached only after those steps are
            // used up.
            int firstStep = (firstBossBoost > 0) ? (totalStats / firstBossBoost) : (2 * totalStats);
            int secondStep = (secondStatBoost > 0) ? (totalStats / secondStatBoost) : (2 * totalStats);
            int thirdStep = (thirdStatBoost > 0) ? (totalStats / thirdStatBoost) : (2 * totalStats);
            int fourthStep = (fourthStatBoost > 0) ? (totalStats / fourthStatBoost) : (2 * totalStats);

            int[] progressValues = new int[] {
                this.FirstBaseStatValuePerMil,
                this.SecondBaseStatValuePerMil,
                this.ThirdBaseStatValuePerMil,
                this.FourthBaseStatValuePerMil
            };

            int[] nextLevelPerc = new int[] {
                firstStep,
                secondStep,
                thirdStep,
                fourthStep
            };

            int[] payments = new int[] {
                firstStep,
                secondStep,
                thirdStep,
                fourthStep
            };

            // Runs level - 1 times, one step per level-up, so level 1 or below returns the base
            // values.
            for (int levelIndex = 1; levelIndex < level; ++levelIndex)
            {
                int leastBoost = 0;
                int leastPay = payments[leastBoost];
                for (int i = 1; i < 4; ++i)
                {
                    int testPay = payments[i];
                    // The earliest next step wins. On a tie the stat with the larger interval,
                    // which needs fewer steps, goes first, and any remaining tie keeps the lower
                    // index.
                    if (testPay < leastPay
                        || (testPay == leastPay && nextLevelPerc[i] > nextLevelPerc[leastBoost]))
                    {
                        leastBoost = i;
                        leastPay = testPay;
                    }
                }

                // Example with MaxLevel 4 (totalStats 3,000,000), bases 1000 and boosts 2, 1, 0,
                // 0: the steps are 1.5M, 3M, 6M and 6M. Level 2 picks stat one (1010). Level 3
                // ties at 3M and picks stat two for its larger interval. Extended level 4 picks
                // stat one again, reaching 1020 and 1010.
                payments[leastBoost] = leastPay + nextLevelPerc[leastBoost];
                progressValues[leastBoost] += 10;
            }

            return new TroopStatsSet(new IndexedDictionary<TroopStat, int>
            {
                { this.FirstTroopStat, progressValues[0] },
                { this.SecondTroopStat, progressValues[1] },
                { this.ThirdTroopStat, progressValues[2] },
                { this.FourthTroopStat, progressValues[3] }
            });
        }

        public static bool AA(TroopStat troopStat)
        {
            return troopStat != TroopStat.CriticalIncrement;
        }

        /// <summary>
        /// Default per-mil value of a stat: 0 for None and CriticalIncrement, and 1000 for every
        /// other stat.
        /// </summary>
        public static int FA(TroopStat troopStat)
        {
            if (troopStat == TroopStat.None || !TroopConfiguration.AA(troopStat))
            {
                return 0;
            }
            else
            {
                return 1000;
            }
        }
    }
}
