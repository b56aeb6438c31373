using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Completes the finished research of the forge in SlotId.
    /// </summary>
    public sealed class FinishForgeResearchOperation : OperationBase
    {
        [Json] public string SlotId;

        public override OperationType OperationType => OperationType.FinishForgeResearch;
    }
}
