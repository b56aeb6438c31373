using GameLogic;

namespace A
{
    /// <summary>
    /// Cancels the running job of the training camp in a slot.
    /// </summary>
    public sealed class DRI : DNF
    {
        [GameLogicSupport.Json.Json]
        public string SlotId;

        public override OperationType OperationType => OperationType.CancelTrainingCampActivity;
    }
}
