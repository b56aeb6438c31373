/*
 * UI Graphic that builds its own mesh. It draws a triangle whose apex is at the top centre of the
 * rect and whose base lies at a height set by Height, extended sideways beyond the rect by Length.
 * Under the triangle it draws a quad down to the bottom edge. The quad's bottom corners use the
 * colour's alpha multiplied by Opacity, so the colour fades toward the bottom.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class NeatGradient : Graphic
    {
        [Range(0.0f, 1.0f)] public float Opacity = 0.2f;

        [Range(0.0f, 1.0f)] public float Height = 0.2f;

        [Range(0.0f, 1.0f)] public float Length = 0.2f;

        protected override void Awake()
        {
            // Set before base.Awake so that Unity uses the VertexHelper overload of
            // OnPopulateMesh.
            useLegacyMeshGeneration = false;
            base.Awake();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            var rect = GetPixelAdjustedRect();
            vh.Clear();
            var width = rect.xMax - rect.xMin;
            var height = rect.yMax - rect.yMin;
            var opaque = color;
            // For example, alpha 1 with Opacity 0.2 gives 0.2 on the bottom vertices.
            opaque.a = color.a*Opacity;
            vh.AddVert(new Vector3(rect.xMin + width / 2.0f, rect.yMax), color, Vector2.zero); // 0
            // The base line lies at height * (1 - Height) above the bottom; a 100-unit-tall rect
            // with Height 0.2 puts it 80 units up. With Length 0.2, a 100-unit-wide rect extends
            // the base 20 units past each side.
            vh.AddVert(new Vector3(rect.xMin - width * Length, rect.yMin + height * (1.0f - Height)), color, Vector2.zero); // 1;
            vh.AddVert(new Vector3(rect.xMax + width * Length, rect.yMin + height * (1.0f - Height)), color, Vector2.zero); // 2;
            vh.AddVert(new Vector3(rect.xMin, rect.yMin + height * (1.0f - Height)), color, Vector2.zero); // 3;
            vh.AddVert(new Vector3(rect.xMax, rect.yMin + height * (1.0f - Height)), color, Vector2.zero); // 4;
            vh.AddVert(new Vector3(rect.xMin, rect.yMin), opaque, Vector2.zero); // 5;
            vh.AddVert(new Vector3(rect.xMax, rect.yMin), opaque, Vector2.zero); // 6;
            vh.AddTriangle(0, 1, 2);
            // Triangles 3-4-5 and 4-5-6 together form the quad between the base line and the
            // bottom edge.
            vh.AddTriangle(3, 4, 5);
            vh.AddTriangle(4, 5, 6);
        }
    }
}
