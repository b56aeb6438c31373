using System;
using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Map;
using GameLogicSupport.Json;
using JetBrains.Annotations;
using Support;

namespace GameLogic
{
    /// <summary>
    /// The team's heroes and troops as saved with a battle.
    /// </summary>
    public sealed class NamedDefinitions
    {
        [Json]
        public List<HeroState> HeroDefinitions;

        [Json]
        public List<TroopState> TroopDefinitions;

        public NamedDefinitions()
        {
        }

        public NamedDefinitions(List<HeroState> heroDefinitions, List<TroopState> troopDefinitions)
        {
            HeroDefinitions = heroDefinitions;
            TroopDefinitions = troopDefinitions;
        }
    }

    /// <summary>
    /// Saved battle; the tag map picks the concrete class from BattleType.
    /// </summary>
    public abstract class BattleState
    {
        [UsedImplicitly]
        static readonly Dictionary<object, Type> _typesByTag = new Dictionary<object, Type>
        {
            {BattleType.PvE, typeof (PveBattleState)},
            {BattleType.PvP, typeof (PvpBattleState)},
            {BattleType.Titan, typeof (TitanBattleState)},
            {BattleType.Quest, typeof (QuestBattleState)},
        };

        /// <summary>
        /// The saved random state and config hash let a battle be rebuilt from its saved state.
        /// </summary>
        [Json]
        public UnityRandom Random;

        [Json]
        public int ConfigHash;

        [Json]
        public NamedDefinitions OwnTeam;

        /// <summary>
        /// Not marked Json, so the action log and round counter are not saved with this state.
        /// </summary>
        public List<BattleActionState> Actions = new List<BattleActionState>();

        public int PlayedActionsInCurrentRound;

        protected BattleState()
        {
        }

        protected BattleState(UnityRandom random, int configHash, NamedDefinitions ownTeam)
        {
            Random = random;
            ConfigHash = configHash;
            OwnTeam = ownTeam;
        }
        
        public abstract LevelId LevelId { get; }
        public abstract BattleResultForAttackerLog BattleResultForAttackerLog { get; }

        [Json(TypeTag = true)]
        public abstract BattleType BattleType { get; }
    }
}
