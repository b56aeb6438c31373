using GameLogic.Base;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    public sealed class FZF
    {
        [Json] public string Id;
        [Json] public BuildingSlotType Type;
        [Json] public int LevelRequirement;

        /// <summary>
        /// Only the two small slot types allow relocation.
        /// </summary>
        public bool I
        {
            get { return Type == BuildingSlotType.SmallA || Type == BuildingSlotType.SmallB; }
        }
    }
}
