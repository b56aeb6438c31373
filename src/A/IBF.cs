/*
 * Holds the client input for a PvE battle: items, optional tutorial modifiers and a level id, on
 * top of the rng, team id and team that BattleState receives. CBF turns Items into its own items
 * through NI and checks TutorialBattleModifiers for BattleGuaranteedHit.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Map;
using GameLogic.Shop;
using GameLogic.Tutorials;

namespace A
{
    public sealed class IBF : BattleState
    {
        [GameLogicSupport.Json.Json]
        public Dictionary<string, FII> Items;

        /// <summary>
        /// Optional and may be null; CBF checks for null before reading it.
        /// </summary>
        [GameLogicSupport.Json.Json(Optional = true)]
        public JBF TutorialBattleModifiers;

        /// <summary>
        /// Private but serialized; it is exposed read-only through CA.
        /// </summary>
        [GameLogicSupport.Json.Json]
        private LevelId _levelId;

        public IBF() { }

        public IBF(UUF rng, int teamId, LevelId levelId, NamedDefinitions team, JBF tutorialBattleModifiers, Dictionary<string, FII> items)
            : base(rng, teamId, team)
        {
            Items = items;
            _levelId = levelId;
            TutorialBattleModifiers = tutorialBattleModifiers;
        }

        public override LevelId CA => _levelId;
        /// <summary>
        /// Placeholder BZF for this level, built fresh on each read: not a victory, all counts zero
        /// and three new empty reward lists.
        /// </summary>
        public override VZF RA => new BZF(CA, false, new Dictionary<ElementType, int>(), 0, 0, 0, 0, 0, new List<string>(), new List<string>(), new List<string>(), false, 0, 0, 0, 0, 0, 0, 0);
        public override BattleType BattleType => BattleType.PvE;
    }
}
