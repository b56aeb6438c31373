/*
 * Carousel cell for one alliance symbol: IKF sets the sprite from symbol.I(), and JKF resizes XZ
 * and passes the same factor to ChameleonUtil.JA for each focus value the carousel reports. Item
 * size 220, the fixed size limits and the 0.15 scale duration feed the carousel's layout.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using static A.SymbolConfigurationData;
namespace A
{
	public sealed class MQA : MonoBehaviour, LQF<SymbolClientData>
	{
		[SerializeField]
		[UsedImplicitly]
		private Image XC;

		[SerializeField]
		[UsedImplicitly]
		private RectTransform XZ;

		private int spacing;
		public int MinSize
		{
			get
			{
				return 200;
			}
		}
		public int MaxSize
		{
			get
			{
				return 300;
			}
		}
		public int FKF(SymbolClientData symbol)
		{
			return 220;
		}
		public int Spacing
		{
			get
			{
				return spacing;
			}
			private set
			{
				spacing = value;
			}
		}
		public float ScaleDuration
		{
			get
			{
				return 0.15f;
			}
		}
		public void IKF(SymbolClientData symbol)
		{
			XC.sprite = symbol.I();
		}
		public void JKF(float focus)
		{
			float scale = MathMx.I(focus, 0f, 1f, 0.5f, 1f);
			XZ.localScale = Vector3.one * scale;
			ChameleonUtil.JA(XC, scale);
		}
		public void EKF()
		{
		}
	}
}
