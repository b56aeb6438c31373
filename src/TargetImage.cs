/*
 * Exposes this object's Image colour and RectTransform through the A.MYA and A.BYA interfaces,
 * looking up both components lazily and caching them. Setting the main colour writes through to
 * the Image, while HeroFaceColor always reads magenta and ignores writes.
 */
using UnityEngine;
using UnityEngine.UI;
using AnimationSupport;

[RequireComponent(typeof(Image))]
public class TargetImage : MonoBehaviour, A.MYA, A.BYA
{
	private Image _target;
	private RectTransform _rectTransform;

	/// <summary>
	/// Unity's null check is also true for a destroyed component, so the lookup runs again then.
	/// </summary>
	private Image Target
	{
		get
		{
			if (_target == null)
			{
				_target = GetComponent<Image>();
			}
			return _target;
		}
	}

	private RectTransform RectTransform
	{
		get
		{
			if (_rectTransform == null)
			{
				_rectTransform = GetComponent<RectTransform>();
			}
			return _rectTransform;
		}
	}

	public RectTransform Anchor => RectTransform;

	public Color MainColor
	{
		get { return Target.color; }
		set { Target.color = value; }
	}

	public Color HeroFaceColor
	{
		get { return Color.magenta; }
		set { }
	}

	public void SetMainColor(AnimationRoot root, Color color)
	{
		MainColor = color;
	}

	public void SetHeroFaceColor(AnimationRoot root, Color color)
	{
		HeroFaceColor = color;
	}

	public void ReleaseColor(AnimationRoot root)
	{
	}

	/// <summary>
	/// Returns the same RectTransform as Anchor.
	/// </summary>
	public RectTransform Transform => RectTransform;
}
