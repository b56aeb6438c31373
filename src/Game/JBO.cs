/*
 * Builds a UI mesh of a triangle sitting on a rectangle whose bottom edge fades out, rebuilt
 * whenever Unity repopulates the graphic's vertices.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public sealed class JBO : Graphic
    {
        [Range(0, 1)]
        public float Z = 0.2f;
        [Range(0, 1)]
        public float I = 0.2f;
        [Range(0, 1)]
        public float CO = 0.2f;

        protected override void Awake()
        {
            useLegacyMeshGeneration = false;
            base.Awake();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            var pixelAdjustedRect = GetPixelAdjustedRect();

            vh.Clear();

            float width = pixelAdjustedRect.xMax - pixelAdjustedRect.xMin;
            float height = pixelAdjustedRect.yMax - pixelAdjustedRect.yMin;
            Color color3 = color;
            // Only the two bottom corners use this colour, so Z sets how far the rectangle fades
            // toward its lower edge: a colour alpha of 1 with Z at 0.2 gives 0.2 there.
            color3.a = color.a * Z;
            vh.AddVert(new Vector3(pixelAdjustedRect.xMin + width/2, pixelAdjustedRect.yMax), color, Vector2.zero);
            vh.AddVert(new Vector3(pixelAdjustedRect.xMin - width * CO, pixelAdjustedRect.yMin + height*(1 - I)), color, Vector2.zero);
            vh.AddVert(new Vector3(pixelAdjustedRect.xMax + width * CO, pixelAdjustedRect.yMin + height*(1-I)), color, Vector2.zero);
            vh.AddVert(new Vector3(pixelAdjustedRect.xMin, pixelAdjustedRect.yMin + height * (1 - I)), color, Vector2.zero);
            vh.AddVert(new Vector3(pixelAdjustedRect.xMax, pixelAdjustedRect.yMin + height * (1 - I)), color, Vector2.zero);
            vh.AddVert(new Vector3(pixelAdjustedRect.xMin, pixelAdjustedRect.yMin), color3, Vector2.zero);
            vh.AddVert(new Vector3(pixelAdjustedRect.xMax, pixelAdjustedRect.yMin), color3, Vector2.zero);

            // Indices 0–2 form the triangle; 3–6 are the rectangle's corners, split into two
            // triangles.
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(3, 4, 5);
            vh.AddTriangle(4, 5, 6);

        }
    }
}
