/*
 * Item catalogue loaded from JSON, keyed by id. Validate checks every item config against the full
 * configuration. EA filters the catalogue by type, rarity and loot permission. CA gives the first
 * province of a crafting item.
 */
using System.Collections.Generic;
using GameLogicSupport.Json;
using Support;
using GameLogic.Items;

namespace A
{
    public sealed class Inventory
    {
        public static string ExperimentalKey;
        public static string HeroReincarnationKey;
        public static string MaxMatchingIncreasedProbabilityItemsId;
        public static string ItemCraftingBonusItemsId;
        public static string ItemCraftingDuplicateReductionPercentId;
        public static string ElementCategoryBonusPercentsId;

        [BUF("id")]
        [Json]
        public IndexedDictionary<string, ItemConfig> Items;

        public Inventory()
        {
        }

        public void Validate(XNF config)
        {
            foreach (var item in Items.Values)
            {
                item.Validate(config);
            }
        }

        /// <summary>
        /// A rarity of 0 means any rarity. For example, EA(ItemType.Battle, 2, true) keeps battle
        /// items of rarity 2 whose NotAllowedAsLoot flag is false. The result is a new list in
        /// Items.Values order.
        /// </summary>
        public List<ItemConfig> EA(ItemType itemType, int rarity = 0, bool excludeNotAllowedAsLoot = false)
        {
            var listItems = new List<ItemConfig>();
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

                listItems.Add(item);
            }

            return listItems;
        }

        /// <summary>
        /// Only the two crafting types carry FirstProvince, so any other item type gives 0.
        /// </summary>
        public int CA(string itemId)
        {
            var item = Items[itemId];
            switch (item.ItemType)
            {
                case ItemType.HeroCrafting:
                    return ((HeroCraftingItemConfig) item).FirstProvince;
                case ItemType.ItemCrafting:
                    return ((ItemCraftingItemConfig) item).FirstProvince;
                default:
                    return 0;
            }
        }
    }
}
