/*
 * Describes a PvP opponent as JSON. It holds the ClientPlayerData profile plus ranking position,
 * team definitions, trophies for a win or defeat, food and iron loot, and an optional alliance
 * membership. GBF reads Team to build the enemy wave and uses the loot and trophy values in its
 * result. RBF carries it as the battle's opponent.
 */
using GameLogic;

namespace A
{
    public sealed class HBF : ClientPlayerData
    {
        /// <summary>
        /// Marked optional in JSON, as is AllianceMembership; the other fields carry no Optional
        /// flag.
        /// </summary>
        [GameLogicSupport.Json.Json(Optional = true)]
        public int RankingPosition;
        [GameLogicSupport.Json.Json]
        public NamedDefinitions Team;
        [GameLogicSupport.Json.Json]
        public int TrophiesOnWin;
        [GameLogicSupport.Json.Json]
        public int TrophiesOnDefeat;
        [GameLogicSupport.Json.Json]
        public int FoodLoot;
        [GameLogicSupport.Json.Json]
        public int IronLoot;
        [GameLogicSupport.Json.Json(Optional = true)]
        public OPF AllianceMembership;

        public HBF() { }

        /// <summary>
        /// Passes the six profile values to the base constructor and stores the rest in this
        /// class's fields.
        /// </summary>
        public HBF(string userId, string displayName, string playerLevelId, int level, int trophies, int rankingPosition, int prestige,
            NamedDefinitions team, int trophiesOnWin, int trophiesOnDefeat, int foodLoot, int ironLoot, OPF allianceMembership)
            : base(userId, displayName, playerLevelId, level, trophies, prestige)
        {
            RankingPosition = rankingPosition;
            Team = team;
            TrophiesOnWin = trophiesOnWin;
            TrophiesOnDefeat = trophiesOnDefeat;
            FoodLoot = foodLoot;
            IronLoot = ironLoot;
            AllianceMembership = allianceMembership;
        }
    }
}
