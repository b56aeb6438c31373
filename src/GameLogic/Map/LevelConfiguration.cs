/*
 * Level settings read from JSON: province, cost, waves, enemies, boss, battleground and rewards,
 * plus two fields computed at load time.
 */
using System.Collections.Generic;
using GameLogic.Map;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// One map level. I and Z are not in the JSON; MapConfiguration.KA fills them
    /// in.
    /// </summary>
    public sealed class LevelConfiguration
    {
        [Json]
        public string ProvinceId;

        [Json]
        public int EnergyCost;

        [Json]
        public int NumberOfWaves;

        [Json]
        public int CommonEnemiesLevel;

        [Json]
        public int CommonEnemiesLevelDeviation;

        [Json]
        public int EnemyAttackMultiplierPerMil;

        [Json]
        public List<string> CommonEnemyIds;

        [Json]
        public List<string> CommonFormationIds;

        [Json]
        public List<HMF> BossEnemyDefinitions;

        [Json]
        public string BossFormationId;

        [Json]
        public string BattlegroundId;

        [Json]
        public int FoodReward;

        [Json]
        public int IronReward;

        [Json]
        public int RecruitsReward;

        [Json]
        public int XpReward;

        [Json]
        public int OutpostTeamPower;

        /// <summary>
        /// Province id plus the index within its province, for example the third level of a
        /// province gets index 2.
        /// </summary>
        public LevelId I;
        /// <summary>
        /// Position in MapConfiguration.Levels. MapState compares these to order levels across
        /// provinces.
        /// </summary>
        public int Z;

        /// <summary>
        /// A level counts as an outpost when OutpostTeamPower is positive. MapState.Initialize
        /// drops saved outposts whose level no longer qualifies.
        /// </summary>
        public bool KA => OutpostTeamPower > 0;
    }
}
