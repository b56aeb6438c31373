using System;
using GameLogic.Battle;
using UnityEngine;

namespace A
{
	/// <summary>
	/// How one element looks: its colours, its icon and its board tiles.
	/// </summary>
	[Serializable]
	public sealed class BSA
	{
		public ElementType I;

		/// <summary>Frame colour.</summary>
		public Color Z;

		/// <summary>Primary colour.</summary>
		public Color KA;

		/// <summary>Secondary colour.</summary>
		public Color AA;

		/// <summary>Text colour on the primary colour.</summary>
		public Color JA;

		/// <summary>Background colour.</summary>
		public Color IA;

		/// <summary>Text colour on the secondary colour.</summary>
		public Color EA;

		/// <summary>Tint of masked art.</summary>
		public Color CA;

		/// <summary>Default portrait background.</summary>
		public Sprite RA;

		/// <summary>Element icon.</summary>
		public Sprite GA;

		public Sprite Tile;
		public Sprite Match4Tile;
		public Sprite Match5Tile;
	}
}
