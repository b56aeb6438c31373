using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Starts crafting ItemId in the forge in SlotId.
    /// </summary>
    public sealed class StartForgeCraftingOperation : OperationBase
    {
        [Json] public string SlotId;
        [Json] public string ItemId;

        public override OperationType OperationType => OperationType.StartForgeCrafting;
    }
}
