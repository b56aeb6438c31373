/*
 * NamedDefinitions bundles a team's hero and troop definitions. BattleState is the abstract base
 * for saved battles, serialising the random generator, config hash and own team. Each subclass
 * reports its BattleType as the JSON type tag, and _typesByTag pairs each tag with its subclass.
 */
using System;
using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Map;
using GameLogicSupport.Json;
using JetBrains.Annotations;
using Support;

namespace A
{
    public sealed class NamedDefinitions
    {
        [Json]
        public List<HeroDefinition> HeroDefinitions;

        [Json]
        public List<TroopState> TroopDefinitions;

        /// <summary>
        /// Leaves both lists null until they are filled.
        /// </summary>
        public NamedDefinitions()
        {
        }

        public NamedDefinitions(List<HeroDefinition> heroDefinitions, List<TroopState> troopDefinitions)
        {
            HeroDefinitions = heroDefinitions;
            TroopDefinitions = troopDefinitions;
        }
    }

    public abstract class BattleState
    {
        [UsedImplicitly]
        static readonly Dictionary<object, Type> _typesByTag = new Dictionary<object, Type>
        {
            {BattleType.PvE, typeof (IBF)},
            {BattleType.PvP, typeof (RBF)},
            {BattleType.Titan, typeof (XBF)},
            {BattleType.Quest, typeof (YBF)},
        };

        [Json]
        public UUF Random;

        [Json]
        public int ConfigHash;

        [Json]
        public NamedDefinitions OwnTeam;

        /// <summary>
        /// Starts as an empty list in every instance, including deserialised ones, and unlike
        /// Random, ConfigHash and OwnTeam it has no [Json] attribute.
        /// </summary>
        public List<BattleActionState> I = new List<BattleActionState>();

        public int Z;

        protected BattleState()
        {
        }

        protected BattleState(UUF random, int configHash, NamedDefinitions ownTeam)
        {
            Random = random;
            ConfigHash = configHash;
            OwnTeam = ownTeam;
        }
        
        public abstract LevelId CA { get; }
        public abstract VZF RA { get; }

        [Json(TypeTag = true)]
        public abstract BattleType BattleType { get; }
    }
}
