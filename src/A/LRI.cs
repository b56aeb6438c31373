using GameLogic;

namespace A
{
    /// <summary>
    /// Queues one more or one less hero in the training camp in a slot.
    /// </summary>
    public sealed class LRI : DNF
    {
        [GameLogicSupport.Json.Json]
        public string SlotId;
        [GameLogicSupport.Json.Json]
        public GameLogic.TrainingCamp.TrainingAmountChange Change;

        public override OperationType OperationType => OperationType.ChangeTrainingCampTrainingAmount;
    }
}
