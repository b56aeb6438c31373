/*
 * Keeps one character promo in WD, rotates it over a fixed period and saves it to PlayerPrefs.
 * Init subscribes to the session's LD event and the purchase model's XD event, then waits for UE
 * and ServerTimeSynced before restoring the saved promo or generating one. After that, Update
 * regenerates the promo whenever GD reports no time left, as long as the product is available and
 * the feed model's CV and KV are true. GeneratePromo picks at random from FilterCharacters, and
 * CurrentRefreshTime aligns the new start to the period grid. QD saves, FN stamps the shown time
 * and HD starts a purchase of the payload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace A {
	/// <summary>
	/// Character Promos
	/// </summary>
	public sealed class GPD : MonoBehaviour {
		public static string I;
		public static string Z;
		public static int FD;
		private USD m_sessionsModel;
		private GUD m_iapModel;
		private AUD m_purchaseModel;
		private FZD m_feedModel;
		private bool m_init;
		/// <summary>
		/// Current promo, or null before one is restored or generated; RD resets it to null.
		/// </summary>
		public SPD WD;
		/// <summary>
		/// Refreshed by UpdateAvailableProductsEvent. While it is false, Update does nothing and XD
		/// is false.
		/// </summary>
		private bool m_purchaseCharacterProductAvailable;

		/// <summary>
		/// Static scratch list refilled by FilterCharacters, so it is shared by every GPD instance.
		/// </summary>
		private static readonly List<XRD> m_filteredIapConfigCharacters = new List<XRD>();

		//---------------------------------------------------------------------------------------------------
		//
		// PRIVATE API
		//
		//---------------------------------------------------------------------------------------------------

		// Returns whether to show the panel
		public bool XD => WD != null && WD.BD && m_purchaseCharacterProductAvailable;

		// Returns whether we are in the middle of making a purchase
		public bool MD => m_purchaseModel.PurchaseInProgress;
		
		// Returns whether the panel was last shown over four hours ago and more than a minute of the promo remains
		public bool OD => m_sessionsModel.OE() - WD.VD > 14400L && GD() > 60;
		
		// Returns whether the panel has been shown
		public bool ZD => WD.VD > 0;
		
		[UsedImplicitly]
		private void Awake() {
			QFN.VD<GPD>(this, Init, new FDN[] { FDN.VD<USD>(SetSessionsModel), FDN.VD<GUD>(SetIapModel), FDN.VD<AUD>(SetPurchaseModel), FDN.VD<FZD>(SetFeedModel) });
		}
		
		private void Init() {
			m_sessionsModel.LD += OnPlayerSessionChange;
			m_purchaseModel.XD += UpdateAvailableProductsEvent;

			StopAllCoroutines();
			StartCoroutine(WaitForServerTime());
		}

		/// <summary>
		/// Drops the promo and waits again, so LoadData reruns and either restores saved data or
		/// generates a new promo.
		/// </summary>
		public void RD() {
			WD = null;
			m_init = false;
			StopAllCoroutines();
			StartCoroutine(WaitForServerTime());
		}

		[UsedImplicitly]
		private void Update() {
			if (!m_init || !m_purchaseCharacterProductAvailable) return;
			if (!m_feedModel.FN.CV || !m_feedModel.FN.KV) return;

			// GD returns 0 when WD is null, so this also creates the first promo.
			if (GD() <= 0) GeneratePromo();
		}


		//---------------------------------------------------------------------------------------------------
		//
		// ROUTINE METHODS
		//
		//---------------------------------------------------------------------------------------------------

		private IEnumerator WaitForServerTime() {
			while (!m_sessionsModel.UE || !m_sessionsModel.ServerTimeSynced) yield return null;
			m_init = true;

			LoadData();
		}


		//---------------------------------------------------------------------------------------------------
		//
		// PUBLIC API
		//
		//---------------------------------------------------------------------------------------------------

		public void HD() {
			// Needs WD to be non-null, which XD being true guarantees.
			m_purchaseModel.NN(m_iapModel.FD.RD["com.ixlavex.roperunner.characterpromo"], WD.Z);
		}


		//---------------------------------------------------------------------------------------------------
		//
		// GENERATE PROMO
		//
		//---------------------------------------------------------------------------------------------------

		private void GeneratePromo() {
			// Only fetch data if we've unlocked the first panel
			if (m_sessionsModel.ON < 2) return;

			// Find a new iap configuration
			FilterCharacters();
			// With no candidates the existing promo is only marked inactive and keeps its saved
			// fields.
			if (m_filteredIapConfigCharacters.Count == 0) {
				if (WD != null) WD.BD = false;
				return;
			}
			// Random.Range with int arguments excludes the maximum, so the index stays within
			// 0..Count-1.
			XRD iapConfigCharacter = m_filteredIapConfigCharacters[UnityEngine.Random.Range(0, m_filteredIapConfigCharacters.Count)];
			
			// Start Timer
			long refreshTime = CurrentRefreshTime();
			
			// Create new promo with this configuration
			if (WD == null) WD = new SPD();
			// ND[1] supplies the character id and its product id, and ND[0] the coin product id.
			// VD = 0 marks the promo as not yet shown, so ZD is false.
			WD.I = refreshTime;
			WD.Z = iapConfigCharacter.I;
			WD.FD = iapConfigCharacter.ND[1].Z;
			WD.DD = iapConfigCharacter.ND[1].I;
			WD.ND = iapConfigCharacter.ND[0].I;
			WD.VD = 0;
			WD.BD = true;
		}

		private void FilterCharacters() {
			m_filteredIapConfigCharacters.Clear();

			List<XRD> iapConfigCharacters = m_iapModel.FD.RD["com.ixlavex.roperunner.characterpromo"].QD;
			// Null when there is no promo yet, so no earlier pick is excluded.
			string lastCyclePayloadId = WD?.Z;
			
			// Check if any character promos are available to show as an option
			for (int i = 0; i < iapConfigCharacters.Count; i++) {
				XRD iapConfigCharacter = iapConfigCharacters[i];

				// Ignore the character in the last refresh cycle
				if (iapConfigCharacter.I == lastCyclePayloadId) continue;
				
				// Ignore unlocked characters
				if (m_sessionsModel.QV(iapConfigCharacter.ND[1].Z)) continue;

				m_filteredIapConfigCharacters.Add(iapConfigCharacter);
			}
		}

		/// <summary>
		/// Handler for the session's LD event, which carries a character id.
		/// </summary>
		private void OnPlayerSessionChange(string characterId) {
			// Ignore if there isn't a promo
			if (!m_init || WD == null) return;

			// Deactivate the promo if its own character changed
			if (characterId == WD.FD) {
				WD.BD = false;
				return;
			}

			// If there aren't any new promos, cancel out
			FilterCharacters();
			// Only deactivates the promo; a replacement comes when Update next finds GD at 0.
			if (m_filteredIapConfigCharacters.Count == 0) WD.BD = false;
		}

		/// <summary>
		/// The end time is the promo start WD.I plus the period BD. Example: I = 1000, BD = 3600
		/// and OE() = 4000 give 4600 - 4000 = 600; past 4600 the result clamps to 0.
		/// </summary>
		public int GD() {
			if (WD == null) return 0;
			long endTime = m_iapModel.FD.BD + WD.I;
			return Mathf.Max(0, (int) (endTime - m_sessionsModel.OE())); 
		}

		/// <summary>
		/// Example: BD = 3600, WD.I = 1000 and OE() = 9000 give a difference of 8000. That exceeds
		/// 3600, so the remainder is 8000 % 3600 = 800 and the start is 8200, the latest boundary
		/// of the grid anchored at 1000. A difference of at most BD leaves the remainder at 0, so
		/// the start is now.
		/// </summary>
		private long CurrentRefreshTime() {
			if (WD == null) return m_sessionsModel.OE();
			long differenceTime = m_sessionsModel.OE() - WD.I;
			long remainder = 0L;
			if (differenceTime > m_iapModel.FD.BD) {
				remainder = differenceTime % m_iapModel.FD.BD;
			}
			return m_sessionsModel.OE() - remainder;
		}

		private void LoadData() {
			HFN handle = new HFN(PlayerPrefs.GetString("characterPromoData"), -2, false, false);
			// When VN is true, a promo is generated instead of restored. GeneratePromo can return
			// early, which leaves WD null.
			if (handle.VN) {
				GeneratePromo();
			}
			else WD = new SPD(handle);
		}

		/// <summary>
		/// Writes nothing before initialisation or without a promo, so a reset state never
		/// overwrites saved data.
		/// </summary>
		public void QD() {
			if (!m_init || WD == null) return;

			PlayerPrefs.SetString("characterPromoData", WD.ED().ToString());
		}
		
		/// <summary>
		/// The stored time is read by OD and ZD.
		/// </summary>
		public void FN() {
			if (WD != null) WD.VD = m_sessionsModel.OE();
		}


		//---------------------------------------------------------------------------------------------------
		//
		// EVENT LISTENERS
		//
		//---------------------------------------------------------------------------------------------------

		private void SetSessionsModel(USD a) => m_sessionsModel = a;
		private void SetIapModel(GUD a) => m_iapModel = a;
		private void SetPurchaseModel(AUD a) => m_purchaseModel = a;
		private void SetFeedModel(FZD a) => m_feedModel = a;

		private void UpdateAvailableProductsEvent() {
			// Availability is true when the purchase model's YD list holds an entry whose FD
			// matches this promo's product key.
			m_purchaseCharacterProductAvailable = m_purchaseModel.YD.Any(a => a.FD == "com.ixlavex.roperunner.characterpromo");
		}
		
		
		//---------------------------------------------------------------------------------------------------
		//
		// DEFINITIONS
		//
		//---------------------------------------------------------------------------------------------------

		public sealed class SPD {
			public long I;
			public string Z;
			public string FD;
			public string DD;
			public string ND;
			public long VD;
			public bool BD;

			public SPD() { }
			/// <summary>
			/// Reads the same keys that ED writes, so a saved promo round-trips through
			/// PlayerPrefs.
			/// </summary>
			public SPD(HFN handle) {
				handle.UN(ref Z, "payloadId", null);
				handle.UN(ref FD, "characterId", null);
				handle.UN(ref DD, "characterProductId", null);
				handle.UN(ref ND, "coinProductId", null);
				handle.UN(ref I, "lastRefreshTime", null);
				handle.UN(ref VD, "lastPanelShownTime", null);
				handle.UN(ref BD, "active", null);
			}

			public HFN ED() {
				var handle = new HFN();
				handle.TN("payloadId", Z);
				handle.TN("characterId", FD);
				handle.TN("characterProductId", DD);
				handle.TN("coinProductId", ND);
				handle.TN("lastRefreshTime", I);
				handle.TN("lastPanelShownTime", VD);
				handle.TN("active", BD);
				return handle;
			}
		}
	}
}
