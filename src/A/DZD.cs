/*
 * Boot activity: entering hands Launch to KFN.I, and Launch calls FV(true) on the USD found in
 * Start. Back navigation is off, and being covered only logs a warning.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class DZD : GID
	{
		private USD gameState;

		public override string PV => "Boot";

		public override bool CV => false;

		public override bool GV => false;

		public override LID QV => LID.I;

		[UsedImplicitly]
		private void Start()
		{
			gameState = QFN.FD<USD>();
		}

		public override void DB()
		{
			KFN.I(this, Launch);
		}

		public override void NB(bool covered)
		{
			Debug.LogWarning("We shouldn't push an activity on top of the BootActivity");
		}

		private void Launch()
		{
			gameState.FV(true);
		}
	}
}
