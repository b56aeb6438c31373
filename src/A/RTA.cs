/*
 * Unity asset holding one RectTransform, loaded per story background by OTA.IR.
 */
using UnityEngine;

namespace A
{
	public sealed class RTA : ScriptableObject
	{
		public RectTransform I;
	}
}
