/*
 * Unity asset with a sprite, text color, item type, prefab and flag; JA returns Z, or HHA.AA()
 * when Z is unassigned or destroyed, since Sprite's == uses Unity's null check.
 */
using GameLogic;
using GameLogic.Battle;
using GameLogic.Items;
using GameLogic.Map;
using GameLogicSupport.Json;
using UnityEngine;

namespace A
{
	public sealed class FTA : ScriptableObject
	{
		public string I;

		public Sprite Z;

		public TextColor KA;

		public ItemType AA;

		public Transform FA;

		public bool IA;

		public Sprite JA()
		{
			Sprite sprite;
			if (Z == null)
			{
				sprite = HHA.AA();
			}
			else
			{
				sprite = Z;
			}
			return sprite;
		}
	}
}
