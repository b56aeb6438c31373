using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Collects the production of the building in Slot.
    /// </summary>
    public sealed class WZF : DNF
    {
        [Json] public string Slot;

        public override OperationType OperationType => OperationType.CollectResources;
    }
}
