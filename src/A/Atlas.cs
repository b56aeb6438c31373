/*
 * Keeps a render-texture atlas of glyphs for one DynamicFont and hands out their UV rectangles and
 * metrics. TryGetGlyph looks up a key built by DynamicFont.GlyphKey and, on a miss, AddCharacters
 * renders the glyph through the font, finds space with the Node packing tree and blits it into the
 * texture. When the packer runs out of room, Reset grows the texture and empties the packer and
 * glyph table, and the requests logged since the manager's last Update are replayed into the
 * larger atlas. Restore rebuilds everything when the native texture has been lost.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace A {
    // Represents a bunch of glyphs rendered into a texture atlas
    public sealed class Atlas {
        public Material FontMaterial { get; private set; }
        private readonly DynamicFont font;
        /// <summary>
        /// Every AddCharacters call made outside a rebuild since the manager last cleared the log;
        /// they are replayed in order after the atlas grows.
        /// </summary>
        private readonly List<Request> requests = new List<Request>();
        /// <summary>
        /// Current pixel size; it starts at the font's atlasSize (halved when VCA.AA is false) and
        /// changes only through Grow.
        /// </summary>
        private int width, height;
        private RenderTexture texture;
        /// <summary>
        /// Native handle captured in Reset; Restore compares it with the texture's current handle
        /// to detect a lost GPU resource.
        /// </summary>
        private IntPtr nativeTexture;
        private Node packer;
        private Dictionary<int, GlyphInfo> glyphs;
        /// <summary>
        /// True while logged requests are replayed, which stops them from being logged again and
        /// makes a full packer skip the glyph instead of growing once more.
        /// </summary>
        private bool rebuilding;
        
        /// <summary>
        /// With a null font the size is 0 and Reset returns early, so the texture, packer and glyph
        /// table stay null; TryGetGlyph and AddCharacters check the font first for that reason.
        /// </summary>
        public Atlas(DynamicFont font) {
            this.font = font;
            int size;
            if (font == null) {
                size = 0;
            } else if (VCA.AA) {
                size = font.atlasSize;
            } else {
                size = font.atlasSize / 2;
            }
            width = size;
            height = size;
            rebuilding = false;
            Reset(false, false);
        }
        
        public static event Action<DynamicFont> Rebuilt;
        
        /// <summary>
        /// Upper bound Grow applies to each side.
        /// </summary>
        public int MaxSize {
            get {
                return VCA.AA ? 2048 : 1024;
            }
        }
        
        public float AspectRatio {
            get {
                return (float) width/height;
            }
        }
        
        public void Release() {
            if (texture != null) {
                UnityEngine.Object.DestroyImmediate(texture);
                texture = null;
            }
            if (FontMaterial != null) {
                UnityEngine.Object.DestroyImmediate(FontMaterial);
                FontMaterial = null;
            }
        }
        
        /// <summary>
        /// Rebuilds the atlas from empty: the packer and glyph table are replaced, so every earlier
        /// placement is forgotten and glyphs must be added again. With grow set, the texture is
        /// recreated at the size Grow picks; otherwise the existing texture is reused and only
        /// cleared.
        /// </summary>
        public void Reset(bool notify, bool grow = false) {
            if (font == null) return;
            if (grow) {
                // The texture may still be the active render target, so it is detached before
                // being destroyed.
                RenderTexture.active = null;
                UnityEngine.Object.DestroyImmediate(texture);
                texture = null;
                Grow();
            }
            if (texture == null) {
                texture = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32) {
                    name = font.name
                };
                texture.Create();
            }
            texture.DiscardContents();
            // Clears old glyph pixels by drawing a newly made 16x16 texture across the whole
            // target with a Color.clear tint through the blit material.
            Texture2D clear = new Texture2D(16, 16);
            clear.LoadRawTextureData(new byte[2048]);
            clear.Apply();
            RenderTexture.active = texture;
            GL.PushMatrix();
            GL.LoadPixelMatrix(0, width, 0, height);
            Graphics.DrawTexture(new Rect(0, 0, width, height), clear, new Rect(0, 0, 1, 1), 0, 0, 0, 0, Color.clear, DynamicFontManager.Instance.blitMaterial);
            GL.PopMatrix();
            RenderTexture.active = null;
            UnityEngine.Object.DestroyImmediate(clear);
            texture.filterMode = FilterMode.Bilinear;
            texture.wrapMode = TextureWrapMode.Clamp;
            nativeTexture = texture.GetNativeTexturePtr();
            // Packing starts one pixel in from each edge, so a one-pixel border around the atlas
            // stays empty.
            packer = new Node(new Region(1, 1, width - 2, height - 2));
            // The material is created once and afterwards only retargeted, so the same Material
            // object survives every reset and grow.
            if (FontMaterial == null) {
                FontMaterial = new Material(DynamicFontManager.Instance.fontMaterial);
            }
            FontMaterial.mainTexture = texture;
            glyphs = new Dictionary<int, GlyphInfo>();
            if (notify) GVN.I(Rebuilt, font);
            if (grow) MXF.I(DynamicFontManager.Instance, AfterGrow);
        }
        
        public void ClearRequests() {
            requests.Clear();
        }
        
        /// <summary>
        /// Returns early while the texture still exists and reports the native pointer captured at
        /// the last Reset; otherwise it destroys what is left and rebuilds with notification, which
        /// also empties the glyph table. Errors in either step are logged as warnings and the
        /// rebuild still runs.
        /// </summary>
        public void Restore() {
            try {
                if (texture != null && texture.IsCreated() && texture.GetNativeTexturePtr() == nativeTexture) return;
            } catch (Exception ex) {
                Debug.LogWarning("Error while checking atlas for " + font.name + ": " + ex.Message);
            }
            try {
                if (texture != null) {
                    UnityEngine.Object.DestroyImmediate(texture);
                    texture = null;
                }
            } catch (Exception ex) {
                Debug.LogWarning("Error while destroying old atlas for " + font.name + ": " + ex.Message);
            }
            Reset(true);
        }
        
        public DynamicFont Font {
            get {
                return font;
            }
        }
        /// <summary>
        /// Returns cached info when present; on a miss it renders just this character and looks
        /// again. The result is false for a null font, characters below 32, a lone surrogate or a
        /// glyph no font can render, and since failures are not cached each later call tries
        /// rendering again.
        /// </summary>
        public bool TryGetGlyph(int character, int size, out GlyphInfo glyph) {
            if (font == null) {
                glyph = new GlyphInfo();
                return false;
            }
            size = Mathf.RoundToInt(size);
            int key = DynamicFont.GlyphKey(character, size);
            if (glyphs.TryGetValue(key, out glyph)) return true;
            AddCharacters(new[] {character}, size);
            return glyphs.TryGetValue(key, out glyph);
        }
        
        public struct GlyphInfo {
            public Rect Uv;
            public Rect Bounds;
            public int Padding;
            public int Advance;
        }
        
        /// <summary>
        /// Doubles one side per call: a square atlas widens, a wider one grows taller, each capped
        /// at MaxSize. With a 2048 cap, 512x512 goes to 1024x512, 1024x1024, 2048x1024, then
        /// 2048x2048, after which calls leave the size unchanged.
        /// </summary>
        private void Grow() {
            if (width == height) {
                // width - double it
                width = Mathf.Min(MaxSize, width*2);
            } else {
                // height - double it
                height = Mathf.Min(MaxSize, height*2);
            }
        }
        
        /// <summary>
        /// Renders and places every character of the list not already in the table, all at one
        /// size; the list is logged first unless a rebuild is replaying it.
        /// </summary>
        public void AddCharacters(IList<int> characters, int size) {
            if (font == null) return;
            size = Mathf.RoundToInt(size);
            if (!rebuilding) {
                requests.Add(new Request(characters, size));
            }
            Material blit = DynamicFontManager.Instance.blitMaterial;
            bool drawing = false;
            for (int index = 0; index < characters.Count; index++) {
                int character = characters[index];
                // Skips control characters below 32 and low surrogates (0xDC00 to 0xDFFF),
                // including the low half of a pair already combined on the previous step, since
                // the loop index is not advanced past it.
                if (character < 32 || (character & 0xFFFFFC00) == 0xDC00) continue;
                // A high surrogate is joined with the following low surrogate into one code point:
                // 0xD83D then 0xDE00 gives 0x10000 + (0x3D << 10) + 0x200 = 0x1F600. A high
                // surrogate at the end of the list or not followed by a low one is dropped.
                if ((character & 0xFFFFF800) == 0xD800) {
                    if (index == characters.Count - 1) continue;
                    int low = characters[index + 1];
                    if ((low & 0xFFFFFC00) != 0xDC00) continue;
                    character = 0x10000 + ((character & 0x03FF) << 10) + (low & 0x03FF);
                }
                int key = DynamicFont.GlyphKey(character, size);
                if (glyphs.ContainsKey(key)) continue;
                DynamicFont.RenderedGlyph rendered = font.RenderGlyph(character, size, false);
                // Glyphs the font and its fallbacks cannot render get no table entry.
                if (rendered.IsEmpty) continue;
                Texture2D glyphTexture = rendered.Texture;
                int glyphWidth = glyphTexture.width, glyphHeight = glyphTexture.height;
                Region region;
                // One extra pixel in each direction keeps neighbouring glyphs from touching.
                if (!packer.Insert(glyphWidth + 1, glyphHeight + 1, out region)) {
                    // Out of space. During a replay the glyph is just skipped, which is also what
                    // happens once Grow can no longer enlarge a MaxSize atlas.
                    if (rebuilding) {
                        continue;
                    }
                    // Otherwise the atlas grows and is emptied, then every logged request,
                    // including this call's list, is replayed with rebuilding set. Glyphs added
                    // only in earlier frames are not in the log and come back only when asked for
                    // again.
                    Reset(false, true);
                    // Reset left RenderTexture.active null, so the flag is cleared to match.
                    drawing = false;
                    rebuilding = true;
                    for (int i = 0; i < requests.Count; i++) {
                        Request request = requests[i];
                        AddCharacters(request.Characters, request.Size);
                    }
                    rebuilding = false;
                    GVN.I(Rebuilt, font);
                    return;
                }
                // The atlas becomes the render target only once a glyph actually needs drawing,
                // and is released after the loop.
                if (!drawing) {
                    RenderTexture.active = texture;
                    drawing = true;
                }
                float texelX = 1f/width, texelY = 1f/height;
                // Pixel placement and normalized UVs share the packed corner; in a 512-wide atlas
                // a glyph at X 1 that is 20 pixels wide gets u 1/512 and UV width 20/512.
                Rect target = new Rect(region.X, region.Y, glyphWidth, glyphHeight), uv = new Rect(region.X*texelX, region.Y*texelY, glyphWidth*texelX, glyphHeight*texelY);
                if (glyphWidth > 0 && glyphHeight > 0) {
                    GL.PushMatrix();
                    GL.LoadPixelMatrix(0, width, 0, height);
                    Graphics.DrawTexture(target, glyphTexture, new Rect(0, 0, 1, 1), 0, 0, 0, 0, Color.white, blit);
                    GL.PopMatrix();
                    // The glyph's temporary texture is destroyed once copied into the atlas.
                    UnityEngine.Object.DestroyImmediate(glyphTexture);
                }
                glyphs[key] = new GlyphInfo {
                    Uv = uv,
                    Bounds = rendered.Bounds,
                    Padding = rendered.Padding,
                    Advance = rendered.Advance
                };
            }
            if (drawing) RenderTexture.active = null;
        }
        
        private static void AfterGrow() {
            JQF.CF(true);
        }
        
        /// <summary>
        /// Keeps the caller's list reference as given, so a replay reads whatever the list holds at
        /// that moment.
        /// </summary>
        private struct Request {
            public readonly IList<int> Characters;
            public readonly int Size;

            public Request(IList<int> characters, int size) {
                Characters = characters;
                Size = size;
            }
        }
        
        /// <summary>
        /// Pixel rectangle inside the atlas, used both for the packer's free regions and for
        /// returned placements.
        /// </summary>
        private struct Region {
            public readonly int X, Y, Width, Height;

            public Region(int x, int y, int width, int height) {
                X = x;
                Y = y;
                Width = width;
                Height = height;
            }
        }
        
        /// <summary>
        /// Guillotine packing tree: a leaf is free space or, once filled, exactly one glyph; a
        /// split node owns two child regions that together cover its own.
        /// </summary>
        private sealed class Node {
            private readonly Region region;
            private Node first, second;
            private bool filled;
            public Node(Region region) {
                this.region = region;
            }
            public bool Insert(int width, int height, out Region result) {
                // Split nodes try the first child and then the second, returning the first
                // placement found.
                if (first != null) {
                    return first.Insert(width, height, out result) || second.Insert(width, height, out result);
                }
                if (filled || width > region.Width || height > region.Height) {
                    result = new Region();
                    return false;
                }
                if (width == region.Width && height == region.Height) {
                    filled = true;
                    result = region;
                    return true;
                }
                // Otherwise the leaf splits across the side with more leftover space and retries
                // in the first child, which splits again until the size fits exactly. In a 100x100
                // leaf a 30x20 request leaves 70 and 80, so it splits into a 100x20 strip at Y and
                // a 100x80 rest; the strip leaves 70 and 0 and splits into a filled 30x20 beside a
                // free 70x20.
                int restWidth = region.Width - width, restHeight = region.Height - height;
                if (restWidth > restHeight) {
                    first = new Node(new Region(region.X, region.Y, width, region.Height));
                    second = new Node(new Region(region.X + width, region.Y, restWidth, region.Height));
                } else {
                    first = new Node(new Region(region.X, region.Y, region.Width, height));
                    second = new Node(new Region(region.X, region.Y + height, region.Width, restHeight));
                }
                return first.Insert(width, height, out result);
            }
        }
    }
}
