using GameLogic;
using GameLogic.Shop;
using JetBrains.Annotations;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Represents an entry (Refills, Hero Capacity, Battle Items and Gems) in the <see cref="ShopFrame"/>'s purchasable item list.
    /// </summary>
    public sealed class ShopProductListItem : MonoBehaviour
    {
        #region Serialized fields

        /// <summary>
        /// The header of the shop entry. It provides the name of the product.
        /// </summary>
        [UsedImplicitly, SerializeField]
        private FittingLocalize _headerLocalize;

        [UsedImplicitly, SerializeField]
        private CurrencyAmountDisplay _priceDisplay;

        [UsedImplicitly, SerializeField]
        private Image _productIcon;

        [UsedImplicitly, SerializeField]
        private Image _frameImage;

        [SerializeField, UsedImplicitly]
        private Transform _gemModelParent;

        [UsedImplicitly, SerializeField]
        private UITooltipHandler _itemTapHandler;

        [UsedImplicitly, SerializeField]
        private Localize _storePriceLocalize;

        [UsedImplicitly, SerializeField]
        private ProductListButton _gemsButton;

        /// <summary>
        /// The button in the shop entry that allows the Player to purchase the shop entry item.
        /// </summary>
        [UsedImplicitly, SerializeField]
        private ProductListButton _primaryButton;

        [UsedImplicitly, SerializeField]
        private GameObject _storeNotReadyGroup;

        [UsedImplicitly, SerializeField]
        private GameObject _unavailableGroup;

        /// <summary>
        /// The background image of the label of the shop item entry.
        /// </summary>
        [UsedImplicitly, SerializeField]
        private Image _labelBackground;

        /// <summary>
        /// The color to use for "Most Popular" entries.
        /// </summary>
        [UsedImplicitly, SerializeField]
        private Color _mostPopularColor;

        /// <summary>
        /// The color to use for "Best Value" entries.
        /// </summary>
        [UsedImplicitly, SerializeField]
        private Color _bestValueColor;

        /// <summary>
        /// Text describing the label (if one is used).
        /// </summary>
        [UsedImplicitly, SerializeField]
        private Localize _shopProductLabelLocalize;

        /// <summary>
        /// Text describing the value bonus (if one is used).
        /// </summary>
        [UsedImplicitly, SerializeField]
        private Localize _extraValueLocalize;

        [UsedImplicitly, SerializeField]
        private Localize _extraValueText;

        [SerializeField, UsedImplicitly]
        private Sprite _framePurchased;

        [SerializeField, UsedImplicitly]
        private Sprite _frameNormal;

        [SerializeField, UsedImplicitly]
        private GameObject _refillGroup;
        #endregion Serialized fields

        #region Private state

        private PlayerShop _playerShop;
        private SharedResourceProvider _sharedResourceProvider;
        private StoreService _storeService;

        #endregion Private state

        #region Public Methods

        /// <summary>
        /// Sets up the entry and shows the <paramref name="product"/> on it.
        /// </summary>
        public void Setup(ProductDefinition product, PlayerShop playerShop, SharedResourceProvider sharedResourceProvider, StoreService storeService, Action onSelected)
        {
            _playerShop = playerShop;
            _sharedResourceProvider = sharedResourceProvider;
            _storeService = storeService;
            _itemTapHandler.Callback = onSelected;
            _gemsButton.Callback = onSelected;
            _primaryButton.Callback = onSelected;
            ShowOffer(product);
        }

        /// <summary>
        /// Shows the <see cref="ProductDefinition"/> on the <see cref="ShopProductListItem"/>.
        /// </summary>
        /// <param name="product">The product.</param>
        public void ShowOffer(ProductDefinition product)
        {
            // The label and fitting mode are reset first because entries are reused and only gem
            // products set them.
            _labelBackground.gameObject.SetActive(false);
            _headerLocalize.FittingMode = TextFittingMode.MultilineBestFit;

            switch (product.ProductType)
            {
                case ProductType.Refill:
                    var refill = (ResourceRefill)product;
                    ShowGemPricedProduct(product, GetShopIcon(product.Id), LocalizationTerms.ProductName(product.Id));
                    _unavailableGroup.SetActive(_playerShop.CanPurchase(product.Id) == OperationResult.ItemUnavailable);
                    if (refill.Halfway)
                    {
                        // Halfway refills shrink the group to 70%. Nothing here resets the scale,
                        // so a reused entry keeps the smaller size.
                        _refillGroup.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                    }
                    _refillGroup.SetActive(true);
                    break;

                case ProductType.HeroCapIncrease:
                    ShowGemPricedProduct(product, GetShopIcon(product.Id), LocalizationTerms.ProductName(product.Id));
                    _refillGroup.SetActive(true);
                    break;

                case ProductType.BattleItem:
                    var itemIcon = _sharedResourceProvider.ItemSpriteResources.Icons[product.Id].Load();
                    ShowGemPricedProduct(product, itemIcon, LocalizationTerms.ItemName(product.Id));
                    break;

                case ProductType.Gem:
                    var storeProduct = _storeService.FindProduct(product.Id);
                    bool hasStoreProduct = storeProduct != null;
                    var gem = (GemProduct)product;

                    var label = _sharedResourceProvider.ShopSpriteResources.Icons[gem.Id].LabelType;
                    switch (label)
                    {
                        // Display Best Value label
                        case ShopProductResource.ShopItemLabel.BestValue:
                            _shopProductLabelLocalize.SetText(LocalizedString.FromTerm("shop.bestvalue"));
                            _labelBackground.color = _bestValueColor;
                            _labelBackground.gameObject.SetActive(true);
                            // Best-value entries move to sibling index 1, after most-popular at 0,
                            // so these two lead the list; the order of setup can change the final
                            // positions.
                            transform.SetSiblingIndex(1);
                            break;
                        // Display Most Popular label
                        case ShopProductResource.ShopItemLabel.MostPopular:
                            _shopProductLabelLocalize.SetText(LocalizedString.FromTerm("shop.mostpopular"));
                            _labelBackground.color = _mostPopularColor;
                            _labelBackground.gameObject.SetActive(true);
                            transform.SetSiblingIndex(0);
                            break;
                    }

                    int fraction = ComputeFraction(gem);
                    _extraValueText.SetRawText(fraction + "%");
                    _extraValueLocalize.SetText(LocalizedString.FromTerm("shop.extravalue"));
                    // The extra-value badge only shows for a positive bonus; packs worth the same
                    // as the standard pack or less show none.
                    _extraValueLocalize.transform.parent.gameObject.SetActive(fraction > 0);

                    _headerLocalize.SetText("shop.gemproduct", gem.Gems);
                    _headerLocalize.FittingMode = TextFittingMode.SingleLineBestFit;

                    _productIcon.transform.parent.gameObject.SetActive(false);
                    SpawnGemModel(gem.Id);

                    _priceDisplay.gameObject.SetActive(false);
                    _gemsButton.gameObject.SetActive(false);
                    // Without a store listing, the not-ready group shows and the previous price
                    // text stays.
                    _storeNotReadyGroup.SetActive(!hasStoreProduct);
                    if (hasStoreProduct)
                    {
                        _storePriceLocalize.SetRawText(storeProduct.LocalizedPrice);
                    }
                    break;

                default:
                    Log.Error("Unknown shop product type: " + product.ProductType);
                    break;
            }
        }

        #endregion Public Methods

        /// <summary>
        /// Shows a product that is bought with gems.
        /// </summary>
        private void ShowGemPricedProduct(ProductDefinition product, Sprite icon, string nameTerm)
        {
            _productIcon.sprite = icon;
            _headerLocalize.SetText(nameTerm);
            _priceDisplay.Show(ResourceType.Gems, _playerShop.GetPriceInGems(product.Id), false, false);
            _priceDisplay.TextColor = TextColor.Default;
            _priceDisplay.gameObject.SetActive(true);
            _gemsButton.gameObject.SetActive(true);
            _productIcon.transform.parent.gameObject.SetActive(true);
            // The store price text and the bonus badge are cleared so a reused gem entry leaves
            // none behind.
            _storePriceLocalize.SetRawText(string.Empty);
            _extraValueLocalize.transform.parent.gameObject.SetActive(false);
            _frameImage.sprite = IconProvider.Get(IconType.FrameNormal);
        }

        private Sprite GetShopIcon(string productId)
        {
            return _sharedResourceProvider.ShopSpriteResources.Icons[productId].Load();
        }

        /// <summary>
        /// Places the model of the gem product in the entry, once.
        /// </summary>
        private void SpawnGemModel(string productId)
        {
            // Any existing child counts as already spawned, so a reused entry keeps its first gem
            // model even when it shows another pack.
            if (_gemModelParent.childCount > 0)
            {
                return;
            }

            Transform prefab = _sharedResourceProvider.ShopSpriteResources.Icons[productId].LoadModel();
            Transform model = Instantiate(prefab);
            model.SetParent(_gemModelParent, false);
            model.localPosition = Vector3.zero;
            // The local scale is fixed at 3.07 on x and y and 1 on z, so the model stays flat.
            model.localScale = new Vector3(3.07f, 3.07f, 1f);
        }

        /// <summary>
        /// Computes the traditional value per cost of the specified <paramref name="gem"/> and the fractional change in
        /// this ratio compared to that of the standard gem pack. This is used to show value labels on gem packs.
        /// </summary>
        /// <param name="gem">The gem.</param>
        private int ComputeFraction(GemProduct gem)
        {
            // Get the Standard Gem Pack
            string baseProductId = _sharedResourceProvider.ShopSpriteResources.BaseProductId;
            var basePurchase = _storeService.FindProduct(baseProductId);

            // With no store price for either pack, the bonus is 0, which hides the badge.
            if (basePurchase == null)
            {
                return 0;
            }

            var baseProduct = (GemProduct)_sharedResourceProvider.GameData.Shop.Products[baseProductId];

            // Compute value in gems of a base cost token
            float baseGemsPerCurrency = baseProduct.Gems / (float)basePurchase.Price;

            var gemPurchase = _storeService.FindProduct(gem.Id);

            if (gemPurchase == null)
            {
                return 0;
            }

            // Compute value in gems of a base cost of the target product:
            // Equivalent # of standard purchases * # gems in a standard purchase
            float baseProductEquivalent = (float)gemPurchase.Price * baseGemsPerCurrency;

            // Compute percentage and return rounded fraction
            return Mathf.RoundToInt((gem.Gems - baseProductEquivalent) / baseProductEquivalent * 100f);
        }
    }
}
