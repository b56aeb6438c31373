/*
 * Runs the shop screen. VA stores the inventory, catalog, state, purchasing and contract
 * references and binds four tabs, and each tab change rebuilds the incoming content and slides it
 * in. Two scroll containers alternate: new tab content is built into the incoming one,
 * SlideContent moves it into place, and its resetter flips activeScrollIndex so that the old
 * container becomes the next incoming one. CF refreshes every built grid card, featured card and
 * the subscription card, and Update keeps the loading overlay in step with purchasing state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using JetBrains.Annotations;
using P31RestKit;
using GameLogic.Shop;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class TYF : MonoBehaviour
	{
		[SerializeField, UsedImplicitlyAttribute]
		private LRA I;
		[SerializeField, UsedImplicitlyAttribute]
		private LYF Z;
		[SerializeField, UsedImplicitlyAttribute]
		private GameObject KA;
		[SerializeField, UsedImplicitlyAttribute]
		private MyText AA;
		[SerializeField, UsedImplicitlyAttribute]
		private CYF FA;
		[SerializeField, UsedImplicitlyAttribute]
		private RYF IA;
		[SerializeField, UsedImplicitlyAttribute]
		private EYF JA;
		/// <summary>
		/// Expected to hold two entries; ActiveScroll and IncomingScroll index it with
		/// activeScrollIndex and with 1 minus it.
		/// </summary>
		[SerializeField, UsedImplicitlyAttribute]
		private List<ShopScrollReferences> EA;
		[SerializeField, UsedImplicitlyAttribute]
		private GameObject CA;
		[SerializeField, UsedImplicitlyAttribute]
		private AYA RA;
		private KYF inventory;
		private BEI shopCatalog;
		private OWA shopState;
		private SRA purchasing;
		private UXA contracts;
		private TabType startTab;

		[Serializable]
		private sealed class ShopScrollReferences
		{
			public RectTransform Parent;
			public Transform VerticalLayoutContent;
			public Transform GridContent;

			public ShopScrollReferences()
			{
			}
		}

		private readonly TaskTag slideInAnimation = new TaskTag("shop_slide_in_animation");
		private Dictionary<string, CYF> gridItems = new Dictionary<string, CYF>();
		private List<RYF> featuredItems = new List<RYF>();
		private int activeScrollIndex;
		private float slideDistance;
		private TabType currentTab;
		private EYF activeSubscriptionItem;

		public void VA(KYF inventoryController, BEI catalog, OWA stateManager,
			SRA mtxManager, UXA contractManager, TabType initialTab = TabType.ShopGems)
		{
			inventory = inventoryController;
			shopCatalog = catalog;
			shopState = stateManager;
			purchasing = mtxManager;
			contracts = contractManager;

			// This list is bound to Z's buttons by position, so it must match their count and
			// order, or AA logs an error and binds none.
			Z.AA(new List<TabType>
			{
				TabType.ShopFeatured,
				TabType.ShopGems,
				TabType.ShopResources,
				TabType.ShopBattleItems
			});
			startTab = initialTab;
			currentTab = initialTab;
			activeScrollIndex = 0;
			UpdateUnusedBadge();
		}

		[UsedImplicitlyAttribute]
		private void OnEnable()
		{
			// Reads inventory, so VA must run before the first enable.
			I.TF = inventory.ZNF;
			Z.Z += OnTabChanged;
			JF(startTab);
			if (Mathf.Approximately(slideDistance, 0f))
			{
				// Measured only once; for example, a rect 800 wide gives a slide distance of 900.
				slideDistance = GetComponent<RectTransform>().rect.width + 100;
			}
		}

		[UsedImplicitlyAttribute]
		private void OnDisable()
		{
			Z.Z -= OnTabChanged;
		}

		[UsedImplicitlyAttribute]
		public void Update()
		{
			UpdateLoadingOverlay();
		}

		private ShopScrollReferences ActiveScroll => EA[activeScrollIndex];
		private ShopScrollReferences IncomingScroll => EA[1 - activeScrollIndex];

		private void OnTabChanged(TabType tab)
		{
			// The tracked card collections belong to the old tab and are dropped before the
			// incoming container is rebuilt.
			gridItems.Clear();
			featuredItems.Clear();
			activeSubscriptionItem = null;
			TaskManager.GA(slideInAnimation);
			ChameleonUtil.GA(IncomingScroll.VerticalLayoutContent);
			ChameleonUtil.GA(IncomingScroll.GridContent);

			// Reselecting the current tab gives incrementing false and no animation, as on the
			// first enable when startTab equals currentTab. goingRight is true when the old tab's
			// enum value is greater than the new one's.
			bool incrementing = currentTab != tab;
			bool goingRight = (int)currentTab > (int)tab;
			currentTab = tab;
			List<CatalogueProduct> items = new List<CatalogueProduct>();

			switch (tab)
			{
				case TabType.ShopResources:
					if (shopState.PA.Shop.SubscriptionEnabled)
					{
						// First throws if subscriptions are enabled but the inventory lists no
						// subscription product.
						CatalogueProduct product = inventory.EMI(new List<ProductType> { ProductType.Subscription }).ToList().First();
						AddSubscriptionItem(product);
					}
					items = inventory.EMI(new List<ProductType> { ProductType.Refill, ProductType.HeroCapIncrease }).ToList();
					break;

				case TabType.ShopBattleItems:
					items = inventory.EMI(new List<ProductType> { ProductType.BattleItem }).ToList();
					items.Sort(CompareBattleItemOrder);
					break;

				case TabType.ShopGems:
					items = inventory.EMI(new List<ProductType> { ProductType.Gem }).ToList();
					break;

				// Featured returns early, so AddGridItems and CF are skipped; each featured card
				// already filled itself in EF.
				case TabType.ShopFeatured:
					AddFeaturedItem(ProductRotationSlot.Slot1);
					AddFeaturedItem(ProductRotationSlot.Slot2);
					AddFeaturedItem(ProductRotationSlot.Slot3);
					inventory.OXF();
					UpdateUnusedBadge();
					MXF.Z(this, SlideContent(incrementing, goingRight), new TaskTag[] { slideInAnimation });
					return;
			}
			AddGridItems(items);
			MXF.Z(this, SlideContent(incrementing, goingRight), new TaskTag[] { slideInAnimation });
		}

		private IEnumerator SlideContent(bool incrementing, bool goingRight)
		{
			IncomingScroll.VerticalLayoutContent.gameObject.SetActive(IncomingScroll.VerticalLayoutContent.childCount > 0);
			Vector2 startOpenContainerPosition = new Vector2(0, ActiveScroll.Parent.anchoredPosition.y);
			// With goingRight and slideDistance 900, the incoming container moves from x -900 to 0
			// and the active one from 0 to 900; otherwise the signs swap.
			Vector2 startCloseContainerPosition = startOpenContainerPosition + (goingRight ? Vector2.left : Vector2.right) * slideDistance;
			Vector2 endCloseContainerPosition = startOpenContainerPosition + (goingRight ? Vector2.right : Vector2.left) * slideDistance;
			// ActiveScroll and IncomingScroll are read before the index flips on the last line.
			// They therefore still name the old containers when the positions are snapped and
			// ChameleonUtil.GA runs on the outgoing content.
			Action resetter = () =>
			{
				IncomingScroll.Parent.anchoredPosition = startOpenContainerPosition;
				ActiveScroll.Parent.anchoredPosition = endCloseContainerPosition;
				ChameleonUtil.GA(ActiveScroll.GridContent);
				ChameleonUtil.GA(ActiveScroll.VerticalLayoutContent);
				activeScrollIndex = 1 - activeScrollIndex;
			};

			if (!incrementing)
			{
				GVN.I(resetter);
			}
			else
			{
				TaskObject.Current.XA(resetter);

				// Both containers are lerped with the callback's progress value and keep the y
				// captured at the start.
				yield return TaskObject.LA(0.25f, (progress) =>
				{
					IncomingScroll.Parent.anchoredPosition = Vector2.Lerp(startCloseContainerPosition, startOpenContainerPosition, progress);
					ActiveScroll.Parent.anchoredPosition = Vector2.Lerp(startOpenContainerPosition, endCloseContainerPosition, progress);
				});
			}
		}

		private int GetBattleItemOrder(CatalogueProduct shopItem)
		{
			List<ETA.OrderedShopBattleItem> battleItemsOrder = shopState.KF.FA;
			// FindIndex gives -1 for ids missing from the ordered list, so those battle items sort
			// ahead of every listed one.
			return battleItemsOrder.FindIndex(item => item.Id == shopItem.Id);
		}

		private void AddGridItems(IEnumerable<CatalogueProduct> items)
		{
			foreach (CatalogueProduct itemDefinition in items)
			{
				AddGridItem(itemDefinition);
			}
			CF();
		}

		private void AddFeaturedItem(ProductRotationSlot rotationSlot)
		{
			RYF featuredShopItem = Instantiate(IA);
			featuredShopItem.transform.SetParent(IncomingScroll.VerticalLayoutContent);
			featuredShopItem.transform.localScale = Vector3.one;
			featuredShopItem.name = rotationSlot.ToString();
			featuredShopItem.EF(rotationSlot, shopCatalog, shopState, contracts, () => { inventory.RMI(rotationSlot); });
			featuredItems.Add(featuredShopItem);
		}

		private void AddSubscriptionItem(CatalogueProduct shopItem)
		{
			EYF subscriptionItem = Instantiate(JA);
			subscriptionItem.transform.SetParent(IncomingScroll.VerticalLayoutContent);
			subscriptionItem.transform.localScale = Vector3.one;
			subscriptionItem.name = shopItem.Id;
			subscriptionItem.EA(shopItem, shopCatalog, purchasing, contracts, () => { inventory.RMI(shopItem.Id); });
			activeSubscriptionItem = subscriptionItem;
		}

		public void JF(TabType tab)
		{
			Z.FA(tab);
		}

		private void AddGridItem(CatalogueProduct itemDefinition)
		{
			CYF item = Instantiate(FA);
			item.transform.SetParent(IncomingScroll.GridContent);
			item.transform.localScale = Vector3.one;
			item.name = itemDefinition.Id;
			// Dictionary.Add throws ArgumentException if two products share an id.
			gridItems.Add(itemDefinition.Id, item);
		}

		public void CF(GNF expectedAction = null)
		{
			foreach (KeyValuePair<string, CYF> i in gridItems)
			{
				string itemId = i.Key;
				// Each card's callback passes that card's own id to inventory.RMI.
				i.Value.PA(inventory.CMI(itemId), shopCatalog, shopState, purchasing, () => { inventory.RMI(itemId); });
			}

			foreach (RYF f in featuredItems)
			{
				f.CF();
			}

			if (activeSubscriptionItem != null)
			{
				activeSubscriptionItem.CA();
			}
		}

		private void UpdateLoadingOverlay()
		{
			// Shown only on the gems tab, while purchasing.LAF is set or purchasing.QAF is not.
			bool active = Z.CurrentTab == TabType.ShopGems && (purchasing.LAF || !purchasing.QAF);
			// Returns when the overlay already matches, so the label text is set only on a change.
			if (CA.activeInHierarchy == active)
			{
				return;
			}
			RA.VF(purchasing.LAF ? EQF.RA("purchasing.inprogress") : EQF.RA("common.loading"));
			CA.SetActive(active);
		}

		private void UpdateUnusedBadge()
		{
			int unused = inventory.RXF.FF.Slot1And2And3NewlyUnlockedItems;
			// The badge is hidden at zero, but the count text is still set.
			KA.SetActive(unused > 0);
			AA.YI(unused.ToString("D"));
		}

		private int CompareBattleItemOrder(CatalogueProduct first, CatalogueProduct second)
		{
			return GetBattleItemOrder(first).CompareTo(GetBattleItemOrder(second));
		}
	}
}
