/*
 * Boot activity that TER switches to from OnAwake. On NC it passes OnConnectionOrLoginCreated to
 * MXF.I, and that callback records a "Boot Completed" analytics event and marks the connection as
 * created. RC only logs a warning, because nothing is expected to be pushed over it.
 */
using JetBrains.Annotations;
using UnityEngine;
using P31.Meter.LoadScripts;
using P31.Meter.AnalyticsEvents;

namespace A
{
	# pragma warning disable 1591
	public sealed class PER : DER
	# pragma warning restore 1591
	{
		private OHR NetworkConnection;
		private RSR NetworkLogInChecker;

		[UsedImplicitly]
		private void Start()
		{
			NetworkConnection = Registry.Get<OHR>();
			NetworkLogInChecker = Registry.Get<RSR>();
		}
		
		public override string BW => "Boot";
		public override bool XW => false;
		public override bool SW => false;
		public override QER LW => QER.Completable;

		public override void NC()
		{
			MXF.I(this, OnConnectionOrLoginCreated);
		}

		public override void RC(bool active)
		{
			Debug.LogWarning("We shouldn't push an activity on top of the BootActivity");
		}

		private void OnConnectionOrLoginCreated()
		{
			UER.RR(
				UER.Category.Beginning,
				"Boot Completed");
			NetworkConnection.SetCreated(true);
		}
	}
}
