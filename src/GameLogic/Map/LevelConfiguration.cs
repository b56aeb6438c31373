using System.Collections.Generic;
using GameLogicSupport.Json;

namespace GameLogic.Map
{
    /// <summary>
    /// One map level. LevelId and Number are not in the JSON; MapConfiguration.Validate fills them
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
        public List<EnemyDefinition> BossEnemyDefinitions;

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

        public LevelId LevelId;
        public int Number;

        /// <summary>
        /// A level counts as an outpost only when its team power is positive.
        /// </summary>
        public bool IsOutpost => OutpostTeamPower > 0;
    }
}
