// Stand-in of UnityEngine.Sprite: members the game calls.
namespace UnityEngine
{
    public partial class Sprite
    {
        // The mesh of a full-rect sprite: one quad, in units around the pivot.
        public Vector2[] vertices
        {
            get
            {
                float x0 = -pivot.x / pixelsPerUnit, y0 = -pivot.y / pixelsPerUnit;
                float x1 = (rect.width - pivot.x) / pixelsPerUnit, y1 = (rect.height - pivot.y) / pixelsPerUnit;
                return new[] { new Vector2(x0, y1), new Vector2(x1, y1), new Vector2(x0, y0), new Vector2(x1, y0) };
            }
        }

        public Vector2[] uv
        {
            get
            {
                Vector4 o = UnityEngine.Sprites.DataUtility.GetOuterUV(this);
                return new[] { new Vector2(o.x, o.w), new Vector2(o.z, o.w), new Vector2(o.x, o.y), new Vector2(o.z, o.y) };
            }
        }

        public ushort[] triangles
        {
            get { return new ushort[] { 0, 1, 2, 2, 1, 3 }; }
        }
    }
}

namespace UnityEngine
{
    public partial class GUIUtility
    {
        // The system clipboard: kept in memory.
        public static string systemCopyBuffer { get; set; } = string.Empty;
    }
}
