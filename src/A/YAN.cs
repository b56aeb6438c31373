/*
 * Renders text on a Unity UI canvas by turning a string into glyph quads. Each setting change
 * stores the value, reparses through the RAN parser when the source text may change, and marks
 * vertices and layout dirty. OnPopulateMesh then gets wrapped lines from the parser and measures
 * each line to align or shrink it. It emits one quad per glyph through EAN, and inline colour and
 * size codes carry over into later lines. Preferred width and height come lazily from the same
 * parser and stay cached until the vertices are next marked dirty.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A {
    /// <summary>
    /// Displays text using a custom GUI Text system.
    /// </summary>
    [ExecuteInEditMode]
    public sealed class YAN : MaskableGraphic, ILayoutElement, PAN {


        #region Serialized Properties


        /// <summary>
        /// Raw source text; Awake also uses it as the localization key when no key has been set.
        /// </summary>
        [SerializeField]
        [Multiline]
        private string OV;

        /// <summary>
        /// When true, ParseText reads the localization result instead of the raw text.
        /// </summary>
        [SerializeField]
        private bool SV;

        /// <summary>
        /// Font asset: UpdateFont stores FAN.KV of it in fontInstance, while the line breaker
        /// measures with the asset directly.
        /// </summary>
        [SerializeField]
        private IAN NV;

        /// <summary>
        /// Alignment used for both the block's vertical offset and each line's horizontal offset.
        /// </summary>
        [SerializeField]
        [GFN]
        private TextAnchor AV = TextAnchor.MiddleCenter;

        /// <summary>
        /// Both wrap modes apply only while the fitting mode is the default.
        /// </summary>
        [SerializeField]
        private HorizontalWrapMode DV = HorizontalWrapMode.Overflow;

        [SerializeField]
        private VerticalWrapMode XV = VerticalWrapMode.Overflow;

        /// <summary>
        /// Text size in canvas units; multiplied by the canvas scale for glyph lookups and used
        /// unscaled for row positions.
        /// </summary>
        [SerializeField]
        private int FV = 64;

        /// <summary>
        /// Any non-default value turns off wrapping; with TextFittingMode.Z, lines wider than the
        /// rect are also shrunk.
        /// </summary>
        [SerializeField]
        private TextFittingMode LV;

        /// <summary>
        /// Extra gap between rows in canvas units; each row steps down by FV + MV.
        /// </summary>
        [SerializeField]
        private int MV = 0;

        /// <summary>
        /// Extra space between glyphs, scaled by the canvas factor before use.
        /// </summary>
        [SerializeField]
        private int KV = 0;

        /// <summary>
        /// When true, the chosen text goes through YZV.LN before parsing.
        /// </summary>
        [SerializeField]
        private bool ZV = false;


        #endregion


        #region Private Fields

        /// <summary>
        /// Starts with an empty key; the IN overloads fill it.
        /// </summary>
        private readonly PZV localization = new PZV(string.Empty);

        // Primitives and shared structures

        private readonly RAN parser = new RAN();

        /// <summary>
        /// Null until UpdateFont runs; while null, nothing is drawn and both material getters fall
        /// back.
        /// </summary>
        private JFN fontInstance;

        /// <summary>
        /// Null means the value must be recomputed; SetVerticesDirty clears both, so every setter
        /// here invalidates them.
        /// </summary>
        private float? cachedPreferredWidth, cachedPreferredHeight;

        #endregion


        #region Properties

        /// <summary>
        /// Alignment only moves the pen, so the parsed codes stay valid and no reparse is done.
        /// </summary>
        public UnityEngine.TextAnchor UV {
            get {
                return AV;
            }
            set {
                AV = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        #endregion


        #region Constructors

        public YAN()
        {}

        #endregion


        #region Methods

        /// <summary>
        /// Each key-taking IN overload sets the key and one kind of replacement, clears the rest,
        /// then reparses. The result only shows when SV is true, because ParseText otherwise uses
        /// OV.
        /// </summary>
        public void IN(string key)
        {
            localization.I = key;
            localization.Z = null;
            localization.BV = null;
            localization.VV = null;
            ParseText();
            SetVerticesDirty();
            SetLayoutDirty();
        }


        public void IN(string key, PZV replacements )
        {
            localization.I = key;
            localization.Z = replacements;
            localization.BV = null;
            localization.VV = null;
            ParseText();
            SetVerticesDirty();
            SetLayoutDirty();
        }


        public void IN(string key, string replacement )
        {
            localization.I = key;
            localization.Z = null;
            localization.BV = replacement;
            localization.VV = null;
            ParseText();
            SetVerticesDirty();
            SetLayoutDirty();
        }

        public void IN(string key, int replacement )
        {
            localization.I = key;
            localization.Z = null;
            localization.BV = null;
            localization.VV = replacement;
            ParseText();
            SetVerticesDirty();
            SetLayoutDirty();
        }

        /// <summary>
        /// Copies the four field values from map, so later assignments to map's fields do not reach
        /// this component.
        /// </summary>
        public void IN(PZV map)
        {
            localization.I = map.I;
            localization.Z = map.Z;
            localization.BV = map.BV;
            localization.VV = map.VV;
            ParseText();
            SetVerticesDirty();
            SetLayoutDirty();
        }

        /// <summary>
        /// Routes text through localization under key "$" as a string replacement, so it only shows
        /// when SV is true.
        /// </summary>
        public void YN(string text)
        {
            IN("$", text);
        }


        /// <summary>
        /// Setting this reparses even when SV is set, but the display then still comes from
        /// localization, not from this text.
        /// </summary>
        public string PN {
            get {
                return OV;
            }
            set {
                OV = value;
                ParseText();
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        /// <summary>
        /// Switching the source changes the text fed to the parser, so it reparses.
        /// </summary>
        public bool EN {
            get {
                return SV;
            }
            set {
                SV = value;
                ParseText();
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        /// <summary>
        /// SetAllDirty as well, because defaultMaterial and mainTexture come from the new font
        /// instance.
        /// </summary>
        public IAN BN {
            get {
                return NV;
            }
            set {
                NV = value;
                UpdateFont();
                SetAllDirty();
            }
        }

        /// <summary>
        /// Size only affects measurement and layout, not the parsed codes, so no reparse is needed.
        /// </summary>
        public int VN {
            get {
                return FV;
            }
            set {
                FV = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        /// <summary>
        /// Fitting, wrap, gap and spacing setters likewise leave the parsed codes unchanged.
        /// </summary>
        public TextFittingMode RN {
            get {
                return LV;
            }
            set {
                LV = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public HorizontalWrapMode HN {
            get {
                return DV;
            }
            set {
                DV = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public VerticalWrapMode QN {
            get {
                return XV;
            }
            set {
                XV = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public int ON {
            get {
                return MV;
            }
            set {
                MV = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public int SN {
            get {
                return KV;
            }
            set {
                KV = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        /// <summary>
        /// This flag changes the text handed to the parser, so it reparses.
        /// </summary>
        public bool LN {
            get {
                return ZV;
            }
            set {
                ZV = value;
                ParseText();
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        /// <summary>
        /// Every setter funnels through here, which keeps the cached preferred sizes in step with
        /// the settings.
        /// </summary>
        public override void SetVerticesDirty()
        {
            cachedPreferredWidth = cachedPreferredHeight = null;
            base.SetVerticesDirty();
        }

        /// <summary>
        /// The font and parsed codes are ready before base.OnEnable marks the graphic dirty, so the
        /// first rebuild has something to draw.
        /// </summary>
        protected override void OnEnable()
        {
            UpdateFont();
            ParseText();
            base.OnEnable();
        }

        /// <summary>
        /// If nothing set a key before Awake, the serialized text becomes the key, which YZV.NN
        /// receives when SV is true.
        /// </summary>
        protected override void Awake()
        {
            if (localization.I == string.Empty) {
                localization.I = OV;
            }

            // False makes Unity build this graphic's mesh through OnPopulateMesh(VertexHelper).
            useLegacyMeshGeneration = false;
            
            base.Awake();
        }

        private void UpdateFont()
        {
            fontInstance = FAN.KV(NV);
        }

        /// <summary>
        /// parser.QV must run first because OV appends; without it, the old codes would be drawn
        /// ahead of the new ones.
        /// </summary>
        private void ParseText()
        {
            parser.QV();

            var str = SV ? YZV.NN(localization) : OV;

            if (ZV) {
                str = YZV.LN(str);
            }

            parser.OV(str);
        }

        /// <summary>
        /// Reparses from the current settings and marks vertices, layout and material dirty.
        /// </summary>
        public void XN()
        {
            ParseText();
            SetAllDirty();
        }

        /// <summary>
        /// Falls back to Unity's default graphic material until the font instance has a material.
        /// </summary>
        public override Material defaultMaterial {
            get {
                return (fontInstance == null || fontInstance.FontMaterial == null) ? defaultGraphicMaterial : fontInstance.FontMaterial;
            }
        }

        /// <summary>
        /// Texture of the font material, or null when there is none, matching the default-material
        /// fallback.
        /// </summary>
        public override Texture mainTexture {
            get {
                return (fontInstance == null || fontInstance.FontMaterial == null) ? null : fontInstance.FontMaterial.mainTexture;
            }
        }

        /// <summary>
        /// Glyph sizes here are device pixels while pen positions are canvas units, which is why
        /// every advance is divided by scale.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // With no font instance, nothing is measured or drawn.
            if (fontInstance == null) {
                return;
            }

            var rt = GetPixelAdjustedRect();

            var size = rt.size;
            var scale = canvas.scaleFactor;

            // px and the two spacings are canvas values times the scale factor; with FV 64 at
            // scale 1.5, px is 96.
            var px = FV * scale;
            var maxLineSize = Mathf.RoundToInt(px);
            var lineSpacing = Mathf.RoundToInt(SN * scale);
            var lineHeight = Mathf.RoundToInt(ON * scale);

            // Any fitting mode other than the default turns off both wraps, so lines keep their
            // natural width and the row count is unlimited.
            var horzWrap = (LV == default(TextFittingMode)) ? DV : HorizontalWrapMode.Overflow;
            var vertWrap = (LV == default(TextFittingMode)) ? XV : VerticalWrapMode.Overflow;

            // DV scales FV and the rect itself. The lists it returns are shared parser state, so
            // they are read fully here before any other DV call.
            var lines = parser.DV(NV, FV, canvas.scaleFactor, size, horzWrap, vertWrap, lineHeight, lineSpacing);

            // Make pen position top left of text, indented by line height.
            var pos = new Vector3(0, rt.yMax - FV, 0f);
            // dy is the rect height left over after the text block. With FV 64, MV 0 and 3
            // lines the block is 64 + 64 * 2 = 192; in a 300-high rect a middle anchor moves the
            // pen down 54.
            EAN.Z(AV, ref pos, 0, rt.height - (FV + (FV + MV) * (lines.Count - 1)));

            vh.Clear();
            // color is set once, not per line, so a colour code stays in effect across lines until
            // a reset.
            var color = base.color;

            for (var i = 0; i < lines.Count; i++) {

                var line = lines[i];
                // Reset each line so a scale raised to shrink the previous line does not carry
                // over.
                scale = canvas.scaleFactor;
                fontInstance.DV(line, maxLineSize);

                var width = rt.width;
                // The glyph size at line start is saved so the emit pass replays the size codes
                // from the same start; the size reached at line end becomes the next line's start.
                var myMaxLineSize = maxLineSize;

                {

                    // Measure the line to align it horizontally.

                    var spaceDeltaX = 0;

                    // Subtracting each glyph's advance from the rect width leaves the slack used
                    // for alignment; size codes are applied along the way so later glyphs are
                    // measured at their own size.
                    for (var n = 0; n < line.Count; n++) {
                        var charCode = line[n];

                        if (charCode > 0xffffff) {
                            RAN.LV(charCode, px, ref maxLineSize);
                            continue;
                        }

                        JFN.CFN lg;
                        if (fontInstance.LV(charCode, maxLineSize, out lg)) {
                            // Spacing counts only between glyphs: three glyphs of advance 20 at
                            // scale 1 with spacing 2 use 64, leaving 36 of a 100-wide rect.
                            width -= (lg.BV + spaceDeltaX) / scale;
                            spaceDeltaX = lineSpacing;
                        }
                    }

                    // Shrinks this line by raising scale. Rect 100 wide, line 125 wide: width is
                    // -25, scale grows by 125 / 100, and glyphs come out at 80% size. The raised
                    // scale is reset at the start of the next line.
                    if (LV == TextFittingMode.Z && width < 0) {
                        scale *= (rt.width - width) / rt.width;
                        // Zero slack means alignment adds no offset, so a shrunk line starts at
                        // the left edge.
                        width = 0;
                    }

                    // The pen starts at the rect's left edge and alignment adds the slack: with 36
                    // slack, right alignment starts 36 in and centred alignment 18 in.
                    pos.x = rt.xMin;
                    EAN.Z(AV, ref pos, width, 0f);
                }

                // Emit a quad for each glyph of the line.

                maxLineSize = myMaxLineSize;
                // The emit pass sees the same glyph lookups as the measure pass, since sizes are
                // replayed from the saved start.
                for (var n = 0; n < line.Count; n++) {

                    var charCode = line[n];

                    if (charCode > 0xffffff) {
                        switch (charCode >> 24) {
                            case 2: // colour reset
                                color = base.color;
                                break;

                            case 1: // colour
                                var rgb = charCode & 0xffffff;
                                // Data 0xFF8000 gives r 255, g 128, b 0; alpha comes from the base
                                // colour, so inline colours keep the graphic's transparency.
                                color = new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, (byte)(base.color.a * 255f));
                                break;

                            default:
                                RAN.LV(charCode, px, ref maxLineSize);
                                break;
                        }

                        continue;
                    }

                    JFN.CFN lg;
                    if (fontInstance.LV(charCode, maxLineSize, out lg)) {
                        // EAN.BV advances by the glyph's advance over scale and the spacing
                        // follows, so a raised scale narrows both glyph and gap.
                        EAN.BV(lg, scale, color, vh, ref pos);
                        pos.x += lineSpacing / scale;
                    }
                }

                // Rows step down in canvas units: FV 64 with MV 8 moves each row 72 lower.
                pos.y -= FV + MV;
            }
        }

        #endregion

        #region ILayoutElement Members

        /// <summary>
        /// Preferred sizes are computed on demand in their getters, so these layout callbacks do
        /// nothing.
        /// </summary>
        public void CalculateLayoutInputHorizontal()
        {}

        public void CalculateLayoutInputVertical()
        {}

        public float minWidth {
            get {
                return 0;
            }
        }

        /// <summary>
        /// In Unity's layout system, -1 means this element asks for no flexible space.
        /// </summary>
        public float flexibleWidth {
            get {
                return -1;
            }
        }

        public float minHeight {
            get {
                return 0;
            }
        }

        public float flexibleHeight {
            get {
                return -1;
            }
        }

        public int layoutPriority {
            get {
                return 0;
            }
        }

        /// <summary>
        /// Computed on the first read after SetVerticesDirty and reused until the next dirtying.
        /// </summary>
        public float preferredWidth {
            get {
                if (cachedPreferredWidth == null)
                    cachedPreferredWidth = CalculatePreferredWidth();

                return cachedPreferredWidth.Value;
            }
        }

        public float preferredHeight {
            get {
                if (cachedPreferredHeight == null)
                    cachedPreferredHeight = CalculatePreferredHeight();

                return cachedPreferredHeight.Value;
            }
        }

        /// <summary>
        /// Returns the widest line in canvas units, with every glyph measured at the base size and
        /// no wrapping.
        /// </summary>
        private float CalculatePreferredWidth()
        {
            var scale = canvas.scaleFactor;

            // Zero size with overflow wraps means only newline characters break lines.
            var lines = parser.DV(NV, FV, scale, Vector2.zero, HorizontalWrapMode.Overflow, VerticalWrapMode.Overflow, MV, KV);

            var maxWidth = 0f;
            var maxLineSize = Mathf.RoundToInt(FV * scale);

            for (var i = 0; i < lines.Count; i++) {

                var line = lines[i];
                // Starting at 1 pads each line by one device pixel before dividing by scale.
                var width = 1f;

                for (var n = 0; n < line.Count; n++) {

                    var charCode = line[n];

                    // Control codes are skipped, so size changes do not affect the preferred
                    // width.
                    if (charCode > 0xffffff) {
                        continue;
                    }

                    JFN.CFN lg;
                    if (fontInstance.LV(charCode, maxLineSize, out lg)) {
                        width += lg.BV + Mathf.RoundToInt(KV * scale);
                    }
                }

                // At scale 2 and FV 64, glyphs are looked up at 128; two glyphs of advance 70 with
                // KV 2 give 1 + 74 + 74 = 149, which is 74.5 canvas units.
                maxWidth = Mathf.Max(maxWidth, width / scale);
            }

            return maxWidth;
        }

        /// <summary>
        /// Wraps at the current rect width with no row limit, then applies the same row step used
        /// for drawing.
        /// </summary>
        private float CalculatePreferredHeight()
        {
            var rt = GetPixelAdjustedRect();

            var lines = parser.DV(NV, FV, canvas.scaleFactor, rt.size, DV, VerticalWrapMode.Overflow, MV, KV);

            // Three lines with FV 64 and MV 8 give 64 + 72 * 2 = 208; empty text still yields one
            // line, so the height is FV.
            return FV + (FV + MV) * (lines.Count - 1);
        }

        /// <summary>
        /// Refreshes the font, then looks up each UTF-16 unit of text at the current device size
        /// and discards the results; markup and surrogate pairs are not interpreted here.
        /// </summary>
        public void ZN(string text)
        {
            UpdateFont();
            var px = Mathf.RoundToInt(FV * canvas.scaleFactor);

            for (var i = 0; i < text.Length; i++) {
                JFN.CFN glyph;
                fontInstance.LV(text[i], px, out glyph);
            }
        }

        #endregion
    }
}
