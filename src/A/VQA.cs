/*
 * Plain data for one alliance entry; BQA and ZQA read it.
 */
using GameLogic.Alliance;
using UnityEngine;
namespace A
{
	public sealed class VQA
	{
		public int I;

		public PlayerAllianceData Z;

		public Sprite KA;

		public int AA;
	}
}
