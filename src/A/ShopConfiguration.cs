/*
 * Shop configuration: products keyed by id, resource exchange rates, featured rotations, lottery
 * and offer settings, and hero revive pricing. Validate walks every product once, looks up the
 * entities it references by type, derives per-item chest weights from rarity and maps lotteries to
 * their events. It then tests the lottery ids and rotations against the product ids it collected.
 * The conversion and price helpers are plain arithmetic on loaded values, and GetLimitedOffers
 * filters products by offer type.
 */
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using GameLogic.Shop;
using GameLogicSupport.Json;

namespace A
{
    public sealed class ShopConfig
    {
        [Json, BUF("id")] public Support.IndexedDictionary<string, CatalogueProduct> Products;

        [Json] public int FoodPerGem;
        [Json] public int IronPerGem;
        [Json] public List<FeaturedProductEntry> Slot1Rotation;
        [Json] public List<FeaturedProductEntry> Slot2Rotation;
        [Json] public List<FeaturedProductEntry> Slot3Rotation;
        [Json] public ShopCatalogueSettings Lottery;
        [Json] public ShopTimerSettings RecurringOffers;
        [Json] public int ReturningUserTimeToTriggerSeconds;
        [Json] public bool LimitedOffersEnabled;
        [Json] public List<int> HeroGemValues;
        [Json] public List<int> TroopGemValues;

        [Json] public int ReviveHeroesPrice;
        [Json] public int ReviveHeroesPriceIncrement;
        [Json] public int MaxReviveHeroesPrice;

        [Json] public int FirstSpenderSummons;

        [Json] public bool SubscriptionEnabled;

        /// <summary>
        /// Not marked [Json]; it starts empty and is filled only by Validate.
        /// </summary>
        public Dictionary<EventId, LotteryProduct> LotteriesByEvent = new Dictionary<EventId, LotteryProduct>();

        public long FoodToGems(long food)
        {
            // Rounds up so a partial gem's worth still costs a whole gem. With FoodPerGem 100, 250
            // food costs (250 + 99) / 100 = 3 gems and 200 costs exactly 2. FoodPerGem must be
            // nonzero or the integer division throws.
            return (food + FoodPerGem - 1) / FoodPerGem;
        }

        public long GemsToFood(long gems)
        {
            // Multiplies without rounding, so with rate 100, GemsToFood(FoodToGems(250)) gives
            // 300, more than the 250 asked for.
            return gems * FoodPerGem;
        }

        public long IronToGems(long iron)
        {
            // Uses the same ceiling rule as FoodToGems: with IronPerGem 50, 101 iron costs (101 +
            // 49) / 50 = 3 gems.
            return (iron + IronPerGem - 1) / IronPerGem;
        }

        public long GemsToIron(long gems)
        {
            return gems * IronPerGem;
        }

        public int GetReviveHeroesPrice(int reviveCount)
        {
            // Grows linearly with the revive count and is capped. With base 10, increment 5 and
            // cap 30, count 0 costs 10, count 3 costs 25, and count 4 onward costs 30.
            return System.Math.Min(MaxReviveHeroesPrice, ReviveHeroesPrice + ReviveHeroesPriceIncrement * reviveCount);
        }

        public static string GetBulkProductId(string productId)
        {
            // "gems_small" becomes "gems_small_bulk"; IsBulkProductId tests for that same suffix.
            return productId + "_bulk";
        }

        public static bool IsBulkProductId(string productId)
        {
            // Matches any id ending in the suffix, including ones never built by GetBulkProductId;
            // a null id throws.
            return productId.EndsWith("_bulk");
        }

        public static int GetRarity(CatalogueEntity entity, BattleConfiguration battleConfig)
        {
            // Only heroes and troops have a rarity here, found by id in the battle config's tables
            // through XUF.IA; any other type throws CNF with the type in its message.
            switch (entity.Type)
            {
                case EntityType.Hero: return XUF.IA(entity.Id, battleConfig.Heroes).Rarity;
                case EntityType.Troop: return XUF.IA(entity.Id, battleConfig.Troops).Rarity;
                default: throw new CNF("Rarity query not supported for entity type " + entity.Type);
            }
        }

