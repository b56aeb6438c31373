/*
 * Item configs read from JSON, one subclass per ItemType, with ItemType marked as the type tag.
 * Shared fields hold id, rarity, gem value and the loot flag. Each subclass's Validate requires
 * its id prefix: hero, item, battle, lottery or refill. Battle items also need known status
 * effects, and refill items a supported refill type. Inventory.Validate calls Validate for every
 * entry.
 */
using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Characters.StatusEffects;
using GameLogic.Shop;
using GameLogic.Items;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    public abstract class ItemConfig
    {
        /// <summary>
        /// Maps each of the five ItemType tag values to its concrete config class.
        /// </summary>
        [JetBrains.Annotations.UsedImplicitly]
        private static Dictionary<object, System.Type> _typesByTag = new Dictionary<object, System.Type>
        {
            {ItemType.HeroCrafting, typeof(HeroCraftingItemConfig)},
            {ItemType.ItemCrafting, typeof(ItemCraftingItemConfig)},
            {ItemType.Battle, typeof(BattleItemConfig)},
            {ItemType.LotteryToken, typeof(LotteryItemConfig)},
            {ItemType.Refill, typeof(RefillItemConfig)}
        };

        [Json]
        public string Id;

        /// <summary>
        /// Optional, so it stays 0 when the JSON omits it. Inventory.EA treats 0 as any rarity.
        /// ProvinceConfiguration indexes its four buckets by Rarity - 1, so crafting items need a
        /// rarity from 1 to 4.
        /// </summary>
        [Json(Optional = true)]
        public int Rarity;

        [Json(Optional = true)]
        public int GemValue;

        [Json(Optional = true)]
        public bool NotAllowedAsLoot;

        [Json(TypeTag = true)]
        public abstract ItemType ItemType { get; }

        public abstract void Validate(XNF config);
    }

    [UsedImplicitly]
    public sealed class HeroCraftingItemConfig : ItemConfig
    {
        /// <summary>
        /// Province number, counted from 1 in Provinces order, from which this item enters that
        /// province's ascension pool and every later one. A value of 0 or less keeps it out of
        /// every pool.
        /// </summary>
        [Json]
        public int FirstProvince;

        /// <summary>
        /// Base weight in the province pools. ProvinceConfiguration scales it by any per-mil
        /// increased-probability factor.
        /// </summary>
        [Json]
        public int ProvinceRewardWeight;

        public HeroCraftingItemConfig()
        {
        }

        public override ItemType ItemType
        {
            get { return ItemType.HeroCrafting; }
        }

        public override void Validate(XNF config)
        {
            if (!Id.StartsWith("hero"))
            {
                throw new CNF("Hero crafting item id " + Id + " should start with 'hero'");
            }
        }
    }

    [UsedImplicitly]
    public sealed class ItemCraftingItemConfig : ItemConfig
    {
        [Json]
        public int FirstProvince;

        [Json]
        public int ProvinceRewardWeight;

        public ItemCraftingItemConfig()
        {
        }

        public override ItemType ItemType
        {
            get { return ItemType.ItemCrafting; }
        }

        public override void Validate(XNF config)
        {
            if (!Id.StartsWith("item"))
            {
                throw new CNF("Item crafting item id " + Id + " should start with 'item'");
            }
        }
    }

    public sealed class BattleItemConfig : ItemConfig
    {
        public static int ReviveEffectId;

        [Json]
        public SideAffectedType SideAffected;

        [Json]
        public TargetType TypeOfTarget;

        [Json]
        public int HealthPoints;

        [Json]
        public HealthEffectType HealthEffect;

        [Json(Optional = true)]
        public int ManaRestoredPerMil;

        [Json]
        public int AmountLimitPerBattle;

        [Json]
        public ElementType TargetElement;

        [Json]
        public List<string> StatusEffects;

        [Json(Optional = true)]
        public BuffType BuffToRemove;

        [Json(Optional = true)]
        public UniqueEffectType UniqueEffect;

        [Json(Optional = true)]
        public int StatusEffectTurns;

        public override ItemType ItemType
        {
            get { return ItemType.Battle; }
        }

        /// <summary>
        /// True when the item applies at least one status effect. StatusEffects must not be null.
        /// </summary>
        public bool AA => StatusEffects.Count > 0;

        /// <summary>
        /// True when the item removes a buff or applies status effects.
        /// </summary>
        public bool FA => BuffToRemove != BuffType.None || AA;

        public override void Validate(XNF config)
        {
            if (!Id.StartsWith("battle"))
            {
                throw new CNF("Battle item id " + Id + " should start with 'battle'");
            }

            // Every listed status effect id must exist in the battle configuration, or loading
            // fails with the item id in the message.
            foreach (var status in StatusEffects)
            {
                if (!config.Battle.StatusEffects.ContainsKey(status))
                {
                    throw new CNF("Unknown statusEffectId " + status + " for item " + Id);
                }
            }
        }

        /// <summary>
        /// Wraps a placeholder lookup. The keys "health" and "mana" are answered from this item,
        /// and any other key goes to previous. For example, ManaRestoredPerMil -255 gives |-255| /
        /// 10 = 25 with integer division, so the result is "25%".
        /// </summary>
        public System.Func<string, string> IA(System.Func<string, string> previous)
        {
            return key =>
            {
                switch (key)
                {
                    case "health": return HealthPoints.ToString();
                    case "mana": return (System.Math.Abs(ManaRestoredPerMil) / 10).ToString("D") + "%";
                }

                return previous(key);
            };
        }
    }

    [UsedImplicitly]
    public sealed class LotteryItemConfig : ItemConfig
    {
        public override ItemType ItemType
        {
            get { return ItemType.LotteryToken; }
        }

        public override void Validate(XNF config)
        {
            if (!Id.StartsWith("lottery"))
            {
                throw new CNF("Lottery token item id " + Id + " should start with 'lottery'");
            }
        }
    }

    [UsedImplicitly]
    public sealed class RefillItemConfig : ItemConfig
    {
        [Json]
        public RefillType TypeOfRefill;

        public RefillItemConfig()
        {
        }

        public override ItemType ItemType
        {
            get { return ItemType.Refill; }
        }

        /// <summary>
        /// Only the three energy refill types are accepted; InventoryState.UseRefillItem handles
        /// exactly these three.
        /// </summary>
        public override void Validate(XNF config)
        {
            if (!Id.StartsWith("refill"))
            {
                throw new CNF("Refill item id " + Id + " should start with 'refill'");
            }

            switch (TypeOfRefill)
            {
                case RefillType.PveEnergy:
                case RefillType.PvpEnergy:
                case RefillType.AllianceEnergy:
                    return;
                default:
                    throw new CNF("Unsupported refill item type: " + TypeOfRefill);
            }
        }
    }
}
