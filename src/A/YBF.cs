/*
 * Holds the client input for a quest battle: items, a level id and the active quest line id, on
 * top of BattleState. SBF reads Items, ActiveQuestLineId and CA.Index.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Map;
using GameLogic.Shop;

namespace A
{
    public sealed class YBF : BattleState
    {
        // Parameters
        [GameLogicSupport.Json.Json]
        public Dictionary<string, FII> Items;

        /// <summary>
        /// Private but serialized; it is exposed read-only through CA.
        /// </summary>
        [GameLogicSupport.Json.Json]
        private LevelId _levelId;
        [GameLogicSupport.Json.Json]
        public int ActiveQuestLineId;

        public YBF() { }

        public YBF(UUF rng, int teamId, LevelId levelId, int activeQuestLineId, NamedDefinitions team, Dictionary<string, FII> items)
            : base(rng, teamId, team)
        {
            Items = items;
            _levelId = levelId;
            ActiveQuestLineId = activeQuestLineId;
        }

        public override LevelId CA => _levelId;
        /// <summary>
        /// Placeholder AVF for this level and quest line, built fresh on each read: not a victory,
        /// all counts zero and new empty reward lists.
        /// </summary>
        public override VZF RA => new AVF(CA, ActiveQuestLineId, false, new Dictionary<ElementType, int>(), 0, 0, 0, 0, 0, 0, new List<string>(), new List<string>(), false, 0, 0, 0, 0, 0, 0, 0);
        public override BattleType BattleType => BattleType.Quest;
    }
}
