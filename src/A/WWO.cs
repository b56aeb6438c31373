/*
 * Boot activity: ZN hands itself and OnBootCompleted to WZY.Z, and completion logs a Beginning
 * event through VWO.OO and calls gameManager.VZ(true). BP is false, so HWO.Update ignores Escape
 * while it is on top.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A {
	public sealed class WWO : GWO {
		private NMO gameManager;
		private CQO dataService;

		[UsedImplicitly]
		private void Start() {
			gameManager = JZY.CO<NMO>();
			dataService = JZY.CO<CQO>();
		}

		public override string UP {
			get { return "Boot"; }
		}

		public override bool QP {
			get { return false; }
		}

		public override bool BP {
			get { return false; }
		}

		public override LWO YN {
			get { return LWO.Z; }
		}

		public override void ZN() {
			WZY.Z(this, OnBootCompleted);
		}

		public override void PN(bool covered) {
			Debug.LogWarning("We shouldn't push an activity on top of the BootActivity");
		}

		private void OnBootCompleted() {
			VWO.OO(VWO.Category.Beginning, "Boot Completed");
			gameManager.VZ(true);
		}
	}
}
