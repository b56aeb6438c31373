using UnityEngine;

namespace A
{
	/// <summary>
	/// RectTransform layout helpers.
	/// </summary>
	public static class ZOF
	{
		/// <summary>
		/// Stretches the rect over its whole parent.
		/// </summary>
		public static void Z(RectTransform rect)
		{
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.one;
			rect.offsetMin = Vector2.zero;
			rect.offsetMax = Vector2.zero;
		}

		/// <summary>
		/// Bounds of the rect and its children in the space of another transform.
		/// </summary>
		public static Bounds FA(RectTransform rect, Transform space)
		{
			return RectTransformUtility.CalculateRelativeRectTransformBounds(space, rect);
		}

		/// <summary>
		/// Gives target the place source has in layout, with layout taken to cover target's
		/// parent. A direct child of layout passes on its anchors and offsets; a deeper one its
		/// bounds in layout.
		/// </summary>
		public static void AA(RectTransform target, RectTransform source, Transform layout)
		{
			if (source.parent == layout)
			{
				target.anchorMin = source.anchorMin;
				target.anchorMax = source.anchorMax;
				target.pivot = source.pivot;
				target.offsetMin = source.offsetMin;
				target.offsetMax = source.offsetMax;
				return;
			}

			Bounds bounds = FA(source, layout);
			RectTransform layoutRect = layout as RectTransform;
			Vector2 origin = layoutRect != null ? layoutRect.pivot : new Vector2(0.5f, 0.5f);
			target.anchorMin = origin;
			target.anchorMax = origin;
			target.pivot = new Vector2(0.5f, 0.5f);
			target.sizeDelta = bounds.size;
			target.anchoredPosition = bounds.center;
		}
	}
}
