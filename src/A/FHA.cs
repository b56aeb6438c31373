/*
 * Builds a background under its own transform in both edit and play mode. On first use it takes a
 * RectTransform from QQF.AA with the "BackgroundImageTemplate" template and keeps its "Background"
 * and "Shadow" children. ApplyStyle replaces the style object under Background with one for style
 * I. ApplyShadow then either sizes the shadow image or adds a Shadow effect to the style's border.
 * Setting EA repeats both steps for a new style.
 */
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using UnityEngine.EventSystems;

namespace A
{
	[ExecuteInEditMode]
	public sealed class FHA:UIBehaviour
	{
		#region Fields

		[UsedImplicitly]
		[SerializeField]
		private BackgroundStyle I;

		[SerializeField]
		[UsedImplicitly]
		private ShadowType Z;

		private static readonly DQF s_template = new DQF("BackgroundImageTemplate");

		private Image _shadowImage;

		private Transform _backgroundRoot;

		private GameObject _styleInstance;

		private Transform _frame;

		#endregion

		#region Public

		public BackgroundStyle EA
		{
			set
			{
				EnsureTemplate();
				I = value;
				ApplyStyle();
				ApplyShadow();
			}
		}

		#endregion

		#region Private

		private ShadowType CurrentShadowType
		{
			get
			{
				// An Empty style forces the shadow to the enum's zero value whatever Z holds.
				return (ShadowType)((I != BackgroundStyle.Empty) ? ((int)Z) : 0);
			}
		}

		#endregion

		#region Init

		[UsedImplicitly]
		protected override void OnEnable()
		{
			Refresh();
		}

		private void EnsureTemplate()
		{
			// Runs only while _backgroundRoot is unset; the nested Refresh then finds it set and
			// goes on to style and shadow.
			if (!(_backgroundRoot != null))
			{
				RectTransform rectTransform = QQF.AA(base.transform, s_template).GetComponent<RectTransform>();
				_backgroundRoot = rectTransform.Find("Background");
				_shadowImage = rectTransform.Find("Shadow").GetComponent<Image>();
				Refresh();
			}
		}

		private void Refresh()
		{
			EnsureTemplate();
			ApplyStyle();
			ApplyShadow();
		}

		private void ApplyStyle()
		{
			if (_styleInstance != null)
			{
				// The previous style object is handed to QQF.KA before any new one is made.
				QQF.KA(_styleInstance);
			}
			if (I != BackgroundStyle.Empty)
			{
				Transform transform = QQF.AA(_backgroundRoot, XYA.LA.VA(I));
				_frame = transform.Find("Border");
				// Styles name their border either "Border" or "Frame". The casual shadow cases
				// need one of them, since they add the effect to _frame.
				if (_frame == null)
				{
					_frame = transform.Find("Frame");
				}
				_styleInstance = transform.gameObject;
			}
		}

		private void ApplyShadow()
		{
			RectTransform rectTransform = _shadowImage.GetComponent<RectTransform>();
			switch (CurrentShadowType)
			{
			case ShadowType.Tiny:
				_shadowImage.sprite = HHA.FA(IconType.SmallGenericShadow);
				// Tiny, Small and Big differ in sprite and size: 50, 70 and 190 units square.
				rectTransform.sizeDelta = new Vector2(50f, 50f);
				_shadowImage.gameObject.SetActive(true);
				break;
			case ShadowType.Small:
				_shadowImage.sprite = HHA.FA(IconType.SmallGenericShadow);
				rectTransform.sizeDelta = new Vector2(70f, 70f);
				_shadowImage.gameObject.SetActive(true);
				break;
			case ShadowType.Big:
				_shadowImage.sprite = HHA.FA(IconType.BigGenericShadow);
				rectTransform.sizeDelta = new Vector2(190f, 190f);
				_shadowImage.gameObject.SetActive(true);
				break;
			case ShadowType.Casual:
			{
				// The casual variants share a 25% black color and differ only in downward offset:
				// 8, 13 or 26.
				Shadow shadow2 = _frame.gameObject.AddComponent<Shadow>();
				shadow2.effectColor = new Color(0f, 0f, 0f, 0.25f);
				shadow2.effectDistance = new Vector2(0f, -13f);
				_shadowImage.gameObject.SetActive(false);
				break;
			}
			case ShadowType.CasualSmall:
			{
				Shadow shadow = _frame.gameObject.AddComponent<Shadow>();
				shadow.effectColor = new Color(0f, 0f, 0f, 0.25f);
				shadow.effectDistance = new Vector2(0f, -8f);
				_shadowImage.gameObject.SetActive(false);
				break;
			}
			case ShadowType.CasualBig:
			{
				Shadow shadow3 = _frame.gameObject.AddComponent<Shadow>();
				shadow3.effectColor = new Color(0f, 0f, 0f, 0.25f);
				shadow3.effectDistance = new Vector2(0f, -26f);
				_shadowImage.gameObject.SetActive(false);
				break;
			}
			case ShadowType.None:
				_shadowImage.gameObject.SetActive(false);
				break;
			}
		}

		#endregion
	}
}
