using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	/// <summary>
	/// A screen opened from the HUD; its view is shown while it is on top.
	/// </summary>
	public sealed class ARF : XTA
	{
		[SerializeField]
		[UsedImplicitly]
		private GameObject view;

		public override string LA
		{
			get
			{
				return "ARF";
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
	}
}
