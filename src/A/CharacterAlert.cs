using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// Animated alert that blends the colors of its background and label while zooming.
	/// </summary>
	public sealed class CharacterAlert : EWV
	{
		// Background graphic of the alert.
		public Graphic BackgroundColor;

		// Label graphic of the alert.
		public Graphic LabelTextColor;

		// Color the background blends with.
		public Color SoftColor;

		// Color the label blends with.
		public Color HardColor;

		// Original color of the label.
		Color _tinySoftColor;

		// Original color of the background.
		Color _tinyHardColor;

		// Whether inner variables have been initialized for drawing.
		bool _initialized;

		/// <summary>
		/// Keep the original colors.
		/// </summary>
		[UsedImplicitlyAttribute]
		protected override void Awake()
		{
			// The base Awake runs first, and the colors are captured once before any zoom changes
			// them.
			base.Awake();

			// Keep real color references.
			_tinySoftColor = LabelTextColor.color;
			_tinyHardColor = BackgroundColor.color;

			_initialized = true;
		}

		/// <summary>
		/// Refresh the current drawing of the content.
		/// </summary>
		/// <param name="inverted">Whether we are normal or backwards.</param>
		/// <param name="progress">The fractional progress towards the selected shown state.</param>
		protected override void NotifyZoomEvent(bool inverted, float progress)
		{
			// The base zoom may call in before Awake has stored the original colors, so blending
			// waits for initialization.
			base.NotifyZoomEvent(inverted, progress);

			// Skip if initialization hasn't happened.
			if (_initialized == false)
			{
				return;
			}

			// Scale the color.
			Color start = inverted ? _tinySoftColor : HardColor;
			Color end = inverted ? HardColor : _tinySoftColor;
			LabelTextColor.color = Color.Lerp(start, end, progress);

			start = inverted ? _tinyHardColor : SoftColor;
			end = inverted ? SoftColor : _tinyHardColor;
			BackgroundColor.color = Color.Lerp(start, end, progress);
		}
	}
}
