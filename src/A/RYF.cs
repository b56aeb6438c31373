/*
 * Fills one featured shop card for a rotation slot, showing a chest or bundle with its title, gem
 * price, offer timer, art, colors, contents and purchase limit. EF stores the catalog, state and
 * contract references, points the three buttons' LF at the supplied action and calls CF. CF
 * rebuilds the whole card from the slot's current rotation state. Update calls CF again once the
 * offer timer from the last refresh reports Finished, so the card picks up the next rotation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using A;
using Facebook.Unity;
using GameLogic;
using GameLogic.Shop;
using JetBrains.Annotations;
using P31RestKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace A
{
	public sealed class RYF : MonoBehaviour
	{
		[SerializeField, UsedImplicitly]
		private MyText I; //Left top Title Label

		[SerializeField, UsedImplicitly]
		private RectTransform Z; //Left Art

		[SerializeField, UsedImplicitly]
		private Image KA; //Middle Art Border

		[SerializeField, UsedImplicitly]
		private Image AA; //Right Art Frame

		[SerializeField, UsedImplicitly]
		private AYA FA; //Right top Title Label

		[SerializeField, UsedImplicitly]
		private AYA IA; //Right Art Tag Label

		[SerializeField, UsedImplicitly]
		private Image JA; //Right Art Tag Background

		[SerializeField, UsedImplicitly]
		private AYA EA;

		[SerializeField, UsedImplicitly]
		private ZHA CA; //Left Buy Button

		[SerializeField, UsedImplicitly]
		private BGA RA; //Right Buy Button

		[SerializeField, UsedImplicitly]
		private XHA HA; //Details Button

		[SerializeField, UsedImplicitly]
		private GameObject GA; // The Slot to Sold Out

		[SerializeField, UsedImplicitly]
		private Material YA; // Grayscale Material

		[SerializeField, UsedImplicitly]
		private Image SA; //List Background Left

		[SerializeField, UsedImplicitly]
		private Image WA; //List Background Middle

		[SerializeField, UsedImplicitly]
		private Image TA; //List Background Right

		[SerializeField, UsedImplicitly]
		private RectTransform UA; //Row1 items parent

		[SerializeField, UsedImplicitly]
		private RectTransform OA; //Center children

		[SerializeField, UsedImplicitly]
		private AVA XA; // Normal Column Item

		[SerializeField, UsedImplicitly]
		private Image LA; // Column Item Art Art

		[SerializeField, UsedImplicitly]
		private AYA QA; // Buy Limit Label

		[SerializeField, UsedImplicitly]
		private AYA DA; // Buy Limit Number/Reset Time Left Label

		[SerializeField, UsedImplicitly]
		private Image NA; // Buy Limit Label BG

		[SerializeField, UsedImplicitly]
		private Image PA; // Chest/Bundle image left

		[SerializeField, UsedImplicitly]
		private Sprite ZA; // Chest Logo

		[SerializeField, UsedImplicitly]
		private Sprite VA; //Pack logo

		/// <summary>
		/// Set by EF; CF and AddContentItem read these, so EF must run before either.
		/// </summary>
		private BEI shopCatalog;
		private OWA shopState;
		private UXA contracts;
		private TNF offerTimer;
		private ProductRotationSlot slot;

		public void EF(ProductRotationSlot rotationSlot, BEI catalog, OWA stateManager, UXA contractManager, Action shopListAnimation)
		{
			slot = rotationSlot;
			shopCatalog = catalog;
			shopState = stateManager;
			contracts = contractManager;
			CA.LF = shopListAnimation;
			RA.LF = shopListAnimation;
			HA.LF = shopListAnimation;
			CF();
		}

		[UsedImplicitly]
		private void Update()
		{
			// With no timer from the last CF, the card is only refreshed when CF is called from
			// outside.
			if (offerTimer == null || !offerTimer.Finished)
			{
				return;
			}
			CF();
		}

		public void CF()
		{
			// Each refresh re-reads the slot from the catalog, so the timer and the product may
			// both change between calls.
			MEI entree = shopCatalog.GetRotationState(slot);
			offerTimer = entree.CA;
			CatalogueProduct shopProduct = entree.EA;

			// Any other product type stops here, leaving the card as the previous call set it, and
			// logs only when JLA.CDF is set.
			if (shopProduct.ProductType != ProductType.Bundle && shopProduct.ProductType != ProductType.Chest)
			{
				if (JLA.CDF)
				{
					JLA.YDF("This item supports only bundles and chests!");
				}
				return;
			}

			I.VF(JQF.YJ(shopProduct.Id));

			CA.IIF(new object[] { HHA.IA(ResourceType.Gems), CQF.Z(shopCatalog.GetGemPrice(shopProduct.Id).ToString()) });

			if (offerTimer != null)
			{
				EA.VF(offerTimer, 2);
			}

			// The indexer throws KeyNotFoundException if the product id or either fixed id is
			// missing from KA; the two fixed entries are read on every refresh, whatever the
			// product.
			ETA.ShopBundleItemClientData activeClientData = shopState.KF.KA[shopProduct.Id];
			ETA.ShopBundleItemClientData healerClientData = shopState.KF.KA["bundle_healer"];
			ETA.ShopBundleItemClientData chestSomeItemsClientData = shopState.KF.KA["chest_some_items"];
			// This is Unity's object test: the art is replaced only when a prefab is set, and
			// worldPositionStays false plus the position and scale resets place it at the origin
			// of Z at unit scale.
			if (activeClientData.ArtPrefab)
			{
				ChameleonUtil.GA(Z);
				Transform art = Instantiate(activeClientData.ArtPrefab);
				art.SetParent(Z, worldPositionStays: false);
				art.localPosition = Vector3.zero;
				art.localScale = Vector3.one;
			}

			// The column art's parent is hidden when the product has no item sprite.
			LA.transform.parent.gameObject.SetActive(activeClientData.ItemSprite != null);
			LA.sprite = activeClientData.ItemSprite;
			// Slot1 takes its colors from the shown product, while Slot2 always uses the
			// chest_some_items entry and Slot3 the bundle_healer entry, whatever product fills
			// them. Tag and limit backgrounds reuse the title bar color at alpha 0.5.
			switch (slot)
			{
				case ProductRotationSlot.Slot1:
					SA.color = activeClientData.FillColor;
					WA.color = activeClientData.ListBackgroundColor;
					TA.color = activeClientData.FillColor;
					KA.color = activeClientData.GlowColor;
					I.XI = activeClientData.TitleBarColor;
					I.color = Color.white;
					JA.color = new Color(activeClientData.TitleBarColor.r, activeClientData.TitleBarColor.g,
						activeClientData.TitleBarColor.b, 0.5f);
					NA.color = new Color(activeClientData.TitleBarColor.r, activeClientData.TitleBarColor.g,
						activeClientData.TitleBarColor.b, 0.5f);
					break;
				case ProductRotationSlot.Slot2:
					SA.color = chestSomeItemsClientData.FillColor;
					WA.color = chestSomeItemsClientData.ListBackgroundColor;
					TA.color = chestSomeItemsClientData.FillColor;
					KA.color = chestSomeItemsClientData.GlowColor;
					I.XI = chestSomeItemsClientData.TitleBarColor;
					I.color = Color.white;
					JA.color = new Color(chestSomeItemsClientData.TitleBarColor.r, chestSomeItemsClientData.TitleBarColor.g,
						chestSomeItemsClientData.TitleBarColor.b, 0.5f);
					NA.color = new Color(chestSomeItemsClientData.TitleBarColor.r, chestSomeItemsClientData.TitleBarColor.g,
						chestSomeItemsClientData.TitleBarColor.b, 0.5f);
					break;
				case ProductRotationSlot.Slot3:
					SA.color = healerClientData.FillColor;
					WA.color = healerClientData.ListBackgroundColor;
					TA.color = healerClientData.FillColor;
					KA.color = healerClientData.GlowColor;
					I.XI = healerClientData.TitleBarColor;
					I.color = Color.white;
					JA.color = new Color(healerClientData.TitleBarColor.r, healerClientData.TitleBarColor.g,
						healerClientData.TitleBarColor.b, 0.5f);
					NA.color = new Color(healerClientData.TitleBarColor.r, healerClientData.TitleBarColor.g,
						healerClientData.TitleBarColor.b, 0.5f);
					break;
			}

			List<CatalogueEntity> childItems = new List<CatalogueEntity>();

			switch (shopProduct.ProductType)
			{
				// A chest shows the tag label, whose second argument is 3 for ids containing
				// trainer_heroes and 2 otherwise. It hides the right frame and uses the chest logo
				// in white.
				case ProductType.Chest:
					ChestProduct chestProduct = (ChestProduct)shopProduct;
					childItems = chestProduct.Contents;
					IA.gameObject.SetActive(true);
					IA.VF("shop.bundle.goodchance",
						shopProduct.Id.Contains("trainer_heroes") ? 3 : 2);
					AA.gameObject.SetActive(false);
					PA.sprite = ZA;
					PA.color = UnityEngine.Color.white;
					break;
				// A bundle shows the right frame, tints it and the pack logo with the product's
				// frame color, and hides the tag.
				case ProductType.Bundle:
					BundleProduct bundleProduct = (BundleProduct)shopProduct;
					childItems = bundleProduct.Contents;
					AA.gameObject.SetActive(true);
					AA.color = activeClientData.FrameColor;
					FA.PF = TextColor.Default;
					IA.gameObject.SetActive(false);
					PA.sprite = VA;
					PA.color = activeClientData.FrameColor;
					break;
			}

			ChameleonUtil.GA(UA);
			ChameleonUtil.GA(OA);
			// The row depends on the total count: with 4 items all four go under OA marked as
			// bottom row, and with 5 or more all of them go under UA.
			foreach (CatalogueEntity childItem in childItems)
			{
				AddContentItem(childItem, childItems.Count < 5);
			}

			bool soldOut = entree.GA;
			// A sold-out rotation never shows the limit block, even when the rotation has a limit.
			bool rotationHasLimit = entree.HA && !soldOut;

			NA.gameObject.SetActive(rotationHasLimit);
			if (rotationHasLimit)
			{
				QA.VF(EQF.RA("shop.bundle.limit"));
				DA.KI(entree.RA.ToString("D"));
			}

			CA.gameObject.SetActive(!soldOut);
			RA.gameObject.SetActive(!soldOut);
			HA.UMA(!soldOut);
			GA.SetActive(soldOut);

			// These greys run after both switches, so they override the slot and product colors.
			// Every Image under the art root, inactive ones included, gets the grayscale material.
			if (soldOut)
			{
				SA.color = new Color(0.4f, 0.4f, 0.4f, 1);
				WA.color = new Color(0.25f, 0.25f, 0.25f, 1);
				KA.color = Color.black;
				PA.color = new Color(0.7f, 0.7f, 0.7f, 1);
				AA.color = new Color(0.4f, 0.4f, 0.4f, 1);
				FA.PF = TextColor.FadedGrey;
				I.XI = new Color(0.3f, 0.3f, 0.3f, 1);
				I.color = new Color(0.8f, 0.8f, 0.8f, 1);
				TA.color = new Color(0.4f, 0.4f, 0.4f, 1);
				Image[] children = Z.GetComponentsInChildren<Image>(includeInactive: true);
				foreach (Image child in children)
				{
					child.material = YA;
				}
			}
		}

		/// <summary>
		/// Builds one content cell from the XA prefab; bottomRow picks the parent and is also
		/// passed to set_OA.
		/// </summary>
		private void AddContentItem(CatalogueEntity itemAndCost, bool bottomRow)
		{
			AVA item = Instantiate(XA);
			item.transform.SetParent(bottomRow ? OA : UA);
			// SetParent keeps the world transform by default, so local scale is reset to one to
			// match the new parent.
			item.transform.localScale = Vector3.one;
			item.name = itemAndCost.Id;
			item.set_UA(true);
			item.set_OA(bottomRow);
			item.XA(itemAndCost, shopState, contracts);
		}
	}
}
