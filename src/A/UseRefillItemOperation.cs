using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Uses one refill item from the inventory.
    /// </summary>
    public sealed class UseRefillItemOperation : DNF
    {
        [Json] public string ItemId;

        public override OperationType OperationType => OperationType.UseRefillItem;
    }
}
