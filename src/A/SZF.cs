using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Finishes the running timer of the building in Slot with gems.
    /// </summary>
    public sealed class SZF : DNF
    {
        [Json] public string Slot;

        public override OperationType OperationType => OperationType.SkipBuildingTimer;
    }
}
