/*
 * Holds the client input for a PvP battle: the opponent data and an optional level id, on top of
 * BattleState. GBF reads OpponentData for the enemy team, loot and trophies.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Map;

namespace A
{
    public sealed class RBF : BattleState
    {
        // Parameters
        [GameLogicSupport.Json.Json]
        public HBF OpponentData;

        [GameLogicSupport.Json.Json(Optional = true)]
        private LevelId _levelId;

        public RBF() { }

        public RBF(UUF rng, int teamId, LevelId levelId, NamedDefinitions team, HBF opponentData)
            : base(rng, teamId, team)
        {
            OpponentData = opponentData;
            _levelId = levelId;
        }

        public override LevelId CA => _levelId;
        /// <summary>
        /// The placeholder MZF already carries the opponent's TrophiesOnDefeat and OpponentData
        /// itself, so reading RA relies on OpponentData being set.
        /// </summary>
        public override VZF RA => new MZF(CA, false, 0, 0, OpponentData.TrophiesOnDefeat, false, new Dictionary<ElementType, int>(), 0, 0, 0, OpponentData, 0);
        public override BattleType BattleType => BattleType.PvP;
    }
}
