/*
 * Layout helpers for UI RectTransforms: anchoring to the parent's centre or stretching over it,
 * zeroing offsets, placing one rect over another, and measuring the combined bounds of a rect and
 * its children.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Quanta.Client.Mono.UI.Utility
{
    public static class RectTransformExtensions
    {
        public static void SetPivotToCenter([NotNull] this RectTransform rectTransform)
        {
            // Moves the anchors, not the pivot, to the parent's centre.
            rectTransform.anchorMin = Vector2.one * 0.5f;
            rectTransform.anchorMax = Vector2.one * 0.5f;
        }

        public static void SetToFill([NotNull] this RectTransform rectTransform)
        {
            // Combined with ResetOffsets, this makes the rect cover its parent exactly.
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
        }

        public static void ResetOffsets([NotNull] this RectTransform rectTransform)
        {
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
        }

        public static void FitTo([NotNull] this RectTransform from, [NotNull] RectTransform to, [NotNull] Transform relativeTo)
        {
            // With both anchors at one point, sizeDelta equals the actual size, so copying to's
            // rect size gives the same width and height.
            from.SetPivotToCenter();
            from.sizeDelta = to.rect.size;
            from.pivot = to.pivot;
            // localPosition is measured in from's parent space, so the placement matches only when
            // relativeTo is that parent.
            var vector = relativeTo.transform.InverseTransformPoint(to.position);
            from.transform.localPosition = vector;
        }

        public static Bounds GetRelativeRectTransformBounds([NotNull] this RectTransform rectTransform, [NotNull] RectTransform relativeTo)
        {
            var list = new System.Collections.Generic.List<Bounds>();
            // The result includes the rect itself and inactive children, so the list is never
            // empty and list[0] exists.
            var componentsInChildren = rectTransform.GetComponentsInChildren<RectTransform>(true);
            foreach (var rectTransform2 in componentsInChildren)
            {
                var item = RectTransformUtility.CalculateRelativeRectTransformBounds(relativeTo, rectTransform2);
                list.Add(item);
            }
            var bounds = list[0];
            for (var i = 1; i < list.Count; i++)
            {
                // Each step grows the box to cover the next bounds, ending with the smallest box
                // around them all.
                bounds.Encapsulate(list[i]);
            }
            return bounds;
        }
    }
}
