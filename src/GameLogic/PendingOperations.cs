/*
 * Base and two concrete kinds of pending operations, which are identified by Id and applied to
 * game data through Z. As with OperationBase, a static table maps each PendingOperationType tag to
 * its class, and subclasses report a fixed tag. ShowPopupOperation carries a popup key and
 * optional parameters and leaves data untouched. ApplyCostOperation forwards the data to its
 * stored cost.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogic.Inbox;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    [QUF]
    public abstract class PendingOperation
    {
        /// <summary>
        /// Same pattern as OperationBase: a repeated key throws during static initialization, and
        /// each subclass's OperationType value is its key here.
        /// </summary>
        [UsedImplicitly] static Dictionary<object, System.Type> _typesByTag = new Dictionary<object, System.Type> {
            { PendingOperationType.IncomingMail, typeof(IncomingMailOperation) },
            { PendingOperationType.FacebookReward, typeof(FacebookRewardOperation) },
            { PendingOperationType.TitanResult, typeof(TitanResultOperation) },
            { PendingOperationType.ShowPopup, typeof(ShowPopupOperation) },
            { PendingOperationType.ApplyCost, typeof(ApplyCostOperation) },
            { PendingOperationType.MarkAsReturningUser, typeof(MarkAsReturningUserOperation) },
            { PendingOperationType.ApplyPvpBattleResult, typeof(ApplyPvpBattleResultOperation) },
            { PendingOperationType.AllianceLeft, typeof(LPF) },
        };

        /// <summary>
        /// The id that ApplyPendingOperationsOperation copies into its OperationIds.
        /// </summary>
        [Json] public string Id;

        [Json(TypeTag = true)]
        public abstract PendingOperationType OperationType { get; }

        /// <summary>
        /// Each subclass applies its own effect to the given data here.
        /// </summary>
        public abstract void Z(HNF data);

        [UsedImplicitly]
        protected PendingOperation()
        {
        }

        [PUF]
        protected PendingOperation(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Produces "id=Type", for example "p1=ShowPopup".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}={1}", Id, OperationType);
        }
    }

    [QUF]
    public sealed class ShowPopupOperation : PendingOperation
    {
        [Json] public string Key;
        /// <summary>
        /// Optional; it stays null when the two-argument constructor is used or when JSON omits it.
        /// </summary>
        [Json(Optional = true)] public List<string> Params;

        [UsedImplicitly]
        ShowPopupOperation()
        {
        }

        [PUF]
        public ShowPopupOperation(string id, string key)
            : base(id)
        {
            Key = key;
        }

        [PUF]
        public ShowPopupOperation(string id, string key, string param)
            : base(id)
        {
            Key = key;
            Params = new List<string> { param };
        }

        [PUF]
        public ShowPopupOperation(string id, string key, string param1, string param2)
            : base(id)
        {
            Key = key;
            Params = new List<string> { param1, param2 };
        }

        public override PendingOperationType OperationType { get { return PendingOperationType.ShowPopup; } }

        /// <summary>
        /// Applies nothing to data; the operation only carries Key and Params.
        /// </summary>
        public override void Z(HNF data)
        {
        }
    }

    [QUF]
    public sealed class ApplyCostOperation : PendingOperation
    {
        [Json] public KNF Cost;

        [UsedImplicitly]
        public ApplyCostOperation()
        {
        }

        [PUF]
        public ApplyCostOperation(string id, KNF cost)
            : base(id)
        {
            Cost = cost;
        }

        public override PendingOperationType OperationType { get { return PendingOperationType.ApplyCost; } }

        /// <summary>
        /// Hands the data to Cost.FA; a null Cost throws NullReferenceException here.
        /// </summary>
        public override void Z(HNF data)
        {
            Cost.FA(data);
        }
    }
}
