using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Transparent UI image raycast target that returns true for raycast source check, depending on how closely we click to its center.
/// </summary>
public sealed class RaycastCanvasPanel : Graphic, ICanvasRaycastFilter
{
    [UsedImplicitly] public bool Circular;

    protected override void Awake()
    {
        base.Awake();
        this.useLegacyMeshGeneration = false;
    }

    // Let's not bother drawing the icon.
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }

    /// <summary>
    /// Return true if the raycast should be a valid hit, otherwise false.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        if (!this.Circular)
        {
            return true;
        }

        // Maps the point to -1..1 on each axis of the rect, so the hit area is the ellipse
        // inscribed in it.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, sp, eventCamera, out var point);
        var centerCoordinate = Rect.PointToNormalized(rectTransform.rect, point) * 2f - Vector2.one;
        return centerCoordinate.magnitude <= 1f;
    }
}
