/*
 * Blends two graphics' colours as a press state changes. Awake records each graphic's starting
 * colour. Each OnChanged call then sets the hand between that colour and PressedColor and the icon
 * between its colour and UnpressedColor, using t as the blend fraction.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class FEO : ColorByPress
	{
		public Graphic Icon;
		public Graphic BoostHand;
		public Color UnpressedColor;
		public Color PressedColor;
		private Color m_HandUnpColor;
		private Color m_IconUnpColor;
		private bool m_isInit;

		[UsedImplicitlyAttribute]
		protected override void Awake()
		{
			base.Awake();
			// Start colours are captured from the graphics, so an OnChanged call before Awake is ignored.
			m_HandUnpColor = BoostHand.color;
			m_IconUnpColor = Icon.color;
			m_isInit = true;
		}

		protected override void OnChanged(bool input, float t)
		{
			base.OnChanged(input, t);
			if (!m_isInit){
				return;
			}

			// Pressing blends from the recorded colour to the target, and releasing runs the other
			// way. For example, t of 0.25 on release gives the hand 75% PressedColor and 25% of
			// its recorded colour.
			Color handStart;
			if (input)
			{
				handStart = m_HandUnpColor;
			}
			else
			{
				handStart = PressedColor;
			}

			Color from = handStart;
			Color handEnd;
			if (input)
			{
				handEnd = PressedColor;
			}
			else
			{
				handEnd = m_HandUnpColor;
			}

			Color to = handEnd;
			BoostHand.color = Color.Lerp(from, to, t);
			Color iconStart;
			if (input)
			{
				iconStart = m_IconUnpColor;
			}
			else
			{
				iconStart = UnpressedColor;
			}

			from = iconStart;
			Color iconEnd;
			if (input)
			{
				iconEnd = UnpressedColor;
			}
			else
			{
				iconEnd = m_IconUnpColor;
			}

			to = iconEnd;
			Icon.color = Color.Lerp(from, to, t);
		}
	}
}
