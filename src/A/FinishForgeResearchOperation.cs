using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Completes the finished research of the forge in Slot.
    /// </summary>
    public sealed class FinishForgeResearchOperation : DNF
    {
        [Json] public string Slot;

        public override OperationType OperationType => OperationType.FinishForgeResearch;
    }
}
