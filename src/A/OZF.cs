using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Converts the building in Slot into the advanced building AdvancedBuildingId.
    /// </summary>
    public sealed class OZF : DNF
    {
        [Json] public string Slot;
        [Json] public string AdvancedBuildingId;

        public override OperationType OperationType => OperationType.ConvertToAdvancedBuilding;
    }
}
