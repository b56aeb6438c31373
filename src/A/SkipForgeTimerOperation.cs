using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Pays to finish the running activity of the forge in SlotId at once.
    /// </summary>
    public sealed class SkipForgeTimerOperation : OperationBase
    {
        [Json] public string SlotId;

        public override OperationType OperationType => OperationType.SkipForgeTimer;
    }
}
