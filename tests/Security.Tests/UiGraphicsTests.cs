using System.Collections.Generic;
using A;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    // The graphics helpers: a sprite's mesh data for bent images, and the remap, intersection and
    // triangulation math of masks and bars.
    [Collection("HostLoop")]
    public class UiGraphicsTests
    {
        [Fact]
        public void SpriteMeshMapsItsVerticesToItsUvsAndGivesTwoEdgeChains()
        {
            HostLoop.Reset();
            try
            {
                var texture = new Texture2D(256, 128);
                Sprite sprite = Sprite.Create(texture, new Rect(64, 32, 128, 64), new Vector2(0.5f, 0.5f), 100f);
                NLF.LLF mesh = NLF.AA(sprite);

                // A second call with the same sprite must return the very same object, not new
                // mesh data built again.
                Assert.Same(mesh, NLF.AA(sprite));
                Assert.Equal(mesh.KA.Length, mesh.AA.Length);
                // The index list holds whole triangles, so its length must be a multiple of three.
                Assert.Equal(0, mesh.FA.Length % 3);
                for (int i = 0; i < mesh.KA.Length; i++)
                {
                    Vector2 v = mesh.KA[i];
                    // Every vertex must map onto its UV through a per-axis scale JA and offset IA,
                    // to four decimal places.
                    Assert.Equal(mesh.AA[i].x, v.x * mesh.JA.x + mesh.IA.x, 4);
                    Assert.Equal(mesh.AA[i].y, v.y * mesh.JA.y + mesh.IA.y, 4);
                }
                // The test expects two points in each chain, with the first chain's first point
                // above its second and left of the other chain's first point.
                Assert.Equal(2, mesh.RA.Length);
                Assert.Equal(2, mesh.HA.Length);
                Assert.True(mesh.RA[0].y > mesh.RA[1].y);
                Assert.True(mesh.RA[0].x < mesh.HA[0].x);
            }
            finally
            {
                HostLoop.Reset();
            }
        }

        [Fact]
        public void RemapClampsOnlyWhenAskedAndPolygonsTriangulate()
        {
            Assert.Equal(250f, MathMx.Z(15f, 0f, 10f, 100f, 200f));
            Assert.Equal(200f, MathMx.I(15f, 0f, 10f, 100f, 200f));
            // Here (7 − 5) / (9 − 5) = 0.5, while 1 lies below 5 and is expected to give 0 rather
            // than −1.
            Assert.Equal(0.5f, MathMx.KA(7f, 5f, 9f));
            Assert.Equal(0f, MathMx.KA(1f, 5f, 9f));

            Vector2 hit;
            // A horizontal line through (0, 1) and a vertical line through (3, 0) cross at (3, 1).
            Assert.True(MathMx.CA(new Vector2(0f, 1f), Vector2.right, new Vector2(3f, 0f), Vector2.up, out hit));
            Assert.Equal(3f, hit.x, 4);
            Assert.Equal(1f, hit.y, 4);
            // The lines y = 0 and y = 1 are parallel, so no crossing is expected.
            Assert.False(MathMx.CA(Vector2.zero, Vector2.right, Vector2.up, Vector2.left, out hit));

            var square = new List<Vector2> { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
            var triangles = new List<int>();
            Assert.True(MathMx.WA(square, triangles));
            // A convex four-point polygon splits into two triangles, which makes six indices, each
            // naming one of the four points.
            Assert.Equal(6, triangles.Count);
            Assert.All(triangles, index => Assert.InRange(index, 0, 3));
        }

        // A left-aligned text on a canvas scaled by 2, in a font at size 20, with the font manager
        // the host makes.
        private static MyText ScaledText(string text, int letterSpacing, float outline)
        {
            var fonts = new GameObject("FontManager");
            fonts.tag = "FontManager";
            DynamicFontManager manager = fonts.AddComponent<DynamicFontManager>();
            manager.fontMaterial = manager.blitMaterial = new Material((Shader)null);
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            // At a scale factor of 2 each layout unit covers two pixels, which is why the outline
            // test doubles vertex distances.
            canvas.AddComponent<Canvas>().scaleFactor = 2f;
            var label = new GameObject("Label", typeof(RectTransform));
            label.transform.SetParent(canvas.transform, false);
            MyText myText = label.AddComponent<MyText>();
            DynamicFont font = ScriptableObject.CreateInstance<DynamicFont>();
            font.fontData = new TextAsset("font");
            myText.QF = font;
            myText.TI = 20;
            myText.TF = TextAnchor.UpperLeft;
            myText.LetterSpacing = letterSpacing;
            myText.LI = outline;
            myText.SI = text;
            return myText;
        }

        // Laid out at its preferred width, a spaced text draws inside that width.
        [Fact]
        public void ASpacedTextOnAScaledCanvasDrawsWithinItsPreferredWidth()
        {
            HostLoop.Reset();
            HostLoop.Start();
            try
            {
                MyText text = ScaledText("aaaaa", 10, 0f);
                float width = text.preferredWidth;
                text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40f);
                // The forced update rebuilds the mesh now, so its vertices reflect the sizes that
                // were just set.
                Canvas.ForceUpdateCanvases();

                Vector3[] vertices = text.canvasRenderer.mesh.vertices;
                // Five glyphs make five quads of four vertices each, 20 in all.
                Assert.Equal(20, vertices.Length);
                Rect rect = text.GetPixelAdjustedRect();
                // Letter spacing must not push any vertex, including the last glyph's, past the
                // preferred width.
                Assert.All(vertices, v => Assert.InRange(v.x, rect.xMin, rect.xMin + width));
            }
            finally
            {
                HostLoop.Reset();
            }
        }

        // Wrapped at a width, a spaced text draws inside its preferred height.
        [Fact]
        public void AWrappedSpacedTextOnAScaledCanvasDrawsWithinItsPreferredHeight()
        {
            HostLoop.Reset();
            HostLoop.Start();
            try
            {
                MyText text = ScaledText("aaa aaa", 10, 0f);
                text.XF = HorizontalWrapMode.Wrap;
                text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 120f);
                // The preferred height is read after the width is set, because wrapping depends on
                // that width.
                float height = text.preferredHeight;
                text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                Canvas.ForceUpdateCanvases();

                Rect rect = text.GetPixelAdjustedRect();
                Assert.All(text.canvasRenderer.mesh.vertices, v => Assert.InRange(v.y, rect.yMax - height, rect.yMax));
            }
            finally
            {
                HostLoop.Reset();
            }
        }

        // With a thin outline each glyph's quad covers as many pixels as the part of its atlas
        // cell it shows, across and down, so the glyph keeps its shape.
        [Fact]
        public void AnOutlinedGlyphQuadMatchesItsAtlasCell()
        {
            HostLoop.Reset();
            HostLoop.Start();
            try
            {
                MyText text = ScaledText("A", 0, 0.5f);
                text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f);
                text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40f);
                Canvas.ForceUpdateCanvases();

                Mesh mesh = text.canvasRenderer.mesh;
                Vector3[] v = mesh.vertices;
                Vector2[] uv = mesh.uv;
                // A single glyph gives a single quad, so the outline adds no quads of its own.
                Assert.Equal(4, v.Length);
                Texture atlas = text.mainTexture;
                // The UV span times the atlas size counts texels, and the vertex span times the
                // canvas scale counts pixels, so the two must agree.
                Assert.Equal(Mathf.Abs(uv[1].x - uv[0].x) * atlas.width, (v[1].x - v[0].x) * 2f, 3);
                Assert.Equal(Mathf.Abs(uv[2].y - uv[1].y) * atlas.height, (v[2].y - v[1].y) * 2f, 3);
            }
            finally
            {
                HostLoop.Reset();
            }
        }
    }
}
