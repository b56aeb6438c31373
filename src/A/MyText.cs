using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace A
{
	[ExecuteInEditMode]
	public sealed class MyText : MaskableGraphic, ILayoutElement, UDF
	{
		#region Private fields

		/// <summary>
		/// -- Text --
		/// </summary>
		[MultilineAttribute][SerializeField][FormerlySerializedAs("OA")] private string text;
		[SerializeField]
		[FormerlySerializedAs("XA")]
		private bool isLocalized;
		[SerializeField]
		[FormerlySerializedAs("CA")]
		private DynamicFont font;
		[SerializeField]
		[FormerlySerializedAs("LA")]
		private int fontSize = 64;
		[SerializeField]
		[IDF]
		[FormerlySerializedAs("FA")]
		private TextAnchor alignment = TextAnchor.MiddleCenter;
		[SerializeField]
		[FormerlySerializedAs("IA")]
		private TextFittingMode fittingMode;
		[SerializeField]
		[FormerlySerializedAs("JA")]
		private HorizontalWrapMode horizontalOverflow = HorizontalWrapMode.Overflow;
		[SerializeField]
		[FormerlySerializedAs("EA")]
		private VerticalWrapMode verticalOverflow = VerticalWrapMode.Overflow;
		[SerializeField]
		[FormerlySerializedAs("HA")]
		private int lineSpacing = 20;
		[SerializeField]
		[FormerlySerializedAs("QA")]
		private int letterSpacing;
		[SerializeField]
		[FormerlySerializedAs("KA")]
		private bool isTransformed;
		/// <summary>
		/// -- Color --
		/// </summary>
		[SerializeField]
		[FormerlySerializedAs("DA")]
		private Color textColor = Color.white;
		[SerializeField]
		[FormerlySerializedAs("NA")]
		private Color outlineColor = Color.black;
		[SerializeField]
		[Range(0, 1)]
		[FormerlySerializedAs("PA")]
		private float outlineWidth = 0;
		[SerializeField]
		[Range(0, 5)]
		[FormerlySerializedAs("ZA")]
		private float outlineSoftness = 2;
		[SerializeField]
		[FormerlySerializedAs("VA")]
		private bool useGradient;
		[SerializeField]
		[FormerlySerializedAs("BA")]
		private Color gradientColor = Color.black;
		[SerializeField]
		[FormerlySerializedAs("MA")]
		private bool hasShadow;
		[SerializeField]
		[FormerlySerializedAs("KF")]
		private Color shadowColor = Color.black;
		[SerializeField]
		[Range(0, 1)]
		[FormerlySerializedAs("AF")]
		private float shadowOutlineWidth = 0;
		[SerializeField]
		[Range(0, 5)]
		[FormerlySerializedAs("FF")]
		private float shadowOutlineSoftness = 2;
		[SerializeField]
		[FormerlySerializedAs("IF")]
		private Vector2 shadowOffset;

		private float zPosition;
		private Atlas fontData;
		private readonly EQF localization = new EQF(string.Empty);

		private float? cachedPreferredWidth;
		private float? cachedPreferredHeight;

		private readonly XDF textData = new XDF();
		#endregion
		#region Public Fields

		public EQF GI
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get { return localization; }
		}
		#endregion

		#region Public methods

		public void VF(string key)
		{
			if (localization.I == key && localization.Z == null && localization.KA == null && localization.AA == null)
				return;

			localization.I = key;
			localization.Z = null;
			localization.KA = null;
			localization.AA = null;
			localization.FA = null;
			localization.IA = null;

			RebuildText();
			SetVerticesDirty();
			SetLayoutDirty();
		}

		public void VF(string key, EQF settings)
		{
			localization.I = key;
			localization.Z = settings;
			localization.KA = null;
			localization.AA = null;
			localization.FA = null;
			localization.IA = null;

			RebuildText();
			SetVerticesDirty();
			SetLayoutDirty();
		}

		public void VF(string key, string argument)
		{
			if (localization.I == key && localization.Z == null && localization.KA == argument && localization.AA == null)
				return;

			localization.I = key;
			localization.Z = null;
			localization.KA = argument;
			localization.AA = null;
			localization.FA = null;
			localization.IA = null;

			RebuildText();
			SetVerticesDirty();
			SetLayoutDirty();
		}

		public void VF(string key, int number)
		{
			if (localization.I == key && localization.Z == null && localization.KA == null && localization.AA == number)
				return;

			localization.I = key;
			localization.Z = null;
			localization.KA = null;
			localization.AA = number;
			localization.FA = null;
			localization.IA = null;

			RebuildText();
			SetVerticesDirty();
			SetLayoutDirty();
		}

		public void VF(EQF data)
		{
			localization.I = data.I;
			localization.Z = data.Z;
			localization.KA = data.KA;
			localization.AA = data.AA;
			localization.FA = data.FA;
			localization.IA = data.IA;

			RebuildText();
			SetVerticesDirty();
			SetLayoutDirty();
		}

		public void YI(string argument)
		{
			VF("$", argument);
		}

		public void AI(int seconds, int units = 2)
		{
			text = null;
			textData.YA();

			int days = seconds / 86400;
			int hours = (seconds / 3600) % 24;
			int minutes = (seconds / 60) % 60;
			int secs = seconds % 60;

			int i = 0;
			if (days > 0)
			{
				textData.WA(days);
				switch (JQF.VA)
				{
					case LanguageType.French:
						textData.SA('j');
						break;
					case LanguageType.Italian:
						textData.SA('g');
						break;
					default:
						textData.SA('d');
						break;
				}

				textData.SA(' ');
				i++;
			}

			if (hours > 0 || i > 0)
			{
				if (i < units)
				{
					textData.WA(hours);
					textData.SA('h');
					textData.SA(' ');
					i++;
				}
			}

			if (minutes > 0 || i > 0)
			{
				if (i < units)
				{
					textData.WA(minutes);
					textData.SA('m');
					textData.SA(' ');
					i++;
				}
			}

			if (i < units)
			{
				textData.WA(secs);
				textData.SA('s');
			}

			SetVerticesDirty();
			SetLayoutDirty();
		}
		#endregion
		#region Properties

		public string SI
		{
			get { return text; }
			set
			{
				if (text == value) return;
				text = value;
				RebuildText();
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public bool WI
		{
			get { return isLocalized; }
			set
			{
				if (isLocalized == value) return;
				isLocalized = value;
				RebuildText();
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public DynamicFont QF
		{
			get { return font; }
			set
			{
				if (font == value) return;
				font = value;
				LoadFontData();
				SetAllDirty();
			}
		}

		public int TI
		{
			get { return fontSize; }
			set
			{
				if (fontSize == value) return;
				fontSize = value;
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public TextAnchor TF
		{
			get { return alignment; }
			set
			{
				if (alignment == value) return;
				alignment = value;
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public TextFittingMode OF
		{
			get { return fittingMode; }
			set
			{
				if (fittingMode == value) return;
				fittingMode = value;
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public HorizontalWrapMode XF
		{
			get { return horizontalOverflow; }
			set
			{
				if (horizontalOverflow == value) return;
				horizontalOverflow = value;
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public VerticalWrapMode LF
		{
			get { return verticalOverflow; }
			set
			{
				if (verticalOverflow == value) return;
				verticalOverflow = value;
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public int NF
		{
			get { return lineSpacing; }
			set
			{
				if (lineSpacing == value) return;
				lineSpacing = value;
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public int LetterSpacing
		{
			get { return letterSpacing; }
			set
			{
				if (letterSpacing == value) return;
				letterSpacing = value;
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public bool UF
		{
			get { return isTransformed; }
			set
			{
				if (isTransformed == value) return;
				isTransformed = value;
				RebuildText();
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public Color OI
		{
			get { return textColor; }
			set
			{
				if (textColor == value) return;
				textColor = value;
				RebuildText();
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public Color XI
		{
			get { return outlineColor; }
			set
			{
				if (outlineColor == value) return;
				outlineColor = value;
				SetVerticesDirty();
			}
		}

		public float LI
		{
			get { return outlineWidth; }
			set
			{
				if (outlineWidth == value) return;
				outlineWidth = value;
				SetVerticesDirty();
			}
		}

		public float QI
		{
			get { return outlineSoftness; }
			set
			{
				if (outlineSoftness == value) return;
				outlineSoftness = value;
				SetVerticesDirty();
			}
		}

		public bool UseGradient
		{
			get { return useGradient; }
			set
			{
				if (useGradient == value) return;
				useGradient = value;
				SetMaterialDirty();
			}
		}

		public Color NI
		{
			get { return gradientColor; }
			set
			{
				if (gradientColor == value) return;
				gradientColor = value;
				if (useGradient)
					SetMaterialDirty();
			}
		}

		public bool PI
		{
			get { return hasShadow; }
			set
			{
				if (hasShadow == value) return;
				hasShadow = value;
				SetVerticesDirty();
			}
		}

		public Color ZI
		{
			get { return shadowColor; }
			set
			{
				if (shadowColor == value) return;
				shadowColor = value;
				SetVerticesDirty();
			}
		}

		public float VI
		{
			get { return shadowOutlineWidth; }
			set
			{
				if (shadowOutlineWidth == value) return;
				shadowOutlineWidth = value;
				SetVerticesDirty();
			}
		}

		public float BI
		{
			get { return shadowOutlineSoftness; }
			set
			{
				if (shadowOutlineSoftness == value) return;
				shadowOutlineSoftness = value;
				SetVerticesDirty();
			}
		}

		public Vector2 MI
		{
			get { return shadowOffset; }
			set
			{
				if (shadowOffset == value) return;
				shadowOffset = value;
				SetVerticesDirty();
			}
		}

		public float ZPosition
		{
			get { return zPosition; }
			set
			{
				zPosition = Mathf.Clamp01(value);
				SetVerticesDirty();
			}
		}

		public float KJ
		{
			get { return color.a; }
			set
			{
				Color c = color;
				c.a = value;
				color = c;
			}
		}
		#endregion

		public override void SetVerticesDirty()
		{
			cachedPreferredWidth = null;
			cachedPreferredHeight = null;
			base.SetVerticesDirty();
		}

		#region Overridden methods

		protected override void OnEnable()
		{
			JQF.BA(this);
			LoadFontData();
			RebuildText();
			base.OnEnable();
			GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
		}
#if UNITY_5_3_OR_NEWER
		protected override void OnBeforeTransformParentChanged()
		{
			base.OnBeforeTransformParentChanged();
			GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
		}

		protected override void OnCanvasHierarchyChanged()
		{
			base.OnCanvasHierarchyChanged();
			GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
		}
#endif
		protected override void OnDisable()
		{
			base.OnDisable();
			JQF.MA(this);
		}

		protected override void Awake()
		{
			if (localization.I == string.Empty)
				localization.I = text;
#if UNITY_5_2 || UNITY_5_3_OR_NEWER
			useLegacyMeshGeneration = false;
#endif
			base.Awake();
		}

		private void LoadFontData()
		{
			fontData = DynamicFontManager.Acquire(font);
		}

		private void RebuildText()
		{
			string text;
			if (isLocalized)
				text = JQF.WF(localization);
			else
				text = this.text;

			if (text == null)
				return;

			if (isTransformed)
				text = JQF.KI(text);

			textData.YA();
			textData.SA(text, textColor);
		}
		#endregion
		
		public void Refresh()
		{			
			RebuildText();
			SetAllDirty();
		}

		#region Overrided properties

		public override Material defaultMaterial
		{
			get
			{
				if (fontData == null)
					LoadFontData();

				if (fontData == null || fontData.FontMaterial == null)
					return defaultGraphicMaterial;

				Material mat = fontData.FontMaterial;
				if (!useGradient)
					return mat;

				Color32 c = gradientColor;
				long key = (mat.GetInstanceID() & 0xFFFFFFFFL) | (((long)c.r) << 32) | (((long)c.g) << 40) | (((long)c.b) << 48);

				Material gradientMat;
				if (GradientMaterials.TryGetValue(key, out gradientMat))
					return gradientMat;

				gradientMat = new Material(mat);
				gradientMat.SetInt("_UseGradient", 1);
				gradientMat.SetColor("_GradientTopColor", gradientColor);
				GradientMaterials[key] = gradientMat;

				return gradientMat;
			}
		}

		public override Texture mainTexture
		{
			get
			{
				if (fontData == null)
					LoadFontData();

				return fontData == null || fontData.FontMaterial == null ? null : fontData.FontMaterial.mainTexture;
			}
		}
		#endregion

		#region Vertices
		private static readonly List<UIVertex> VertexBuffer = new List<UIVertex>(1024);
		private static readonly Dictionary<long, Material> GradientMaterials = new Dictionary<long, Material>();
		private static readonly Regex TagRegex = new Regex("\\[#[^\\]]*\\]");

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			if (fontData == null || canvas == null)
				return;

			Rect rect = GetPixelAdjustedRect();
			Vector2 rectSize = rect.size;
			float scaleFactor = canvas.scaleFactor;

			int scaledFontSize = Mathf.RoundToInt(fontSize * scaleFactor);
			int scaledLetterSpacing = Mathf.RoundToInt(letterSpacing * scaleFactor);
			HorizontalWrapMode hMode = OF == TextFittingMode.SingleLineBestFit ? HorizontalWrapMode.Overflow : horizontalOverflow;
			VerticalWrapMode vMode = OF == default(TextFittingMode) ? verticalOverflow : VerticalWrapMode.Overflow;
			float fitScale = 1;

			if (OF == TextFittingMode.MultilineBestFit)
			{
				float newWidth = Mathf.Max(rectSize.x, textData.OA(font, fontSize, canvas.scaleFactor, scaledLetterSpacing));

				fitScale = rectSize.x / newWidth;
				scaleFactor /= fitScale;
				rectSize.x = newWidth;
			}

			List<List<int>> lineIndexes = textData.UA(font, fontSize, canvas.scaleFactor, rectSize, hMode, vMode, lineSpacing, scaledLetterSpacing);

			float textHeight = (fontSize + (fontSize + lineSpacing) * (lineIndexes.Count - 1)) * fitScale;
			if (OF == TextFittingMode.MultilineBestFit && textHeight > rectSize.y)
			{
				float scale = textHeight / rectSize.y;
				fitScale /= scale;
				textHeight /= scale;
				scaleFactor *= scale;
			}

			float heightCut = (1f - font.Baseline) * fontSize * fitScale;
			Vector3 vertexOrigin = new Vector3(0, rect.yMax - heightCut, zPosition);
			MyTextUtils.AlignOrigin(TF, ref vertexOrigin, 0, rect.height - textHeight, 0);

			vh.Clear();
			VertexBuffer.Clear();

			Color mainColor = color;

			Color shadowTint = shadowColor;
			shadowTint.a *= color.a;

			Color shadowOutlineTint = shadowColor;
			shadowOutlineTint.a = 1f;

			for (int i = 0; i < lineIndexes.Count; i++)
			{
				List<int> lineByteCodes = lineIndexes[i];
				fontData.AddCharacters(lineByteCodes, scaledFontSize);

				float lineWidth = rect.width;
				int charIndex = 0;
				for (int j = 0; j < lineByteCodes.Count; j++)
				{
					int byteCode = lineByteCodes[j];
					if (byteCode > 0xFFFFFF)
						continue;

					Atlas.GlyphInfo characterData;
					if (fontData.TryGetGlyph(byteCode, scaledFontSize, out characterData))
					{
						lineWidth -= (characterData.Advance + charIndex) / scaleFactor;
						charIndex = scaledLetterSpacing;
					}
				}

				if (OF == TextFittingMode.SingleLineBestFit && lineWidth < 0)
				{
					float scale = (rect.width - lineWidth) / rect.width;

					scaleFactor *= scale;
					MyTextUtils.AlignOrigin(TF, ref vertexOrigin, 0, 0, heightCut * (1f - 1f / scale));
					lineWidth = 0;
				}

				vertexOrigin.x = rect.xMin;
				MyTextUtils.AlignOrigin(TF, ref vertexOrigin, lineWidth, 0, 0);

				for (int j = 0; j < lineByteCodes.Count; j++)
				{
					int byteCode = lineByteCodes[j];
					if (byteCode > 0xFFFFFF)
					{
						switch (byteCode >> 24)
						{
							case 0x02:
								mainColor = color;
								break;
							case 0x01:
								mainColor = new Color32((byte)(byteCode >> 16), (byte)(byteCode >> 8), (byte)(byteCode), (byte)(color.a * 255));
								break;
						}
						continue;
					}

					Atlas.GlyphInfo characterData;
					if (fontData.TryGetGlyph(byteCode, scaledFontSize, out characterData))
					{
						if (hasShadow)
						{
							Vector3 shadowVertexOrigin = vertexOrigin + (Vector3)shadowOffset;
							MyTextUtils.AddCharacterQuad(characterData, scaledFontSize, scaleFactor, fontData.AspectRatio, shadowTint, shadowOutlineTint, shadowOutlineWidth, shadowOutlineSoftness, false, VertexBuffer, ref shadowVertexOrigin);
						}

						MyTextUtils.AddCharacterQuad(characterData, scaledFontSize, scaleFactor, fontData.AspectRatio, mainColor, outlineColor, outlineWidth, outlineSoftness, true, VertexBuffer, ref vertexOrigin);

						vertexOrigin.x += scaledLetterSpacing / scaleFactor;
					}
				}
				vertexOrigin.y -= (fontSize + lineSpacing) * fitScale;
			}

			if (hasShadow)
			{
				int vertCount = VertexBuffer.Count >> 3;
				for (int i = 0; i < vertCount; i++)
				{
					int i2 = i << 3;
					vh.AddVert(VertexBuffer[i2 + 0]);
					vh.AddVert(VertexBuffer[i2 + 1]);
					vh.AddVert(VertexBuffer[i2 + 2]);
					vh.AddVert(VertexBuffer[i2 + 3]);
				}

				for (int i = 0; i < vertCount; i++)
				{
					int i2 = (i << 3) + 4;
					vh.AddVert(VertexBuffer[i2 + 0]);
					vh.AddVert(VertexBuffer[i2 + 1]);
					vh.AddVert(VertexBuffer[i2 + 2]);
					vh.AddVert(VertexBuffer[i2 + 3]);
				}
			}
			else
			{
				for (int i = 0; i < VertexBuffer.Count; i++)
				{
					vh.AddVert(VertexBuffer[i]);
				}
			}

			int rectVertCount = VertexBuffer.Count >> 2;
			int vertexCounter = 0;
			for (int i = 0; i < rectVertCount; i++)
			{
				vh.AddTriangle(vertexCounter, vertexCounter + 1, vertexCounter + 2);
				vh.AddTriangle(vertexCounter + 2, vertexCounter + 3, vertexCounter);
				vertexCounter += 4;
			}
		}
		#endregion
		
		#region UI Overrides

		public void CalculateLayoutInputHorizontal()
		{ }

		public void CalculateLayoutInputVertical()
		{ }

		public float minWidth { get { return 0; } }

		public float flexibleWidth { get { return -1; } }

		public float minHeight { get { return 0; } }

		public float flexibleHeight { get { return -1; } }

		public int layoutPriority { get { return 0; } }

		public float preferredWidth
		{
			get
			{
				if (!cachedPreferredWidth.HasValue)
					cachedPreferredWidth = CalculatePreferredWidth();
				return cachedPreferredWidth.Value;
			}
		}

		public float preferredHeight
		{
			get
			{
				if (!cachedPreferredHeight.HasValue)
					cachedPreferredHeight = CalculatePreferredHeight();
				return cachedPreferredHeight.Value;
			}
		}
		#endregion
		
		private float CalculatePreferredWidth()
		{
			if (canvas == null)
				return 0;

			float scaleFactor = canvas.scaleFactor;
			List<List<int>> lineIndexes = textData.UA(font, fontSize, scaleFactor, Vector2.zero, HorizontalWrapMode.Overflow, VerticalWrapMode.Overflow, lineSpacing, letterSpacing);

			float result = 0;
			int scaledFontSize = Mathf.RoundToInt(fontSize * scaleFactor);
			for (int i = 0; i < lineIndexes.Count; i++)
			{
				List<int> list = lineIndexes[i];
				float length = 1;
				for (int j = 0; j < list.Count; j++)
				{
					int byteCode = list[j];
					if (byteCode > 0xFFFFFF)
						continue;

					length += font.GetAdvance(byteCode, scaledFontSize) + Mathf.RoundToInt(letterSpacing * scaleFactor);
				}

				result = Mathf.Max(result, length / scaleFactor);
			}

			return result;
		}

		private float CalculatePreferredHeight()
		{
			if (canvas == null)
				return 0;

			Rect rect = GetPixelAdjustedRect();
			List<List<int>> lineIndexes = textData.UA(font, fontSize, canvas.scaleFactor, rect.size, horizontalOverflow, VerticalWrapMode.Overflow, lineSpacing, Mathf.RoundToInt(letterSpacing * canvas.scaleFactor));

			return fontSize + (fontSize + lineSpacing) * (lineIndexes.Count - 1);
		}


		public float CI(XDF textData)
		{
			if (canvas == null)
				return 0;

			Rect rect = GetPixelAdjustedRect();
			List<List<int>> lineIndexes = textData.UA(font, fontSize, canvas.scaleFactor, rect.size, horizontalOverflow, VerticalWrapMode.Overflow, lineSpacing, Mathf.RoundToInt(letterSpacing * canvas.scaleFactor));

			return fontSize + (fontSize + lineSpacing) * (lineIndexes.Count - 1);
		}

		public int RI(XDF textData)
		{
			if (canvas == null)
				return 0;

			Rect rect = GetPixelAdjustedRect();

			float scaleFactor = canvas.scaleFactor;
			List<List<int>> lineIndexes = textData.UA(font, fontSize, scaleFactor, rect.size, HorizontalWrapMode.Wrap, VerticalWrapMode.Truncate, lineSpacing, Mathf.RoundToInt(letterSpacing * scaleFactor));

			List <int> line = lineIndexes[0];

			int result = 1;
			for (int i = 0; i < line.Count; i++)
			{
				int byteCode = line[i];
				if (byteCode > 0xFFFFFF)
					continue;
				result++;
			}
			return result;
		}

		public void EJ()
		{
			LoadFontData();

			int scaledFontSize = Mathf.RoundToInt(fontSize * canvas.scaleFactor);
			textData.LA(fontData, scaledFontSize);
		}

		public void CJ(string text)
		{
			LoadFontData();

			int scaledFontSize = Mathf.RoundToInt(fontSize * canvas.scaleFactor);

			for (int i = 0; i < text.Length; i++)
			{
				Atlas.GlyphInfo unused;
				fontData.TryGetGlyph(text[i], scaledFontSize, out unused);
			}
		}

		public static string RJ(string input)
		{
			return TagRegex.Replace(input, string.Empty);
		}
	}
}
