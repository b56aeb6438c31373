using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Places a new building of ConfigId in Slot.
    /// </summary>
    public sealed class GZF : DNF
    {
        [Json] public string ConfigId;
        [Json] public string Slot;

        public override OperationType OperationType => OperationType.CreateBuilding;
    }
}
