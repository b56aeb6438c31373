/*
 * Data for one carousel entry; BJF.HA reads all six fields, calling AA to load a missing hero
 * sprite.
 */
using System;
using GameLogic.Shop;
using UnityEngine;

namespace A
{
	public sealed class KEF
	{
		public string I;
		public EntityType Z;
		public Sprite KA;
		public Action<string, Action<Sprite>> AA;
		public Color FA;
		public Color IA;
	}
}