        /// <summary>
        /// Beyond checking, this also fills chest.CachedWeights and LotteriesByEvent, so it must run before
        /// anything reads them.
        /// </summary>
        public void Validate(XNF config)
        {
            // Collects every product id during the loop; the lottery and rotation tests at the end
            // need the full set, so they run after it.
            var catalogue = new HashSet<string>();

            foreach (var product in Products.Values)
            {
                // Battle items are looked up by their own product id in the inventory items, while
                // bundles, limited offers and chests have each content entity looked up by its
                // type.
                switch (product.ProductType)
                {
                    case ProductType.BattleItem:
                        XUF.OA(product.Id, config.Inventory.Items, "ShopConfiguration.cs:89");
                        break;

                    case ProductType.Bundle:
                        ValidateContents(((BundleProduct)product).Contents, config);
                        break;

                    case ProductType.LimitedOffer:
                        ValidateContents(((LimitedOfferProduct)product).Contents, config);
                        break;

                    case ProductType.Chest:
                        var chest = (ChestProduct)product;
                        var contents = chest.Contents;
                        ValidateContents(contents, config);

                        // Sums the chest's item weights and passes whether the total is positive,
                        // with the product id, to XUF.YA; the rarity weights below go through the
                        // same steps.
                        var tw = 0;

                        for (var i = 0; i < chest.Weights.Count; ++i)
                        {
                            tw += chest.Weights[i];
                        }

                        XUF.YA(tw > 0, product.Id, "ShopConfiguration.cs:106");

                        var trw = 0;

                        for (var i = 0; i < chest.RarityWeights.Count; ++i)
                        {
                            trw += chest.RarityWeights[i];
                        }

                        XUF.YA(trw > 0, product.Id, "ShopConfiguration.cs:112");

                        // Rebuilt on each Validate run, with one weight per content item in the
                        // same order as Contents.
                        chest.CachedWeights = new List<int>();

                        foreach (var item in chest.Contents)
                        {
                            var rarity = item.Rarity(config);
                            // Rarity r selects RarityWeights[r - 1], and a rarity of 0 or below
                            // gives 0. With RarityWeights [60, 30, 10], a rarity-2 item gets 30,
                            // and a rarity above the list length throws from the indexer.
                            chest.CachedWeights.Add(rarity > 0 ? chest.RarityWeights[rarity - 1] : 0);
                        }

                        break;

                    case ProductType.Lottery:
                        var lottery = (LotteryProduct)product;

                        // Lotteries without an event are not mapped; when two share an event, the
                        // one visited later replaces the earlier.
                        if (lottery.AssociatedEvent != EventId.None)
                        {
                            LotteriesByEvent[lottery.AssociatedEvent] = lottery;
                        }

                        break;
                }

                catalogue.Add(product.Id);
            }

            // Each of the three lottery product ids from the Lottery settings is tested against
            // the collected ids.
            XUF.GA(catalogue.Contains(Lottery.HeroLotteryProductId), "ShopConfiguration.cs:130");
            XUF.GA(catalogue.Contains(Lottery.TroopLotteryProductId), "ShopConfiguration.cs:131");
            XUF.GA(catalogue.Contains(Lottery.MagicLotteryProductId), "ShopConfiguration.cs:132");

            ValidateRotation(Slot1Rotation, catalogue);
            ValidateRotation(Slot2Rotation, catalogue);
            ValidateRotation(Slot3Rotation, catalogue);
            ValidateRotation(Lottery.FeaturedRotation, catalogue);
        }

        private void ValidateRotation(List<FeaturedProductEntry> rotations, HashSet<string> catalogue)
        {
            foreach (var rotation in rotations)
            {
                // Every featured entry, including the lottery rotation's, is tested for its
                // product id among those gathered in Validate's loop.
                XUF.GA(catalogue.Contains(rotation.ProductId), "ShopConfiguration.cs:143");
            }
        }

        private void ValidateContents(List<CatalogueEntity> contents, XNF config)
        {
            foreach (var item in contents)
            {
                // Entity types other than hero, troop and item pass through without any lookup.
                switch (item.Type)
                {
                    case EntityType.Hero:
                        XUF.OA(item.Id, config.Battle.Heroes, "ShopConfiguration.cs:154");
                        break;

                    case EntityType.Troop:
                        XUF.OA(item.Id, config.Battle.Troops, "ShopConfiguration.cs:157");
                        break;

                    case EntityType.Item:
                        XUF.OA(item.Id, config.Inventory.Items, "ShopConfiguration.cs:160");
                        break;
                }
            }
        }

        public List<LimitedOfferProduct> GetLimitedOffers(LimitedOfferType offerType)
        {
            // Builds a new list on each call, in the order the product table yields its values;
            // non-offer products are skipped before the cast, so the cast cannot fail.
            var result = new List<LimitedOfferProduct>();

            foreach (var apr in Products.Values)
            {
                if (apr.ProductType != ProductType.LimitedOffer) continue;

                var lo = (LimitedOfferProduct)apr;

                if (lo.OfferType == offerType)
                {
                    result.Add(lo);
                }
            }

            return result;
        }
    }

    public sealed class LootTierConfig
    {
        public static readonly int[] GemRewardValues = { 0, 1, 2, 3, 5, 10, 20, 30, 40, 50 };
        public static readonly string[] TokenRewardIds = { string.Empty, "lottery_basic", "lottery_elite_troop", "lottery_elite_hero" };
        public static readonly string[] RefillItemIds = { string.Empty, "refill_energy_pve_full", "refill_energy_pvp_full", "refill_energy_alliance_full" };

        [Json] public int FoodMinPerMil;
        [Json] public int FoodMaxPerMil;
        [Json] public int IronMinPerMil;
        [Json] public int IronMaxPerMil;

        [Json] public int CraftingRewardDraws;
        [Json] public List<int> CraftingRarityWeights;

        [Json] public int AscensionRewardDraws;
        [Json] public List<int> AscensionRarityWeights;

        [Json] public int BattleItemRewardDraws;
        [Json] public List<int> BattleItemRarityWeights;

        [Json] public List<int> GemRewardWeights;

        [Json] public int TokenRewardDraws;
        [Json] public List<int> TokenRewardWeights;

        [Json] public List<int> RefillItemWeights;

        [Json] public WeightedDrawConfig TrainerHeroReward;
    }

    public sealed class WeightedDrawConfig
    {
        [Json] public int Draws;
        [Json] public List<int> Weights;
    }
}
