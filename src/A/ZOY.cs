/*
 * Reward popup for a purchased product. XV resets state, lays out a currency icon, character or
 * trail according to ProductType, and prepares onRewardClaimed. Collect, close or RV then start
 * GrantRewardRoutine. Where the type has an animation, the routine flies gems or coins to their
 * label, then invokes the callback and calls AZ.BZ(). Only XV clears isAnimating, so each XV call
 * allows a single grant.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class ZOY : CIO
	{
		public Button VO;
		public Button RA;
		public YNY HA;
		public Image WA;
		public VYY KA;
		public Sprite JA;
		public Sprite XA;
		public GameObject FA;
		public YNY UA;
		public YNY TA;
		public Image QA;
		public Transform MA;
		private DXO currentProduct;
		private int promoGems;
		private Action onRewardClaimed;
		private KBO rewardAnimator;
		private SMO purchaseSummary;
		private bool isAnimating;
		private bool useAltAnimation;

		[UsedImplicitly]
		private void OnEnable()
		{
			AddListeners();
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			RemoveListeners();
		}

		private void AddListeners()
		{
			VO.onClick.AddListener(OnCollectClicked);
			RA.onClick.AddListener(OnCloseClicked);
		}

		private void RemoveListeners()
		{
			VO.onClick.RemoveAllListeners();
			RA.onClick.RemoveAllListeners();
		}

		private System.Collections.IEnumerator GrantRewardRoutine()
		{
			isAnimating = true;
			// Character and Trail have no case here, so they skip the animation and go straight to
			// the callback.
			switch (currentProduct.QO)
			{
				case ProductType.ShopItem:
				case ProductType.CoinPromo:
					// A positive EO picks the gem animation. Otherwise coins come from IO; for
					// example, EO 0 and IO 500 animate 500 coins.
					bool isGem = currentProduct.EO > 0;
					if (isGem)
					{
						yield return rewardAnimator.GO((int)currentProduct.EO, HA, WA.transform, 1f, 2f, false, 0, -1, useAltAnimation);
						break;
					}
					yield return rewardAnimator.SO(currentProduct.IO, HA, WA.transform, 1f, 4f, false, useAltAnimation);
					break;
				case ProductType.CharacterPromo:
					yield return rewardAnimator.GO(promoGems, UA, MA, 1f, 2f, false, 0, -1, useAltAnimation);
					break;
			}
			// For ShopItem and CoinPromo, no case in XV sets onRewardClaimed, so it stays null
			// from the reset at the start of XV.
			JYY.Z(onRewardClaimed);
			AZ.BZ();
		}

		public void XV(DXO product, string itemId, TJO config, KBO animator, SMO summary, bool altAnimation)
		{
			useAltAnimation = altAnimation;
			onRewardClaimed = null;
			isAnimating = false;
			currentProduct = product;
			rewardAnimator = animator;
			purchaseSummary = summary;
			var temp = WA.GetComponent<RectTransform>();
			// For trails, the image component is disabled while its GameObject stays active,
			// leaving KA to show the trail.
			WA.enabled = !(product.QO == ProductType.Trail);
			switch (product.QO)
			{
				case ProductType.ShopItem:
				case ProductType.CoinPromo:
					var isGem = product.EO > 0;
					var amount = isGem ? product.EO : product.IO;
					// Both the gem and coin amounts go into the summary, whichever one is
					// displayed.
					purchaseSummary.HO = product.EO;
					purchaseSummary.WO = product.IO;
					HA.AY = amount.TY();
					WA.gameObject.SetActive(true);
					FA.SetActive(false);
					HA.gameObject.SetActive(true);
					var icon = isGem ? JA : XA;
					WA.sprite = icon;
					// Currency icons sit at (-8, -20), while character and trail art use (0, 20).
					temp.anchoredPosition = new Vector2(-8f, -20f);
					break;
				case ProductType.Character:
					WA.gameObject.SetActive(true);
					KA.gameObject.SetActive(false);
					HA.gameObject.SetActive(false);
					FA.SetActive(false);
					Sprite characterSprite = config.CO.LO[itemId].QY(false);
					WA.sprite = characterSprite;
					temp.anchoredPosition = new Vector2(0f, 20f);
					// The lambda captures itemId, so the character granted is the one passed to
					// this XV call.
					onRewardClaimed = (() => { AZ.AO.GN(itemId); });
					break;
				case ProductType.Trail:
					WA.gameObject.SetActive(true);
					KA.gameObject.SetActive(true);
					HA.gameObject.SetActive(false);
					FA.SetActive(false);
					KA.JO = config.CO.RO[itemId];
					temp.anchoredPosition = new Vector2(0f, 20f);
					onRewardClaimed = () => AZ.VO.PL(itemId);
					break;
				case ProductType.CharacterPromo:
					WA.gameObject.SetActive(false);
					FA.SetActive(true);
					var promo = product.CY.Find(x => x.Z == itemId);
					if (promo != null)
					{
						string gemItemId = promo.ZO[0].Z;
						long gems = config.CO.MO[gemItemId].EO;
						string characterId = promo.ZO[1].I;
						var charProduct = config.CO.LO[characterId];
						purchaseSummary.HO = gems;
						promoGems = (int)gems;
						UA.AY = gems.TY();
						QA.sprite = charProduct.QY(false);
						TA.PY(charProduct.CO.PZ());
						onRewardClaimed = () => { AZ.AO.GN(characterId); };
					}
					// When no promo matches, only the image toggles above apply and
					// onRewardClaimed stays null.
					break;
			}
		}

		public override void RV()
		{
			if (isAnimating) return;
			// Like the button handlers, this path checks isAnimating first.
			StartCoroutine(GrantRewardRoutine());
		}

		private void OnCollectClicked()
		{
			if (isAnimating) return;
			NZ.JO(SoundType.Tap);
			StartCoroutine(GrantRewardRoutine());
		}

		private void OnCloseClicked()
		{
			// Closing grants the reward just as collecting does.
			if (isAnimating) return;
			NZ.JO(SoundType.Tap);
			StartCoroutine(GrantRewardRoutine());
		}
	}
}
