// Stand-in of Unity's textures and sprites: sizes, formats and a plain in-memory pixel array.
// Nothing is uploaded or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8, ARGB4444, RGB24, RGBA32, ARGB32, RGB565, R16, DXT1, DXT5, RGBA4444, BGRA32,
        RHalf, RGHalf, RGBAHalf, RFloat, RGFloat, RGBAFloat,
        PVRTC_RGB2, PVRTC_RGBA2, PVRTC_RGB4, PVRTC_RGBA4, ETC_RGB4, ATC_RGB4, ATC_RGBA8,
        EAC_R, EAC_R_SIGNED, EAC_RG, EAC_RG_SIGNED, ETC_RGB4_3DS, ETC_RGBA8_3DS,
        ASTC_RGB_4x4, ASTC_RGB_5x5, ASTC_RGB_6x6, ASTC_RGB_8x8, ASTC_RGB_10x10, ASTC_RGB_12x12,
        ASTC_RGBA_4x4, ASTC_RGBA_5x5, ASTC_RGBA_6x6, ASTC_RGBA_8x8, ASTC_RGBA_10x10, ASTC_RGBA_12x12,
        DXT1Crunched, DXT5Crunched
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum RenderTextureFormat
    {
        ARGB32,
        Depth,
        ARGBHalf,
        Default
    }

    public enum RenderTextureReadWrite
    {
        Default,
        Linear,
        sRGB
    }

    public enum SpriteMeshType
    {
        FullRect,
        Tight
    }

    public partial class Texture : Object
    {
        private static long nextNativeId = 1;
        private long nativeId;

        protected int texWidth;
        protected int texHeight;

        public virtual int width
        {
            get { return texWidth; }
            set { texWidth = value; }
        }

        public virtual int height
        {
            get { return texHeight; }
            set { texHeight = value; }
        }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;

        // A number standing for the native texture: it stays the same while the texture lives and
        // becomes new when a render texture is created again.
        public IntPtr GetNativeTexturePtr()
        {
            if (nativeId == 0)
            {
                nativeId = nextNativeId++;
            }
            return new IntPtr(nativeId);
        }

        protected void ResetNativeTexture()
        {
            nativeId = 0;
        }
    }

    public partial class Texture2D : Texture
    {
        private Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false)
        {
        }

        /// <summary>
        /// The mipChain and linear flags are ignored here, whereas Unity uses them to build mipmaps
        /// and to choose the colour space of the texture.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            texWidth = Math.Max(0, width);
            texHeight = Math.Max(0, height);
            format = textureFormat;
            pixels = new Color32[texWidth * texHeight];
        }

        public TextureFormat format { get; private set; }

        public override int width
        {
            get { return texWidth; }
            set { throw new InvalidOperationException("A Texture2D keeps the size it was made with."); }
        }

        public override int height
        {
            get { return texHeight; }
            set { throw new InvalidOperationException("A Texture2D keeps the size it was made with."); }
        }

        public static Texture2D whiteTexture
        {
            // Each read builds a new texture here, whereas Unity returns one shared built-in white
            // texture.
            get
            {
                Texture2D texture = new Texture2D(4, 4);
                Color32[] white = new Color32[16];
                for (int i = 0; i < white.Length; i++)
                {
                    white[i] = new Color32(255, 255, 255, 255);
                }
                texture.SetPixels32(white);
                return texture;
            }
        }

        private int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % texWidth) + texWidth) % texWidth;
                y = ((y % texHeight) + texHeight) % texHeight;
            }
            else
            {
                x = Math.Min(Math.Max(x, 0), texWidth - 1);
                y = Math.Min(Math.Max(y, 0), texHeight - 1);
            }
            return y * texWidth + x;
        }

        public Color GetPixel(int x, int y)
        {
            if (pixels.Length == 0)
            {
                return Color.clear;
            }
            return pixels[Index(x, y)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= texWidth || y >= texHeight)
            {
                return;
            }
            pixels[y * texWidth + x] = color;
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            SetPixels32(0, 0, texWidth, texHeight, colors);
        }

        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int row = 0; row < blockHeight; row++)
            {
                for (int col = 0; col < blockWidth; col++)
                {
                    int px = x + col;
                    int py = y + row;
                    if (px >= 0 && py >= 0 && px < texWidth && py < texHeight)
                    {
                        pixels[py * texWidth + px] = colors[row * blockWidth + col];
                    }
                }
            }
        }

        // Raw data is read for the 8-bit formats; other formats leave the pixels as they are.
        public void LoadRawTextureData(byte[] data)
        {
            // Data too short for the format leaves the pixels unchanged here without any error,
            // unlike Unity, which reports that not enough data was given.
            int count = texWidth * texHeight;
            for (int i = 0; i < count; i++)
            {
                switch (format)
                {
                    case TextureFormat.RGBA32:
                        if (data.Length >= count * 4)
                        {
                            pixels[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
                        }
                        break;
                    case TextureFormat.ARGB32:
                        if (data.Length >= count * 4)
                        {
                            pixels[i] = new Color32(data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3], data[i * 4]);
                        }
                        break;
                    case TextureFormat.BGRA32:
                        if (data.Length >= count * 4)
                        {
                            pixels[i] = new Color32(data[i * 4 + 2], data[i * 4 + 1], data[i * 4], data[i * 4 + 3]);
                        }
                        break;
                    case TextureFormat.RGB24:
                        if (data.Length >= count * 3)
                        {
                            pixels[i] = new Color32(data[i * 3], data[i * 3 + 1], data[i * 3 + 2], 255);
                        }
                        break;
                    case TextureFormat.Alpha8:
                        if (data.Length >= count)
                        {
                            pixels[i] = new Color32(255, 255, 255, data[i]);
                        }
                        break;
                }
            }
        }

        // The active render target holds no pixels, so what is read back is transparent.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            ReadPixels(source, destX, destY, true);
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            int w = (int)source.width;
            int h = (int)source.height;
            for (int row = 0; row < h; row++)
            {
                for (int col = 0; col < w; col++)
                {
                    SetPixel(destX + col, destY + row, Color.clear);
                }
            }
        }

        /// <summary>
        /// Nothing is uploaded here, whereas Unity copies the pixels set before to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        /// <summary>
        /// makeNoLongerReadable is ignored, so the pixels stay readable here, unlike Unity, where
        /// reading the texture afterwards fails.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }
    }

    public partial class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> temporaries = new List<RenderTexture>();
        private bool created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            // readWrite is ignored here, whereas Unity uses it to choose between linear and sRGB
            // reads and writes.
            texWidth = width;
            texHeight = height;
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool useMipMap { get; set; }

        public bool Create()
        {
            if (!created)
            {
                created = true;
                ResetNativeTexture();
            }
            return true;
        }

        public bool IsCreated()
        {
            return created;
        }

        public void Release()
        {
            created = false;
        }

        public void DiscardContents()
        {
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);
        }

        /// <summary>
        /// Each call makes and keeps a new texture here, whereas Unity may hand back one released
        /// earlier with matching settings from its pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            RenderTexture texture = new RenderTexture(width, height, depthBuffer, format);
            texture.Create();
            temporaries.Add(texture);
            return texture;
        }

        /// <summary>
        /// The texture is released at once here, whereas Unity returns it to its pool for later
        /// GetTemporary calls.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && temporaries.Remove(temp))
            {
                temp.Release();
            }
        }
    }

    public partial class Sprite : Object
    {
        public Sprite()
        {
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }

        // The size in world units, centred so that the pivot sits at the origin.
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
        }

        // The pivot is given normalised in the rect and kept in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            // extrude and meshType are ignored, so vertices is always the full-rect quad, while
            // Unity builds an outline mesh for SpriteMeshType.Tight.
            if (texture == null)
            {
                return null;
            }
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.pixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
            sprite.border = border;
            return sprite;
        }
    }
}

