using GameLogic;
using GameLogic.Forge;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Raises or lowers the number of items the forge in SlotId crafts.
    /// </summary>
    public sealed class ChangeForgeCraftingAmountOperation : OperationBase
    {
        [Json] public string SlotId;
        [Json] public CraftingAmountChange Change;

        public override OperationType OperationType => OperationType.ChangeForgeCraftingAmount;
    }
}
