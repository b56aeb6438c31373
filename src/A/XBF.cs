/*
 * Battle state of a titan fight. It carries the titan, the damage the fight starts with and the
 * items by id, and reports the Titan battle type.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Map;

namespace A
{
    public sealed class XBF : BattleState
    {
        // Parameters
        [GameLogicSupport.Json.Json]
        public TitanBattle Titan;

        [GameLogicSupport.Json.Json]
        public int InitialDamage;

        [GameLogicSupport.Json.Json]
        public Dictionary<string, FII> Items;

        public XBF() { }

        public XBF(UUF rng, int teamId, TitanBattle titan, int initialDamage, NamedDefinitions team, Dictionary<string, FII> items)
            : base(rng, teamId, team)
        {
            Titan = titan;
            InitialDamage = initialDamage;
            Items = items;
        }

        public override LevelId CA => null;
        /// <summary>
        /// The result carries only the titan's id, with no victory, an empty defeat map and zero
        /// counts. Titan must be set, or this getter throws.
        /// </summary>
        public override VZF RA => new KVF(null, false, new Dictionary<ElementType, int>(), false, 0, 0, 0, 0, Titan.Id, 0);
        public override BattleType BattleType => BattleType.Titan;
    }
}
