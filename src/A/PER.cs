using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	# pragma warning disable 1591
	/// <summary>
	/// The first activity. It waits for a condition, then marks the network connection as created.
	/// </summary>
	public sealed class PER : DER
	# pragma warning restore 1591
	{
		private OHR NetworkConnection;
		private RSR NetworkLogInChecker;

		[UsedImplicitly]
		private void Start()
		{
			NetworkConnection = PVA.Get<OHR>();
			NetworkLogInChecker = PVA.Get<RSR>();
		}
		
		public override string Name => "Boot";
		/// <summary>
		/// It stays out of direct switching and is never active, so the back key does nothing while
		/// it is current.
		/// </summary>
		public override bool IncludeInDirectActivitySwitching => false;
		public override bool IsActive => false;
		public override QER ActivityKind => QER.Completable;

		public override void CreateActivity()
		{
			this.WaitForCondition(OnConnectionOrLoginCreated);
		}

		/// <summary>
		/// Pushing on top of boot is not expected, so this only logs a warning and does not change
		/// visibility.
		/// </summary>
		public override void ChangeActiveState(bool active)
		{
			Debug.LogWarning("We shouldn't push an activity on top of the BootActivity");
		}

		private void OnConnectionOrLoginCreated()
		{
			Analytics.CreateEvent(
				Analytics.Category.Beginning,
				"Boot Completed");
			NetworkConnection.SetCreated(true);
		}
	}
}
