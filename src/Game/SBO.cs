/*
 * Draws a rectangle whose texture coordinates pulse in scale and rotate over time. Update marks
 * the vertices dirty every frame, so OnPopulateMesh rebuilds the quad from the time read from
 * CPY.AO.VO. Each corner's uv0 passes through TransformUV, while uv1 keeps the plain 0–1 corners.
 * The phase offset is random for each instance unless PO is set.
 */
using JetBrains.Annotations;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public sealed class SBO : Graphic
    {
        public Sprite Z;
        public Vector2 I;
        public Vector2 CO;

        public float OO;
        public float YO;
        public float ZO;
        public bool PO;

        /// <summary>
        /// Offset added to both the scale and rotation angles: a value from 0 to 6.28 (about one
        /// full turn), or 0 when PO is true.
        /// </summary>
        private float phase;

        /// <summary>
        /// One buffer shared by every instance; OnPopulateMesh rewrites the position, colour, uv0
        /// and uv1 of all four entries before each use.
        /// </summary>
        private static readonly UIVertex[] s_vertices = new[] { UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert };

        protected override void Awake()
        {
            useLegacyMeshGeneration = false;
            phase = PO ? 0 : UnityEngine.Random.Range(0f, 6.28f);
        }

        [UsedImplicitly]
        private void Update()
        {
            SetVerticesDirty();
        }

        public override Texture mainTexture
        {
            get
            {
                // With no sprite, the built-in white texture is used.
                return Z == null ? s_WhiteTexture : Z.texture;
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            var pixelAdjustedRect = GetPixelAdjustedRect();

            double time = CPY.AO.VO;
            // Scale swings around 0.75 by plus or minus YO at angular rate OO; YO at 0.1 keeps it
            // between 0.65 and 0.85.
            float scale = (float)(3.0 / 4 + YO * Math.Sin(time * OO + phase));
            float cosRot = (float)(Math.Cos(time * ZO + phase));
            float sinRot = (float)(Math.Sin(time * ZO + phase));

            // Corners run bottom-left, top-left, top-right, bottom-right, matching the uv order
            // below.
            s_vertices[0].position = new Vector3(pixelAdjustedRect.xMin, pixelAdjustedRect.yMin);
            s_vertices[1].position = new Vector3(pixelAdjustedRect.xMin, pixelAdjustedRect.yMax);
            s_vertices[2].position = new Vector3(pixelAdjustedRect.xMax, pixelAdjustedRect.yMax);
            s_vertices[3].position = new Vector3(pixelAdjustedRect.xMax, pixelAdjustedRect.yMin);

            s_vertices[0].color = color;
            s_vertices[1].color = color;
            s_vertices[2].color = color;
            s_vertices[3].color = color;

            var uv1 = TransformUV(new Vector2(0f, 0f), scale, sinRot, cosRot);
            var uv2 = TransformUV(new Vector2(0f, 1f), scale, sinRot, cosRot);
            var uv3 = TransformUV(new Vector2(1f, 1f), scale, sinRot, cosRot);
            var uv4 = TransformUV(new Vector2(1f, 0f), scale, sinRot, cosRot);

            s_vertices[0].uv0 = uv1;
            s_vertices[1].uv0 = uv2;
            s_vertices[2].uv0 = uv3;
            s_vertices[3].uv0 = uv4;

            s_vertices[0].uv1 = new Vector2(0f, 0f);
            s_vertices[1].uv1 = new Vector2(0f, 1f);
            s_vertices[2].uv1 = new Vector2(1f, 1f);
            s_vertices[3].uv1 = new Vector2(1f, 0f);

            vh.Clear();
            vh.AddUIVertexQuad(s_vertices);
        }

        private Vector2 TransformUV(Vector2 v0, float scale, float sinRot, float cosRot)
        {
            Vector2 pos = new Vector2(v0.x * I.x, v0.y * I.y) + CO;

            pos = pos * 2 - Vector2.one;
            pos *= scale;

            pos = new Vector2(cosRot * pos.x - sinRot * pos.y + 1,
                sinRot * pos.x + cosRot * pos.y + 1) * 0.5f;

            return pos;
        }
    }
}
