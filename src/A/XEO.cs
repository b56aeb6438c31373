/*
 * Fills a coin promotion panel. Initialize looks up a promo product and a standard product by key
 * and fills the discount, amount and price labels from them. Update refreshes the expiry label
 * every frame and calls AZ.BZ while YA returns 0. Buttons are wired in OnEnable and cleared in
 * OnDisable, and Update relies on Initialize having run.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class XEO : CIO
	{
		public Button BuyButton;
		public Button CloseButton;
		public Button CloseBottomButton;
		public YNY PercentLabel;
		public YNY DiscountLabel;
		public YNY AmountLabel;
		public YNY PriceLabel;
		public YNY ExpireLabel;
		private NMO _playerCoinsStoreImpl;
		private TJO _metaGameStore;
		public GameObject CoinPromoGlow;
		
		private GQO m_coinPromoMenu;
		
		private void OnSale()
		{
			m_coinPromoMenu.KO();
		}
		
		public void Initialize(TJO metaGameStore, NMO playerCoinsStore, GQO coinPromo)
		{
			_playerCoinsStoreImpl = playerCoinsStore;
			_metaGameStore = metaGameStore;
			m_coinPromoMenu = coinPromo;
			DXO coinSale = _metaGameStore.CO.MO["com.ixlavex.roperunner.coinpromo"];
			DXO coinNormal = _metaGameStore.CO.MO["com.ixlavex.roperunner.coinstier1b"];
			
			int finalIndex = 0; 
			float discount = GetDiscount(coinSale, coinNormal, out finalIndex);
			// finalIndex is a whole-number ratio, so 3 shows as 300.
			PercentLabel.PY("coinpromo.subtitle", finalIndex * 100);
			// Rounds to tens by dividing by 10, rounding, then appending "0". For example, 47.3
			// becomes 5 and then "50".
			DiscountLabel.PY("coinpromo.discount.label", Mathf.RoundToInt(discount / 10) + "0");
			AmountLabel.PY("coinpromo.amount.label", UUO.TY(coinSale.EO));
			PriceLabel.PY("coinpromo.price.label", coinSale.ZZ);
		}

		/// <summary>
		/// Worked example: normal EO 1000 and ZO 10 give a multiplier of 100. Small ZO 5 then gives
		/// 500, and small EO 1500 gives finalIndex 3. baseAmount is 15, so the result is (1 - 5/15)
		/// * 100 ≈ 66.7.
		/// </summary>
		private float GetDiscount(DXO small, DXO normal, out int finalIndex)
		{
			double multiplier = normal.EO / normal.IY.ZO;
			double normalSpecificAmount = small.IY.ZO * multiplier;
			finalIndex = (int) (small.EO / normalSpecificAmount);
			double baseAmount = small.EO / multiplier;
			double asset = (1.0 - small.IY.ZO / baseAmount) * 100;

			return (float) asset;
		}

		private void OnClosePressed()
		{
			TBO.CO(CloseBottomButton);
			NZ.XO(SoundType.Tap);
			OnSale();
		}

		[UsedImplicitlyAttribute]
		private void OnEnable()
		{
			AddButtonListeners();
			// OnEnable applies TBO.YO to the bottom close button, and OnClosePressed switches it
			// back with TBO.CO.
			TBO.YO(CloseBottomButton);
		}
		
		[UsedImplicitlyAttribute]
		private void OnDisable()
		{
			RemoveButtonListeners();
		}
		
		[UsedImplicitlyAttribute]
		private void Update()
		{
			ExpireLabel.PY("offer.ends.label", UUO.FY(_playerCoinsStoreImpl.YA()));
			CoinPromoGlow.SetActive(m_coinPromoMenu.GO);
			// YA is read twice per frame, and AZ.BZ runs on every frame it stays 0.
			if (_playerCoinsStoreImpl.YA() == 0)
			{
				AZ.BZ();
			}
		}
		
		private void AddButtonListeners()
		{
			// Buy and the top close button both call DD, while the bottom close button goes
			// through OnClosePressed.
			BuyButton.onClick.AddListener(DD);
			CloseButton.onClick.AddListener(DD);
			CloseBottomButton.onClick.AddListener(OnClosePressed);
		}

		private void RemoveButtonListeners()
		{
			BuyButton.onClick.RemoveAllListeners();
			CloseButton.onClick.RemoveAllListeners();
			CloseBottomButton.onClick.RemoveAllListeners();
		}
	}
}
