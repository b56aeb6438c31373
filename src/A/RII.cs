using System.Collections.Generic;
using GameLogic.Map;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// A battle level: its waves of enemies, the last one the boss formation, and what winning
    /// it gives.
    /// </summary>
    public sealed class RII
    {
        [Json] public int NumberOfWaves;
        [Json] public List<string> CommonFormationIds;
        [Json] public string BossFormationId;
        [Json] public List<string> CommonEnemyIds;
        [Json] public int CommonEnemiesLevel;
        [Json(Optional = true)] public int CommonEnemiesLevelDeviation;
        [Json] public List<HMF> BossEnemyDefinitions;
        [Json(Optional = true)] public int EnemyAttackMultiplierPerMil = 1000;
        [Json(Optional = true)] public int FoodReward;
        [Json(Optional = true)] public int IronReward;
        [Json(Optional = true)] public int RecruitsReward;
        [Json(Optional = true)] public int XpReward;
        [Json(Optional = true)] public int EnergyCost;
        [Json(Optional = true)] public bool IsCampaignPvE;
        [Json(Optional = true)] public string BattlegroundId;

        /// <summary>
        /// Set when the map or quest config is loaded.
        /// </summary>
        public LevelId I;

        /// <summary>
        /// Place of the level in the map's level list.
        /// </summary>
        public int Z;

        /// <summary>
        /// An outpost: a campaign level fought against another player's team.
        /// </summary>
        public bool KA
        {
            get { return IsCampaignPvE; }
        }
    }
}
