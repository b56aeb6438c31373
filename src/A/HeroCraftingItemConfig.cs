using GameLogic.Items;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// Material for hero crafting; it drops from FirstProvince on.
    /// </summary>
    [UsedImplicitly]
    public sealed class HeroCraftingItemConfig : NFI
    {
        [Json]
        public int FirstProvince;

        [Json]
        public int ProvinceRewardWeight;

        public override ItemType ItemType
        {
            get { return ItemType.HeroCrafting; }
        }
    }
}
