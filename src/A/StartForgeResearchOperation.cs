using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Starts researching the recipe of ItemId in the forge in SlotId.
    /// </summary>
    public sealed class StartForgeResearchOperation : OperationBase
    {
        [Json] public string SlotId;
        [Json] public string ItemId;

        public override OperationType OperationType => OperationType.StartForgeResearch;
    }
}
