/*
 * Holds one battle location's layered background sprites, foreground, top and bottom gradients,
 * size and colours, which BattleConfigurationData fetches by location id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MergeMonsters
{
	public sealed class BattleBackgroundConfigurationData : ScriptableObject {
		public List<Sprite>       BackgroundLayers;
		public Sprite             Foreground;
		public GradientDefinition TopGradient;
		public GradientDefinition BottomGradient;
		public int                Width          = 100;
		public int                Height         = 100;
		public Color              AmbientColor   = Color.grey;
		public Color              HighlightColor = Color.white;
	}
}
