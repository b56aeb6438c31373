/*
 * Supplies a per-font glyph atlas service and the renderer that fills it. DynamicFontManager is a
 * single persistent object, found by tag or made from a Resources prefab, that gives each
 * DynamicFont one Atlas, clears the atlases' request logs every Update and asks them to restore
 * themselves after the application resumes. DynamicFont lazily opens its font data as an
 * Alt.NETType face on a library shared by all fonts, loads glyphs from itself or its fallbacks,
 * and renders each into a padded texture whose red channel holds coverage and whose green channel
 * falls off with distance from covered pixels. GlyphKey builds the integer key used by both the
 * advance cache and the atlas table.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace A {
    [ExecuteInEditMode]
    public sealed class DynamicFontManager : MonoBehaviour {
        /// <summary>
        /// Current manager; Instance and Acquire look for or create a new one whenever it is
        /// missing, destroyed or inactive.
        /// </summary>
        private static DynamicFontManager instance;
        /// <summary>
        /// One atlas per font; atlasList holds the same atlases for the index loops in Update and
        /// RestoreAtlases.
        /// </summary>
        private readonly Dictionary<DynamicFont, Atlas> atlases = new Dictionary<DynamicFont, Atlas>();
        private readonly List<Atlas> atlasList = new List<Atlas>();
        [FormerlySerializedAs("KA")]
        public Material fontMaterial;
        [FormerlySerializedAs("AA")]
        public Material blitMaterial;
        [FormerlySerializedAs("FA")]
        public Shader shader;
        [FormerlySerializedAs("IA")]
        public bool firstOption;
        [FormerlySerializedAs("JA")]
        public bool secondOption;
        
        public static DynamicFontManager Instance {
            get {
                EnsureInstance();
                return instance;
            }
        }
        
        public static bool IsReady {
            get {
                return instance != null && instance.IsActive;
            }
        }
        
        /// <summary>
        /// Only the stored instance with an object active in the hierarchy counts; IsReady applies
        /// this to whatever instance is stored.
        /// </summary>
        public bool IsActive {
            get {
                return this == instance && gameObject != null && gameObject.activeInHierarchy;
            }
        }
        
        /// <summary>
        /// Releases all atlases; the static slot is cleared only if it still points here, so
        /// destroying a stray copy leaves the live manager in place.
        /// </summary>
        [UsedImplicitly]
        private void OnDestroy() {
            if (instance == this) {
                instance = null;
            }
            Clear();
        }
        
        [UsedImplicitly]
        private void Update() {
            for (int i = 0; i < atlasList.Count; i++) {
                atlasList[i].ClearRequests();
            }
        }

        [UsedImplicitly]
        private void OnApplicationPause(bool paused) {
            if (paused) return;

            // re-acquire contexts
            StartCoroutine(RestoreAtlases());
        }

        private IEnumerator RestoreAtlases() {
            // wait a second to make sure everything is done loading
            yield return new OLA(1f);
            for (int i = 0; i < atlasList.Count; i++) {
                atlasList[i].Restore();
            }
        }
        
        [ContextMenu("Reset")]
        public void Clear() {
            foreach (Atlas item in atlases.Values) {
                item.Release();
            }
            atlases.Clear();
            atlasList.Clear();
        }

        [ContextMenu("Flush")]
        public void FlushAll() {
            foreach (Atlas item in atlases.Values) {
                item.Reset(true, false);
            }
        }
        
        [ContextMenu("Invalidate")]
        public void Invalidate() {
            if (this == instance) {
                instance = null;
            }
        }
        
        /// <summary>
        /// Returns null for a null font. Without a ready manager it returns a new Atlas(null),
        /// which is not cached and whose lookups always fail. Otherwise the font's cached atlas is
        /// returned, or a new one is built and registered in both collections.
        /// </summary>
        public static Atlas Acquire(DynamicFont font) {
            EnsureInstance();
            if (font == null) return null;
            if (!IsReady) return new Atlas(null);
            Atlas atlas;
            if (Instance.atlases.TryGetValue(font, out atlas)) return atlas;
            atlas = new Atlas(font);
            Instance.atlases[font] = atlas;
            Instance.atlasList.Add(atlas);
            return atlas;
        }

        /// <summary>
        /// Tries the stored instance, then tagged objects, and only then instantiates the prefab;
        /// that copy is kept across scene loads and marked not to be saved in the editor or in
        /// builds.
        /// </summary>
        private static void EnsureInstance() {
            if (IsReady) return;
            instance = null;
            FindExisting();
            if (IsReady) return;
            GameObject manager = Instantiate(Resources.Load<GameObject>("DynamicFont/FontManager"));
            if (manager != null) {
                manager.name = "FontManager";
                manager.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
                DontDestroyOnLoad(manager);
                instance = manager.GetComponent<DynamicFontManager>();
            }
        }

        /// <summary>
        /// Objects tagged FontManager without an active manager component are destroyed; any active
        /// one becomes the instance, the last found winning when there are several.
        /// </summary>
        public static void FindExisting() {
            List<GameObject> stale = new List<GameObject>();
            foreach (GameObject candidate in GameObject.FindGameObjectsWithTag("FontManager")) {
                DynamicFontManager manager = candidate.GetComponent<DynamicFontManager>();
                if (manager == null || !manager.gameObject.activeInHierarchy) {
                    stale.Add(candidate);
                } else {
                    instance = manager;
                    manager.name = "FontManager";
                }
            }
            foreach (GameObject item in stale) {
                Destroy(item);
            }
        }

        /// <summary>
        /// Returns the dictionary's live key collection, not a copy.
        /// </summary>
        public IEnumerable<DynamicFont> GetFonts() {
            return atlases.Keys;
        }
    }
    
    // Represents a bunch of glyphs stored in a truetype font
    public sealed class DynamicFont : ScriptableObject {
        [FormerlySerializedAs("I")]
        public TextAsset fontData;
        /// <summary>
        /// Multiplier on the requested pixel size whenever this font supplies a glyph, including as
        /// another font's fallback.
        /// </summary>
        [FormerlySerializedAs("Z")]
        public float scale = 1;
        [FormerlySerializedAs("KA")]
        public float verticalOffset;
        /// <summary>
        /// Starting edge length of this font's atlas; Atlas halves it when VCA.AA is false.
        /// </summary>
        [FormerlySerializedAs("AA")]
        public int atlasSize = 512;
        /// <summary>
        /// Fonts tried in list order when this one lacks a glyph; their own fallback lists are not
        /// consulted.
        /// </summary>
        [FormerlySerializedAs("FA")]
        public List<DynamicFont> fallbacks = new List<DynamicFont>();
        /// <summary>
        /// Advance cache keyed by GlyphKey; only successful lookups are stored.
        /// </summary>
        private readonly Dictionary<int, int> advances = new Dictionary<int, int>();
        private Alt.NETType.ANT_Face face;
        private static Alt.NETType.ANT_Library library;
        /// <summary>
        /// Number of faces open on the shared library; the library is torn down only when this is
        /// zero.
        /// </summary>
        private static int faceCount;
        /// <summary>
        /// Result with a null texture, so IsEmpty is true.
        /// </summary>
        private static readonly RenderedGlyph Empty = new RenderedGlyph();
        
        public static event System.Action<DynamicFont> Changed;
        
        /// <summary>
        /// Ascender plus descender over units per em, divided by four, plus verticalOffset; 800,
        /// -200 and 1000 units give 600/1000/4 = 0.15 before the offset.
        /// </summary>
        public float Baseline {
            get {
                return (Face.ascender + Face.descender)/(float) Face.units_per_EM/4 + verticalOffset;
            }
        }

        /// <summary>
        /// Opens the face from the fontData bytes on first use and throws if the library rejects
        /// them; each opened face is counted and registers its own release on domain unload.
        /// </summary>
        private Alt.NETType.ANT_Face Face {
            get {
                if (face == null) {
                    if (Alt.NETType.ANT.ANT_New_Memory_Face(Library, fontData.bytes, fontData.bytes.Length, 0, ref face) != Alt.NETType.ANT_Error.ANT_Err_Ok)
                        throw new System.Exception("Could not create font " + fontData.name + "!");
                    faceCount++;
                    System.AppDomain.CurrentDomain.DomainUnload += OnDomainUnload;
                }
                return face;
            }
        }

        /// <summary>
        /// Releases the face and then runs the library release too, because the library handler may
        /// already have run and skipped teardown while this face was still counted.
        /// </summary>
        private void OnDomainUnload(object sender, System.EventArgs args) {
            System.AppDomain.CurrentDomain.DomainUnload -= OnDomainUnload;
            if (face != null) {
                Alt.NETType.ANT.ANT_Done_Face(ref face);
                face = null;
                faceCount--;
                OnLibraryUnload(sender, args);
            }
        }

        /// <summary>
        /// Initialized once for all fonts; failure throws, and release is registered for domain
        /// unload.
        /// </summary>
        private static Alt.NETType.ANT_Library Library {
            get {
                if (library == null) {
                    new FDF();
                    if (Alt.NETType.ANT.ANT_Init_AltNETType(ref library) != Alt.NETType.ANT_Error.ANT_Err_Ok)
                        throw new System.Exception("Could not init font renderer!");
                    System.AppDomain.CurrentDomain.DomainUnload += OnLibraryUnload;
                }
                return library;
            }
        }

        private static void OnLibraryUnload(object sender, System.EventArgs args) {
            System.AppDomain.CurrentDomain.DomainUnload -= OnLibraryUnload;
            if (library != null && faceCount == 0) {
                Alt.NETType.ANT.ANT_Done_AltNETType(ref library);
                library = null;
            }
        }

        /// <summary>
        /// Tries this font first and then each fallback in order, each at the requested size times
        /// that font's scale, so size 16 with scale 1.25 asks for 20 pixels. A font lacks the glyph
        /// when its character index is 0 or loading fails or throws. When every font fails, glyph
        /// is null and false is returned; on success the glyph is taken from the face that loaded
        /// it, and both callers release it with ANT_Done_Glyph.
        /// </summary>
        private bool TryLoadGlyph(int character, int fontSize, out Alt.NETType.ANT_Glyph glyph) {

            Alt.NETType.ANT_Face face = Face;
            float scale = this.scale;
            int which = 0;

            while (true) {
                int size = Mathf.RoundToInt(fontSize * scale);
                Alt.NETType.ANT.ANT_Set_Pixel_Sizes(face, size, size);
                int index = Alt.NETType.ANT.ANT_Get_Char_Index(face, character);
                try {
                    if (index != 0 && Alt.NETType.ANT.ANT_Load_Glyph(face, index, 2) == Alt.NETType.ANT_Error.ANT_Err_Ok)
                        break;
                } catch (System.Exception) {
                }
                if (which >= fallbacks.Count) {
                    glyph = null;
                    return false;
                }
                var other = fallbacks[which];
                face = other.Face;
                scale = other.scale;
                which += 1;
            }

            return Alt.NETType.ANT.ANT_Get_Glyph(face.glyph, out glyph) == Alt.NETType.ANT_Error.ANT_Err_Ok;
        }
        
        /// <summary>
        /// Rounds the glyph's advance X value to whole pixels and caches it under GlyphKey; a
        /// missing glyph returns 0 and is not cached, so it is looked up again next time.
        /// </summary>
        public int GetAdvance(int character, int size) {
            int advance;
            int key = GlyphKey(character, size);
            if (advances.TryGetValue(key, out advance)) return advance;
            Alt.NETType.ANT_Glyph glyph;
            if (TryLoadGlyph(character, size, out glyph)) {
                advance = (int)System.Math.Round(glyph.advance.X_int16p16_as_double);
                Alt.NETType.ANT.ANT_Done_Glyph(ref glyph);
                advances[key] = advance;
                return advance;
            }
            return 0;
        }

        /// <summary>
        /// Returns Empty when no font has the glyph or it does not convert to a bitmap glyph.
        /// Otherwise the bitmap is placed inside a border of padding pixels, 15% of the size
        /// rounded up, so size 10 gives 2 and a 6x8 bitmap becomes a 10x12 texture.
        /// </summary>
        public RenderedGlyph RenderGlyph(int character, int size, bool unused = false) {
            Alt.NETType.ANT_Glyph glyph;
            if (!TryLoadGlyph(character, size, out glyph)) {
                return Empty;
            }
            Alt.NETType.ANT.ANT_Glyph_To_Bitmap(ref glyph, Alt.NETType.ANT_Render_Mode.ANT_RENDER_MODE_NORMAL, null, true);
            var bitmapGlyph = glyph as Alt.NETType.ANT_BitmapGlyph;
            if (bitmapGlyph == null) {
                Alt.NETType.ANT.ANT_Done_Glyph(ref glyph);
                return Empty;
            }
            int padding = Mathf.CeilToInt(size*0.15f);
            var bitmap = bitmapGlyph.bitmap;
            // A zero-sized bitmap with an empty buffer is treated as one uncovered pixel, so a
            // blank glyph still yields a padded texture with no coverage.
            int sourceWidth = System.Math.Max(bitmap.width, 1), sourceHeight = System.Math.Max(bitmap.rows, 1);
            byte[] coverage = bitmap.buffer.Length > 0 ? bitmap.buffer : new byte[1];
            int width = sourceWidth + padding*2, height = sourceHeight + padding*2, count = width*height;
            // Two shorts per pixel hold the x and y distance to the nearest covered pixel found so
            // far, starting at width + height, which exceeds any distance inside the texture and
            // maps to alpha 0 if nothing is covered.
            short[] offsets = new short[count << 1];
            Color32[] colors = new Color32[count];
            short far = (short)(width + height);
            for (int pixel = 0; pixel < count; pixel++) {
                offsets[pixel << 1] = far;
                offsets[(pixel << 1) + 1] = far;
            }
            // Covered source pixels, shifted in by the padding, start at distance zero; in these
            // sums the addition binds before << 1, so target + x << 1 is the x slot of pixel
            // target + x.
            for (int y = 0; y < sourceHeight; y++) {
                int source = y*sourceWidth, target = (y + padding)*width + padding;
                for (int x = 0; x < sourceWidth; x++) {
                    if (coverage[source + x] > 0) {
                        int offset = target + x << 1;
                        offsets[offset] = 0;
                        offsets[offset + 1] = 0;
                    }
                }
            }
            int stride = width << 1;
            // Downward sweep: each row first takes the vector from the pixel above with one more
            // step in y, then passes vectors left to right and right to left with one more step in
            // x. Row 0 gets its horizontal passes in the upward sweep.
            for (int y = 1; y < height; y++) {
                int row = y*width;
                for (int x = 0; x < width; x++) {
                    int offset = row + x << 1;
                    Relax(offsets, offset, offsets[offset - stride], offsets[offset - stride + 1] + 1);
                }
                for (int x = 1; x < width; x++) {
                    int offset = row + x << 1;
                    Relax(offsets, offset, offsets[offset - 2] + 1, offsets[offset - 2 + 1]);
                }
                for (int x = width - 2; x >= 0; x--) {
                    int offset = row + x << 1;
                    Relax(offsets, offset, offsets[offset + 2] + 1, offsets[offset + 2 + 1]);
                }
            }
            // The upward sweep mirrors it from the row below, so each pixel ends with an
            // approximate nearest vector to a covered pixel in any direction.
            for (int y = height - 2; y >= 0; y--) {
                int row = y*width;
                for (int x = 0; x < width; x++) {
                    int offset = row + x << 1;
                    Relax(offsets, offset, offsets[offset + stride], offsets[offset + stride + 1] + 1);
                }
                for (int x = 1; x < width; x++) {
                    int offset = row + x << 1;
                    Relax(offsets, offset, offsets[offset - 2] + 1, offsets[offset - 2 + 1]);
                }
                for (int x = width - 2; x >= 0; x--) {
                    int offset = row + x << 1;
                    Relax(offsets, offset, offsets[offset + 2] + 1, offsets[offset + 2 + 1]);
                }
            }
            // Green holds the distance falloff; blue and alpha stay zero.
            for (int pixel = 0; pixel < count; pixel++) {
                short dx = offsets[pixel << 1], dy = offsets[(pixel << 1) + 1];
                colors[pixel] = new Color32(0, DistanceToAlpha(Mathf.Sqrt(dx*dx + dy*dy), padding), 0, 0);
            }
            // Red is then set to the raw coverage inside the source area; the padding keeps red at
            // 0.
            for (int y = 0; y < sourceHeight; y++) {
                int source = y*sourceWidth, target = (y + padding)*width + padding;
                for (int x = 0; x < sourceWidth; x++) {
                    int index = target + x;
                    Color32 color = colors[index];
                    color.r = coverage[source + x];
                    colors[index] = color;
                }
            }
            Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            texture.filterMode = FilterMode.Point;
            texture.SetPixels32(colors);
            texture.Apply();
            // Bounds start at the bitmap's left and top offsets pushed out by the padding and
            // carry a negative height, so they extend downward from the top edge.
            Rect bounds = new Rect(bitmapGlyph.left - padding, bitmapGlyph.top + padding, width, -height);
            int advance = (int)System.Math.Round(bitmapGlyph.advance.X_int16p16_as_double);
            Alt.NETType.ANT.ANT_Done_Glyph(ref glyph);
            return new RenderedGlyph {
                Texture = texture,
                Bounds = bounds,
                Padding = padding,
                Advance = advance
            };
        }
        
        /// <summary>
        /// Replaces the stored vector when the candidate is shorter, compared by squared length.
        /// </summary>
        private static void Relax(short[] offsets, int index, int dx, int dy) {
            short x = offsets[index], y = offsets[index + 1];
            if (dx*dx + dy*dy < x*x + y*y) {
                offsets[index] = (short)dx;
                offsets[index + 1] = (short)dy;
            }
        }
        
        /// <summary>
        /// Maps 0 to 255 and anything beyond range to 0; between, it falls off linearly against
        /// range + 1 and truncates, so with range 3 distance 1 gives 0.75 * 255 = 191 and distance
        /// 3 gives 63.
        /// </summary>
        private static byte DistanceToAlpha(float distance, float range) {
            if (distance <= 0) {
                return 255;
            } else if (distance > range) {
                return 0;
            } else {
                return (byte)((1 - distance/(range + 1))*255);
            }
        }
        
        /// <summary>
        /// Puts the size above the low 21 bits, which hold any Unicode code point up to 0x10FFFF:
        /// 'A' (65) at size 12 gives 65 + (12 &lt;&lt; 21) = 25165889.
        /// </summary>
        public static int GlyphKey(int character, int size) {
            return character + (size << 21);
        }
        
        /// <summary>
        /// Padded glyph texture with its placement and metrics; a null Texture marks a missing
        /// glyph.
        /// </summary>
        public struct RenderedGlyph {
            public Texture2D Texture;
            public Rect Bounds;
            public int Padding;
            public int Advance;
            
            public bool IsEmpty {
                get {
                    return Texture == null;
                }
            }
        }
    }
}
