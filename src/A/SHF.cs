using GameLogic.Map;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Shows a level: ECF sets the level before the screen opens.
	/// </summary>
	public sealed class SHF : XTA
	{
		[SerializeField]
		[UsedImplicitly]
		private GameObject view;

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
				return view;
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
	}
}
