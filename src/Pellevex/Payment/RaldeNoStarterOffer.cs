/*
 * Runs a starter-offer popup for a character promotion. Initialize must run first: it reads the
 * offer's settings and looks up three store products and a character promo from the app
 * parameters. It then applies the character's colour scheme, portrait, badges and life icons,
 * fills in the price captions and computes a discount rounded to tens. After that, Update
 * refreshes the offer-end countdown and the limitation marker every frame from the stored offer
 * manager. The purchase and action buttons only close the popup; the info button plays a sound and
 * hands off to the manager's ShowInfo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pellevex.Payment
{
    public sealed class RaldeNoStarterOffer : ClosableUiController
    {
        #region Inspector

        public Image Header;

        public Image Portrait;

        public MultiSpriteController TopBadges;

        public MultiSpriteController BottomBadges;

        /// <summary>
        /// Only the first LivesCount entries are shown; the rest are hidden in Initialize.
        /// </summary>
        public GameObject[] Lives;

        public UiTextController Intro;
        public UiTextController Headline;
        public UiTextController Price;
        public UiTextController OriginalPrice;
        public UiTextController Discount;
        public UiTextController CharacterPrice;
        public UiTextController ExtraLivesPrice;

        public Button InfoButton;

        public Button PurchaseButton;

        public Button ActionButton;

        public UiTextController OfferEnd;

        public GameObject Limitation;

        #region Colors

        [Space]
        public Sprite SpriteBlue;
        public Sprite SpriteBrown;
        public Sprite SpriteToml;

        public Color Blue;
        public Color Brown;
        public Color Toml;

        #endregion

        #endregion

        #region State

        /// <summary>
        /// Assigned in Initialize and then read every frame by Update and by OnInfo.
        /// </summary>
        private RaldeNoOffersManager offerPurchasable;

        #endregion

        #region Messages

        [JetBrains.Annotations.UsedImplicitlyAttribute]
        private void OnEnable()
        {
            AddCallbacks();
        }

        [JetBrains.Annotations.UsedImplicitlyAttribute]
        private void OnDisable()
        {
            RemoveCallbacks();
        }

        #endregion

        #region Callbacks

        [JetBrains.Annotations.UsedImplicitlyAttribute]
        private void Update()
        {
            // This is recomputed each frame so that the countdown and the limitation flag follow
            // the manager's current values.
            OfferEnd.TextId("offer.ends.label", FormatUtils.FormatElapsedTimeWithPlural(offerPurchasable.GetFinishingTimeLeft()));
            Limitation.SetActive(offerPurchasable.IsLimited);
        }

        private void AddCallbacks()
        {
            PurchaseButton.onClick.AddListener(OnClose);
            ActionButton.onClick.AddListener(OnClose);
            InfoButton.onClick.AddListener(OnInfo);
        }

        private void RemoveCallbacks()
        {
            PurchaseButton.onClick.RemoveAllListeners();
            ActionButton.onClick.RemoveAllListeners();
            InfoButton.onClick.RemoveAllListeners();
        }

        #endregion

        #region API

        public void Initialize(RaldeNoOffersManager offer, AppParameters appParameters)
        {
            offerPurchasable = offer;

            RaldeNoOffersManager.OfferSettings settings = offer.Settings;

            // The starter bundle is looked up by a fixed product key; its price is what the
            // discount is measured against.
            StoreProduct starter = appParameters.Products.FreemiumTypes["com.ixlavex.roperunner.characterpromo"];
            CharacterPromo character = appParameters.Products.CharacterPromos.GetPromo(settings.IndexOfCharacter);

            // The character tier and the extra-lives tier are chosen by the offer settings, and
            // their combined base price is the undiscounted reference.
            StoreProduct priceTierCharacter = appParameters.Products.FreemiumTypes[settings.IdOfTierCharacter];
            StoreProduct priceTierExtraLives = appParameters.Products.FreemiumTypes[settings.IdOfTierExtraLives];


            ChangeColorScheme(character.Scheme);

            Intro.TextId("characterpromo.speech." + character.Identifier);
            Portrait.sprite = character.Portrait(false);

            TopBadges.SetIndex(character.TopBadgesInitial, 0, false);
            BottomBadges.SetIndex(character.BottomBadgesInitial, 0, false);

            // With five life objects and a LivesCount of 3, for example, indexes 0–2 are activated
            // and 3–4 are deactivated.
            for (int i = 0; i < Lives.Length; i++)
                Lives[i].SetActive(i < character.LivesCount);

            CharacterPrice.Caption = priceTierCharacter.DisplayPrice;
            ExtraLivesPrice.Caption = priceTierExtraLives.DisplayPrice;
            Price.Caption = starter.DisplayPrice;
            // The "original price" caption shows the extra-lives tier's DefaultPrice with a
            // leading "+".
            OriginalPrice.Caption = "+" + FormatUtils.FormatMoney(priceTierExtraLives.DefaultPrice);

            double defaultTotalPrice = priceTierCharacter.BasePrice.InEuros + priceTierExtraLives.BasePrice.InEuros;
            // With a character price of 4.0, an extra-lives price of 6.0 and a starter price of
            // 3.0, this gives (1 − 3/10) × 100 = 70.
            double offerPercent = (1d - starter.BasePrice.InEuros / defaultTotalPrice) * 100d;
            // The percentage is divided by 10, rounded, and suffixed with "0": 70 gives "70" and
            // 64 gives "60". Mathf.RoundToInt rounds halves to even, so 65 gives "60", and 0 gives
            // "00".
            Discount.TextId("characterpromo.discount.label", Mathf.RoundToInt((float)offerPercent / 10f) + "0");
        }

        private void ChangeColorScheme(CharacterPromoColorScheme scheme)
        {
            // Each scheme sets both the header sprite and the headline colour; any scheme value
            // not listed leaves both unchanged.
            switch (scheme)
            {
                case CharacterPromoColorScheme.Blue:
                {
                    Header.sprite = SpriteBlue;
                    ((Graphic)Headline).color = Blue;
                    break;
                }

                case CharacterPromoColorScheme.Brown:
                {
                    Header.sprite = SpriteBrown;
                    ((Graphic)Headline).color = Brown;
                    break;
                }

                case CharacterPromoColorScheme.Toml:
                {
                    Header.sprite = SpriteToml;
                    ((Graphic)Headline).color = Toml;
                    break;
                }
            }
        }

        /// <summary>
        /// Available from the component's Inspector context menu, it previews the Brown scheme
        /// without needing Initialize.
        /// </summary>
        [ContextMenu("TestColorSchemes")]
        private void TestColorSchemes()
        {
            ChangeColorScheme(CharacterPromoColorScheme.Brown);
        }

        #endregion

        #region Callbacks

        private void OnInfo()
        {
            Sounds.PlayUiSfx(SoundType.Info);
            offerPurchasable.ShowInfo();
        }

        #endregion
    }
}
