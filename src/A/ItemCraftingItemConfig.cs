using GameLogic.Items;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// Material for item crafting; it drops from FirstProvince on.
    /// </summary>
    [UsedImplicitly]
    public sealed class ItemCraftingItemConfig : NFI
    {
        [Json]
        public int FirstProvince;

        [Json]
        public int ProvinceRewardWeight;

        public override ItemType ItemType
        {
            get { return ItemType.ItemCrafting; }
        }
    }
}
