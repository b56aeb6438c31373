/*
 * Modal confirmation for a shop product bought with gems. ShowOffer starts the frame's activity,
 * loads the product's shop icon by its id, and then fills the description and amounts according to
 * the product type. Refills show how many the player already owns and hide the before/after group.
 * Hero cap increases fill that group with the current hero limit and the raised one.
 */
using GameLogic.Shop;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Shop product confirmation frame.
    /// </summary>
    public sealed class ShopConfirmationFrame : ModalFrame
    {
        [UsedImplicitly, SerializeField] private Frame _frame;
        [UsedImplicitly, SerializeField] private Image _icon;
        [UsedImplicitly, SerializeField] private Localize _ownedAmountLocalize;
        [UsedImplicitly, SerializeField] private Localize _descriptionLocalize;
        /// <summary>
        /// Switched on only in the hero cap case and off in the refill case. Any other product type
        /// leaves it as it was.
        /// </summary>
        [UsedImplicitly, SerializeField] private GameObject _perBuilderUpgradeGroup;
        [UsedImplicitly, SerializeField] private Localize _currentAmountLocalize;
        [UsedImplicitly, SerializeField] private Localize _maxAmountLocalize;

        [Dependency] private SharedResourceProvider _sharedResourceProvider;
        [Dependency] private PlayerDataService _playerDataService;

        /// <summary>
        /// The tracking ID for analytics.
        /// </summary>
        public override string TrackingId { get { return "ShopConfirmation"; } }

        /// <summary>
        /// The CanvasFrame resource for this frame.
        /// </summary>
        public override Frame Frame { get { return _frame; } }

        /// <summary>
        /// Shows the shop offer.
        /// </summary>
        /// <param name="product">Product.</param>
        public void ShowOffer(ProductDefinition product)
        {
            this.StartActivity();

            var playerData = _playerDataService.PlayerData;
            string productId = product.Id;

            var sprite = _sharedResourceProvider.ShopSpriteResources.Icons[productId].Load();
            _icon.sprite = sprite;

            switch (product.ProductType)
            {
                case ProductType.Refill:

                    // The cast relies on Refill products being ResourceRefill instances. Any other
                    // class throws InvalidCastException here.
                    var refill = (ResourceRefill)product;

                    int currentAmount = playerData.Shop.RefillAmount(refill);

                    _descriptionLocalize.SetText(LocalizedString.FromTerm(LocalizationTerms.ProductDescription(productId)));
                    _ownedAmountLocalize.SetText("common.amount.highlighted", currentAmount);

                    _perBuilderUpgradeGroup.SetActive(false);
                    break;

                case ProductType.HeroCapIncrease:
                    var increaseProduct = (IncreaseHeroCapProduct)product;
                    _descriptionLocalize.SetText(LocalizationTerms.ProductDescription(productId), increaseProduct.Amount);

                    int currentMaximum = playerData.Collection.MaxHeroLimit;
                    // Both values use format "D", which gives plain digits. For example, a limit
                    // of 50 and an Amount of 10 show 50 here and 60 on the next line.
                    _currentAmountLocalize.SetRawText(currentMaximum.ToString("D"));
                    _maxAmountLocalize.SetRawText((currentMaximum + increaseProduct.Amount).ToString("D"));

                    _perBuilderUpgradeGroup.SetActive(true);
                    break;
            }
        }
    }
}
