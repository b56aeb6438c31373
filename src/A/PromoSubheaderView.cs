using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// View responsible of showing the coin promo content, its discount, price and remaining time.
	/// </summary>
	public sealed class PromoSubheaderView : OUV
	{
		/// <summary>
		/// Mandatory reference to the button that opens the coin promo info view.
		/// </summary>
		public Button CoinPromoButton;

		/// <summary>
		/// Mandatory reference to the second button that opens the coin promo info view.
		/// </summary>
		public Button HighlightButton;

		/// <summary>
		/// Mandatory reference to the button that shows the coin promotion.
		/// </summary>
		public Button ShowPromoButton;

		/// <summary>
		/// Mandatory reference to the shader label component that shows a percentual text of the promotion content.
		/// </summary>
		public MyText PromoSubtitleLabel;

		/// <summary>
		/// Mandatory reference to the shader label component that shows a percentual for the bargain offer in the promo content.
		/// </summary>
		public MyText PromoDiscountLabel;

		/// <summary>
		/// Mandatory reference to the shader label component that shows a label for the number of coins contained in the promo content.
		/// </summary>
		public MyText PromoValueLabel;

		/// <summary>
		/// Mandatory reference to the shader label component that shows a label for the price of the coin promo.
		/// </summary>
		public MyText PromoPriceLabel;

		/// <summary>
		/// Mandatory reference to the shader label component that shows a countdown for the time remaining of the coin promotion.
		/// </summary>
		public MyText TimeRemainingText;

		/// <summary>
		/// Mandatory reference to the game object that lights up to better notice the coin promo.
		/// </summary>
		public GameObject LabelHighlightObject;

		// Provides the remaining time of the coin promotion.
		OHR _charactersModel;

		// Manages the shop catalog with the coin promotion products.
		QXV _offerManager;

		// Provides a model for the state of the coin promotion.
		TGV _promoManager;

		/// <summary>
		/// Setup the click button events.
		/// </summary>
		[UsedImplicitlyAttribute]
		void OnEnable()
		{
			SetupConnections();

			// The show button pulses on every enable until it is tapped.
			EvTooltipView.MakeBaseScaleAnimation(ShowPromoButton);
		}

		/// <summary>
		/// Disconnect the click button events.
		/// </summary>
		[UsedImplicitlyAttribute]
		void OnDisable()
		{
			CleanupConnections();
		}

		/// <summary>
		/// Update the countdown with the remaining time of the coin promotion and its highlight.
		/// </summary>
		[UsedImplicitlyAttribute]
		void Update()
		{
			// The countdown is rewritten every frame.
			TimeRemainingText.VF("offer.ends.label", YZV.ZN(_charactersModel.PromoTimeLeft()));

			LabelHighlightObject.SetActive(_promoManager.IsHighlighted);

			// The view navigates back once the promotion has run out. This runs every frame while
			// the view is still enabled at zero.
			if (_charactersModel.PromoTimeLeft() == 0)
			{
				GameManager.ResumeParent();
			}
		}

		/// <summary>
		/// Connect the buttons component to their click handlers.
		/// </summary>
		void SetupConnections()
		{
			CoinPromoButton.onClick.AddListener(NotifyShowPromoDialog);
			HighlightButton.onClick.AddListener(NotifyShowPromoDialog);
			ShowPromoButton.onClick.AddListener(NotifyShowPromoEvent);
		}

		/// <summary>
		/// Disconnect the buttons component from their click handlers.
		/// </summary>
		void CleanupConnections()
		{
			CoinPromoButton.onClick.RemoveAllListeners();
			HighlightButton.onClick.RemoveAllListeners();
			ShowPromoButton.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// Show the coin promotion.
		/// </summary>
		void ShowPromo()
		{
			_promoManager.ShowPromo();
		}

		/// <summary>
		/// Set the managers and write the texts of the coin promotion.
		/// </summary>
		/// <param name="operationsManager">The manager for coin offers.</param>
		/// <param name="charactersModel">The manager for the model of the application.</param>
		/// <param name="promoManager">The manager for the coin promotion offer in the game.</param>
		public void SetPromo(QXV operationsManager, OHR charactersModel, TGV promoManager)
		{
			_offerManager = operationsManager;
			_charactersModel = charactersModel;
			_promoManager = promoManager;

			// Get the coin promo and the tier it's compared with.
			JXV promo = _offerManager.CatalogItems.Products["com.ixlavex.roperunner.coinpromo"];
			JXV promoCall = _offerManager.CatalogItems.Products["com.ixlavex.roperunner.coinstier1b"];

			// Compare the promo and the tier to write the best bargain percentual and discount.
			int percentage = 0;
			float discount = GetDiscount(promo, promoCall, out percentage);

			// The bargain multiplier is shown times 100, so a multiplier of 2 reads as 200.
			PromoSubtitleLabel.VF("coinpromo.subtitle", percentage * 100);
			// The discount is rounded to tens: 37 becomes 4 and is shown as "40".
			PromoDiscountLabel.VF("coinpromo.discount.label", (Mathf.RoundToInt(discount / 10f) + "0"));
			PromoValueLabel.VF("coinpromo.amount.label", promo.Amount.ToHumanRepresentation());
			PromoPriceLabel.VF("coinpromo.price.label", promo.PriceString);
		}

		/// <summary>
		/// Calculate a best bargain multiplier and discount percent of an offer compared to another one.
		/// </summary>
		/// <param name="offer">The offer to inspect for discount.</param>
		/// <param name="rolloverOffer">The offer to compare with.</param>
		/// <param name="quality">The best bargain multiplier.</param>
		/// <returns>The discount percent.</returns>
		float GetDiscount(JXV offer, JXV rolloverOffer, out int quality)
		{
			// Coins per unit of price in the reference tier, for example 1000 coins for 10 gives
			// 100.
			double price = rolloverOffer.Amount / rolloverOffer.PriceTry.Price;
			double eq = offer.PriceTry.Price * price;
			// The multiplier is truncated to an integer: 3500 coins against an equivalent of 1500
			// gives 2.
			quality = (int)(offer.Amount / eq);
			double p2 = offer.Amount / price;
			// The promo price is compared with what its coins would cost at the tier rate. For
			// example, 3500 coins for 15 at 100 per unit would cost 35, a 57% discount.
			double d1 = (1d - (offer.PriceTry.Price / p2)) * 100d;

			return (float)d1;
		}

		/// <summary>
		/// Stop the button animation and show the coin promotion.
		/// </summary>
		void NotifyShowPromoEvent()
		{
			// The pulse is stopped on the first tap, and the next enable starts it again.
			EvTooltipView.MakeNoScaleAnimation(ShowPromoButton);
			Sounds.Play(SoundType.Tap);
			ShowPromo();
		}
	}
}
