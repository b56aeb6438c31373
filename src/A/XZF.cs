using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Turns the advanced building in Slot back into the original one.
    /// </summary>
    public sealed class XZF : DNF
    {
        [Json] public string Slot;

        public override OperationType OperationType => OperationType.ConvertFromAdvancedBuilding;
    }
}
