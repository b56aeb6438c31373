/*
 * Shows a connection screen: IA stores the ReconnectScene, picks the connecting or reconnecting
 * text by firstConnect and fills the account and version labels, then Update pulses the
 * CanvasGroup alpha while the connection's Status is LTA.KA.
 */
using System;
using UnityEngine;
using JetBrains.Annotations;
using Object = UnityEngine.Object;

namespace A
{
	public sealed class GGF : MonoBehaviour
	{
		[SerializeField, UsedImplicitly]
		private AYA I;
		[SerializeField, UsedImplicitly]
		private CanvasGroup Z;
		[SerializeField, UsedImplicitly]
		private AYA KA;
		[SerializeField, UsedImplicitly]
		private AYA AA;
		private ReconnectScene connection;
		public void IA(ReconnectScene service, bool firstConnect)
		{
			this.connection = service;
			this.I.VF(EQF.RA(firstConnect ? "common.connecting" : "common.reconnecting"));
			this.UpdateInfo();
		}
		[UsedImplicitly]
		private void Update()
		{
			// The absolute sine keeps alpha between 0.8 and 1.0, and unscaledTime keeps the pulse
			// moving when the time scale is zero.
			this.Z.alpha = ((this.connection.Status == LTA.KA) ? (0.8f + Mathf.Abs(0.2f * Mathf.Sin(Time.unscaledTime * 2.5f))) : 1f);
		}
		private void UpdateInfo()
		{
			this.KA.VF("options.account", this.connection.GetServerText());
			this.AA.VF("options.version", A.Z.FA);
		}
	}
}
