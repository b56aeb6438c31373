using System;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using GameLogic.Shop;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// The game's <see cref="ShopFrame"/> implementation.
    /// </summary>
    public sealed class ShopFrame : ListFrame
    {
        #region Serialized fields

        [UsedImplicitly, SerializeField] private ShopFrameTabController _tabController;

        #endregion Serialized fields

        #region Injected dependencies

        [Dependency] private PlayerDataService _playerDataService;
        [Dependency] private SharedResourceProvider _sharedResourceProvider;
        [Dependency] private StoreService _storeService;

        #endregion Injected dependencies

        #region Private state

        private PlayerShop _playerShop;

        private ShopDescription _shopDescription;

        private bool _showActiveSubscriptionOverlay;

        #endregion Private state

        #region UiFrame implementation

        /// <summary>
        /// The shop's identifier.
        /// </summary>
        public override string FrameId { get { return "Shop"; } }

        /// <summary>
        /// The shop frame is a persistent frame.
        /// </summary>
        public override bool IsPersistent { get { return true; } }

        /// <summary>
        /// The shop frame's game object.
        /// </summary>
        public override GameObject GameObject { get { return _tabController.gameObject; } }

        /// <summary>
        ///  Until the network is reachable, buy buttons will be disabled.
        /// </summary>
        public override bool NetworkReachableAffectsFrame { get { return true; } }

        /// <summary>
        /// The current player data.
        /// </summary>
        public PlayerData PlayerData { get { return _playerDataService.PlayerData; } }

        protected override void Initialize()
        {
            // This subscription lives for the whole frame, unlike the Show/Hide ones, so a
            // subscription purchase is noticed even while the shop is hidden.
            _playerDataService.DataChanged += OnPlayerDataChanged;

            base.Initialize();
        }

        #endregion UiFrame implementation


        #region SimpleFrame implementation

        /// <summary>
        /// Every handler added here must be removed in Hide; otherwise repeated showing would stack
        /// duplicate refreshes.
        /// </summary>
        public override void Show()
        {
            _storeService.ProductsLoaded += OnStoreUpdated;
            _storeService.PurchaseFinished += OnStoreUpdated;
            _playerDataService.InventoryChanged += _tabController.Refresh;
            _playerDataService.WalletChanged += _tabController.Refresh;
            _playerDataService.ShopStateChanged += _tabController.Refresh;

            _tabController.gameObject.SetActive(true);
        }

        public override void Hide()
        {
            _storeService.ProductsLoaded -= OnStoreUpdated;
            _storeService.PurchaseFinished -= OnStoreUpdated;
            _playerDataService.InventoryChanged -= _tabController.Refresh;
            _playerDataService.WalletChanged -= _tabController.Refresh;
            _playerDataService.ShopStateChanged -= _tabController.Refresh;

            _tabController.gameObject.SetActive(false);
        }

        #endregion SimpleFrame implementation

        #region Public Methods

        /// <summary>
        /// Shows the shop with the specified tab active.
        /// </summary>
        public void Show(TabType tab)
        {
            // This must run before the other Show overload and before Refresh, because _playerShop
            // and _shopDescription are only set here.
            this.EnsureInstance(ref _tabController);
            _playerShop = _playerDataService.PlayerData.Shop;
            _shopDescription = _sharedResourceProvider.GameData.Shop;

            _tabController.Show(this, _playerShop, _sharedResourceProvider, _storeService, Dialogs, tab);
        }

        #endregion Public Methods

        private void OnStoreUpdated()
        {
            _tabController.Refresh(null);
        }

        /// <summary>
        /// Closes the shop.
        /// </summary>
        public void Close()
        {
            Dialogs.CloseShop(null);
        }

        /// <summary>
        /// Shows the gems tab in the shop.
        /// </summary>
        public void ShowGemOffers()
        {
            _tabController.Show(TabType.ShopGems);
        }

        /// <summary>
        /// Finds all currently available <see cref="ProductDefinition"/>s for the referenced <paramref name="types"/> of <see cref="ProductType"/>.
        /// </summary>
        /// <param name="types">The referenced <see cref="ProductType"/>s.</param>
        public IEnumerable<ProductDefinition> AvailableProducts(List<ProductType> types)
        {
            // The result is lazy and reads _shopDescription when enumerated, and the order follows
            // the dictionary's values.
            return _shopDescription.Products.Values.Where(p => types.Contains(p.ProductType));
        }

        /// <summary>
        /// Finds the specified <see cref="ProductDefinition"/> by its identifier in the <see cref="ShopDescription"/>.
        /// </summary>
        /// <param name="id"></param>
        public ProductDefinition FindProducDefinition(string id)
        {
            // The indexer throws for an unknown id rather than returning null.
            return _shopDescription.Products[id];
        }

        /// <summary>
        /// Starts the purchase of the <see cref="ProductDefinition"/> with the given <paramref name="productId"/>,
        /// depending on its <see cref="ProductType"/>.
        /// </summary>
        /// <param name="productId">The identifier of the <see cref="ProductDefinition"/> to purchase.</param>
        public void BuyProduct(string productId)
        {
            var definition = FindProducDefinition(productId);
            // Refill and hero-cap products are paid in gems, gem and subscription products go to
            // the real-money store, and the rest open a dialog. Unlisted types do nothing.
            switch (definition.ProductType)
            {
                case ProductType.Refill:
                case ProductType.HeroCapIncrease:
                    BuyProductWithGems(productId);
                    break;
                case ProductType.BattleItem:
                    Dialogs.OpenBattleItemPurchase(productId);
                    break;
                case ProductType.Subscription:
                    // The flag is set before the store call, so the next player-data change shows
                    // the activation overlay.
                    _showActiveSubscriptionOverlay = true;
                    _storeService.Purchase(productId);
                    break;
                case ProductType.Gem:
                    _storeService.Purchase(productId);
                    break;
                case ProductType.Bundle:
                case ProductType.Chest:
                    Dialogs.OpenPurchaseConfirmation(definition, null);
                    break;
            }
        }

        /// <summary>
        /// Stops showing the active subscription overlay once the player data changes.
        /// </summary>
        public void ResetSubscriptionOverlay()
        {
            _showActiveSubscriptionOverlay = false;
        }

        /// <summary>
        /// "Purchases" the specified <paramref name="slotId"/> by showing the purchase dialog for the product
        /// backing that slot.
        /// </summary>
        /// <param name="slotId">The identifier of the <see cref="ProductRotationSlot"/> to "purchase"</param>
        public void BuyProductRotationSlot(ProductRotationSlot slotId)
        {
            // The dialog receives the slot's product and sprite, not a product looked up by id.
            var slotInfo = _playerShop.Refreshing(slotId);

            // Show purchase dialog with the item in the slot
            Dialogs.OpenPurchaseConfirmation(slotInfo.PurchasableProduct, slotInfo.Sprite);
        }

        /// <summary>
        /// Restores previously made store purchases.
        /// </summary>
        public void RestorePurchases()
        {
            _playerDataService.RestorePurchases();
        }

        /// <summary>
        /// Attempts to purchase the specified <see cref="ProductDefinition"/> with the given <paramref name="productId"/>.
        /// </summary>
        /// <param name="productId">The identifier of the <see cref="ProductDefinition"/> to purchase.</param>
        private void BuyProductWithGems(string productId)
        {
            var purchaseResult = _playerShop.CanPurchase(productId);
            // Results other than Ok and NotEnoughGems are ignored, so nothing is shown for them.
            switch (purchaseResult)
            {
                // If the purchase succeeds we need to confirm the purchase and provide the
                // purchased product to the player
                case OperationResult.Ok:
                    ConfirmPurchase(productId);
                    break;
                // If the purchase fails because of insufficient gems, display a popup inviting the player to make a gem purchase.
                case OperationResult.NotEnoughGems:
                    Dialogs.OpenNotEnoughGems();
                    break;
            }
        }

        /// <summary>
        /// Confirms a purchase by showing a confirmation prompt and providing the item to the player once confirmed.
        /// </summary>
        private void ConfirmPurchase(string productId)
        {
            var definition = FindProducDefinition(productId);

            if (definition.ProductType == ProductType.HeroCapIncrease)
            {
                var heroSale = (IncreaseHeroCapProduct)definition;
                int amount = heroSale.Amount;

                Dialogs.OpenConfirmation(definition, () =>
                {
                    // The previous limit is read inside the callback, at confirmation time, so it
                    // reflects any change made while the dialog was open.
                    int previousMaximum = _playerDataService.PlayerData.Collection.MaxHeroLimit;
                    _playerDataService.PurchaseSoftCurrencyProduct(productId, null, 0L);
                    // The new limit is the previous limit plus the product amount, not a value
                    // read after the purchase.
                    Dialogs.ShowHeroCapIncreased(previousMaximum, previousMaximum + amount, GetProductIcon(productId));
                    _tabController.Refresh(null);
                });
                return;
            }

            Dialogs.OpenConfirmation(definition, () =>
            {
                _playerDataService.PurchaseSoftCurrencyProduct(productId, null, 0L);
                _tabController.Refresh(null);
            });
        }

        /// <summary>
        /// Loads the shop icon of the product with the given <paramref name="productId"/>.
        /// </summary>
        public Sprite GetProductIcon(string productId)
        {
            return _sharedResourceProvider.ShopSpriteResources.Icons[productId].Load();
        }

        private void OnPlayerDataChanged(PlayerDataChange change)
        {
            // Any kind of data change clears the flag, so the overlay is shown at most once per
            // subscription purchase.
            if (_showActiveSubscriptionOverlay)
            {
                _showActiveSubscriptionOverlay = false;
                Dialogs.ShowSubscriptionActivated();
            }
        }
    }
}
