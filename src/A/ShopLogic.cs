/*
 * Keeps the player's shop state and applies shop actions to the environment passed to Init: prices
 * and purchase checks, purchases and their records in Transactions, random draws for chests,
 * lotteries and loot, limited and recurring offers, subscriptions and refills. Init must run
 * before any other member, since nearly all of them read _environment or _config, and on a new
 * database it also creates the serialized state that would otherwise come from saved data. A
 * purchase goes through CanPurchase or CheckTransaction, then Purchase takes payment and hands the
 * product to GiveProduct, which like the loot methods ends in GiveEntities. Draws made by an
 * instance all use the one _random, so the order of draws shapes every later result.
 */
using System;
using System.Collections.Generic;
using GameLogic.Items;
using GameLogic.Shop;
using GameLogic.Tutorials;
using GameLogicSupport.Json;
using GameLogic;

namespace A 
{
	public sealed class ShopLogic : BEI
    {
		[Json]
		private UUF _random;
		[Json]
		private GameTimer _freeMagicLotteryTimer;
		[Json]
		private GameTimer _lotteryPromoTimer;
		[Json]
		private int _firstSpenderSummons;
		[Json(Optional = true)]
		private string _lastSummonedEntity;
		[Json]
		private ShopOfferState _recurringOffers;
		[Json]
		private GameTimer _limitedOfferTimer;
		[Json]
		private HashSet<string> _shownOffers;
		[Json(Optional = true)]
		private string _activeOfferProductId;
		[Json(Optional = true)]
		private long _lastRichOfferTime;
		[Json(Optional = true)]
		private long _lastStarterOfferTime;
		[Json]
		private bool _eligibleForReturningUserOffer;
		/// <summary>
		/// Compared with _environment.Time; only GiveProduct's Subscription case changes it, and
		/// only ever to a later value.
		/// </summary>
		[Json]
		private long _subscriptionExpirationTime;

		/// <summary>
		/// Not serialized; Init must set it again after every load.
		/// </summary>
		private HNF _environment;
		/// <summary>
		/// Not serialized; taken from _environment.Config.Shop in Init on every start, for both new
		/// and loaded databases.
		/// </summary>
		private ShopConfig _config;
		public static string I;
		public static string Z;
		public static string KA;
		public static string AA;
		public static string FA;
		public static string IA;
		public static string JA;
		public static string EA;
		public static string CA;

		public ShopLogic()
		{
		}

		[Json]
		public ShopTimedProductsState Slot1RotationState
		{
			get;
			private set;
		}

		[Json]
		public ShopTimedProductsState Slot2RotationState
		{
			get;
			private set;
		}

		[Json]
		public ShopTimedProductsState Slot3RotationState
		{
			get;
			private set;
		}

		[Json]
		public ShopTimedProductsState LotteryFeaturedRotationState
		{
			get;
			private set;
		}

		[Json, BUF("transactionId")]
		public Dictionary<string, ShopPendingOperation> Transactions
		{
			get;
			private set;
		}

		[Json]
		public bool FacebookRewardReceived
		{
			get;
			private set;
		}

		/// <summary>
		/// Exposes the same timer object that ClaimFreeMagicLottery rearms, so
		/// FreeMagicLotteryAvailable reads its Finished flag.
		/// </summary>
		public TNF FreeMagicLotteryCountdown
		{
			get
			{
				return _freeMagicLotteryTimer;
			}
		}

		[Json]
		public int HeroRosterCapPurchasesCount
		{
			get;
			private set;
		}

		public bool IsSubscriptionActive
		{
			get
			{
				// Strict comparison: at the exact expiration time the subscription already counts
				// as inactive.
				return _environment.Time < _subscriptionExpirationTime;
			}
		}

		public long SubscriptionExpirationTime
		{
			get
			{
				return _subscriptionExpirationTime;
			}
		}

		/// <summary>
		/// Shows the limited offer's timer while it is running, and otherwise falls back to the
		/// recurring offer's timer, matching the choice that ActiveOfferProductId makes.
		/// </summary>
		public TNF Countdown
		{
			get
			{
				GameTimer result;
				if (_limitedOfferTimer.Finished)
				{
					result = _recurringOffers.Timer;
				}
				else
				{
					result = _limitedOfferTimer;
				}
				return result;
			}
		}

		public bool HasActiveOffer
		{
			get
			{
				// A running limited offer wins; with none running, the recurring offer state's AA
				// flag decides.
				return !_limitedOfferTimer.Finished || _recurringOffers.AA;
			}
		}

		public string ActiveOfferProductId
		{
			get
			{
				string result;
				if (!_limitedOfferTimer.Finished)
				{
					result = _activeOfferProductId;
				}
				else
				{
					result = _recurringOffers.FA;
				}
				return result;
			}
		}

		/// <summary>
		/// Counts the three purchase slots, not the lottery slot, whose NewProductSeen is false,
		/// giving 0 to 3; AcknowledgeSlotRotations calls TA on the same three states.
		/// </summary>
		public int Slot1And2And3NewlyUnlockedItems
		{
			get
			{
				int num = 0;
				if (!Slot1RotationState.NewProductSeen)
				{
					num++;
				}
				if (!Slot2RotationState.NewProductSeen)
				{
					num++;
				}
				if (!Slot3RotationState.NewProductSeen)
				{
					num++;
				}
				return num;
			}
		}

		public bool AllStarterOffersShown
		{
			get
			{
				// If the config lists no Starter offers, the loop does not run and the property
				// returns true.
				List<LimitedOfferProduct> list = _config.GetLimitedOffers(GameLogic.Shop.LimitedOfferType.Starter);
				foreach (LimitedOfferProduct current in list)
				{
					if (!_shownOffers.Contains(current.Id))
					{
						return false;
					}
				}
				return true;
			}
		}

