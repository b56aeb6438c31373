/*
 * Renders rich text as a Unity UI graphic. The text comes either from a serialized string or from
 * a TUO formatted by UUO. NNY parses it into code points and packed color and size tags, then
 * breaks them into lines. OnPopulateMesh draws each line as glyph quads, using the font resolved
 * from ONY settings and PNY's alignment and quad helpers. Setters store a value and, when the text
 * source changes, reparse it; they then mark vertices and layout dirty, and SetVerticesDirty also
 * drops the cached preferred sizes. NNY's line buffers are static, so the lines returned by one
 * layout call are overwritten by the next call on any instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace A
{
	/// <summary>
	/// ExecuteInEditMode makes OnEnable, Awake and mesh generation also run in the editor,
	/// previewing the serialized fields.
	/// </summary>
	[ExecuteInEditMode]
	public sealed class YNY : MaskableGraphic, ILayoutElement, ZNY
	{
		
		#region Fields
		
		/// <summary>
		/// Raw text used when RO is false; Awake also copies it into UO.Z while that is still
		/// empty.
		/// </summary>
		[SerializeField, Multiline]
		string LO;

		/// <summary>
		/// When true, the text comes from UUO.OY(UO) instead of LO, so the PY calls only change the
		/// output while this is set.
		/// </summary>
		[SerializeField] bool RO;

		[SerializeField] ONY YO;

		/// <summary>
		/// Font size in local units. It is multiplied by the canvas scale factor for the pixel size
		/// and also serves as the line height.
		/// </summary>
		[SerializeField] int ZO = 64;

		[SerializeField, JPY] TextAnchor PO = TextAnchor.MiddleCenter;

		[SerializeField] TextFittingMode HO;

		/// <summary>
		/// JO is extra vertical gap added to ZO per line step; XO is the gap between glyphs before
		/// scaling.
		/// </summary>
		[SerializeField] int JO;

		[SerializeField] int XO;

		[SerializeField] bool FO;

		[SerializeField] HorizontalWrapMode WO = HorizontalWrapMode.Overflow;
		
		[SerializeField] VerticalWrapMode KO = VerticalWrapMode.Overflow;

		/// <summary>
		/// Font resolved by OY (from OnEnable, the IO setter or FY); while it is null nothing is
		/// drawn.
		/// </summary>
		QPY VO;

		/// <summary>
		/// Text source for RO mode; the PY overloads overwrite its fields in place.
		/// </summary>
		readonly TUO UO = new TUO( string.Empty );

		readonly NNY TO = new NNY();

		/// <summary>
		/// Cached preferred width and height, cleared by SetVerticesDirty and recomputed on the
		/// next read.
		/// </summary>
		float? QO;

		float? MO;
		
		#endregion

		#region Methods

		#region Setters

		/// <summary>
		/// Each PY overload sets Z and at most one of I, CO and OO, nulling the others, then
		/// reparses and marks vertices and layout dirty.
		/// </summary>
		public void PY( string a ) {
			UO.Z = a;
			UO.I = null;
			UO.CO = null;
			UO.OO = null;
			WY();
			SetVerticesDirty();
			SetLayoutDirty();
		}
		
		public void PY( string a, TUO b ) {
			UO.Z = a;
			UO.I = b;
			UO.CO = null;
			UO.OO = null;
			WY();
			SetVerticesDirty();
			SetLayoutDirty();
		}
		
		public void PY( string a, string b ) {
			UO.Z = a;
			UO.I = null;
			UO.CO = b;
			UO.OO = null;
			WY();
			SetVerticesDirty();
			SetLayoutDirty();
		}
		
		public void PY( string a, int b ) {
			UO.Z = a;
			UO.I = null;
			UO.CO = null;
			UO.OO = b;
			WY();
			SetVerticesDirty();
			SetLayoutDirty();
		}
		
		/// <summary>
		/// Copies a's four fields into the existing UO instead of keeping a, so later reassignment
		/// of a's fields does not reach UO.
		/// </summary>
		public void PY( TUO a ) {
			UO.Z = a.Z;
			UO.I = a.I;
			UO.CO = a.CO;
			UO.OO = a.OO;
			WY();
			SetVerticesDirty();
			SetLayoutDirty();
		}

		public void NY( string a ) {
			PY( "$", a );
		}
		
		#endregion
		
		#region Accessors

		/// <summary>
		/// AY, VY and HY change what text is produced, so they call WY; the layout-only setters
		/// just mark dirty.
		/// </summary>
		public string AY {
			get {
				return LO;
			}
			set {
				LO = value;
				WY();
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public bool VY {
			get {
				return RO;
			}
			set {
				RO = value;
				WY();
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}
		
		/// <summary>
		/// Re-resolves VO and marks everything dirty, since the material and texture come from the
		/// resolved font.
		/// </summary>
		public ONY IO {
			get {
				return YO;
			}
			set {
				YO = value;
				
				OY();
				SetAllDirty();
			}
		}

		public int CY {
			get {
				return ZO;
			}
			set {
				ZO = value;
				
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}
		
		public TextAnchor BO {
			get {
				return PO;
			}
			set {
				PO = value;
				
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public TextFittingMode DY {
			get {
				return HO;
			}
			set {
				HO = value;
				
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public HorizontalWrapMode GY {
			get {
				return WO;
			}
			set {
				WO = value;
				
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public VerticalWrapMode SY {
			get {
				return KO;
			}
			set {
				KO = value;
				
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public int LY {
			get {
				return JO;
			}
			set {
				JO = value;
				
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public int RY { get { return XO; } set { XO = value; SetVerticesDirty(); SetLayoutDirty(); } }

		public bool HY { get { return FO; } set { FO = value; WY(); SetVerticesDirty(); SetLayoutDirty(); } }

		/// <summary>
		/// Every change that needs new vertices also invalidates the cached preferred sizes.
		/// </summary>
		public override void SetVerticesDirty() {
			QO = null;
			MO = null;

			base.SetVerticesDirty();
		}
		
		#endregion
		
		#region Mono Behaviour Messages
		
		/// <summary>
		/// Font and code points are prepared before base.OnEnable marks the graphic for rebuild.
		/// </summary>
		protected override void OnEnable() {
			OY();
			WY();
			
			base.OnEnable();
		}
		
		/// <summary>
		/// On first Awake, UO.Z takes the serialized LO unless a PY call already set it. Turning
		/// off legacy mesh generation makes Unity call the VertexHelper overload of OnPopulateMesh.
		/// </summary>
		protected override void Awake() {
			if( UO.Z == string.Empty ) {
				UO.Z = LO;
			}
			
			useLegacyMeshGeneration = false;
			base.Awake();
		}
		
		#endregion
		
		void OY() {
			VO = IPY.XO( YO );
		}
		
		/// <summary>
		/// Clears TO and picks UUO.OY(UO) or LO by RO. When FO is set the text is mapped through
		/// UUO.HY, and then TO parses it.
		/// </summary>
		void WY() {
			TO.SO();
			
			var text = RO ? UUO.OY( UO ) : LO;
			
			text = FO ? UUO.HY( text ) : text;
			TO.LO( text );
		}
		
		public void KY() {
			WY();
			SetAllDirty();
		}
		
		/// <summary>
		/// Falls back to the default UI material when no font or font material is resolved;
		/// mainTexture is then null.
		/// </summary>
		public override Material defaultMaterial {
			get {
				return VO == null || VO.FontMaterial == null ? defaultGraphicMaterial : VO.FontMaterial;
			}
		}
		
		public override Texture mainTexture {
			get {
				return VO == null || VO.FontMaterial == null ? null : VO.FontMaterial.mainTexture;
			}
		}
		
		protected override void OnPopulateMesh( VertexHelper vh ) {
			// With no resolved font nothing is added to vh.
			if( VO == null ) {
				return;
			}
			
			var r = GetPixelAdjustedRect();
			var size = r.size;
			
			var scaleFactor = canvas.scaleFactor;
			
			// fs is the unrounded pixel size that size tags scale from; fontSize is the rounded
			// current size and changes as size tags are met.
			var fs = ZO * scaleFactor;
			int fontSize = Mathf.RoundToInt( fs );
			
			int horizontalSpacing = Mathf.RoundToInt( XO * scaleFactor );
			
			int verticalSpacing = Mathf.RoundToInt( JO * scaleFactor );
			
			var horizontalWrapMode = HO == TextFittingMode.S ? WO : HorizontalWrapMode.Overflow;
			var verticalWrapMode = HO == TextFittingMode.S ? KO : VerticalWrapMode.Overflow;
			
			var lines = TO.WO( YO, ZO, canvas.scaleFactor, size, horizontalWrapMode, verticalWrapMode, verticalSpacing, horizontalSpacing );
			
			// The first baseline sits one font size below the rect top, in unscaled local units.
			var position = new Vector3( 0, r.yMax - ZO );
			
			// Vertical alignment uses the height left free by the block of ZO plus ZO+JO for each
			// further line. Example: height 200, ZO 64, JO 8 and 2 lines give a block of 136 and
			// 64 free, so middle anchors move down 32 and lower anchors 64.
			PNY.I( PO, ref position, 0, r.height - (ZO + (ZO + JO) * (lines.Count - 1)) );
			vh.Clear();
			
			// Color is kept across lines, so a color tag stays in effect until a [#] reset.
			var color = this.color;
			
			for( int lineNumber = 0; lineNumber < lines.Count; ++lineNumber ) {
				var line = lines[lineNumber];
				scaleFactor = canvas.scaleFactor;
				
				VO.WO( line, fontSize );
				
				// Measuring pass: starts from the rect width and subtracts each drawable glyph's
				// advance plus spacing, in local units. Spacing is zero before the first glyph, so
				// the result is the free width, negative when the line overflows.
				var lineLength = r.width;
				
				var spacing = 0;
				
				// The measuring pass applies size tags, so the drawing pass restarts from this
				// size. Size is not reset to the base per line, so a size tag carries into later
				// lines.
				var currentSize = fontSize;

				for( int index = 0; index < line.Count; ++index ) {
					int codePoint = line[index];
					
					// Entries above 0xFFFFFF are packed tags; NNY.HO applies only the size tags
					// among them.
					if( codePoint > 16777215 ) {
						NNY.HO( codePoint, fs, ref fontSize );
						continue;
					}
					
					QPY.XPY ch;
					
					if( !VO.HO( codePoint, fontSize, out ch ) ) {
						continue;
					}
					
					lineLength -= (ch.CO + spacing) / scaleFactor;
					spacing = horizontalSpacing;
				}
				
				// Shrink to fit. With a width of 100 and a line needing 120 (lineLength -20),
				// scaleFactor grows by 1.2 and the glyphs are drawn smaller. The change is reset
				// at the start of the next line.
				if( HO == TextFittingMode.I && lineLength < 0 ) {
					scaleFactor *= (r.width - lineLength) / r.width;
					lineLength = 0;
				}
				
				// Horizontal alignment uses the free width: width 300 with a 200-wide line leaves
				// 100, so centered lines start 50 right of xMin and right-aligned ones 100.
				position.x = r.xMin;
				PNY.I( PO, ref position, lineLength, 0 );
				
				
				fontSize = currentSize;
				
				for( int index = 0; index < line.Count; ++index ) {
					int codePoint = line[index];
					
					if( codePoint > 16777215 ) {
						// The top byte picks the tag: 2 restores the graphic color, and 1 sets RGB
						// from the low 24 bits while keeping the graphic's alpha. Anything else is
						// a size tag. Example: [#FF8000] becomes 0x01FF8000 and draws as RGB
						// 255,128,0.
						switch( codePoint >> 24 ) {
							case 2:
								color = this.color;
								break;
							case 1:
								color = new Color32((byte)(codePoint >> 16), (byte)(codePoint >> 8), (byte)(codePoint), (byte)(this.color.a * 255));
								break;
							default:
								NNY.HO( codePoint, fs, ref fontSize );
								break;
						}
						continue;
					}

					QPY.XPY ch;

					if( !VO.HO( codePoint, fontSize, out ch ) ) {
						continue;
					}

					PNY.CO( ch, scaleFactor, color, vh, ref position );
					position.x += horizontalSpacing / scaleFactor;
				}

				// Line step in unscaled units, matching the block height used for alignment and
				// preferred height.
				position.y -= ZO + JO;
			}	
		}
		
		#region ILayoutElement impl
		
		/// <summary>
		/// Empty because preferred sizes are computed lazily in their getters.
		/// </summary>
		public void CalculateLayoutInputHorizontal() {}

		public void CalculateLayoutInputVertical() {}

		public float minWidth => 0;

		public float flexibleWidth => -1;

		public float minHeight => 0;

		public float flexibleHeight => -1;

		public int layoutPriority => 0;

		public float preferredWidth {
			get {
				if( !QO.HasValue ) {
					QO = CalculatePreferredWidth();
				}

				return QO.Value;
			}
		}

		public float preferredHeight {
			get {
				if( !MO.HasValue ) {
					MO = CalculatePreferredHeight();
				}

				return MO.Value;
			}
		}

		/// <summary>
		/// Width of the longest line when only explicit line breaks split the text. Each line
		/// starts at 1 and adds glyph advance plus rounded scaled spacing, in pixels, then divides
		/// by scale. Example: scale 2, ZO 64, XO 4 and advances 60 and 70 give 1+68+78 = 147, so
		/// 73.5. Tags are skipped, so size tags do not affect it.
		/// </summary>
		float CalculatePreferredWidth() {
			float scale = canvas.scaleFactor;
			var lines = TO.WO( YO, ZO, scale, Vector2.zero, HorizontalWrapMode.Overflow, VerticalWrapMode.Overflow, JO, XO );

			float max = 0;
			int fontSize = Mathf.RoundToInt( ZO * scale );
			
			foreach( var line in lines ) {
				float width = 1;
				
				foreach( int codePoint in line ) {
					if( codePoint > 16777215 ) {
						continue;
					}
					
					QPY.XPY ch;
					
					if( VO.HO( codePoint, fontSize, out ch ) ) {
						width += ch.CO + Mathf.RoundToInt( XO * scale );
					}
				}
				
				max = Mathf.Max( max, width / scale );
			}

			return max;
		}

		/// <summary>
		/// Wraps to the current rect width with WO even in fitting mode I. Example: 3 lines with ZO
		/// 64 and JO 8 give 64+72*2 = 208.
		/// </summary>
		float CalculatePreferredHeight() {
			var r = GetPixelAdjustedRect();
			var lines = TO.WO( YO, ZO, canvas.scaleFactor, r.size, WO, VerticalWrapMode.Overflow, JO, Mathf.RoundToInt( XO * canvas.scaleFactor ) );

			// Same block height as in OnPopulateMesh, here using unscaled line spacing and only
			// horizontal wrapping.
			return ZO + (ZO + JO) * (lines.Count - 1);
		}

		#endregion

		/// <summary>
		/// Resolves the font, then passes every UTF-16 char of str to VO.HO at the current pixel
		/// size and discards the glyph data. Surrogate pairs are not combined here as NNY.LO does,
		/// and a null str throws.
		/// </summary>
		public void FY(string str) {
			OY();
			
			int fontSize = Mathf.RoundToInt( ZO * canvas.scaleFactor );

			for(int i = 0; i < str.Length; i++) {
				VO.HO( str[i], fontSize, out var _ );
			}
		}
		
		#endregion
	}

	internal struct DTO {
		public uint Z, I, CO, OO;
	}

	public static class PNY {
		/// <summary>
		/// Vertices of one quad, reused by every CO call; AddUIVertexQuad copies them into the
		/// VertexHelper, so the next call can overwrite them.
		/// </summary>
		static readonly UIVertex[] Z = {
			UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert
		};
		
		/// <summary>
		/// Shifts b by the anchor, with c as the free width and e as the free height. Middle rows
		/// move down by half of e and lower rows by all of it. Center columns move right by half of
		/// c and right columns by all of it. Upper and left anchors, and zero amounts, leave b
		/// unchanged.
		/// </summary>
		public static void I( TextAnchor a, ref Vector3 b, float c, float e ) {
			if( e != 0 ) {
				switch( a ) {
					case TextAnchor.MiddleLeft:
					case TextAnchor.MiddleCenter:
					case TextAnchor.MiddleRight:
						b.y -= e * 0.5f;
						break;
					case TextAnchor.LowerLeft:
					case TextAnchor.LowerCenter:
					case TextAnchor.LowerRight:
						b.y -= e;
						break;
				}
			}

			if( c != 0 ) {
				switch( a ) {
					case TextAnchor.UpperCenter:
					case TextAnchor.MiddleCenter:
					case TextAnchor.LowerCenter:
						b.x += c * 0.5f;
						break;
					case TextAnchor.UpperRight:
					case TextAnchor.MiddleRight:
					case TextAnchor.LowerRight:
						b.x += c;
						break;
				}
			}
		}

		/// <summary>
		/// Builds the quad from a.I divided by scale b and offset by g. UVs come from a.Z flipped
		/// vertically, so the bottom vertices take a.Z.yMax. All four corners are tinted with c,
		/// and g.x then advances by a.CO divided by b.
		/// </summary>
		public static void CO( QPY.XPY a, float b, Color c, VertexHelper e, ref Vector3 g ) {
			Z[0].position = new Vector3( a.I.xMin, a.I.yMin ) / b + g;
			Z[1].position = new Vector3( a.I.xMax, a.I.yMin ) / b + g;
			Z[2].position = new Vector3( a.I.xMax, a.I.yMax ) / b + g;
			Z[3].position = new Vector3( a.I.xMin, a.I.yMax ) / b + g;

			Z[0].uv0 = new Vector3( a.Z.xMin, a.Z.yMax );
			Z[1].uv0 = new Vector3( a.Z.xMax, a.Z.yMax );
			Z[2].uv0 = new Vector3( a.Z.xMax, a.Z.yMin );
			Z[3].uv0 = new Vector3( a.Z.xMin, a.Z.yMin );

			Z[0].color = c;
			Z[1].color = c;
			Z[2].color = c;
			Z[3].color = c;

			e.AddUIVertexQuad( Z );
			g.x += a.CO / b;
		}
	}
	
	public sealed class NNY {
		public static int CO;
		
		public static int OO;
		
		public static int YO;
		
		public static int ZO;
		
		public static int PO;
		static int Z;
		static int I;

		static int NO;

		/// <summary>
		/// Entries for the current text: Unicode code points, or tags packed with an id in the top
		/// byte.
		/// </summary>
		List<int> GO = new List<int>();
		
		/// <summary>
		/// Shared by all instances: AO is the pending word, VO the line list that WO returns, and
		/// DO the pooled lists for the first 20 lines.
		/// </summary>
		static readonly List<int> AO = new List<int>();
		static readonly List<List<int>> VO = new List<List<int>>();

		static readonly List<int>[] DO = new List<int>[20];

		static NNY() {
			for( int i = 0; i < 20; i++ ) {
				DO[i] = new List<int>();
			}
		}
		
		public void SO() {
			GO.Clear();
		}

		/// <summary>
		/// A null string adds nothing. Tags: [#] becomes tag 2, [#RRGGBB] tag 1 with the color, [%]
		/// tag 4 and [%N] tag 3 with N. A bracket that does not form a valid tag stays a literal
		/// character.
		/// </summary>
		public void LO( string a ) {
			if( a == null ) {
				return;
			}
			
			for( int i = 0; i < a.Length; ++i ) {
				int codePoint = a[i];
				
				
				if( codePoint == '[' && i < a.Length - 2 && a[i + 1] == '#' ) {
					// color tag has at least 3 chars: "[#]"
					if( a[i + 2] == ']' ) {
						GO.Add( RO( 2, 0 ) );
						i += 2;
						continue;
					}
					
					// Needs six hex digits closed by ']' at i+8; the index then skips past the
					// tag.
					if( i < a.Length - 8 && a[i + 8] == ']' && int.TryParse( a.Substring( i + 2, 6 ), System.Globalization.NumberStyles.HexNumber, null, out int color ) ) {
						GO.Add( RO( 1, color ) );
						i += 8;
						continue;
					}
				}

				if( codePoint == '[' && i < a.Length - 2 && a[i + 1] == '%' ) {
					if( a[i + 2] == ']' ) {
						GO.Add( RO( 4, 0 ) );
						i += 2;
						continue;
					}
					
					// The percent runs to the next ']'; for example [%50] adds 0x03000032.
					int endIndex = a.IndexOf( ']', i + 1 );

					if( endIndex > 0 && int.TryParse( a.Substring( i + 2, endIndex - (i + 2) ), System.Globalization.NumberStyles.Integer, null, out int percent ) ) {
						GO.Add( RO( 3, percent ) );
						i = endIndex;
						continue;
					}
				}
				
				// Tested before the high-surrogate check because that 11-bit mask also matches
				// 0xDC00 to 0xDFFF; a lone low surrogate is dropped.
				if( (codePoint & ~((1 << 10) - 1)) == 0xdc00 ) { // low surrogate
					continue;
				}
				
				// A high surrogate at the end, or one not followed by a low surrogate, is dropped
				// and the next char is handled normally.
				if( (codePoint & ~((1 << 11) - 1)) == 0xd800 ) { // high surrogate
					if(i == a.Length - 1) {
						continue;
					}
					
					int nextCodePoint = a[i + 1];
					
					if( (nextCodePoint & ~((1 << 10) - 1)) != 0xdc00 ) {
						continue;
					}
					
					// Example: D83D DE00 gives (0x3D<<10)+0x200+0x10000 = 0x1F600, and the low
					// surrogate is consumed.
					codePoint = ((codePoint & ((1 << 10) - 1)) << 10) +
					            (nextCodePoint & ((1 << 10) - 1)) + 0x10000;
					++i;
				}
				
				GO.Add( codePoint );
			}
		}
		
		/// <summary>
		/// Code points stop at 0x10FFFF, so any packed tag with id 1 or more exceeds 0xFFFFFF and
		/// cannot be mistaken for a character.
		/// </summary>
		static int RO( int first, int second = 0 ) {
			return (first << 24) | (second & 0xffffff);
		}

		/// <summary>
		/// Tag 4 resets c to round(b); tag 3 scales b by the percent, for example 128 at 50 gives
		/// 64. Other tags leave c unchanged.
		/// </summary>
		public static void HO( int codePoint, float b, ref int c ) {
			switch( codePoint >> 24 ) {
				case 4:
					c = Mathf.RoundToInt( b );
					break;
				case 3:
					c = Mathf.RoundToInt( b * (codePoint & 0xffffff) / 100f );
					break;
			}
		}

		/// <summary>
		/// Whitespace and control chars end the pending word, which joins the line after a single
		/// space, so runs of spaces collapse to one. A line breaks at '\n' or once the measured
		/// pixel length exceeds the wrap width, and the pending word then moves to the next line.
		/// </summary>
		public List<List<int>> WO( ONY fontSettings, int fontSize, float scale, Vector2 size, HorizontalWrapMode horizontalWrapMode, VerticalWrapMode verticalWrapMode, int verticalSpacing, int horizontalSpacing ) {
			VO.Clear();
			
			int lineLength = 0;
			
			List<int> line = KO( 0 );
			
			float fs = fontSize * scale;
			
			float lineWidth = horizontalWrapMode == HorizontalWrapMode.Wrap ? size.x * scale : float.MaxValue;
			
			// Truncate keeps only the lines that fit: size.y 200, fontSize 64 and spacing 8 give
			// floor(136/72)+1 = 2. If this is zero or less and no break occurs, no line is
			// returned.
			int lineCount = verticalWrapMode == VerticalWrapMode.Truncate ? Mathf.FloorToInt( (size.y - fontSize) / (fontSize + verticalSpacing) ) + 1 : int.MaxValue;
			
			int roundedFontSize = Mathf.RoundToInt( fontSize * scale );
			
			// True after a space, so only the first space of a run adds width.
			bool whitespace = false;
			
			// If it exceed the width of the message box, then the word need to be stored and split into the next line.
			AO.Clear();
			
			for( int index = 0; index < GO.Count; index++ ) {
				int codePoint = GO[ index ];
				
				// Tags travel inside the pending word so the drawing pass meets them in the same
				// place; they add no width.
				if( codePoint > 16777215 ) {
					
					HO( codePoint, fs, ref roundedFontSize );
					AO.Add( codePoint );
					continue;
				}
				
				if( codePoint <= 32 ) {
					// Add the word to the new line...
					if( line.Count > 0 && AO.Count > 0 ) {
						// ...but first add a space.
						line.Add( 32 );
					}
					
					line.AddRange( AO );
					AO.Clear();
				}
				
				if( codePoint > 32 || (codePoint == 32 && !whitespace) ) {
					lineLength += fontSettings.HO( codePoint, roundedFontSize ) + horizontalSpacing;
				}
				
				bool newLine = lineLength > lineWidth || codePoint == '\n';
				
				// A word wider than the whole line is split here: the part seen so far fills the
				// empty line and the overflowing char starts the next one.
				if( newLine && line.Count == 0 ) {
					line.AddRange( AO );
					AO.Clear();
				}
				
				if( codePoint > 32 ) {
					AO.Add( codePoint );
				}
				
				// The next line starts with the carried word's width. Example: width 100, advance
				// 20 and "ab cde": e reaches 120, so "ab" is emitted and "cde" carries with length
				// 60.
				if( newLine ) {
					lineLength = 0;
					
					for( int i = 0; i < AO.Count; ++i ) {
						lineLength += fontSettings.HO( AO[i], roundedFontSize ) + horizontalSpacing;
					}
					
					VO.Add( line );
					
					if( VO.Count >= lineCount ) {
						break;
					}
					
					line = KO( VO.Count );
				}
				
				whitespace = codePoint == 32;
			}
			
			// Flushes the last pending word; empty text yields one empty line.
			if( VO.Count < lineCount ) {
				if( line.Count > 0 && AO.Count > 0 ) {
					// Add the word to the new line...
					line.Add( 32 );
				}
				
				line.AddRange( AO );
				VO.Add( line );
			}
			
			return VO;
		}
		
		static List<int> KO( int lineCount ) {
			if( lineCount < 20 ) {
				var list = DO[lineCount];
				list.Clear();
				
				return list;
			}
				
			return new List<int>();
		}	
	}
	
		public enum TextFittingMode {
		S,
		I
	}
}
