using GameLogic;

namespace A
{
    /// <summary>
    /// Pays to finish the running job of the training camp in a slot at once.
    /// </summary>
    public sealed class QRI : DNF
    {
        [GameLogicSupport.Json.Json]
        public string SlotId;

        public override OperationType OperationType => OperationType.SkipTrainingCampTimer;
    }
}
