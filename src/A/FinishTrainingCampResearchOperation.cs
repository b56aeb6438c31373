using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Completes the finished research of the training camp in Slot.
    /// </summary>
    public sealed class FinishTrainingCampResearchOperation : DNF
    {
        [Json] public string Slot;

        public override OperationType OperationType => OperationType.FinishTrainingCampResearch;
    }
}
