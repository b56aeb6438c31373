using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Stops the research or crafting running in the forge in SlotId.
    /// </summary>
    public sealed class CancelForgeActivityOperation : OperationBase
    {
        [Json] public string SlotId;

        public override OperationType OperationType => OperationType.CancelForgeActivity;
    }
}
