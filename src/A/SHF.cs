using GameLogic.Map;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Shows an outpost level: ECF sets the level before the screen opens. Its start button looks
	/// for an opponent at the outpost on the raid opponent screen.
	/// </summary>
	public sealed class SHF : XTA
	{
		[SerializeField]
		[UsedImplicitly]
		private LRA view;

		[SerializeField]
		[UsedImplicitly]
		private XHA start;

		private LevelId level;

		public override string LA
		{
			get
			{
				return "LevelInfo";
			}
		}

		public override GameObject XMA
		{
			get
			{
				return view.gameObject;
			}
		}

		public override bool LMA
		{
			get
			{
				return true;
			}
		}

		public void ECF(LevelId level)
		{
			this.level = level;
		}

		public override void GMA()
		{
			view.TF = ZNF;
			start.LF = RTI;
			view.gameObject.SetActive(true);
		}

		public override void QMA()
		{
			view.gameObject.SetActive(false);
		}

		public void RTI()
		{
			WW.QGF(level);
		}

		public void ZNF()
		{
			WW.YWF(null);
		}
	}
}
