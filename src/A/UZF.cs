using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Swaps the buildings of two small slots.
    /// </summary>
    public sealed class UZF : DNF
    {
        [Json] public string SourceSlot;
        [Json] public string TargetSlot;

        public override OperationType OperationType => OperationType.RelocateBuilding;
    }
}
