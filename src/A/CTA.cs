/*
 * Unity asset holding five string fields; no code here reads or writes them.
 */
using GameLogic;
using GameLogic.Battle;
using GameLogic.Map;
using UnityEngine;

namespace A
{
	public sealed class CTA : ScriptableObject
	{
		public string I;

		public string Z;

		public string KA;

		public string AA;

		public string FA;
	}
}
