using System.Collections.Generic;
using GameLogic;
using GameLogic.Inbox;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// Operation kept for the player and applied to the game state later (rewards, battle results,
    /// alliance changes). The JSON type tag picks the concrete class from _typesByTag.
    /// </summary>
    [QUF]
    public abstract class ZNF
    {
        [UsedImplicitly]
        static Dictionary<object, System.Type> _typesByTag = new Dictionary<object, System.Type> {
            { PendingOperationType.IncomingMail, typeof(IncomingMailOperation) },
            { PendingOperationType.FacebookReward, typeof(FacebookRewardOperation) },
            { PendingOperationType.TitanResult, typeof(HRI) },
            { PendingOperationType.MarkAsReturningUser, typeof(MarkAsReturningUserOperation) },
            { PendingOperationType.ApplyPvpBattleResult, typeof(QEI) },
            { PendingOperationType.AllianceLeft, typeof(LPF) },
        };

        [Json] public string Id;

        /// <summary>
        /// Serialized as the tag that selects a type from _typesByTag.
        /// </summary>
        [Json(TypeTag = true)]
        public abstract PendingOperationType OperationType { get; }

        public abstract void Z(HNF a);

        [UsedImplicitly]
        protected ZNF()
        {
        }

        [PUF]
        protected ZNF(string id)
        {
            Id = id;
        }
    }
}
