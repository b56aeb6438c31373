using System;
using System.Collections.Generic;
using UnityEngine;

namespace A
{
	/// <summary>
	/// The look of a battleground, shared by the startup screen and the battle: the logo sprites,
	/// the background sprite, the gradients and edges of the background and fog, and the tint
	/// colors.
	/// </summary>
	[Serializable]
	public sealed class PSA
	{
		/// <summary>The logo sprites.</summary>
		public List<Sprite> I;

		/// <summary>The background sprite.</summary>
		public Sprite Z;

		/// <summary>The background gradient.</summary>
		public GradientDefinition AA;

		/// <summary>The background top edge.</summary>
		public int FA;

		/// <summary>The background bottom edge.</summary>
		public int IA;

		/// <summary>The fog gradient.</summary>
		public GradientDefinition KA;

		/// <summary>The progress bar color.</summary>
		public Color JA;

		/// <summary>The color of the background images.</summary>
		public Color EA;
	}
}
