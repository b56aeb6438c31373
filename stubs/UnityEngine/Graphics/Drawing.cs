// Stand-in of Unity's immediate drawing calls (Graphics, GL, GUI): nothing is drawn; only the
// render target and the GUI colour the game sets are kept.
using System;

namespace UnityEngine
{
    public static partial class Graphics
    {
        public static void SetRenderTarget(RenderTexture rt)
        {
            RenderTexture.active = rt;
        }

        /// <summary>
        /// Unity's Blit leaves dest as RenderTexture.active; here both overloads change nothing, so
        /// the active target stays as it was.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }

        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation)
        {
        }

        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color)
        {
        }

        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color, Material mat)
        {
        }
    }

    public static partial class GL
    {
        private static int depth;

        public static void PushMatrix()
        {
            depth++;
        }

        public static void PopMatrix()
        {
            if (depth == 0)
            {
                throw new InvalidOperationException("GL.PopMatrix without a matching GL.PushMatrix");
            }
            depth--;
        }

        public static void LoadPixelMatrix(float left, float right, float bottom, float top)
        {
        }

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }

    public partial class GUIContent
    {
        public static GUIContent none = new GUIContent();

        public GUIContent()
        {
            text = string.Empty;
        }

        public GUIContent(string text)
        {
            this.text = text;
        }

        public string text { get; set; }
    }

    public partial class GUIStyleState
    {
        public Texture2D background { get; set; }
    }

    public partial class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public sealed partial class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle();
    }

    public partial class GUI
    {
        private static GUISkin currentSkin;

        public static Color backgroundColor { get; set; } = Color.white;

        public static GUISkin skin
        {
            get
            {
                if (currentSkin == null)
                {
                    currentSkin = new GUISkin();
                }
                return currentSkin;
            }
            set { currentSkin = value; }
        }

        public static void Box(Rect position, GUIContent content)
        {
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
