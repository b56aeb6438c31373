using GameLogic;
using GameLogic.TrainingCamp;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Raises or lowers the number of units the training camp in Slot trains.
    /// </summary>
    public sealed class ChangeTrainingCampTrainingAmountOperation : DNF
    {
        [Json] public string Slot;
        [Json] public TrainingAmountChange Change;

        public override OperationType OperationType => OperationType.ChangeTrainingCampTrainingAmount;
    }
}
