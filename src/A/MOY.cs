/*
 * Draws a UI quad whose top-left corner moves right and bottom-right corner moves left by height
 * times OO, with optional colours for those two corners. Mode picks which corners slant. DO can
 * replace the base and ZO colours from a palette that is loaded once and shared by every instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    [AddComponentMenu(menuName: "UI/Slanted Quad")]
    public sealed class MOY : MaskableGraphic
    {
        public Mode CO;
        public float OO = .5f;
        public bool YO;
        public Color ZO = Color.white;
        public bool PO;
        public Color NO = Color.white;
        public ButtonColor AO;

        private static ButtonsColorPalette buttonColors;

        /// <summary>
        /// Shared by all instances and rewritten on every mesh build.
        /// </summary>
        private static readonly UIVertex[] Vertices = {
            UIVertex.simpleVert,
            UIVertex.simpleVert,
            UIVertex.simpleVert,
            UIVertex.simpleVert
        };

        protected override void Awake()
        {
            useLegacyMeshGeneration = false;
            base.Awake();

            ApplyButtonColor();
        }

        [ContextMenu("Update colors")]
        private void ApplyButtonColor()
        {
            // The default ButtonColor keeps the colours set in the inspector.
            if (AO != default(ButtonColor))
            {
                DO(AO);
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            var rect = GetPixelAdjustedRect();
            Vertices[0].position = new Vector3(x: rect.xMin, y: rect.yMin);
            // Mode.CO keeps the left edge straight and Mode.I keeps the right edge straight, while
            // Mode.Z slants both; with height 100 and OO .5, the top-left x moves in by 50.
            Vertices[1].position = new Vector3(x: rect.xMin + (CO != Mode.CO ? rect.height * OO : 0), y: rect.yMax);
            Vertices[2].position = new Vector3(x: rect.xMax, y: rect.yMax);
            Vertices[3].position = new Vector3(x: rect.xMax - (CO != Mode.I ? rect.height * OO : 0), y: rect.yMin);

            // Bottom-left always takes color; top-right follows top-left when YO is set and
            // bottom-right otherwise.
            var topLeft = YO ? ZO : color;
            var bottomRight = PO ? NO : color;

            Vertices[0].color = color;
            Vertices[1].color = topLeft;
            Vertices[2].color = YO ? topLeft : bottomRight;
            Vertices[3].color = bottomRight;

            vh.Clear();
            vh.AddUIVertexQuad(verts: Vertices);
        }

        public void DO(ButtonColor buttonColor)
        {
            // The palette is loaded on first use and later calls reuse it.
            if (buttonColors == null)
            {
                buttonColors = Resources.Load<ButtonsColorPalette>(path: ZXR.VA("_ButtonColors", null));
            }

            var b = buttonColors.ColorsFor(buttonColor);
            // ZO shows on the quad only when YO is set.
            color = b.ColorForEnabled;
            ZO = b.ColorForDisabled;
            // A ColorByPress on the same object gets the same base colour.
            var backGround = GetComponent<ColorByPress>();

            if (backGround != null)
            {
                backGround.CacheColorFromInspector(color);
            }
        }

        public enum Mode
        {
            Z,
            I,
            CO
        }
    }
}
