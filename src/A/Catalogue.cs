/*
 * Describes the shop catalogue as JSON-mapped data: settings for the featured rotation, lottery
 * product ids and timers, an abstract product base, and one sealed subclass per product kind. Each
 * subclass reports a fixed ProductType, and a static table pairs each tag with its subclass.
 * CatalogueEntity is one reward line that bundles, chests and limited offers list. It can price or
 * rank itself against a state object's shop, inventory and battle tables.
 */
using System.Runtime.CompilerServices;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Shop;
using GameLogicSupport.Json;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;

namespace A {
	public sealed class ShopCatalogueSettings
	{
		[Json]
		public List<FeaturedProductEntry> FeaturedRotation;
		[Json]
		public string HeroLotteryProductId;
		[Json]
		public string TroopLotteryProductId;
		[Json]
		public string MagicLotteryProductId;
		[Json]
		public long FreeDrawWaitingTime;
		[Json]
		public long PromoTimerDuration;
	}

	public sealed class ShopTimerSettings
	{
	    [Json]
		public long ReferenceDate;
	    [Json]
		public int Timeout;
	    [Json]
		public int Duration;
	}

	public sealed class FeaturedProductEntry
	{
		[Json]
		public string ProductId;
		[Json]
		public long Duration;
		[Json]
		public int LimitPerCycle;
	}

	public abstract class CatalogueProduct
	{
		[Json]
		public string Id;
		[Json(Optional = true)]
		public int GemPrice;
		[Json(Optional = true)]
		public RealPriceTier PriceTier;

		/// <summary>
		/// Nine entries, one for each sealed subclass in this namespace. No shown code reads the
		/// table, which is why it is marked as used implicitly. A new product kind needs both a
		/// subclass and an entry here.
		/// </summary>
		[UsedImplicitly]
		static Dictionary<object, Type> _typesByTag = new Dictionary<object, Type>
		{
			{ ProductType.Gem, typeof(GemProduct) },
			{ ProductType.Refill, typeof(RefillProduct) },
			{ ProductType.BattleItem, typeof(BattleItemProduct) },
			{ ProductType.HeroCapIncrease, typeof(HeroCapIncreaseProduct) },
			{ ProductType.Bundle, typeof(BundleProduct) },
			{ ProductType.Chest, typeof(ChestProduct) },
			{ ProductType.Lottery, typeof(LotteryProduct) },
			{ ProductType.LimitedOffer, typeof(LimitedOfferProduct) },
			{ ProductType.Subscription, typeof(SubscriptionProduct) }
		};

		/// <summary>
		/// Flagged as the JSON type tag, and every subclass overrides it with its own constant, so
		/// the tag matches the class.
		/// </summary>
		[Json(TypeTag = true)]
		public abstract ProductType ProductType { get; }

		/// <summary>
		/// Built on the first CatalogueKey read of a lottery product with an Id, then shared by all
		/// products for the rest of the run.
		/// </summary>
		static Dictionary<string, int> _lotteryKeyIndices;

		// Returns a constant key for lottery products, or an empty string otherwise.
		public string CatalogueKey
		{
			get
			{
				// Non-lottery products and lotteries with no Id return before the static table is
				// touched.
				if (ProductType != ProductType.Lottery || Id == null)
					return string.Empty;
				if (_lotteryKeyIndices == null)
				{
					_lotteryKeyIndices = new Dictionary<string, int>(3)
					{
						{ "lottery_hero", 0 },
						{ "lottery_troop", 1 },
						{ "lottery_common", 2 }
					};
				}
				// The lookup maps Id to an index, then the index to a key. For example,
				// "lottery_troop" gives 1, which becomes "lottery_elite_troop". Any other Id falls
				// through to the empty string.
				if (_lotteryKeyIndices.TryGetValue(Id, out int num))
				{
					switch (num)
					{
						case 0: return "lottery_elite_hero";
						case 1: return "lottery_elite_troop";
						case 2: return "lottery_basic";
					}
				}
				return string.Empty;
			}
		}
	}

	/// <summary>
	/// In GemValue, heroes and troops use their rarity minus one as an index into the shop's gem
	/// value list. Rarity 3 reads entry 2 times Amount, and a rarity outside the list gives 0.
	/// Items multiply their own gem value, gems count one each, and other kinds give 0.
	/// </summary>
	public sealed class CatalogueEntity
	{
		[Json]
		public EntityType Type;
		/// <summary>
		/// Only the Item, Hero and Troop kinds read Id, to look up their config.
		/// </summary>
		[Json(Optional = true)]
		public string Id;
		[Json]
		public int Amount;

