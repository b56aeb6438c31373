/*
 * Modal confirmation for a refill offer. ShowOffer starts the activity and loads the item icon and
 * description by the offer id. It then shows how many of that item the inventory holds and points
 * the resource indicator at the energy type the refill restores.
 */
using GameLogic;
using GameLogic.Shop;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Confirmation frame for a refill offer.
    /// </summary>
    public sealed class ShopRefillConfirmationFrame : ModalFrame
    {
        [UsedImplicitly, SerializeField] private Frame _frame;
        [UsedImplicitly, SerializeField] private Image _icon;
        [UsedImplicitly, SerializeField] private Localize _currentAmountLocalize;
        [UsedImplicitly, SerializeField] private Localize _descriptionLocalize;
        [UsedImplicitly, SerializeField] private ResourceIndicator _resourceIndicator;

        /// <summary>
        /// Null until ShowOffer sets it, so TrackingId only has a value after an offer has been
        /// shown.
        /// </summary>
        private string _trackingId;

        [Dependency] private SharedResourceProvider _sharedResourceProvider;
        [Dependency] private PlayerDataService _playerDataService;

        /// <summary>
        /// The tracking ID for analytics, depending on the shown refill.
        /// </summary>
        public override string TrackingId { get { return _trackingId; } }

        /// <summary>
        /// The CanvasFrame resource for this frame.
        /// </summary>
        public override Frame Frame { get { return _frame; } }

        /// <summary>
        /// Shows the refill offer.
        /// </summary>
        /// <param name="offer">The refill offer.</param>
        public void ShowOffer(RefillOffer offer)
        {
            this.StartActivity();

            // The enum name is appended, so PveEnergy gives "RefillItemPveEnergy".
            _trackingId = "RefillItem" + offer.TypeOfRefill;

            _icon.sprite = _sharedResourceProvider.ItemSpriteResources.Icons[offer.Id].Load();
            _descriptionLocalize.SetText(LocalizedString.FromTerm(LocalizationTerms.RefillDescription(offer.Id)));
            // The amount comes from the inventory entry with the same id as the offer, not from
            // the shop.
            _currentAmountLocalize.SetText("common.amount.highlighted", _playerDataService.PlayerData.Inventory.Amount(offer.Id));

            // Only the three energy types are mapped. Any other refill type leaves the indicator
            // on its previous resource.
            switch (offer.TypeOfRefill)
            {
                case RefillType.PveEnergy:
                    _resourceIndicator.ResourceType = ResourceType.PveEnergy;
                    break;
                case RefillType.PvpEnergy:
                    _resourceIndicator.ResourceType = ResourceType.PvpEnergy;
                    break;
                case RefillType.AllianceEnergy:
                    _resourceIndicator.ResourceType = ResourceType.AllianceEnergy;
                    break;
            }
        }
    }
}
