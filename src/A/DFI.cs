using System.Collections.Generic;
using GameLogic.Items;
using GameLogicSupport.Json;
using Support;

namespace A
{
    /// <summary>
    /// Item definitions loaded from config, keyed by their "id" field.
    /// </summary>
    public sealed class DFI
    {
        [BUF("id")]
        [Json]
        public IndexedDictionary<string, NFI> Items;

        /// <summary>
        /// A rarity of 0 means any rarity. Results keep the order of Items.
        /// </summary>
        public List<NFI> EA(ItemType itemType, int rarity, bool excludeNotAllowedAsLoot)
        {
            var items = new List<NFI>();
            foreach (var item in Items.Values)
            {
                if (itemType != item.ItemType)
                {
                    continue;
                }
                if (rarity != 0 && rarity != item.Rarity)
                {
                    continue;
                }
                if (excludeNotAllowedAsLoot && item.NotAllowedAsLoot)
                {
                    continue;
                }
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// The first province a crafting item drops in; every other type gives 0. An unknown id
        /// throws from the indexer.
        /// </summary>
        public int CA(string itemId)
        {
            var item = Items[itemId];
            switch (item.ItemType)
            {
                case ItemType.HeroCrafting:
                    return ((HeroCraftingItemConfig)item).FirstProvince;
                case ItemType.ItemCrafting:
                    return ((ItemCraftingItemConfig)item).FirstProvince;
                default:
                    return 0;
            }
        }
    }
}