		private bool AnyXpTriggeredOfferShown
		{
			get
			{
				foreach (LimitedOfferProduct current in _config.GetLimitedOffers(GameLogic.Shop.LimitedOfferType.TriggeredOnXp))
				{
					if (_shownOffers.Contains(current.Id))
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IntroOffersShown
		{
			get
			{
				// True once every Starter offer has been shown or any XP-triggered offer has been
				// shown; CanShowLimitedOffer also blocks Starter offers once an XP-triggered one
				// has been shown.
				return this.AllStarterOffersShown || this.AnyXpTriggeredOfferShown;
			}
		}

		/// <summary>
		/// Must be called before any other member. With isNewDatabase false, every serialized field
		/// is expected to be already filled from saved data, because only the new-database branch
		/// creates them.
		/// </summary>
		public void Init(HNF environment, bool isNewDatabase)
		{
			this._environment = environment;
			if (isNewDatabase)
			{
				Slot1RotationState = new ShopTimedProductsState();
				Slot2RotationState = new ShopTimedProductsState();
				Slot3RotationState = new ShopTimedProductsState();
				LotteryFeaturedRotationState = new ShopTimedProductsState();
				Transactions = new Dictionary<string, ShopPendingOperation>();
				_freeMagicLotteryTimer = new GameTimer();
				_lotteryPromoTimer = new GameTimer();
				_limitedOfferTimer = new GameTimer();
				_shownOffers = new HashSet<string>();
				_random = this._environment.Random.RA();
				// -1 marks the first-spender bonus as not yet armed; see
				// UpdateFirstSpenderSummons.
				_firstSpenderSummons = -1;
				_recurringOffers = new ShopOfferState();
			}
			// The rotation states, timers and recurring offers get the environment and config on
			// every Init, because these references are not saved with the state.
			this._config = this._environment.Config.Shop;
			Slot1RotationState.SA(this._environment, this._config.Slot1Rotation, isNewDatabase, false);
			Slot2RotationState.SA(this._environment, this._config.Slot2Rotation, isNewDatabase, false);
			Slot3RotationState.SA(this._environment, this._config.Slot3Rotation, isNewDatabase, false);
			// Same call as for the three purchase slots, except the last argument is true for the
			// lottery's featured rotation.
			LotteryFeaturedRotationState.SA(this._environment, this._config.Lottery.FeaturedRotation, isNewDatabase, true);
			_freeMagicLotteryTimer.OA(this._environment);
			_lotteryPromoTimer.OA(this._environment);
			_limitedOfferTimer.OA(this._environment);
			_recurringOffers.IA(this._environment, this._config.GetLimitedOffers(GameLogic.Shop.LimitedOfferType.Recurring), isNewDatabase);
			// Only on a new database do the two lottery timers get XA with their configured
			// durations; loaded timers keep their saved values.
			if (isNewDatabase)
			{
				_freeMagicLotteryTimer.XA(this._config.Lottery.FreeDrawWaitingTime, 0, 0L);
				_lotteryPromoTimer.XA(this._config.Lottery.PromoTimerDuration, 0, 0L);
			}
		}

		public int GetGemPrice(string productId)
		{
			return this.GetGemPrice(XUF.IA<CatalogueProduct, string>(productId, this._config.Products));
		}

		/// <summary>
		/// Price rules by product type. HeroCapIncrease goes up in steps: with BasePrice 100,
		/// PriceIncrease 50, PriceIncreaseStepCount 3 and 7 earlier purchases, 7 / 3 = 2 by integer
		/// division, so the price is 100 + 50 * 2 = 200. Food and Iron refills are priced from the
		/// amount GetRefillAmount returns right now, so the price changes with current stock. Every
		/// other type uses the catalogue GemPrice.
		/// </summary>
		private int GetGemPrice(CatalogueProduct product)
		{
			GameLogic.Shop.ProductType productType = product.ProductType;
			if (productType == GameLogic.Shop.ProductType.HeroCapIncrease)
			{
				HeroCapIncreaseProduct product2 = (HeroCapIncreaseProduct)product;
				return product2.BasePrice + product2.PriceIncrease * (this.HeroRosterCapPurchasesCount / product2.PriceIncreaseStepCount);
			}
			if (productType == GameLogic.Shop.ProductType.Refill)
			{
				RefillProduct product3 = (RefillProduct)product;
				GameLogic.Shop.RefillType refillKind = product3.RefillKind;
				switch (refillKind)
				{
				case GameLogic.Shop.RefillType.Food:
					return (int)this._config.FoodToGems(this.GetRefillAmount(product3));
				case GameLogic.Shop.RefillType.Iron:
					return (int)this._config.IronToGems(this.GetRefillAmount(product3));
				}
			}
			return product.GemPrice;
		}

		public bool CanPayWithCurrency(string productId)
		{
			CatalogueProduct product = XUF.IA<CatalogueProduct, string>(productId, this._config.Products);
			return this.CanPayWithCurrency(product);
		}

		/// <summary>
		/// Food and Iron refill the gap between the value _environment.VA.XA returns for that
		/// resource, which CanRefillResource treats as the storage limit, and the current stock.
		/// With a limit of 1000 and 301 food the full amount is 699 and a Halfway product gives 699
		/// / 2 = 349, with the remainder dropped. Energy refills are 0 while CF.IA or RF.IA is true
		/// and CF.FA or RF.FA otherwise. Any other refill kind throws.
		/// </summary>
		public int GetRefillAmount(RefillProduct product)
		{
			switch (product.RefillKind)
			{
			case GameLogic.Shop.RefillType.Food:
			{
				int num = this._environment.VA.XA(GameLogic.ResourceType.Food) - this._environment.Food;
				int result;
				if (product.Halfway)
				{
					result = num / 2;
				}
				else
				{
					result = num;
				}
				return result;
			}
			case GameLogic.Shop.RefillType.Iron:
			{
				int num2 = this._environment.VA.XA(GameLogic.ResourceType.Iron) - this._environment.Iron;
				int result2;
				if (product.Halfway)
				{
					result2 = num2 / 2;
				}
				else
				{
					result2 = num2;
				}
				return result2;
			}
			case GameLogic.Shop.RefillType.PveEnergy:
			{
				int result3;
				if (this._environment.CF.IA)
				{
					result3 = 0;
				}
				else
				{
					result3 = this._environment.CF.FA;
				}
				return result3;
			}
			case GameLogic.Shop.RefillType.PvpEnergy:
			{
				int result4;
				if (this._environment.RF.IA)
				{
					result4 = 0;
				}
				else
				{
					result4 = this._environment.RF.FA;
				}
				return result4;
			}
			}
			throw new CNF("Unhandled refill type " + product.RefillKind);
		}

		public OperationResult CanPurchase(string productId)
		{
			if (string.IsNullOrEmpty(productId))
			{
				return OperationResult.ItemUnavailable;
			}
			return this.CanPurchase(XUF.IA<CatalogueProduct, string>(productId, this._config.Products));
		}

		/// <summary>
		/// Checks run in this order: a refill that would add 0 is unavailable even when free, then
		/// tutorial-free products pass, then products that can be paid with their CatalogueKey
		/// currency, and only after that is the gem price compared with the balance. A balance
		/// equal to the price is enough.
		/// </summary>
		private OperationResult CanPurchase(CatalogueProduct product)
		{
			if (product.ProductType == GameLogic.Shop.ProductType.Refill && this.GetRefillAmount((RefillProduct)product) == 0)
			{
				return OperationResult.ItemUnavailable;
			}
			if (this.IsFreeByTutorial(product.Id))
			{
				return OperationResult.Ok;
			}
			if (this.CanPayWithCurrency(product))
			{
				return OperationResult.Ok;
			}
			if (this.GetGemPrice(product) > this._environment.Gems)
			{
				return OperationResult.NotEnoughGems;
			}
			return OperationResult.Ok;
		}

		public OperationResult CheckTransaction(string transactionId, string productId, long expirationTimestamp)
		{
			return this.CheckTransaction(transactionId, XUF.IA<CatalogueProduct, string>(productId, this._config.Products), expirationTimestamp);
		}

		/// <summary>
		/// Subscriptions may reuse a known transaction id if the new expiration is later than the
		/// stored one, because that is a renewal; an equal or earlier expiration is a no-op. For
		/// every other product type a known id is always NoOpTransaction, so a repeated id never
		/// pays out twice.
		/// </summary>
		private OperationResult CheckTransaction(string transactionId, CatalogueProduct product, long expirationTimestamp)
		{
			GameLogic.Shop.ProductType productType = product.ProductType;
			if (productType == GameLogic.Shop.ProductType.Subscription)
			{
				if (this.Transactions.ContainsKey(transactionId))
				{
					OperationResult result;
					if (expirationTimestamp <= this.SubscriptionExpirationTime)
					{
						result = OperationResult.NoOpTransaction;
					}
					else
					{
						result = OperationResult.Ok;
					}
					return result;
				}
				return OperationResult.Ok;
			}
			else
			{
				OperationResult result2;
				if (this.Transactions.ContainsKey(transactionId))
				{
					result2 = OperationResult.NoOpTransaction;
				}
				else
				{
					result2 = OperationResult.Ok;
				}
				return result2;
			}
		}

		/// <summary>
		/// Purchase is the only place that takes payment, and the only one apart from
		/// ClaimFreeMagicLottery that calls GiveProduct.
		/// </summary>
		public void Purchase(PurchaseProductOperation purchaseDetails)
		{
			string productId = purchaseDetails.ProductId;
			XUF.UA(productId, "ShopLogic.cs:220");
			CatalogueProduct product = XUF.IA<CatalogueProduct, string>(productId, this._config.Products);
			int num = this.GetGemPrice(product);
			// Products whose computed gem price is 0 are recorded by transaction id and checked
			// with CheckTransaction, while priced products are checked with CanPurchase. The
			// record goes into Transactions before GiveProduct runs, so it stays even when
			// GiveProduct returns false for an older subscription. Dictionary.Add throws on a
			// duplicate id.
			if (num == 0)
			{
				XUF.UA(purchaseDetails.TransactionId, "ShopLogic.cs:225");
				XUF.SA<OperationResult>(this.CheckTransaction(purchaseDetails.TransactionId, product, purchaseDetails.Timestamp), OperationResult.Ok, "ShopLogic.cs:226");
				this.Transactions.Add(purchaseDetails.TransactionId, new ShopPendingOperation
				{
					TransactionId = purchaseDetails.TransactionId,
					ProductId = productId,
					Time = this._environment.Time
				});
			}
			else
			{
				XUF.SA<OperationResult>(this.CanPurchase(product), OperationResult.Ok, "ShopLogic.cs:231");
			}
			// Payment uses the same order as CanPurchase: tutorial-free products cost nothing, a
			// product with a non-empty CatalogueKey and a balance of at least 1 passes that key
			// with -1 to _environment.JI, and everything else passes the negative gem price to
			// _environment.PF.
			if (!this.IsFreeByTutorial(product.Id))
			{
				if (this.CanPayWithCurrency(product))
				{
					this._environment.JI(product.CatalogueKey, -1);
				}
				else
				{
					this._environment.PF(-num);
				}
			}
			// The event, the first-spender arming and the offer flags all depend on GiveProduct
			// returning true, which among the shown cases fails only for a subscription that does
			// not extend the current expiration.
			if (this.GiveProduct(product, purchaseDetails.Timestamp))
			{
				this._environment.XI(new ProductPurchasedEvent(product));
				this.UpdateFirstSpenderSummons(product);
				// An Expensive purchase also restarts the SuperRich offer wait, because
				// CanShowLimitedOffer measures that wait from _lastRichOfferTime.
				if (product.PriceTier == GameLogic.Shop.RealPriceTier.Expensive)
				{
					this._lastRichOfferTime = this._environment.Time;
				}
				// Compares with the recurring offer's current product id, so only buying that
				// product sets CurrentOfferPurchased.
				if (product.Id == this._recurringOffers.FA)
				{
					this._recurringOffers.CurrentOfferPurchased = true;
				}
			}
		}

		/// <summary>
		/// Arms the first-spender bonus with the configured count on the first Gem or LimitedOffer
		/// purchase that is not Cheap. The guard on a negative value means the count is set only
		/// once, because the lottery later lowers it to 0 and never back below 0.
		/// </summary>
		private void UpdateFirstSpenderSummons(CatalogueProduct product)
		{
			switch (product.ProductType)
			{
			case GameLogic.Shop.ProductType.Gem:
			{
				GemProduct lCI = (GemProduct)product;
				if (this._firstSpenderSummons < 0 && lCI.PriceTier != GameLogic.Shop.RealPriceTier.Cheap)
				{
					this._firstSpenderSummons = this._config.FirstSpenderSummons;
				}
				break;
			}
			case GameLogic.Shop.ProductType.LimitedOffer:
			{
				LimitedOfferProduct mCI = (LimitedOfferProduct)product;
				if (this._firstSpenderSummons < 0 && mCI.PriceTier != GameLogic.Shop.RealPriceTier.Cheap)
				{
					this._firstSpenderSummons = this._config.FirstSpenderSummons;
				}
				break;
			}
			}
		}

		private bool CanPayWithCurrency(CatalogueProduct product)
		{
			// Both conditions are needed: an empty CatalogueKey is never looked up in
			// _environment.IF.
			return !string.IsNullOrEmpty(product.CatalogueKey) && this._environment.IF.Z(product.CatalogueKey) >= 1;
		}

		/// <summary>
		/// The magic lottery product is free while either FreeMagicSummon or FreeTroopSummon is
		/// active, and the hero lottery product while FreeHeroSummon is active, in each case as
		/// _environment.PA.JA returns for that modifier. GiveProduct's Lottery case checks the same
		/// modifiers and then replaces the random draw.
		/// </summary>
		public bool IsFreeByTutorial(string productId)
		{
			bool flag = productId == this._config.Lottery.MagicLotteryProductId && this._environment.PA.JA(GameLogic.Tutorials.GameLogicModifier.FreeMagicSummon);
			bool flag2 = productId == this._config.Lottery.MagicLotteryProductId && this._environment.PA.JA(GameLogic.Tutorials.GameLogicModifier.FreeTroopSummon);
			bool flag3 = productId == this._config.Lottery.HeroLotteryProductId && this._environment.PA.JA(GameLogic.Tutorials.GameLogicModifier.FreeHeroSummon);
			return flag || flag3 || flag2;
		}

		public bool FreeMagicLotteryAvailable
		{
			get
			{
				return this.FreeMagicLotteryCountdown.Finished;
			}
		}

		/// <summary>
		/// Hands out the magic lottery product without payment, transaction record or
		/// ProductPurchasedEvent, then gives the timer the free-draw waiting time again. The call
		/// goes through XUF.GA with FreeMagicLotteryAvailable first.
		/// </summary>
		public void ClaimFreeMagicLottery()
		{
			XUF.GA(this.FreeMagicLotteryAvailable, "ShopLogic.cs:294");
			this.GiveProduct(XUF.IA<CatalogueProduct, string>(this._config.Lottery.MagicLotteryProductId, this._config.Products), 0L);
			this._freeMagicLotteryTimer.XA(this._config.Lottery.FreeDrawWaitingTime, 0, 0L);
		}

		public bool LotteryPromotionAvailable
		{
			get
			{
				return this._lotteryPromoTimer.Finished;
			}
		}

		public void RestartLotteryPromotion()
		{
			XUF.GA(this.LotteryPromotionAvailable, "ShopLogic.cs:303");
			this._lotteryPromoTimer.XA(this._config.Lottery.PromoTimerDuration, 0, 0L);
		}

		/// <summary>
		/// Any offer is blocked while limited offers are disabled, while another limited offer is
		/// still running, once this id is in _shownOffers, or while the recurring offer's AA flag
		/// is set. After that each offer type has its own trigger rule, and types not listed never
		/// trigger.
		/// </summary>
		public bool CanShowLimitedOffer(string productId)
		{
			if (!this._config.LimitedOffersEnabled || !this._limitedOfferTimer.Finished || this._shownOffers.Contains(productId) || this._recurringOffers.AA)
			{
				return false;
			}
			LimitedOfferProduct mCI = (LimitedOfferProduct)XUF.IA<CatalogueProduct, string>(productId, this._config.Products);
			switch (mCI.OfferType)
			{
			case GameLogic.Shop.LimitedOfferType.Starter:
			{
				// Starter example: with TimeToTrigger 3600 and the last Starter offer at time
				// 1000, the next one needs Time above 4600 as well as the player level. An
				// XP-triggered offer that was already shown blocks it entirely.
				bool flag = this._environment.DA.XpLevel >= mCI.PlayerLevelToTrigger;
				long num = this._environment.Time - this._lastStarterOfferTime;
				return flag && num > mCI.TimeToTrigger && !this.AnyXpTriggeredOfferShown;
			}
			case GameLogic.Shop.LimitedOfferType.TriggeredOnXp:
				return this._environment.DA.XpLevel >= mCI.PlayerLevelToTrigger;
			case GameLogic.Shop.LimitedOfferType.PleaseBuy:
			{
				// PleaseBuy appears only while Transactions is empty, which means no purchase with
				// a computed gem price of 0 has been recorded, and once more than TimeToTrigger
				// has passed since _environment.StartTime.
				long num2 = this._environment.Time - this._environment.StartTime;
				return this.Transactions.Count == 0 && num2 > mCI.TimeToTrigger;
			}
			case GameLogic.Shop.LimitedOfferType.ReturningPlayer:
				return this._eligibleForReturningUserOffer;
			case GameLogic.Shop.LimitedOfferType.SuperRich:
			{
				long num3 = this._environment.Time - this._lastRichOfferTime;
				return this.HasExpensivePurchase() && num3 > mCI.TimeToTrigger;
			}
			default:
				return false;
			}
		}

		/// <summary>
		/// Looks up each recorded transaction's product with the config indexer and skips records
		/// with an empty product id; one Expensive product is enough.
		/// </summary>
		private bool HasExpensivePurchase()
		{
			foreach (ShopPendingOperation current in this.Transactions.Values)
			{
				if (!string.IsNullOrEmpty(current.ProductId))
				{
					CatalogueProduct oCI = this._config.Products[current.ProductId];
					if (oCI.PriceTier == GameLogic.Shop.RealPriceTier.Expensive)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Starts the limited offer timer with the offer's Duration and marks the id as shown at
		/// once, so the same offer can't be shown again even if it is never bought. Starter and
		/// SuperRich offers also reset their own wait stamps here.
		/// </summary>
		public void ShowLimitedOffer(StartLimitedOfferOperation args)
		{
			XUF.GA(this.CanShowLimitedOffer(args.ProductId), "ShopLogic.cs:345");
			LimitedOfferProduct mCI = (LimitedOfferProduct)XUF.IA<CatalogueProduct, string>(args.ProductId, this._config.Products);
			this._activeOfferProductId = args.ProductId;
			this._shownOffers.Add(args.ProductId);
			this._limitedOfferTimer.XA(mCI.Duration, 0, 0L);
			if (mCI.OfferType == GameLogic.Shop.LimitedOfferType.SuperRich)
			{
				this._lastRichOfferTime = this._environment.Time;
			}
			if (mCI.OfferType == GameLogic.Shop.LimitedOfferType.Starter)
			{
				this._lastStarterOfferTime = this._environment.Time;
			}
		}

		/// <summary>
		/// Delivers a product that has already been paid for and returns false only when nothing
		/// was delivered. The timestamp matters only for subscriptions, where it is the new
		/// expiration time; other callers may pass 0.
		/// </summary>
		private bool GiveProduct(CatalogueProduct product, long timestamp = 0L)
		{
			switch (product.ProductType)
			{
			case GameLogic.Shop.ProductType.Gem:
			{
				GemProduct lCI = (GemProduct)product;
				this._environment.PF(lCI.Gems);
				this._environment.XI(new GemProductReceivedEvent(product.Id));
				return true;
			}
			case GameLogic.Shop.ProductType.BattleItem:
				this._environment.JI(product.Id, 1);
				return true;
			case GameLogic.Shop.ProductType.Refill:
			{
				RefillProduct dCI = (RefillProduct)product;
				switch (dCI.RefillKind)
				{
				case GameLogic.Shop.RefillType.Food:
					// Food and Iron amounts are recomputed at delivery, so they fill exactly the
					// gap that existed when the product was priced in the same Purchase call.
					this._environment.ZF(this.GetRefillAmount(dCI), false);
					break;
				case GameLogic.Shop.RefillType.Iron:
					this._environment.VF(this.GetRefillAmount(dCI), false);
					break;
				case GameLogic.Shop.RefillType.PveEnergy:
					this._environment.MF(this._environment.CF.FA);
					break;
				case GameLogic.Shop.RefillType.PvpEnergy:
					this._environment.KI(this._environment.RF.FA);
					break;
				}
				return true;
			}
			case GameLogic.Shop.ProductType.HeroCapIncrease:
				// The count goes up before the next price is calculated, so every further purchase
				// moves the HeroCapIncrease price one step in GetGemPrice.
				this.HeroRosterCapPurchasesCount++;
				this._environment.ProgressionState.YA(((HeroCapIncreaseProduct)product).Amount);
				return true;
			case GameLogic.Shop.ProductType.Bundle:
			{
				BundleProduct zCI = (BundleProduct)product;
				this.GiveEntities(zCI.Contents);
				this.AdvanceRotation(zCI.Id);
				this._environment.XI(new ShopPendingEvent(zCI.Id, zCI.Contents));
				return true;
			}
			case GameLogic.Shop.ProductType.LimitedOffer:
			{
				LimitedOfferProduct mCI = (LimitedOfferProduct)product;
				this.GiveEntities(mCI.Contents);
				// Buying a Starter or SuperRich offer adds every offer of that same type to
				// _shownOffers, so the others of that type can no longer appear.
				this._limitedOfferTimer.PA();
				if (mCI.OfferType == GameLogic.Shop.LimitedOfferType.Starter || mCI.OfferType == GameLogic.Shop.LimitedOfferType.SuperRich)
				{
					List<LimitedOfferProduct> list = this._config.GetLimitedOffers(mCI.OfferType);
					foreach (LimitedOfferProduct current in list)
					{
						this._shownOffers.Add(current.Id);
					}
				}
				this._environment.XI(new ShopPendingEvent(mCI.Id, mCI.Contents));
				return true;
			}
			case GameLogic.Shop.ProductType.Chest:
			{
				ChestProduct vCI = (ChestProduct)product;
				// The number of entries drawn is one more than the index HNF.NI returns for the
				// chest's Weights, so an index of 2 gives three entries. The entries themselves
				// come from CachedWeights.
				List<CatalogueEntity> list2 = this.PickChestContents(vCI.Contents, vCI.CachedWeights, HNF.NI(this._random, vCI.Weights) + 1);
				this.GiveEntities(list2);
				this.AdvanceRotation(vCI.Id);
				this._environment.XI(new ShopPendingEvent(vCI.Id, list2));
				return true;
			}
			case GameLogic.Shop.ProductType.Lottery:
			{
				LotteryProduct bCI = (LotteryProduct)product;
				XNF config = this._environment.Config;
				// This call comes before the tutorial branches, so tutorial summons are passed to
				// MissionsState too, with the full Amount.
				this._environment.MissionsState.WA(new RJI(bCI.Amount));
				// Tutorial overrides replace the random draw: fixed level-1 heroes for the magic
				// and hero lotteries, and for the troop tutorial a unit from SHI.BA. None of these
				// touch _random, _lastSummonedEntity or the first-spender counter.
				if (bCI.Id == this._config.Lottery.MagicLotteryProductId && this._environment.PA.JA(GameLogic.Tutorials.GameLogicModifier.FreeMagicSummon))
				{
					HeroDefinition tMF = new HeroDefinition
					{
						Id = "cultist_female_poisoner",
						Level = 1,
						AscensionLevel = 1,
						SpecialLevel = 1
					};
					this._environment.XI(new GMF(tMF));
					return true;
				}
				if (bCI.Id == this._config.Lottery.HeroLotteryProductId && this._environment.PA.JA(GameLogic.Tutorials.GameLogicModifier.FreeHeroSummon))
				{
					HeroDefinition tMF2 = new HeroDefinition
					{
						Id = "oriental_brawler",
						Level = 1,
						AscensionLevel = 1,
						SpecialLevel = 1
					};
					this._environment.XI(new GMF(tMF2));
					return true;
				}
				if (bCI.Id == this._config.Lottery.MagicLotteryProductId && this._environment.PA.JA(GameLogic.Tutorials.GameLogicModifier.FreeTroopSummon))
				{
					string nonMagicUnitToId = SHI.BA(this._environment, config);
					if (this._environment.TutorialsState.TroopsTutorialState.MagicSummonCompleted)
					{
						TroopState zMF = new TroopState
						{
							Id = nonMagicUnitToId,
							Level = 1
						};
						this._environment.XI(new TroopAddedEvent(zMF));
						return true;
					}
					this._environment.HeroesState.MA(nonMagicUnitToId, true);
					return true;
				}
				List<CatalogueEntity> list3 = new List<CatalogueEntity>();
				// True only for lotteries that can draw heroes but not troops; the first-spender
				// bonus and seasonal bonus summons apply only to these.
				bool flag = bCI.CanDrawHeroes && !bCI.CanDrawTroops;
				EventId associatedEvent = bCI.AssociatedEvent;
				List<List<string>> list4;
				if (bCI.CanDrawHeroes)
				{
					list4 = config.Battle.HA(bCI.Element, associatedEvent, true);
				}
				else
				{
					list4 = null;
				}
				List<List<string>> list5 = list4;
				List<List<string>> list6;
				if (bCI.CanDrawTroops)
				{
					list6 = config.Battle.YA(bCI.Element, true);
				}
				else
				{
					list6 = null;
				}
				List<List<string>> list7 = list6;
				for (int i = 0; i < bCI.Amount; i++)
				{
					// Each summon first uses _random.CA with HeroProbabilityPerMil to choose hero
					// or troop, then picks a rarity pool by weight, then an entity inside that
					// pool.
					bool flag2 = this._random.CA(bCI.HeroProbabilityPerMil);
					List<string> list8;
					if (flag2)
					{
						list8 = list5[HNF.NI(this._random, bCI.HeroRarityWeights)];
					}
					else
					{
						list8 = list7[HNF.NI(this._random, bCI.TroopRarityWeights)];
					}
					List<string> pool = list8;
					string text = this.PickSummonedEntity(flag2, pool, associatedEvent);
					// While the first-spender bonus is armed, a draw already from pool 3 or 4 of
					// the hero lists uses it up. Otherwise, when _random.EA(1,
					// _firstSpenderSummons) returns 1, the draw is replaced by one from pool 3 and
					// the bonus is used up; in all other cases the counter drops by one. With a
					// count of 1 the bound is 1.
					if (flag && this._firstSpenderSummons > 0)
					{
						List<string> list9 = list5[3];
						bool flag3 = list9.Contains(text);
						bool flag4 = list5[4].Contains(text);
						if (flag3 || flag4)
						{
							this._firstSpenderSummons = 0;
						}
						else if (this._random.EA(1, this._firstSpenderSummons) == 1)
						{
							text = this.PickSummonedEntity(flag2, list9, associatedEvent);
							this._firstSpenderSummons = 0;
						}
						else
						{
							this._firstSpenderSummons--;
						}
					}
					this._lastSummonedEntity = text;
					list3.Add(new CatalogueEntity
					{
						Type = (flag2 ? GameLogic.Shop.EntityType.Hero : GameLogic.Shop.EntityType.Troop),
						Id = text,
						Amount = 1
					});
				}
				// All drawn entities are granted together after the loop, so a duplicate hero
				// drawn twice arrives as two separate entries.
				this.GiveEntities(list3);
				if (flag && this._environment.TF != null)
				{
					this.GiveSeasonalBonusSummons(config, bCI.Amount);
				}
				return true;
			}
			case GameLogic.Shop.ProductType.Subscription:
				// Subscription: the new expiration must be later than the stored one, or nothing
				// changes and false is returned. SubscriptionActivatedEvent is raised only when
				// the old expiration is already in the past; for example a stored 500 at time 800
				// raises it, while a renewal of a running subscription only moves the expiration.
				XUF.GA(timestamp > 0L, "ShopLogic.cs:491");
				if (timestamp <= this._subscriptionExpirationTime)
				{
					return false;
				}
				if (this._subscriptionExpirationTime < this._environment.Time)
				{
					this._environment.XI(new SubscriptionActivatedEvent());
				}
				this._subscriptionExpirationTime = timestamp;
				return true;
			default:
				throw new CNF(string.Concat(new object[]
				{
					"Unhandled product ",
					product.Id,
					" with type ",
					product.ProductType
				}));
			}
		}

		/// <summary>
		/// For each summon, compares _random.EA(1000) with the season's BonusSummonChancePerMil
		/// and, when it is lower, adds one hero picked from the season's list. The caller checks
		/// that _environment.TF is not null.
		/// </summary>
		private void GiveSeasonalBonusSummons(XNF config, int totalSummons)
		{
			List<string> list = config.Battle.GA(this._environment.TF.Id);
			for (int i = 0; i < totalSummons; i++)
			{
				int num = this._random.EA(1000);
				if (num < this._environment.TF.BonusSummonChancePerMil)
				{
					string id = list[this._random.EA(list.Count)];
					this._environment.HeroesState.VA(id, null, true, true);
				}
			}
		}

		/// <summary>
		/// Takes the previous summon out of the pool for this pick so it can't be drawn twice in a
		/// row, then puts it back. It goes back at the end of the list, so the pool's order can
		/// change between calls.
		/// </summary>
		private string PickSummonedEntity(bool isHero, List<string> pool, EventId eventId)
		{
			bool flag = pool.Remove(this._lastSummonedEntity);
			int index;
			if (isHero)
			{
				index = this.PickHeroIndex(pool, eventId);
			}
			else
			{
				index = this._random.EA(pool.Count);
			}
			string result = pool[index];
			if (flag)
			{
				pool.Add(this._lastSummonedEntity);
			}
			return result;
		}

		/// <summary>
		/// Weights each hero by origin: heroes with no event origin get 1000, heroes from the
		/// featured event get that event's FeaturedSummonWeightPerMil, and heroes from any other
		/// event get 0 and can't be drawn. With a featured weight of 250, a featured hero is a
		/// quarter as likely as a regular one.
		/// </summary>
		private int PickHeroIndex(List<string> heroIds, EventId featuredEvent)
		{
			XNF config = this._environment.Config;
			List<int> list = new List<int>();
			Support.IndexedDictionary<string, HeroConfig> heroes = config.Battle.Heroes;
			foreach (string current in heroIds)
			{
				EventId origin = XUF.IA<HeroConfig, string>(current, heroes).Origin;
				list.Add((origin != EventId.None) ? ((origin == featuredEvent) ? config.Events.KA(featuredEvent).FeaturedSummonWeightPerMil : 0) : 1000);
			}
			return HNF.NI(this._random, list);
		}

		private List<CatalogueEntity> PickChestContents(List<CatalogueEntity> entities, List<int> weights, int amount)
		{
			// When the draw count reaches the number of entries, the config's own list is returned
			// and granted whole.
			if (amount >= entities.Count)
			{
				return entities;
			}
			// Copies are taken so that drawing without replacement removes the entry and its
			// weight together at the same index and leaves the config lists unchanged.
			List<CatalogueEntity> list = new List<CatalogueEntity>(entities);
			List<int> list2 = new List<int>(weights);
			List<CatalogueEntity> list3 = new List<CatalogueEntity>();
			for (int i = 0; i < amount; i++)
			{
				int index = HNF.NI(this._random, list2);
				list3.Add(list[index]);
				list.RemoveAt(index);
				list2.RemoveAt(index);
			}
			return list3;
		}

		/// <summary>
		/// Checks all three purchase slots separately, so a product shown in more than one slot
		/// advances each of them; the lottery featured rotation is never advanced here.
		/// </summary>
		private void AdvanceRotation(string productId)
		{
			if (this.Slot1RotationState.EA.Id == productId)
			{
				this.Slot1RotationState.UA();
			}
			if (this.Slot2RotationState.EA.Id == productId)
			{
				this.Slot2RotationState.UA();
			}
			if (this.Slot3RotationState.EA.Id == productId)
			{
				this.Slot3RotationState.UA();
			}
		}

		/// <summary>
		/// Grants each entry by type. Heroes and troops are added one call per unit of Amount,
		/// while currencies and items pass Amount in a single call. Other types go to XUF.YA.
		/// </summary>
		public void GiveEntities(List<CatalogueEntity> entities)
		{
			foreach (CatalogueEntity current in entities)
			{
				switch (current.Type)
				{
				case GameLogic.Shop.EntityType.Gem:
					this._environment.PF(current.Amount);
					break;
				case GameLogic.Shop.EntityType.Food:
					this._environment.ZF(current.Amount, false);
					break;
				case GameLogic.Shop.EntityType.Iron:
					this._environment.VF(current.Amount, false);
					break;
				case GameLogic.Shop.EntityType.Item:
					this._environment.InventoryState.IA(current.Id, current.Amount);
					break;
				case GameLogic.Shop.EntityType.Hero:
					for (int i = 0; i < current.Amount; i++)
					{
						this._environment.HeroesState.VA(current.Id, null, false, true);
					}
					break;
				case GameLogic.Shop.EntityType.Troop:
					for (int j = 0; j < current.Amount; j++)
					{
						this._environment.HeroesState.MA(current.Id, true);
					}
					break;
				default:
					XUF.YA(false, current.Type, "ShopLogic.cs:593");
					break;
				}
			}
		}

		/// <summary>
		/// The gem cost converts only the requested resource, and a total of 0 is raised to 1, so
		/// even a request for 0 costs one gem. The request is rejected if it would push the stock
		/// past the value _environment.VA.XA returns for that resource; gems are checked before
		/// storage, so a player short of both gets NotEnoughGems.
		/// </summary>
		public OperationResult CanRefillResource(ResourceType type, int amount)
		{
			int foodAmount;
			if (type == GameLogic.ResourceType.Food)
			{
				foodAmount = amount;
			}
			else
			{
				foodAmount = 0;
			}
			int ironAmount;
			if (type == GameLogic.ResourceType.Iron)
			{
				ironAmount = amount;
			}
			else
			{
				ironAmount = 0;
			}
			int num = (int)this._config.FoodToGems(foodAmount);
			int num2 = (int)this._config.IronToGems(ironAmount);
			int num3 = num + num2;
			if (num3 == 0)
			{
				num3++;
			}
			if (this._environment.Gems < num3)
			{
				return OperationResult.NotEnoughGems;
			}
			if (this._environment.Food + foodAmount > this._environment.VA.XA(ResourceType.Food) || this._environment.Iron + ironAmount > this._environment.VA.XA(ResourceType.Iron))
			{
				return OperationResult.OutOfStorage;
			}
			return OperationResult.Ok;
		}

		/// <summary>
		/// Repeats the cost formula of CanRefillResource, including the one-gem minimum, so both
		/// must change together or the check and the charge will disagree. Both resource calls are
		/// made, and the one not requested receives 0.
		/// </summary>
		public void RefillResource(BuyResourceOperation args)
		{
			ResourceType type = args.Resource;
			int amount = args.Amount;
			XUF.SA<OperationResult>(this.CanRefillResource(type, amount), OperationResult.Ok, "ShopLogic.cs:626");
			int food;
			if (type == GameLogic.ResourceType.Food)
			{
				food = amount;
			}
			else
			{
				food = 0;
			}
			int iron;
			if (type == GameLogic.ResourceType.Iron)
			{
				iron = amount;
			}
			else
			{
				iron = 0;
			}
			int num = (int)this._config.FoodToGems(food);
			int num2 = (int)this._config.IronToGems(iron);
			int num3 = num + num2;
			if (num3 == 0)
			{
				num3++;
			}
			this._environment.PF(-num3);
			this._environment.ZF(food, false);
			this._environment.VF(iron, false);
		}

		public MEI GetRotationState(ProductRotationSlot slot)
		{
			switch (slot)
			{
			case GameLogic.Shop.ProductRotationSlot.Slot1:
				return this.Slot1RotationState;
			case GameLogic.Shop.ProductRotationSlot.Slot2:
				return this.Slot2RotationState;
			case GameLogic.Shop.ProductRotationSlot.Slot3:
				return this.Slot3RotationState;
			case GameLogic.Shop.ProductRotationSlot.LotteryFeatured:
				return this.LotteryFeaturedRotationState;
			default:
				throw new CNF("Unhandled product rotation slot " + slot);
			}
		}

		/// <summary>
		/// Calls WA on all four rotation states, including the lottery featured one, and JA on the
		/// recurring offer state.
		/// </summary>
		public void UpdateRotations()
		{
			this.Slot1RotationState.WA();
			this.Slot2RotationState.WA();
			this.Slot3RotationState.WA();
			this.LotteryFeaturedRotationState.WA();
			this._recurringOffers.JA();
		}

		/// <summary>
		/// Pays the connect reward only once; later calls return without doing anything.
		/// </summary>
		public void ClaimFacebookReward()
		{
			if (this.FacebookRewardReceived)
			{
				return;
			}
			this._environment.PF(this._environment.Config.Facebook.ConnectGemReward);
			this.FacebookRewardReceived = true;
		}

		public void MarkEligibleForReturningUserOffer()
		{
			this._eligibleForReturningUserOffer = true;
		}

		public List<CatalogueEntity> GiveTitanLoot(int tier)
		{
			// The tier is used directly as a zero-based index into TitanLootTiers.
			return this.GiveLoot(this._environment.Config.Alliance.TitanLootTiers[tier]);
		}

		public List<CatalogueEntity> GiveWantedMissionLoot(int missionTier)
		{
			// Mission tiers are one-based: missionTier 1 reads WantedMissionLootTiers[0], and 0 is
			// out of range.
			return this.GiveLoot(this._environment.Config.Missions.WantedMissionLootTiers[missionTier - 1]);
		}

		public List<CatalogueEntity> GiveVideoAdLoot()
		{
			return this.GiveLoot(this._environment.Config.Base.VideoAdsLoot);
		}

		/// <summary>
		/// Food and iron are scaled by a per-mil value that _random.EA returns for the configured
		/// min and max, using long arithmetic so the product can't overflow an int. For example, a
		/// limit of 200000 and a value of 50 give 200000 * 50 / 1000 = 10000. Amounts that round to
		/// 0 are left out, and the finished list is both granted and returned.
		/// </summary>
		public List<CatalogueEntity> GiveLoot(LootTierConfig lootConfig)
		{
			List<CatalogueEntity> list = new List<CatalogueEntity>();
			long num = (long)this._environment.VA.XA(GameLogic.ResourceType.Food) * (long)this._random.EA(lootConfig.FoodMinPerMil, lootConfig.FoodMaxPerMil) / 1000L;
			long num2 = (long)this._environment.VA.XA(GameLogic.ResourceType.Iron) * (long)this._random.EA(lootConfig.IronMinPerMil, lootConfig.IronMaxPerMil) / 1000L;
			if (num > 0L)
			{
				list.Add(new CatalogueEntity
				{
					Type = GameLogic.Shop.EntityType.Food,
					Amount = (int)num
				});
			}
			if (num2 > 0L)
			{
				list.Add(new CatalogueEntity
				{
					Type = GameLogic.Shop.EntityType.Iron,
					Amount = (int)num2
				});
			}
			ShopLogic.AddRandomLootItems(this._random, this._environment.Config, lootConfig, list);
			this.GiveEntities(list);
			return list;
		}

		/// <summary>
		/// Static, so it uses only the random and config passed in. Each item group makes its
		/// configured number of weighted tier draws, and a tier index of 0 gives nothing for that
		/// draw. A draw at tier 1 or higher picks one item uniformly from the config list for that
		/// type and tier. The order of groups fixes the sequence of random draws, so reordering
		/// them changes every later result.
		/// </summary>
		public static void AddRandomLootItems(UUF random, XNF clientConfig, LootTierConfig lootingConfig, List<CatalogueEntity> loot)
		{
			for (int i = 0; i < lootingConfig.CraftingRewardDraws; i++)
			{
				int tierIndex = HNF.NI(random, lootingConfig.CraftingRarityWeights);
				if (tierIndex >= 1)
				{
					List<ItemConfig> list = clientConfig.Inventory.EA(GameLogic.Items.ItemType.ItemCrafting, tierIndex, true);
					loot.Add(new CatalogueEntity
					{
						Type = GameLogic.Shop.EntityType.Item,
						Id = list[random.EA(list.Count)].Id,
						Amount = 1
					});
				}
			}
			for (int j = 0; j < lootingConfig.AscensionRewardDraws; j++)
			{
				int tierIndex2 = HNF.NI(random, lootingConfig.AscensionRarityWeights);
				if (tierIndex2 >= 1)
				{
					List<ItemConfig> list2 = clientConfig.Inventory.EA(GameLogic.Items.ItemType.HeroCrafting, tierIndex2, true);
					loot.Add(new CatalogueEntity
					{
						Type = GameLogic.Shop.EntityType.Item,
						Id = list2[random.EA(list2.Count)].Id,
						Amount = 1
					});
				}
			}
			for (int k = 0; k < lootingConfig.BattleItemRewardDraws; k++)
			{
				int tierIndex3 = HNF.NI(random, lootingConfig.BattleItemRarityWeights);
				if (tierIndex3 >= 1)
				{
					List<ItemConfig> list3 = clientConfig.Inventory.EA(GameLogic.Items.ItemType.Battle, tierIndex3, true);
					loot.Add(new CatalogueEntity
					{
						Type = GameLogic.Shop.EntityType.Item,
						Id = list3[random.EA(list3.Count)].Id,
						Amount = 1
					});
				}
			}
			// A single gem draw, looked up in LootTierConfig.I. A value of 0 adds no gem entry.
			int num = LootTierConfig.GemRewardValues[HNF.NI(random, lootingConfig.GemRewardWeights)];
			// Gems are drawn once per loot, not per draw count like the item groups.
			if (num > 0)
			{
				loot.Add(new CatalogueEntity
				{
					Type = GameLogic.Shop.EntityType.Gem,
					Amount = num
				});
			}
			for (int l = 0; l < lootingConfig.TokenRewardDraws; l++)
			{
				// Token and refill picks come from fixed static id tables; an empty id is treated
				// as no reward.
				string text = LootTierConfig.TokenRewardIds[HNF.NI(random, lootingConfig.TokenRewardWeights)];
				if (!string.IsNullOrEmpty(text))
				{
					loot.Add(new CatalogueEntity
					{
						Type = GameLogic.Shop.EntityType.Item,
						Id = text,
						Amount = 1
					});
				}
			}
			// Drawn once, like the gem value; an empty id at the chosen index gives no item.
			string text2 = LootTierConfig.RefillItemIds[HNF.NI(random, lootingConfig.RefillItemWeights)];
			if (!string.IsNullOrEmpty(text2))
			{
				loot.Add(new CatalogueEntity
				{
					Type = GameLogic.Shop.EntityType.Item,
					Id = text2,
					Amount = 1
				});
			}
			// For trainer heroes the drawn index is passed to clientConfig.Battle.RA to get the
			// pool, and index 0 gives no hero.
			for (int m = 0; m < lootingConfig.TrainerHeroReward.Draws; m++)
			{
				int num2 = HNF.NI(random, lootingConfig.TrainerHeroReward.Weights);
				if (num2 >= 1)
				{
					List<string> list4 = clientConfig.Battle.RA(num2);
					loot.Add(new CatalogueEntity
					{
						Type = GameLogic.Shop.EntityType.Hero,
						Id = list4[random.EA(list4.Count)],
						Amount = 1
					});
				}
			}
		}

		public void AcknowledgeSlotRotations()
		{
			this.Slot1RotationState.TA();
			this.Slot2RotationState.TA();
			this.Slot3RotationState.TA();
		}

		/// <summary>
		/// Matches Purchase's records, so an id returns true only after a purchase whose computed
		/// gem price was 0.
		/// </summary>
		public bool HasTransaction(string transactionId)
		{
			return this.Transactions.ContainsKey(transactionId);
		}
	}
}
