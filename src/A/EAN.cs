/*
 * Helpers that place glyphs into a Unity UI mesh. Z shifts a pen position to match a text anchor,
 * and BV writes one glyph as a four-vertex quad and moves the pen past it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A {
    public static class EAN {

        /// <summary>
        /// One shared quad that every BV call overwrites before handing it to the vertex helper.
        /// </summary>
        private static readonly UIVertex[] Quad = new[] {
            UIVertex.simpleVert,
            UIVertex.simpleVert,
            UIVertex.simpleVert,
            UIVertex.simpleVert
        };

        /// <summary>
        /// Upper anchors leave y alone, middle moves down half of dy and lower moves down all of
        /// it; x works the same way for left, centre and right. With dy 100 and a middle anchor, y
        /// drops by 50.
        /// </summary>
        public static void Z(TextAnchor alignment, ref Vector3 pos, float dx, float dy)
        {
            switch (alignment) {
            case TextAnchor.MiddleLeft:
            case TextAnchor.MiddleCenter:
            case TextAnchor.MiddleRight:
                pos.y -= dy * 0.5f;
                break;

            case TextAnchor.LowerLeft:
            case TextAnchor.LowerCenter:
            case TextAnchor.LowerRight:
                pos.y -= dy;
                break;
            }

            switch (alignment) {
            case TextAnchor.UpperCenter:
            case TextAnchor.MiddleCenter:
            case TextAnchor.LowerCenter:
                pos.x += dx * 0.5f;
                break;

            case TextAnchor.UpperRight:
            case TextAnchor.MiddleRight:
            case TextAnchor.LowerRight:
                pos.x += dx;
                break;
            }
        }

        /// <summary>
        /// Corners come from the rect in lg.Z divided by scale and offset by the pen; texture
        /// coordinates come from lg.I; the pen then advances by lg.BV over scale.
        /// </summary>
        public static void BV(JFN.CFN lg, float scale, Color color, VertexHelper vh, ref Vector3 pos)
        {
            Quad[0].position = new Vector3(lg.Z.xMin, lg.Z.yMin) / scale + pos;
            Quad[1].position = new Vector3(lg.Z.xMax, lg.Z.yMin) / scale + pos;
            Quad[2].position = new Vector3(lg.Z.xMax, lg.Z.yMax) / scale + pos;
            Quad[3].position = new Vector3(lg.Z.xMin, lg.Z.yMax) / scale + pos;

            // Texture rows are swapped against the position rows, so the bottom corners take the
            // yMax texture edge.
            Quad[0].uv0 = new Vector3(lg.I.xMin, lg.I.yMax);
            Quad[1].uv0 = new Vector3(lg.I.xMax, lg.I.yMax);
            Quad[2].uv0 = new Vector3(lg.I.xMax, lg.I.yMin);
            Quad[3].uv0 = new Vector3(lg.I.xMin, lg.I.yMin);

            Quad[0].color = color;
            Quad[1].color = color;
            Quad[2].color = color;
            Quad[3].color = color;

            vh.AddUIVertexQuad(Quad);

            pos.x += lg.BV / scale;
        }
    }
}
