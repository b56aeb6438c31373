using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Map;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// Everything a battle is played from: the seeded random source, the team, and the actions
    /// the player has made so far. The actions (I) and the count of automatic moves (Z) are kept
    /// beside the progress, not in its JSON. The JSON type tag picks the concrete class from
    /// _typesByTag.
    /// </summary>
    public abstract class PZF
    {
        [UsedImplicitly]
        static readonly Dictionary<object, System.Type> _typesByTag = new Dictionary<object, System.Type> {
            { BattleType.PvE, typeof(IBF) },
            { BattleType.PvP, typeof(RBF) },
            { BattleType.Titan, typeof(XBF) },
            { BattleType.Quest, typeof(YBF) }
        };

        [Json] public UUF Random;
        [Json] public int ConfigHash;
        [Json] public NZF OwnTeam;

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

        /// <summary>
        /// The result of this battle when it is given up before it is played.
        /// </summary>
        public abstract VZF RA { get; }

        [Json(TypeTag = true)]
        public abstract BattleType BattleType { get; }
    }
}
