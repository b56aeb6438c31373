using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Pays to finish the running activity of the training camp in Slot at once.
    /// </summary>
    public sealed class SkipTrainingCampTimerOperation : DNF
    {
        [Json] public string Slot;

        public override OperationType OperationType => OperationType.SkipTrainingCampTimer;
    }
}