		// Returns the gem value of this entity.
		public int GemValue(XNF state) => Type switch
		{
			EntityType.Food => (int) state.Shop.FoodToGems(Amount),
			EntityType.Iron => (int) state.Shop.IronToGems(Amount),
			EntityType.Item => state.Inventory.Items[Id].GemValue * Amount,
			EntityType.Hero => (state.Battle.Heroes[Id].Rarity - 1) is var count && count >= 0 && count < state.Shop.HeroGemValues.Count ?
				state.Shop.HeroGemValues[count] * Amount : 0,
			EntityType.Troop => (state.Battle.Troops[Id].Rarity - 1) is var num && num >= 0 && num < state.Shop.TroopGemValues.Count ?
				state.Shop.TroopGemValues[num] * Amount : 0,
			EntityType.Gem => Amount,
			_ => 0
		};

		// Returns the rarity of this entity; resources count as 1, other kinds as 0.
		public int Rarity(XNF state) => Type switch
		{
			EntityType.Food or EntityType.Iron => 1,
			EntityType.Item => XUF.IA<ItemConfig, string>(Id, state.Inventory.Items).Rarity,
			EntityType.Hero => XUF.IA<HeroConfig, string>(Id, state.Battle.Heroes).Rarity,
			EntityType.Troop => XUF.IA<TroopConfiguration, string>(Id, state.Battle.Troops).Rarity,
			_ => 0
		};
	}

	public sealed class GemProduct : CatalogueProduct
	{
		public override ProductType ProductType => ProductType.Gem;

		[Json]
		public int Gems;
	}

	public sealed class SubscriptionProduct : CatalogueProduct
	{
		public override ProductType ProductType => ProductType.Subscription;
	}

	public sealed class RefillProduct : CatalogueProduct
	{
		public override ProductType ProductType => ProductType.Refill;

		[Json]
		public RefillType RefillKind;
		[Json]
		public bool Halfway;
	}

	public sealed class BattleItemProduct : CatalogueProduct
	{
		public override ProductType ProductType => ProductType.BattleItem;
	}

	public sealed class HeroCapIncreaseProduct : CatalogueProduct
	{
		public override ProductType ProductType => ProductType.HeroCapIncrease;

		[Json]
		public int Amount;
		[Json]
		public int BasePrice;
		[Json]
		public int PriceIncrease;
		[Json]
		public int PriceIncreaseStepCount;
	}

	public sealed class BundleProduct : CatalogueProduct
	{
		public override ProductType ProductType => ProductType.Bundle;

		[Json]
		public List<CatalogueEntity> Contents;
	}

	public sealed class ChestProduct : CatalogueProduct
	{
		public override ProductType ProductType => ProductType.Chest;

		[Json]
		public List<int> Weights;
		[Json]
		public List<int> RarityWeights;
		[Json]
		public List<CatalogueEntity> Contents;

		/// <summary>
		/// Carries no Json attribute, so it is never read from or written with the catalogue data.
		/// </summary>
		public List<int> CachedWeights;
	}

	public sealed class LotteryProduct : CatalogueProduct
	{
		public override ProductType ProductType => ProductType.Lottery;

		[Json]
		public int Amount;
		/// <summary>
		/// A chance out of 1000 that decides which pool a draw may use.
		/// </summary>
		[Json]
		public int HeroProbabilityPerMil;
		[Json]
		public List<int> HeroRarityWeights;
		[Json]
		public List<int> TroopRarityWeights;
		[Json]
		public ElementType Element;
		[Json(Optional = true)]
		public CatalogueEntity FeaturedEntity;
		[Json(Optional = true)]
		public EventId AssociatedEvent;

		public string Label => ShopConfig.GetBulkProductId(Id);
		/// <summary>
		/// 0 allows troops only, 1000 or more allows heroes only, and any value from 1 to 999 makes
		/// both properties true.
		/// </summary>
		public bool CanDrawHeroes => HeroProbabilityPerMil > 0;
		public bool CanDrawTroops => HeroProbabilityPerMil < 1000;
	}

	public sealed class LimitedOfferProduct : CatalogueProduct
	{
		public override ProductType ProductType => ProductType.LimitedOffer;

		[Json]
		public LimitedOfferType OfferType;
		[Json]
		public List<CatalogueEntity> Contents;
		[Json]
		public int Duration;
		[Json]
		public int PlayerLevelToTrigger;
		[Json]
		public int TimeToTrigger;
	}
}
