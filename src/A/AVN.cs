/*
 * Drives a horizontally scrolling shop: one VVN cell per entry of store.PV, each cell's button
 * buying its product through store.FN, two wallet balances, and a purchase overlay that fades
 * while store.PurchaseInProgress holds. AN must run before the component is enabled, because
 * OnEnable and every handler use the services AN looks up. The section buttons call PN, which
 * scrolls to the first product of a section as found by RebuildProducts. A product change rebuilds
 * the cells, rebinds their buttons and restores the active section's scroll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace A
{
	public sealed class AVN : MonoBehaviour
	{
		#region View

		public Button I;
		public ScrollRect Z;
		public RectTransform BV;
		public YAN VV;
		public YAN NV;
		public Button FV, AV;
		public Transform YV;
		public Transform PV;
		public GameObject EV;
		public Image RV;
		public YAN HV;
		public CanvasGroup QV;
		/// <summary>
		/// Opacity shared by HV, QV and RV, with RV at half strength; it moves between 0 and 1 in
		/// Update.
		/// </summary>
		private Single overlayAlpha;
		/// <summary>
		/// Last validating state seen, so the overlay label is relocalized only when that state
		/// flips.
		/// </summary>
		private Boolean validating;
		private Boolean overlayVisible;

		#endregion

		#region Data

		/// <summary>
		/// Cells in store.PV order; AddProductHandlers and GetNormalizedPosition rely on that order
		/// and count.
		/// </summary>
		private List<VVN> elements = new List<VVN>();

		private WDV store;
		private PDV screen;
		private LDV sound;
		private WCV wallet;
		private ELV screenManager;

		private PDV.ShopSection activeSection = PDV.ShopSection.Z;

		/// <summary>
		/// Index in store.PV of the first product of each section, or -1 when there is none; set by
		/// RebuildProducts.
		/// </summary>
		private Int32 firstSectionIndex, secondSectionIndex;
		private Boolean initialized;

		#endregion

		[UsedImplicitly]
		private void OnEnable()
		{
			// EV shows only while the store has pending product changes; RebuildProducts hides it
			// once cells exist.
			EV.SetActive( store.DirtyProductsInShop );
			if ( store.DirtyProductsInShop )
				RebuildProducts();
			AddHandlers();
			store.OV += OnProductsChanged;

			UpdateFirstCurrency();
			wallet.RV += UpdateFirstCurrency;
			UpdateSecondCurrency();
			wallet.HV += UpdateSecondCurrency;

			// The overlay starts fully shown or fully hidden, with no fade, to match the purchase
			// state at enable time.
			overlayVisible = store.PurchaseInProgress; validating = store.IsValidatingPurchase;
			overlayAlpha = overlayVisible ? 1f : 0f;
			HV.color = new Color( 1f, 1f, 1f, overlayAlpha );
			QV.alpha = overlayAlpha;
			RV.color = new Color( 0f, 0f, 0f, overlayAlpha * 0.5f );
			RV.gameObject.SetActive( overlayVisible );
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			RemoveHandlers();
			store.OV -= OnProductsChanged;
			wallet.RV -= UpdateFirstCurrency;
			wallet.HV -= UpdateSecondCurrency;
		}

		[UsedImplicitly]
		private void Update()
		{
			Boolean purchasing = store.PurchaseInProgress;
			// Idle with the overlay already gone: nothing to animate.
			if ( !purchasing && !overlayVisible )
				return;

			Boolean isValidating = store.IsValidatingPurchase;
			if ( isValidating != validating )
			{
				validating = isValidating;
				HV.IN( isValidating ? "shop.validating.label" : "shop.purchasing.label" );
			}
			// Fully faded in while purchasing: nothing left to change.
			if ( purchasing && overlayAlpha >= 1f )
				return;

			// Visibility is taken before the step. From alpha 0.1 while not purchasing, this frame
			// stays visible and alpha drops to 0; the next frame sets it not visible and
			// deactivates RV.
			overlayVisible = purchasing || overlayAlpha > 0f;
			overlayAlpha = Mathf.MoveTowards( overlayAlpha, purchasing ? 1f : 0f, (Single) AFN.PV.RV * 3f );
			HV.color = new Color( 1f, 1f, 1f, overlayAlpha );
			QV.alpha = overlayAlpha;
			RV.color = new Color( 0f, 0f, 0f, overlayAlpha * 0.5f );
			RV.gameObject.SetActive( overlayVisible );
		}

		private void OnProductsChanged()
		{
			RebuildProducts();
			AddProductHandlers();
			// The scroll is reapplied without animation through KNN.I, using the section that was
			// active before the rebuild.
			KNN.I( this, ScrollToActiveSection );
		}

		private void RebuildProducts()
		{
			Int32 count = store.PV.Count;
			// With no products, the cells and the dirty flag are left as they are, but the indices
			// below still reset to -1.
			if ( count > 0 )
			{
				XFN.Z( store.PV, Z.content, BV, elements );
				store.DirtyProductsInShop = false;
				EV.SetActive( false );
			}

			firstSectionIndex = -1;
			secondSectionIndex = -1;
			for ( Int32 i = 0; i < store.PV.Count; i++ )
			{
				JXV productInfo = store.PV[i];
				// The first product with JV above 0 marks the second section; otherwise the first
				// with BN above 0 marks the first. The loop stops at a product matching neither
				// once both are set.
				if ( productInfo.JV > 0 && secondSectionIndex < 0 )
					secondSectionIndex = i;
				else if ( productInfo.BN > 0 && firstSectionIndex < 0 )
					firstSectionIndex = i;
				else if ( firstSectionIndex >= 0 && secondSectionIndex >= 0 )
					break;
			}
		}

		private void AddHandlers()
		{
			I.onClick.AddListener( OnBackClick );
			FV.onClick.AddListener( OnFirstSectionClick );
			AV.onClick.AddListener( OnSecondSectionClick );
			AddProductHandlers();
		}

		private void AddProductHandlers()
		{
			for ( Int32 i = 0; i < elements.Count && i < store.PV.Count; i++ )
			{
				VVN element = elements[i];
				// Buttons match products by position, so elements must follow store.PV order;
				// elements past store.PV.Count get no handler.
				JXV productInfo = store.PV[i];
				// The per-iteration local gives each closure its own product.
				element.FV.onClick.AddListener(
					() =>
					{
						sound.MV( SoundType.Tap );
						store.FN( productInfo, "default" );
					}
				);
			}
		}

		private void RemoveHandlers()
		{
			// Clears runtime listeners so the next OnEnable can add them again without duplicates.
			I.onClick.RemoveAllListeners();
			FV.onClick.RemoveAllListeners();
			AV.onClick.RemoveAllListeners();
			for ( Int32 i = 0; i < elements.Count; i++ )
			{
				elements[i].FV.onClick.RemoveAllListeners();
			}
		}

		public void AN( PDV a )
		{
			screen = a;

			if ( initialized )
				return;
			initialized = true;

			store = GNN.BV<WDV>();
			sound = GNN.BV<LDV>();
			wallet = GNN.BV<WCV>();
			screenManager = GNN.BV<ELV>();
		}

		private void UpdateFirstCurrency()
		{
			VV.PN = YZV.TN( wallet.ZV );
		}

		private void UpdateSecondCurrency()
		{
			NV.PN = YZV.TN( wallet.GV );
		}

		public void PN( PDV.ShopSection currentSection, Boolean animate )
		{
			activeSection = currentSection;
			// Z selects the first section; any other value selects the second.
			Int32 index = currentSection == PDV.ShopSection.Z ? firstSectionIndex : secondSectionIndex;
			Single position = GetNormalizedPosition( index );

			// Cancels a running scroll so two coroutines never write the position at once.
			StopAllCoroutines();
			if ( animate )
				StartCoroutine( ScrollTo( position ) );
			else
				Z.horizontalNormalizedPosition = position;
		}

		/// <summary>
		/// Maps a cell's left edge to a scroll position over the overflow width. Content 1000, view
		/// 400, 10 cells, index 3 → 100 × 3 / 600 = 0.5. Index -1 gives a negative value, clamped
		/// to 0.
		/// </summary>
		private Single GetNormalizedPosition( Int32 index )
		{
			Single visibleWidth = Z.GetComponent<RectTransform>()
				.rect.width;
			Single contentWidth = Z.content.rect.width;

			Single cellSize = contentWidth / elements.Count;
			Single additionalWidth = contentWidth - visibleWidth;

			return Mathf.Clamp01( index * cellSize / additionalWidth );
		}

		private IEnumerator ScrollTo( Single p )
		{
			Single pos = Z.horizontalNormalizedPosition;
			// Duration grows with distance: moving from 0 to 0.5 gives 0.1.
			Single duration = Mathf.Abs( p - pos ) / 5f;

			// XFN.FV calls back with an amount, which Lerp maps from the starting position pos to
			// p.
			yield return XFN.FV(
				this
				, duration
				, amount => Z.horizontalNormalizedPosition = Mathf.Lerp( pos, p, amount )
			);
		}

		private void ScrollToActiveSection()
		{
			PN( activeSection, false );
		}

		private void OnBackClick()
		{
			sound.MV( SoundType.Tap );
			screenManager.CF();
		}

		private void OnFirstSectionClick()
		{
			PN( PDV.ShopSection.Z, true );
		}

		private void OnSecondSectionClick()
		{
			PN( PDV.ShopSection.I, true );
		}
	}
}
