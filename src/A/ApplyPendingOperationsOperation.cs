using System.Collections.Generic;
using GameLogic;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// Applies operations the server queued for the player (mail, rewards, results). Only their ids
    /// are sent back; Operations is filled on the client.
    /// </summary>
    public sealed class ApplyPendingOperationsOperation : DNF
    {
        [Json] public List<string> OperationIds;

        public List<ZNF> Operations;

        [UsedImplicitly]
        public ApplyPendingOperationsOperation()
        {
        }

        public ApplyPendingOperationsOperation(List<ZNF> operations)
        {
            OperationIds = new List<string>(operations.Count);
            foreach (ZNF operation in operations)
            {
                OperationIds.Add(operation.Id);
            }
            Operations = operations;
        }

        public override OperationType OperationType => OperationType.ApplyPendingOperations;
    }
}
