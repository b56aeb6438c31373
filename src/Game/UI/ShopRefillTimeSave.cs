/*
 * Shows a map item pack as a time-save offer. ItemPackPresenter supplies the pack's sprite and
 * description, and the pack amount is either shown or hidden. A tap on the tooltip handler opens
 * the pack's product details.
 */
using GameLogic.Shop;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public sealed class ShopRefillTimeSave : TimeSaveOfferBase
    {
        [UsedImplicitly, SerializeField] private Image _icon;
        [SerializeField, UsedImplicitly] private Localize _descriptionLocalize;
        [SerializeField, UsedImplicitly] private Localize _currentAmountLocalize;
        [SerializeField, UsedImplicitly] private UITooltipHandler _tooltipHandler;

        [Dependency] private SharedResourceProvider _sharedResourceProvider;
        [Dependency] private UiManager _uiManager;

        public void ShowOffer(MapItemPack offer, bool showAmount)
        {
            this.StartActivity();

            var result = ItemPackPresenter.GetImageAndDescription(offer, _sharedResourceProvider);

            _icon.sprite = result.Sprite;
            _descriptionLocalize.SetText(result.Description);

            if (showAmount)
            {
                _currentAmountLocalize.SetText("common.amount.highlighted", offer.Amount);
            }
            else
            {
                _currentAmountLocalize.gameObject.SetActive(false);
            }

            // Unity's bool check skips the tooltip when no handler is assigned or the handler has
            // been destroyed.
            if (_tooltipHandler)
            {
                // The lambda captures this offer, and each ShowOffer call replaces the callback,
                // so taps open details for the last pack shown.
                _tooltipHandler.Callback = () => ItemPackPresenter.OpenProductDetails(offer, _sharedResourceProvider, _uiManager, _tooltipHandler.Position, true);
            }
        }
    }
}
