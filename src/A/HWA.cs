using System;
using UnityEngine;

namespace A
{
	/// <summary>
	/// How one enemy looks outside the battle field: its portrait.
	/// </summary>
	[Serializable]
	public sealed class HWA
	{
		public string Id;
		public Sprite Portrait;

		public HWA(string id)
		{
			Id = id;
		}

		public Sprite I()
		{
			return Portrait == null ? HHA.AA() : Portrait;
		}

		[Serializable]
		public class EnemyIdToData : RXF<string, HWA>
		{
			public EnemyIdToData() : base(new CWA())
			{
			}
		}
	}
}