namespace UnityEngine.Sprites
{
    public static partial class DataUtility
    {
        // The sprite's rect as fractions of its texture: (xMin, yMin, xMax, yMax).
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            if (sprite == null || sprite.texture == null || sprite.texture.width == 0 || sprite.texture.height == 0)
            {
                return new Vector4(0f, 0f, 0f, 0f);
            }
            Rect r = sprite.textureRect;
            float w = sprite.texture.width;
            float h = sprite.texture.height;
            return new Vector4(r.xMin / w, r.yMin / h, r.xMax / w, r.yMax / h);
        }

        // The rect less its border (left, bottom, right, top), as fractions of the texture.
        public static Vector4 GetInnerUV(Sprite sprite)
        {
            if (sprite == null || sprite.texture == null || sprite.texture.width == 0 || sprite.texture.height == 0)
            {
                return new Vector4(0f, 0f, 0f, 0f);
            }
            Rect r = sprite.textureRect;
            Vector4 b = sprite.border;
            float w = sprite.texture.width;
            float h = sprite.texture.height;
            return new Vector4((r.xMin + b.x) / w, (r.yMin + b.y) / h, (r.xMax - b.z) / w, (r.yMax - b.w) / h);
        }

        // Packed sprites are not trimmed, so there is no padding.
        public static Vector4 GetPadding(Sprite sprite)
        {
            return new Vector4(0f, 0f, 0f, 0f);
        }

    }
}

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
