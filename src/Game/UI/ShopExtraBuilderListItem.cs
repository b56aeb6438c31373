/*
 * Shows the extra builder subscription entry. ShowOffer stores the product id, player shop and
 * store service, wires the tooltip and buy callbacks, sets the builder icon and then calls
 * Refresh. Refresh can be called again later to redraw the button from the store's current product
 * data and the shop's subscription state.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Represents the extra builder subscription entry in the <see cref="ShopFrame"/>.
    /// </summary>
    public sealed class ShopExtraBuilderListItem : MonoBehaviour
    {
        #region Serialized fields

        [UsedImplicitly, SerializeField]
        private ShopPurchaseButton _buyButton;

        [UsedImplicitly, SerializeField]
        private UITooltipHandler _tooltipHandler;

        [UsedImplicitly, SerializeField]
        private Image _icon;

        [UsedImplicitly, SerializeField]
        private GameObject _storeNotReadyGroup;

        #endregion Serialized fields

        #region Private state

        /// <summary>
        /// Null until ShowOffer runs. While it is null, Refresh returns without touching the UI.
        /// </summary>
        private string _productId;
        private PlayerShop _playerShop;
        private StoreService _storeService;

        #endregion Private state

        /// <summary>
        /// Shows the subscription <paramref name="product"/> on this entry.
        /// </summary>
        public void ShowOffer(ProductDefinition product, PlayerShop playerShop, StoreService storeService, UiManager uiManager, Action onBuy)
        {
            _productId = product.Id;
            _playerShop = playerShop;
            _storeService = storeService;

            // The lambda reads the handler's Position when the tooltip is tapped, not when
            // ShowOffer runs.
            _tooltipHandler.Callback = () => uiManager.ShowTooltip(
                LocalizedString.FromTerm(string.Empty),
                LocalizedString.FromTerm("shop.extrabuilder.tooltip"),
                _tooltipHandler.Position,
                0,
                TextAnchor.MiddleCenter,
                TooltipFrame.VerticalPosition.Auto,
                null);
            _buyButton.Callback = onBuy;
            _icon.sprite = IconProvider.Get(IconType.BaseBuilder);

            Refresh();
        }

        /// <summary>
        /// Updates the buy button with the store price or the subscribed state.
        /// </summary>
        public void Refresh()
        {
            if (string.IsNullOrEmpty(_productId))
            {
                return;
            }

            var storeProduct = _storeService.FindProduct(_productId);
            bool isAvailable = storeProduct != null;
            // When there is no store product, the not-ready group is shown and the button keeps
            // its previous label and interactable state.
            _storeNotReadyGroup.SetActive(!isAvailable);
            if (!isAvailable)
            {
                return;
            }

            string price = storeProduct.LocalizedPrice;
            if (_playerShop.IsSubscribed)
            {
                _buyButton.SetLabel("shop.subscribed");
            }
            else
            {
                _buyButton.SetLabel(PriceFormatter.Subscription(price));
            }

            // Once the player is subscribed, the button shows the subscribed label and cannot be
            // pressed again.
            _buyButton.SetInteractable(!_playerShop.IsSubscribed);
        }
    }
}
