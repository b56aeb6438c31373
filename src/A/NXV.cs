using UnityEngine;

namespace A
{
	/// <summary>
	/// A character's portraits, one per upgrade level.
	/// </summary>
	public sealed class NXV
	{
		public Sprite[] Portraits;

		public Sprite KN(int upgradeLevel)
		{
			return Portraits[upgradeLevel];
		}
	}
}
