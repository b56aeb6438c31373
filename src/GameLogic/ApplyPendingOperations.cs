/*
 * Client operation that asks to apply a batch of pending operations. Only their ids go into JSON.
 * The full objects stay in memory on the side that built the request.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    public sealed class ApplyPendingOperationsOperation : OperationBase
    {
        /// <summary>
        /// Serialized list of ids, in the same order as the pending operations passed in.
        /// </summary>
        [Json] public List<string> OperationIds;

        /// <summary>
        /// Not serialized. Only the list constructor sets it, so an instance read from JSON has
        /// null here.
        /// </summary>
        public List<PendingOperation> Operations;

        [UsedImplicitly]
        public ApplyPendingOperationsOperation()
        {
        }

        /// <summary>
        /// Stores the caller's list itself, not a copy, so later edits to that list show through
        /// Operations.
        /// </summary>
        public ApplyPendingOperationsOperation(List<PendingOperation> pendingOperations)
        {
            OperationIds = new List<string>(pendingOperations.Count);
            foreach (PendingOperation operation in pendingOperations) {
                OperationIds.Add(operation.Id);
            }
            Operations = pendingOperations;
        }

        public override OperationType OperationType => OperationType.ApplyPendingOperations;

        public override string ToString()
        {
            // With ids "a" and "b" this yields "ApplyPendingOperations(a, b)", because the base
            // ToString returns the enum name.
            return string.Format("{0}({1})", base.ToString(), string.Join(", ", OperationIds));
        }
    }
}
