/*
 * Operation that names the refill item to spend. InventoryState.UseRefillItem handles it.
 */
using GameLogicSupport.Json;
using GameLogic;

namespace A
{
    public sealed class UseRefillItemOperation : OperationBase
    {
        [Json]
        public string ItemId;

        public override OperationType OperationType
        {
            get { return OperationType.UseRefillItem; }
        }
    }
}
