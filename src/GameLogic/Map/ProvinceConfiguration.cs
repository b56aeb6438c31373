/*
 * Province settings read from JSON. Initialize() checks that the hero reward weights add up to
 * more than 0. Initialize(number, config, map) builds per-rarity weighted pools of hero-crafting
 * items (ascension) and item-crafting items unlocked by this province, applies per-mil boosts and
 * records boosted items in the map shared across provinces. JA and EA return those pools by rarity
 * 1–4.
 */
using System.Collections.Generic;
using GameLogic.Items;
using GameLogicSupport.Json;
using Support;

namespace A
{
    public sealed class ProvinceConfiguration
    {
        [Json]
        public string Id;

        [Json]
        public int CraftingRewardLimit;

        [Json]
        public List<int> CraftingRarityWeights;

        [Json]
        public int AscensionRewardLimit;

        [Json]
        public List<int> AscensionRarityWeights;

        [Json]
        public List<int> HeroRewardWeights;

        [Json]
        public bool AttackHeroesWithHigherHealth;

        [Json]
        public List<ItemProbability> RewardHeroes;

        [Json]
        public WeightedDrawConfig TrainerHeroReward;

        [Json]
        public List<int> TroopRewardWeights;

        [Json]
        public List<ItemProbability> IncreasedProbabilityItems;

        /// <summary>
        /// Ids of item-crafting items unlocked by this province. Filled by the three-argument
        /// Initialize.
        /// </summary>
        public List<string> I;
        /// <summary>
        /// Ids of hero-crafting items unlocked by this province. Filled by the three-argument
        /// Initialize.
        /// </summary>
        public List<string> Z;

        private List<List<ItemProbability>> _itemCraftingProbabilitiesByRarity;
        private List<List<ItemProbability>> _ascensionProbabilitiesByRarity;

        public ProvinceConfiguration()
        {
        }

        public void Initialize()
        {
            var heroWeightSum = 0;
            foreach (var pair in HeroRewardWeights)
            {
                heroWeightSum += pair;
            }

            XUF.GA(heroWeightSum > 0);
        }

        public void Initialize(int provinceNumber, XNF config, Dictionary<string, List<int>> rewardedItemsMap)
        {
            // Without a config the pools and id lists stay null.
            if (config == null)
            {
                return;
            }

            Z = new List<string>();
            I = new List<string>();
            _itemCraftingProbabilitiesByRarity = new List<List<ItemProbability>>();
            _ascensionProbabilitiesByRarity = new List<List<ItemProbability>>();

            // Four buckets, one per rarity; bucket j holds rarity j + 1.
            for (var j = 0; j < 4; j++)
            {
                _itemCraftingProbabilitiesByRarity.Add(new List<ItemProbability>());
                _ascensionProbabilitiesByRarity.Add(new List<ItemProbability>());
            }

            foreach (var item in config.Inventory.Items.Values)
            {
                // A weight of 1000 per mil means no change.
                var increasedProbabilityWeight = 1000;
                foreach (var probability in IncreasedProbabilityItems)
                {
                    if (probability.Id != item.Id)
                    {
                        continue;
                    }

                    // Only the first matching boost entry counts. For example, a boost Weight of
                    // 1500 gives 1000 * 1500 / 1000 = 1500, that is 1.5x. The item is recorded for
                    // this province number whatever its type.
                    increasedProbabilityWeight = increasedProbabilityWeight * probability.Weight / 1000;
                    if (rewardedItemsMap.ContainsKey(item.Id))
                    {
                        rewardedItemsMap[item.Id].Add(provinceNumber);
                    }
                    else
                    {
                        rewardedItemsMap[item.Id] = new List<int> {provinceNumber};
                    }

                    break;
                }

                switch (item.ItemType)
                {
                    case ItemType.HeroCrafting:
                        var heroItem = (HeroCraftingItemConfig) item;
                        // For example, FirstProvince 3 puts the item in provinces 3, 4 and so on,
                        // and 0 puts it in none.
                        if (heroItem.FirstProvince > 0 && heroItem.FirstProvince <= provinceNumber)
                        {
                            Z.Add(item.Id);
                            // ProvinceRewardWeight 200 with a factor of 1500 gives 200 * 1500 /
                            // 1000 = 300; the division truncates. A rarity outside 1 to 4 makes
                            // the list indexer throw.
                            var itemWeight = heroItem.ProvinceRewardWeight * increasedProbabilityWeight / 1000;
                            _ascensionProbabilitiesByRarity[heroItem.Rarity - 1]
                                .Add(new ItemProbability {Id = item.Id, Weight = itemWeight});
                        }

                        break;

                    case ItemType.ItemCrafting:
                        var craftingItem = (ItemCraftingItemConfig) item;
                        if (craftingItem.FirstProvince > 0 && craftingItem.FirstProvince <= provinceNumber)
                        {
                            I.Add(item.Id);
                            var itemWeight = craftingItem.ProvinceRewardWeight * increasedProbabilityWeight / 1000;
                            _itemCraftingProbabilitiesByRarity[craftingItem.Rarity - 1]
                                .Add(new ItemProbability {Id = item.Id, Weight = itemWeight});
                        }

                        break;
                }
            }

            // Every rarity with a nonzero weight must have at least one item in its pool. Both
            // weight lists need at least four entries.
            for (var j = 0; j < 4; j++)
            {
                XUF.GA(CraftingRarityWeights[j] == 0 || _itemCraftingProbabilitiesByRarity[j].Count > 0,
                    "Province " + provinceNumber + " has crafting reward rarity " +
                    (j + 1) + " set but no items available");
                XUF.GA(AscensionRarityWeights[j] == 0 || _ascensionProbabilitiesByRarity[j].Count > 0,
                    "Province " + provinceNumber + " has ascension reward rarity " +
                    (j + 1) + " set but no items available");
            }
        }

        /// <summary>
        /// rarity runs from 1 to 4. Returns the item-crafting pool, where the weights sum to the
        /// draw total.
        /// </summary>
        public List<ItemProbability> JA(int rarity)
        {
            return _itemCraftingProbabilitiesByRarity[rarity - 1];
        }

        /// <summary>
        /// rarity runs from 1 to 4. Returns the ascension pool built from hero-crafting items.
        /// </summary>
        public List<ItemProbability> EA(int rarity)
        {
            return _ascensionProbabilitiesByRarity[rarity - 1];
        }
    }
}
