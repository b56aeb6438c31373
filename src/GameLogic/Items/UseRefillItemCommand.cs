using GameLogicSupport.Json;

namespace GameLogic.Items
{
    /// <summary>
    /// Client command naming which refill item to spend.
    /// </summary>
    public sealed class UseRefillItemCommand : UpdateInventoryCommand
    {
        [Json]
        public string ItemId;

        public override OperationType OperationType
        {
            get { return OperationType.UseRefillItem; }
        }
    }
}
