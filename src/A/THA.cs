/*
 * Static helpers for the UI layer: canvas scale factors, affordability maths against a wallet,
 * maxed hero and troop previews, and building and merging reward lists. They also pick
 * localization keys for lottery products and show tooltips for catalogue entities. KF builds the
 * sprite and texts for an entity. FF either shows those texts or opens a hero or troop preview
 * through SA, WA and TA. VA assembles a lottery's possible rewards from its weight tables and from
 * inventory items chosen at random. The entity helpers read configuration through the context's PA
 * member and display through UXA.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using GameLogic;
using GameLogic.Characters;
using GameLogic.Items;
using GameLogic.Shop;
using UnityEngine;
using ItemType = GameLogic.Items.ItemType;

namespace A {
    public static class THA {
        /// <summary>
        /// The scaling factored based on the 1080 width of the mockup.
        /// </summary>
        public static float EA {
            get {
                // The canvas is found by its "MainCanvas" tag only when the cache is empty. A
                // destroyed Unity object compares equal to null, so the lookup runs again after
                // the canvas is destroyed.
                if (mainCanvasRect == null) {
                    mainCanvasRect = GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<RectTransform>();
                }
                // Example: a canvas 2160 units wide gives 2160 / 1080 = 2.
                return mainCanvasRect.rect.width / 1080f;
            }
        }

        /// <summary>
        /// Inverse-style ratio against screen pixels: a 540-pixel-wide screen gives 1080 / 540 = 2.
        /// </summary>
        public static float CA => 1080f / Screen.width;

        private static RectTransform mainCanvasRect;

        /// <summary>
        /// Returns how many times the whole cost fits into the wallet. It takes the minimum, by
        /// integer division, over every resource with a positive cost and every item cost. Example:
        /// a cost of 10 gems and 3 food against 55 gems and 7 food gives 5 and 2, so the result is
        /// 2. A cost with no positive resources and no item entries returns int.MaxValue.
        /// </summary>
        public static int RA([NotNull] KNF cost, [NotNull] WNF wallet) {
            var maxAmount = int.MaxValue;
            var byGems = cost.Gems > 0 ? wallet.Gems / cost.Gems : maxAmount;
            var byFood = cost.Food > 0 ? wallet.Food / cost.Food : maxAmount;
            var byIron = cost.Iron > 0 ? wallet.Iron / cost.Iron : maxAmount;
            var byRecruits = cost.Recruits > 0 ? wallet.Recruits / cost.Recruits : maxAmount;
            if (byGems < maxAmount) {
                maxAmount = byGems;
            }
            if (byFood < maxAmount) {
                maxAmount = byFood;
            }
            if (byIron < maxAmount) {
                maxAmount = byIron;
            }
            if (byRecruits < maxAmount) {
                maxAmount = byRecruits;
            }
            var itemCosts = cost.KA;
            foreach (var itemCost in itemCosts) {
                // The owned count comes from wallet.IF.Z, and the item's required amount is
                // divided into it in the same way as for resources.
                var owned = wallet.IF.Z(itemCost.Key);
                var byItem = owned / itemCost.Value;
                if (byItem < maxAmount) {
                    maxAmount = byItem;
                }
            }
            return maxAmount;
        }

        public static int HA([NotNull] string itemId, [NotNull] WNF wallet) {
            var shop = wallet.FF;
            // The gem price is read from the wallet's shop. A price of 30 with 100 gems gives 3. A
            // zero or negative price yields 1 instead of dividing.
            var price = shop.GetGemPrice(itemId);
            var amount = price > 0 ? wallet.Gems / price : 1;
            return amount;
        }

        /// <summary>
        /// Checks that the entity's id exists in the matching configuration dictionary. Types other
        /// than Item, Hero and Troop always count as present.
        /// </summary>
        public static bool GA([NotNull] OWA context, [NotNull] CatalogueEntity entity) {
            switch (entity.Type) {
                case EntityType.Item:
                    return context.PA.Inventory.Items.ContainsKey(entity.Id);
                case EntityType.Hero:
                    return context.PA.Battle.Heroes.ContainsKey(entity.Id);
                case EntityType.Troop:
                    return context.PA.Battle.Troops.ContainsKey(entity.Id);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Compares the wallet balance of the given resource with the amount. The three energy
        /// kinds read their current value through AA() on separate wallet members. Any other type,
        /// such as Xp, counts as affordable.
        /// </summary>
        public static bool YA([NotNull] ResourceType type, int amount, [NotNull] WNF wallet) {
            switch (type) {
                    case ResourceType.Gems:
                    return wallet.Gems >= amount;
                    case ResourceType.Food:
                    return wallet.Food >= amount;
                    case ResourceType.Iron:
                    return wallet.Iron >= amount;
                    case ResourceType.Recruits:
                    return wallet.Recruits >= amount;
                    case ResourceType.PveEnergy:
                    return wallet.CF.AA() >= amount;
                    case ResourceType.PvpEnergy:
                    return wallet.RF.AA() >= amount;
                    case ResourceType.AllianceEnergy:
                    return wallet.HF.AA() >= amount;
                default:
                    return true;
                }
        }

        public static void SA(string heroId, OWA context, UXA ui) {
            var hero = TA(heroId, context);
            // The maxed hero from TA is shown with the "button.ok" label key.
            ui.LWF(hero, false, string.Empty, new EHA("button.ok"));
        }

        public static void WA(string troopId, OWA context, UXA ui) {
            var troop = context.PA.Battle.Troops[troopId];
            var levelUp = context.PA.TroopLevelUp;
            // The preview troop gets the maximum level for its rarity and zero Xp, whatever the
            // player's own troop state is.
            var maxedTroop = new TroopState {
                Id = troopId,
                Level = levelUp.I(troop.Rarity).MaxLevel,
                Xp = 0
            };
            ui.QWF(maxedTroop, false);
        }

        public static HeroDefinition TA(string heroId, OWA context) {
            var hero = context.PA.Battle.Heroes[heroId];
            var levelUp = context.PA.CharacterLevelUp;
            var special = context.PA.Battle.CharacterSpecials[hero.SpecialId];
            // Ascension has to be computed first, because the maximum level is looked up per
            // rarity and ascension pair. The special's level comes from the hero's SpecialId
            // entry.
            int ascension = levelUp.Z(hero.Rarity), maxLevel = levelUp.KA(hero.Rarity, ascension).MaxLevel, specialLevel = special.MaxLevel;
            var maxedHero = new HeroDefinition {
                Id = heroId,
                Level = maxLevel,
                AscensionLevel = ascension,
                SpecialLevel = specialLevel
            };
            return maxedHero;
        }

        [NotNull]
        public static List<CatalogueEntity> UA(IEnumerable<CatalogueEntity> entities) {
            var merged = new List<CatalogueEntity>();
            foreach (var group in entities.GroupBy(GroupKey)) {
                var total = new CatalogueEntity();
                foreach (var entity in group) {
                    total.Id = entity.Id;
                    total.Type = entity.Type;
                    total.Amount += entity.Amount;
                }
                merged.Add(total);
            }
            return merged;
        }

        [NotNull]
        public static List<CatalogueEntity> OA(SJI source) {
            var rewards = new List<CatalogueEntity>();

            if (source.FoodReward > 0)
                rewards.Add(new CatalogueEntity { Amount = source.FoodReward, Type = EntityType.Food });

            if (source.IronReward > 0)
                rewards.Add(new CatalogueEntity { Amount = source.IronReward, Type = EntityType.Iron });

            if (source.GemReward > 0)
                rewards.Add(new CatalogueEntity { Amount = source.GemReward, Type = EntityType.Gem });

            if (!string.IsNullOrEmpty(source.RewardItemId))
                rewards.Add(new CatalogueEntity { Amount = source.RewardItemAmount, Id = source.RewardItemId, Type = EntityType.Item });

            return rewards;
        }

        [NotNull]
        public static List<Vector3> XA([NotNull] List<Vector3> worldPoints) {
            var screenPoints = new List<Vector3>();
            foreach (var point in worldPoints) {
                // Camera.main is fetched for every point. Each result's z is the distance from the
                // camera in world units.
                Vector3 screenPoint = Camera.main.WorldToScreenPoint(point);
                screenPoints.Add(screenPoint);
            }
            return screenPoints;
        }

        public static string LA(string productId, ShopCatalogueSettings config) {
            // The three configured lottery products are checked before the substring test. A
            // product matching none of them falls back to the featured title.
            if (productId == config.HeroLotteryProductId)
                return "lottery.title.hero";

            if (productId == config.TroopLotteryProductId)
                return "lottery.title.troop";

            if (productId == config.MagicLotteryProductId)
                return "lottery.title.magic";

            if (productId.Contains("easter2017"))
                return "lottery.title.spring";

            return "lottery.title.featured";
        }

        public static string QA(string productId, ShopCatalogueSettings config) {
            if (productId == config.HeroLotteryProductId)
                return "lottery.description.hero";

            if (productId == config.TroopLotteryProductId)
                return "lottery.description.troop";

            if (productId == config.MagicLotteryProductId)
                return "lottery.description.magic";

            // The fallback key uses productId from its 17th character onward, so every productId
            // reaching this line must have at least 17 characters, or Substring throws.
            return "lottery.description." + productId.Substring(17);
        }

        public static void MA(string address, string subject) {
            subject = WWW.EscapeURL(subject).Replace("+", "%20");
            Application.OpenURL("mailto:" + address + "?subject=" + subject);
        }

        public static void AF(string itemId, OWA context, UXA ui, RectTransform anchor, bool showDescription = true) {
            // Wraps the item id in an Item entity with no amount so that FF handles it like any
            // other catalogue item.
            FF(new CatalogueEntity { Id = itemId, Type = EntityType.Item }, context, ui, anchor, showDescription);
        }

        /// <summary>
        /// Example: an Item entity with id "abc" gives "Item_abc". A null id gives "Item_", so all
        /// null-id entities of one type share a key.
        /// </summary>
        private static string GroupKey(CatalogueEntity entity) {
            return entity.Type + "_" + entity.Id;
        }

        private static bool IsPositive(int value) {
            return value > 0;
        }

        /// <summary>
        /// Builds the sprite (I), the text from a name key (Z) and the description (KA) for an
        /// entity. The five resource types share one pattern through HHA.IA and JQF.FJ and JQF.IJ.
        /// Items use their config sprite and context.XF. Heroes get no KA. Troops build KA from
        /// rarity and troop labels. Any other type gets a placeholder sprite and "common.unknown".
        /// </summary>
        public static YHA KF(CatalogueEntity entity, OWA context) {
            switch (entity.Type) {
                case EntityType.Food:
                    return new YHA {
                        I = HHA.IA(ResourceType.Food),
                        Z = EQF.RA(JQF.FJ(ResourceType.Food)),
                        KA = EQF.RA(JQF.IJ(ResourceType.Food))
                    };
                case EntityType.Iron:
                    return new YHA {
                        I = HHA.IA(ResourceType.Iron),
                        Z = EQF.RA(JQF.FJ(ResourceType.Iron)),
                        KA = EQF.RA(JQF.IJ(ResourceType.Iron))
                    };
                case EntityType.Xp:
                    return new YHA {
                        I = HHA.IA(ResourceType.Xp),
                        Z = EQF.RA(JQF.FJ(ResourceType.Xp)),
                        KA = EQF.RA(JQF.IJ(ResourceType.Xp))
                    };
                case EntityType.Recruits:
                    return new YHA {
                        I = HHA.IA(ResourceType.Recruits),
                        Z = EQF.RA(JQF.FJ(ResourceType.Recruits)),
                        KA = EQF.RA(JQF.IJ(ResourceType.Recruits))
                    };
                case EntityType.Gem:
                    return new YHA {
                        I = HHA.IA(ResourceType.Gems),
                        Z = EQF.RA(JQF.FJ(ResourceType.Gems)),
                        KA = EQF.RA(JQF.IJ(ResourceType.Gems))
                    };
                case EntityType.Item:
                    return new YHA {
                        I = context.MA.I[entity.Id].I(),
                        Z = EQF.RA(JQF.KJ(entity.Id)),
                        KA = context.XF(entity.Id)
                    };
                case EntityType.Hero:
                    return new YHA {
                        I = context.VA.NA(entity.Id),
                        Z = EQF.RA(JQF.JJ(entity.Id))
                    };
                case EntityType.Troop:
                    // The troop description joins the localized rarity label and the
                    // "common.troop" label with a space before passing the result to JQF.ZA.
                    var troopLabel = JQF.WF("common.troop", null);
                    var rarity = context.PA.Battle.Troops[entity.Id].Rarity;
                    var rarityLabel = JQF.WF("rarity." + rarity, null);
                    return new YHA {
                        I = context.VA.UA[entity.Id].I(),
                        Z = EQF.RA(JQF.WJ(entity.Id)),
                        KA = JQF.ZA(rarityLabel + " " + troopLabel)
                    };
                default:
                    return new YHA {
                        I = HHA.AA(),
                        Z = EQF.RA("common.unknown")
                    };
            }
        }

        /// <summary>
        /// Heroes and troops open maxed previews through SA and WA. Resource types show the texts
        /// from KF. Items show a tooltip with availability text built here. Types not listed do
        /// nothing, although KF still runs for them first.
        /// </summary>
        public static void FF(CatalogueEntity entity, OWA context, UXA ui, RectTransform anchor, bool showDescription = true) {
            var info = KF(entity, context);
            switch (entity.Type) {
                case EntityType.Hero:
                    SA(entity.Id, context, ui);
                    break;
                case EntityType.Item:
                    var item = context.PA.Inventory.Items[entity.Id];
                    // Lottery tokens are shown with rarity 0 instead of their configured rarity.
                    var rarity = item.ItemType != ItemType.LotteryToken ? item.Rarity : 0;
                    var description = context.XF(item.Id);
                    EQF availability;
                    var source = context.PA.Inventory.CA(item.Id);
                    // Source 0 selects the events text and 1 the everywhere text. Any other value
                    // is passed as an argument to the province text.
                    switch (source) {
                    case 0:
                        availability = EQF.RA("items.availability.events");
                        break;
                    case 1:
                        availability = EQF.RA("items.availability.everywhere");
                        break;
                    default:
                        availability = new EQF("items.availability.fromprovince", source);
                        break;
                    }

                    var boostedProvinces = context.PA.Map.JA(item.Id);
                    if (boostedProvinces != null) {
                        // EQF.JA takes object arguments, so each province number is boxed through
                        // Box. The key gets the province count as a suffix, so two provinces give
                        // "items.availability.increasedprobability2".
                        object[] provinceArgs = boostedProvinces.Select(Box).ToArray();
                        availability = EQF.JA("$$$$", new object[] {
                            availability,
                            EQF.JA("items.availability.increasedprobability" + boostedProvinces.Count, provinceArgs)
                        });
                    }
                    // Refill items always show their description, even when showDescription is
                    // false.
                    var text = showDescription || item.ItemType == ItemType.Refill ? EQF.JA("$$$", new object[] {description, availability}) : availability;
                    ui.QHF(EQF.RA(JQF.KJ(item.Id)), text, anchor, rarity, TextAnchor.MiddleCenter);
                    break;
                case EntityType.Food:
                case EntityType.Iron:
                case EntityType.Gem:
                case EntityType.Recruits:
                case EntityType.Xp:
                    ui.QHF(info.Z, info.KA, anchor, 0, TextAnchor.MiddleCenter);
                    break;
                case EntityType.Troop:
                    WA(entity.Id, context, ui);
                    break;
            }
        }

        /// <summary>
        /// Coroutine that scales the target along the animation curve. With no delay, the first
        /// curve value is applied at once. With a delay, the scale stays unchanged until the delay
        /// has passed. TaskObject.LA then drives the curve over the animation's Duration.
        /// </summary>
        public static IEnumerator PA(Transform target, UYA.AnimationData animation, float delay = 0) {
            if (delay <= 0) {
                target.localScale = Vector3.one * animation.AnimationCurve.Evaluate(0);
            }
            // The callback passed to TaskObject.Current.XA restores scale one, and the Unity bool
            // check skips it once the target has been destroyed.
            TaskObject.Current.XA(delegate {
                if (target) {
                    target.localScale = Vector3.one;
                }
            });
            yield return new OLA(delay);
            yield return TaskObject.LA(animation.Duration, delegate(float progress) {
                var val = animation.AnimationCurve.Evaluate(progress);
                target.localScale = Vector3.one * val;
            });
        }

        /// <summary>
        /// Sums Food, Iron and Gem amounts per resource and ignores every other type. A resource
        /// absent from the input has no key at all rather than a zero. Example: Food 20, Gem 5 and
        /// Food 30 give Food 50 and Gems 5.
        /// </summary>
        public static Dictionary<ResourceType, int> ZA([NotNull] IEnumerable<CatalogueEntity> entities) {
            var totals = new Dictionary<ResourceType, int>();
            foreach (var entity in entities) {
                switch (entity.Type) {
                    case EntityType.Food:
                        if (!totals.ContainsKey(ResourceType.Food)) {
                            totals.Add(ResourceType.Food, entity.Amount);
                            break;
                        }
                        totals[ResourceType.Food] += entity.Amount;
                        break;
                    case EntityType.Iron:
                        if (!totals.ContainsKey(ResourceType.Iron)) {
                            totals.Add(ResourceType.Iron, entity.Amount);
                            break;
                        }
                        totals[ResourceType.Iron] += entity.Amount;
                        break;
                    case EntityType.Gem:
                        if (!totals.ContainsKey(ResourceType.Gems)) {
                            totals.Add(ResourceType.Gems, entity.Amount);
                            break;
                        }
                        totals[ResourceType.Gems] += entity.Amount;
                        break;
                }
            }

            return totals;
        }

        public static void IF(TroopStat stat, RectTransform anchor, UXA ui) {
            // The keys come from the lowercased enum name, so a value named Speed would give
            // "stats.title.speed" and "stats.description.speed".
            var statKey = stat.ToString().ToLower();
            ui.QHF(EQF.RA("stats.title." + statKey), EQF.RA("stats.description." + statKey), anchor);
        }

        [NotNull]
        public static List<CatalogueEntity> VA([NotNull] XNF player, [NotNull] LootTierConfig lottery, int maxCount = int.MaxValue) {
            var rewards = new List<CatalogueEntity>();
            var gemWeights = lottery.GemRewardWeights.ToList();
            // Index 0 of each weight list is not treated as a reward. Example: gem weights [5, 0,
            // 3] become [0, 3], which still adds the gem entry.
            gemWeights.RemoveAt(0);
            if (gemWeights.Any(IsPositive)) {
                rewards.Add(new CatalogueEntity {Type = EntityType.Gem, Amount = 1});
            }
            var tokenIds = new List<string>();
            for (var i = 1; i < lottery.TokenRewardWeights.Count; i++) {
                var weight = lottery.TokenRewardWeights[i];
                if (weight > 0) {
                    tokenIds.Add(LootTierConfig.TokenRewardIds[i]);
                }
            }
            foreach (var tokenId in tokenIds) {
                rewards.Add(new CatalogueEntity {Type = EntityType.Item, Id = tokenId, Amount = 1});
            }
            var refillIds = new List<string>();
            for (var i = 1; i < lottery.RefillItemWeights.Count; i++) {
                var weight = lottery.RefillItemWeights[i];
                if (weight > 0) {
                    refillIds.Add(LootTierConfig.RefillItemIds[i]);
                }
            }
            foreach (var refillId in refillIds) {
                rewards.Add(new CatalogueEntity {Type = EntityType.Item, Id = refillId, Amount = 1});
            }
            var candidates = new List<string>();
            if (lottery.CraftingRewardDraws > 0) {
                candidates.AddRange(CollectItemIds(player.Inventory, ItemType.ItemCrafting, lottery.CraftingRarityWeights));
            }
            if (lottery.AscensionRewardDraws > 0) {
                candidates.AddRange(CollectItemIds(player.Inventory, ItemType.HeroCrafting, lottery.AscensionRarityWeights));
            }
            if (lottery.BattleItemRewardDraws > 0) {
                candidates.AddRange(CollectItemIds(player.Inventory, ItemType.Battle, lottery.BattleItemRarityWeights));
            }
            var picked = new HashSet<string>();
            // Each pass removes one occurrence from candidates, so the loop ends even when ids
            // repeat. The hash set drops repeated ids. Example: maxCount 6 with 4 fixed entries
            // stops after 2 distinct picks. With 6 or more fixed entries, nothing is picked.
            while (picked.Count < maxCount - rewards.Count && candidates.Count > 0) {
                var candidate = ZXF.I(candidates);
                picked.Add(candidate);
                candidates.Remove(candidate);
            }
            rewards.AddRange(picked.Select(ToItemReward));
            // Sorting by hash code mixes item and resource entries; the order depends on how CatalogueEntity
            // hashes.
            rewards.Sort(CompareByHash);
            return rewards;
        }

        [NotNull]
        private static List<string> CollectItemIds([NotNull] Inventory inventory, ItemType itemType, [NotNull] List<int> rarityWeights) {
            var itemIds = new List<string>();
            var rarities = new List<int>();
            for (var rarity = 1; rarity < rarityWeights.Count; rarity++) {
                var weight = rarityWeights[rarity];
                if (weight > 0 && rarity > 2) {
                    rarities.Add(rarity);
                }
            }
            foreach (var rarity in rarities) {
                itemIds.AddRange(inventory.EA(itemType, rarity, true).Select(GetItemId));
            }
            return itemIds;
        }

        private static CatalogueEntity ToItemReward(string itemId) {
            return new CatalogueEntity {Type = EntityType.Item, Id = itemId, Amount = 1};
        }

        private static int CompareByHash(CatalogueEntity left, CatalogueEntity right) {
            return left.GetHashCode().CompareTo(right.GetHashCode());
        }

        private static string GetItemId(ItemConfig item) {
            return item.Id;
        }

        /// <summary>
        /// Converts each province number into an object so it can go into the argument array built
        /// with Select.
        /// </summary>
        private static object Box(int value) {
            return value;
        }

        /// <summary>
        /// Removes every key not found in keysToKeep. The matching pairs are copied with ToList
        /// first, so the dictionary is not changed while it is being enumerated. keysToKeep is
        /// searched once per entry, so a lazy sequence is enumerated that many times.
        /// </summary>
        public static void DA<TValue>([NotNull] RXF<string, TValue> dictionary, IEnumerable<string> keysToKeep) {
            var removed = dictionary.Where(pair => !keysToKeep.Contains(pair.Key)).ToList();
            foreach (var entry in removed) {
                dictionary.Remove(entry.Key);
            }
        }

        [CanBeNull]
        public static Transform NA(Transform child) {
            if (child == null || child.parent == null) {
                return null;
            }
            if (child.parent.gameObject.tag != "MainCanvas") {
                return NA(child.parent);
            }
            return child;
        }

        public sealed class YHA {
            public Sprite I;

            public EQF Z;

            public EQF KA;
        }
    }
}
