/*
 * Popup for a timed character-plus-gems promotion. SetupOffer must run first: it stores the
 * OfferState and fills labels, bars, stars and colors from game content. After that, Update
 * refreshes the countdown and the claim marker every frame from that state. OnEnable wires the
 * buttons and OnDisable strips all their listeners, so reopening never stacks duplicate handlers.
 */
using A;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Com.IxlaVex.Rope {
	public sealed class OfferDetailsPanel : Popup {
		public Image CharacterBackground;
		public TOY DefenseBar;
		public TOY AttackBar;
		public GameObject[] Stars;
		public LocText Speech;
		public Image Background;
		public LocText Tagline;
		public LocText GemsAmountLabel;
		public LocText DiscountLabel;
		public LocText PromoPriceLabel;
		public LocText CharacterPriceLabel;
		public LocText GemsPriceLabel;
		public LocText Timer;

		public Button CloseButton;
		public Button OutsideButton;
		public Button BuyGemsButton;
		
		public GameObject SpecialAttention;
		
		public Sprite BluBackground;
		public Sprite MixBackground;
		public Sprite RedBackground;
		public Sprite YellowBackground;
		public Sprite GreenBackground;
		public Sprite PurpleBackground;
		public Sprite WhiteBackground;
		public Sprite PinkBackground;
		public Sprite BlackBackground;
		
		public Color BluTagline;
		public Color MixTagline;
		public Color RedTagline;
		public Color YellowTagline;
		public Color GreenTagline;
		public Color PurpleTagline;
		public Color WhiteTagline;
		public Color PinkTagline;
		public Color BlackTagline;

		/// <summary>
		/// Read in every Update, so it must be set by SetupOffer before the panel runs a frame.
		/// </summary>
		OfferState state;
		
		[UsedImplicitly]
		void OnEnable() {
			SetupUi();
			// The pulse starts on each enable and stops in OnBuyGemsButtonClick.
			BuyGemsButton.PulsatingStrong();
		}

		[UsedImplicitly]
		void OnDisable() {
			BreakdownUi();
		}

		[UsedImplicitly]
		void Update() {
			Timer.Set("offer.ends.label", TextUtils.GetTimerString(state.GetTimeLeft()));
			// The attention marker follows the state's claim readiness live, without any event.
			SpecialAttention.SetActive(state.IsReadyToClaim);
		}
		
		void SetupUi() {
			CloseButton.onClick.AddListener(Close);
			OutsideButton.onClick.AddListener(Close);
			BuyGemsButton.onClick.AddListener(OnBuyGemsButtonClick);
		}
		
		void BreakdownUi() {
			// RemoveAllListeners also drops any listener added to these buttons from elsewhere.
			CloseButton.onClick.RemoveAllListeners();
			OutsideButton.onClick.RemoveAllListeners();
			BuyGemsButton.onClick.RemoveAllListeners();
		}

		public void SetupOffer(OfferState state, GameMeta m) {
			this.state = state;
			OfferState.GiftStatus s = state.Gift;
			var products = m.Content.Products;
			// Only variant 2 picks the second promo product; every other value uses the base key.
			string promoKey = s.PromoVariant == 2
				? "com.ixlavex.roperunner.characterpromo2"
				: "com.ixlavex.roperunner.characterpromo";
			StandardProduct promo = products[promoKey];
			CharacterDescriptor character = m.Content.Characters[s.CharId];
			StandardProduct characterProduct = m.Content.Products[s.CharacterProductKey];
			StandardProduct gems = m.Content.Products[s.GemsProductKey];
			SetColors(character.OfferColorScheme);

			Speech.Set("characterpromo.speech." + character.LocKey);
			CharacterBackground.sprite = character.GetBackground(false);
			DefenseBar.DO(character.DefenseStats, 0, false);
			AttackBar.DO(character.AttackStats, 0, false);

			for(int i = 0; i < Stars.Length; i++) {
				Stars[i].SetActive(i < character.NumStars);
			}
			
			CharacterPriceLabel.Text = characterProduct.PriceString;
			GemsPriceLabel.Text = gems.PriceString;
			PromoPriceLabel.Text = promo.PriceString;
			GemsAmountLabel.Text = "+" + TextUtils.GetGemsString(gems.Amount);
			
			// The discount compares the promo price with buying both items separately and rounds
			// to whole tens. For example, 4.99 + 4.99 = 9.98 full price against a 4.99 promo gives
			// about 50%, so 50 / 10 rounds to 5 and the label gets "50".
			double fullPrice = characterProduct.Price.Value + gems.Price.Value;
			double discountVal = (1d - promo.Price.Value/fullPrice)*100d;
			DiscountLabel.Set("characterpromo.discount.label", Mathf.RoundToInt((float) discountVal/10f)+"0");
		}

		void SetColors(CharacterPromoColorScheme scheme) {
			// An enum value with no case leaves the previous background and tagline color in
			// place.
			switch (scheme) {
				case CharacterPromoColorScheme.Blu:
					Background.sprite = BluBackground;
					Tagline.color = BluTagline;
					break;
				case CharacterPromoColorScheme.Mix:
					Background.sprite = MixBackground;
					Tagline.color = MixTagline;
					break;
				case CharacterPromoColorScheme.Red:
					Background.sprite = RedBackground;
					Tagline.color = RedTagline;
					break;
				case CharacterPromoColorScheme.Yellow:
					Background.sprite = YellowBackground;
					Tagline.color = YellowTagline;
					break;
				case CharacterPromoColorScheme.Green:
					Background.sprite = GreenBackground;
					Tagline.color = GreenTagline;
					break;
				case CharacterPromoColorScheme.Purple:
					Background.sprite = PurpleBackground;
					Tagline.color = PurpleTagline;
					break;
				case CharacterPromoColorScheme.White:
					Background.sprite = WhiteBackground;
					Tagline.color = WhiteTagline;
					break;
				case CharacterPromoColorScheme.Pink:
					Background.sprite = PinkBackground;
					Tagline.color = PinkTagline;
					break;
				case CharacterPromoColorScheme.Black:
					Background.sprite = BlackBackground;
					Tagline.color = BlackTagline;
					break;
			}
		}

		/// <summary>
		/// Editor-only context menu entry that previews the Mix scheme.
		/// </summary>
		[ContextMenu("TestColorSchemes")]
		void DebugColorsTesting() {
			SetColors(CharacterPromoColorScheme.Mix);
		}

		void OnBuyGemsButtonClick() {
			// The pulse stops before the state is shown, so the button calms as soon as it is tapped.
			BuyGemsButton.StopPulsating();
			Sound.Play(SoundType.Tap);
			state.Show();
		}
	}
}
