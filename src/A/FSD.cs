/*
 * Runs a periodic refill call on the sessions model once server time is ready and the config
 * allows it, and schedules a feed notification for the refill time. Awake passes the three model
 * setters and YD to QFN.VD. YD subscribes itself to the config model's VD event once, then
 * restarts a coroutine that waits for UE and ServerTimeSynced, checks the config gate BD against
 * ON, calls XE and only then enables polling in Update. WD turns polling off and reruns the same
 * setup.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

namespace A {
	/// <summary>
	/// Energy Refill Manager
	/// </summary>
	public sealed class FSD : MonoBehaviour {
		private USD m_sessionsModel;
		private GUD m_configModel;
		private MCD m_feedModel;

		/// <summary>
		/// Last value read from the sessions model's AE, exposed through ED; stays 0 until Update
		/// has polled once.
		/// </summary>
		private int m_secondsToNextEnergy;
		/// <summary>
		/// Set true only after WaitForServerTime passes its checks; cleared by WD and by a failed
		/// config check, and gates Update.
		/// </summary>
		private bool m_canFetchData;
		/// <summary>
		/// True once YD has subscribed to the config model's VD event, so repeated YD calls add no
		/// duplicate handler.
		/// </summary>
		private bool m_notificationsRemovedListener;

		/// <summary>
		/// Starts at -1 so the first poll is never treated as unchanged, even when AE returns 0.
		/// </summary>
		private int m_lastSecondsToNextEnergy = -1;
		public int ED => m_secondsToNextEnergy;

		//---------------------------------------------------------------------------------------------------
		//
		// PRIVATE API
		//
		//---------------------------------------------------------------------------------------------------
		
		[UsedImplicitly]
		private void Awake() {
			QFN.VD<FSD>(this, YD, new FDN[] { FDN.VD<USD>(SetSessionsModel), FDN.VD<MCD>(SetFeedModel), FDN.VD<GUD>(SetConfigModel) });
		}

		[UsedImplicitly]
		private void Update() {
			if (!m_canFetchData) return;
			UpdateEnergy();
		}
		
		
		//---------------------------------------------------------------------------------------------------
		//
		// PUBLIC API
		//
		//---------------------------------------------------------------------------------------------------
		public void WD() {
			// Cleared before YD so Update stops polling until the restarted coroutine enables it
			// again.
			m_canFetchData = false;
			YD();
		}
		
		//---------------------------------------------------------------------------------------------------
		//
		// INIT
		//
		//---------------------------------------------------------------------------------------------------

		public void YD() {
			// Handle config change
			if (!m_notificationsRemovedListener) {
				m_configModel.VD += YD;
				m_notificationsRemovedListener = true;
			}
			// Stopping first keeps a single wait coroutine alive when YD runs again, for example
			// from the config event.
			StopAllCoroutines();
			StartCoroutine(WaitForServerTime());
		}

		private IEnumerator WaitForServerTime() {
			while (!m_sessionsModel.UE || !m_sessionsModel.ServerTimeSynced) yield return null;
			// When the gate rejects the session's ON value, polling stays off and XE is not
			// called.
			if (!m_configModel.FD.YD.BD(m_sessionsModel.ON)) {
				m_canFetchData = false;
				yield break;
			}
			m_sessionsModel.XE();
			m_canFetchData = true;
		}
		
		//---------------------------------------------------------------------------------------------------
		//
		// ENERGY REFILL
		//
		//---------------------------------------------------------------------------------------------------

		private void UpdateEnergy() {
			m_secondsToNextEnergy = m_sessionsModel.AE();
			// The last value is not recorded on the JV path, so a value skipped while JV is set is
			// handled once JV clears.
			if (m_secondsToNextEnergy == m_lastSecondsToNextEnergy || m_sessionsModel.JV) return;

			// Recording the value afterwards means a value that stays at 0 calls RV only once,
			// until AE returns something different.
			if (m_secondsToNextEnergy <= 0) m_sessionsModel.RV(1, 0L);
			m_lastSecondsToNextEnergy = m_secondsToNextEnergy;
		}
		
		
		//---------------------------------------------------------------------------------------------------
		//
		// NOTIFICATIONS
		//
		//---------------------------------------------------------------------------------------------------

		public void XD() {
			if (!m_configModel.FD.YD.BD(m_sessionsModel.ON) || m_sessionsModel.ZN > 3) return;

			m_feedModel.ED(new IHD("notifications.energyrefill"), EnergyRefillTime());
		}
		
		/// <summary>
		/// Example: FD = 5, ZN = 2, DD = 300 and AE() = 120 give 120 + (5 - 2 - 1) * 300 = 720.
		/// </summary>
		private long EnergyRefillTime() {
			KUD settings = m_configModel.FD.YD;
			int totalDifference = settings.FD - m_sessionsModel.ZN;
			return m_sessionsModel.AE() + (totalDifference - 1) * settings.DD;
		}

		private void SetSessionsModel(USD a) => m_sessionsModel = a;
		private void SetFeedModel(MCD a) => m_feedModel = a;
		private void SetConfigModel(GUD a) => m_configModel = a;
	}
}
