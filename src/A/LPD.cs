/*
 * Offers a coin promo once server time is synced. Awake passes QFN.VD the three setters and Init.
 * Init subscribes to the purchase model's XD event to track product availability, then waits for
 * ServerTimeSynced alone before setting m_init. OD then calls PV when the product is available, TE
 * is 0 or less, SV holds and the passed ORD's YN exceeds XN. YD reports whether the panel can
 * show, and ZD starts a purchase with the default payload.
 */
using System.Collections;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace A {
	/// <summary>
	/// Coin Promos
	/// </summary>
	public sealed class LPD : MonoBehaviour {
		public static string I;
		public static string Z;

		private USD m_sessionsModel;
		private GUD m_iapModel;
		private AUD m_purchaseModel;
		/// <summary>
		/// Updated from the purchase model's YD list on each XD event; false until the first event
		/// arrives.
		/// </summary>
		private bool m_purchaseCoinProductAvailable;
		private bool m_init;
		private long m_lastPanelShownTime;

		/// <summary>
		/// Requires TE to be positive, the opposite of OD, which acts only when TE is 0 or less.
		/// </summary>
		public bool YD => m_init && m_purchaseCoinProductAvailable && m_sessionsModel.TE() > 0 && !m_sessionsModel.PN;
		public bool AD => m_purchaseModel.PurchaseInProgress;
		
		
		//---------------------------------------------------------------------------------------------------
		//
		// PRIVATE API
		//
		//---------------------------------------------------------------------------------------------------
		
		[UsedImplicitly]
		private void Awake() {
			QFN.VD<LPD>(this, Init, new FDN[] { FDN.VD<USD>(SetSessionsModel), FDN.VD<GUD>(SetIapModel), FDN.VD<AUD>(SetPurchaseModel) });
		}
		
		private void Init() { 
			m_purchaseModel.XD += UpdateAvailableProductsEvent;
			
			// Stopping first keeps a single wait coroutine when Init or XD runs again.
			StopAllCoroutines();
			StartCoroutine(WaitForServerTime());
		}

		public void XD() {
			// Clearing the flag makes YD false and OD inert until server time is synced again.
			m_init = false;
			
			StopAllCoroutines();
			StartCoroutine(WaitForServerTime());
		}

		//---------------------------------------------------------------------------------------------------
		//
		// ROUTINE METHODS
		//
		//---------------------------------------------------------------------------------------------------

		private IEnumerator WaitForServerTime() {
			while (!m_sessionsModel.ServerTimeSynced) yield return null;
			m_init = true;
		}


		//---------------------------------------------------------------------------------------------------
		//
		// OVERFLOW PROMO
		//
		//---------------------------------------------------------------------------------------------------
		
		public void OD(ORD a) { 
			if (!m_init || !m_purchaseCoinProductAvailable) return;
			if (m_sessionsModel.TE() > 0) return;
			
			// PV is reached only when SV returns true and the incoming YN is strictly greater than
			// XN.
			if (m_sessionsModel.SV() && a.YN > m_sessionsModel.XN) m_sessionsModel.PV();
		}
		
		public void ZD() {
			var product = m_iapModel.FD.RD["com.ixlavex.roperunner.coinpromo"];
			m_purchaseModel.NN(product, "default");
		}

		private void SetSessionsModel(USD a) => m_sessionsModel = a;
		private void SetIapModel(GUD a) => m_iapModel = a;
		private void SetPurchaseModel(AUD a) => m_purchaseModel = a;

		private void UpdateAvailableProductsEvent() {
			m_purchaseCoinProductAvailable = m_purchaseModel.YD.Any(a => a.FD == "com.ixlavex.roperunner.coinpromo");
		}
	}
}
