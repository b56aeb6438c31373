using System.Collections.Generic;
using GameLogic.Items;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// Base type for item definitions. The JSON type tag (ItemType) picks the concrete class
    /// through _typesByTag, so a new item type needs an entry there.
    /// </summary>
    public abstract class NFI
    {
        [UsedImplicitly]
        private static Dictionary<object, System.Type> _typesByTag = new Dictionary<object, System.Type>
        {
            {ItemType.HeroCrafting, typeof(HeroCraftingItemConfig)},
            {ItemType.ItemCrafting, typeof(ItemCraftingItemConfig)},
            {ItemType.Battle, typeof(BFI)},
            {ItemType.LotteryToken, typeof(LotteryItemConfig)},
            {ItemType.Refill, typeof(KII)}
        };

        [Json]
        public string Id;

        [Json(Optional = true)]
        public int Rarity;

        [Json(Optional = true)]
        public int GemValue;

        [Json(Optional = true)]
        public bool NotAllowedAsLoot;

        [Json(TypeTag = true)]
        public abstract ItemType ItemType { get; }
    }
}
