using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace A
{
	/// <summary>
	/// Builds a widget's face from a shared template prefab placed under the widget. The copy is
	/// made once: a child already made from the template is reused.
	/// </summary>
	public static class QQF
	{
		public static Transform AA(Transform parent, DQF template)
		{
			Transform existing = parent.Find(template.I);
			if (existing != null)
			{
				return existing;
			}
			GameObject prefab = Resources.Load<GameObject>(template.I);
			if (prefab == null)
			{
				throw new InvalidOperationException("Template not found: " + template.I);
			}
			return Place(parent, prefab.transform, template.I);
		}

		public static Transform AA(Transform parent, RectTransform prefab)
		{
			return Place(parent, prefab, prefab.name);
		}

		private static Transform Place(Transform parent, Transform prefab, string name)
		{
			Transform copy = Object.Instantiate(prefab.gameObject).transform;
			copy.name = name;
			copy.SetParent(parent, false);
			RectTransform rect = copy as RectTransform;
			if (rect != null)
			{
				// The face fills the widget.
				rect.anchorMin = Vector2.zero;
				rect.anchorMax = Vector2.one;
				rect.offsetMin = Vector2.zero;
				rect.offsetMax = Vector2.zero;
			}
			return copy;
		}

		/// <summary>
		/// Removes a template copy: at once in the editor, at the end of the frame in play.
		/// </summary>
		public static void KA(GameObject instance)
		{
			if (Application.isPlaying)
			{
				Object.Destroy(instance);
			}
			else
			{
				Object.DestroyImmediate(instance);
			}
		}
	}
}
