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
    /// <summary>
    /// The team's heroes and troops as saved with a battle.
    /// </summary>
    public sealed class NZF
    {
        [Json]
        public List<TMF> HeroDefinitions;

        [Json]
        public List<ZMF> TroopDefinitions;

        public NZF()
        {
        }

        public NZF(List<TMF> heroDefinitions, List<ZMF> troopDefinitions)
        {
            HeroDefinitions = heroDefinitions;
            TroopDefinitions = troopDefinitions;
        }
    }

    /// <summary>
    /// Saved battle; the tag map picks the concrete class from BattleType.
    /// </summary>
    public abstract class PZF
    {
        [UsedImplicitly]
        static readonly Dictionary<object, Type> _typesByTag = new Dictionary<object, Type>
        {
            {BattleType.PvE, typeof (IBF)},
            {BattleType.PvP, typeof (RBF)},
            {BattleType.Titan, typeof (XBF)},
            {BattleType.Quest, typeof (YBF)},
        };

        /// <summary>
        /// The saved random state and config hash let a battle be rebuilt from its saved state.
        /// </summary>
        [Json]
        public UUF Random;

        [Json]
        public int ConfigHash;

        [Json]
        public NZF OwnTeam;

        /// <summary>
        /// Not marked Json, so the action log and round counter are not saved with this state.
        /// </summary>
        public List<QZF> I = new List<QZF>();

        public int Z;

        protected PZF()
        {
        }

        protected PZF(UUF random, int configHash, NZF ownTeam)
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
