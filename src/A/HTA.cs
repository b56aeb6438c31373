/*
 * Unity asset with a RectTransform, a Vector2 and five sprites; OTA.AR loads one of these per
 * story character.
 */
using UnityEngine;

namespace A
{
	public sealed class HTA : ScriptableObject
	{
		public RectTransform I;

		public Vector2 Z;

		public Sprite KA;

		public Sprite AA;

		public Sprite FA;

		public Sprite IA;

		public Sprite JA;
	}
}
