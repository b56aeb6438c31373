using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Starts the upgrade of the building in Slot.
    /// </summary>
    public sealed class YZF : DNF
    {
        [Json] public string Slot;

        public override OperationType OperationType => OperationType.UpgradeBuilding;
    }
}
