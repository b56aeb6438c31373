using GameLogic;

namespace A
{
    /// <summary>
    /// Completes the finished research of the training camp in a slot.
    /// </summary>
    public sealed class ORI : DNF
    {
        [GameLogicSupport.Json.Json]
        public string SlotId;

        public override OperationType OperationType => OperationType.FinishTrainingCampResearch;
    }
}
