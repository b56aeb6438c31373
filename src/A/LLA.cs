/*
 * Collects static debug helpers for a service: persisted on/off flags, a shared white texture for
 * solid GUI boxes, a cached small-screen check, and reports over loaded shaders, textures, render
 * textures and the canvas tree. The reports use Resources.FindObjectsOfTypeAll, so they cover
 * every loaded object of a type, not only those in the open scene. RNF runs LogTextureSizes, which
 * sizes each texture through EstimateTextureSize, and then LogRenderTextures. The canvas helpers
 * find the object tagged MainCanvas and either broadcast a rebuild message into it or print its
 * tree through DumpHierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace A {
	public sealed class LLA : Service {
		private bool _flag;
		private float _timer;
		[SerializeField]
		private GameObject TD;
		// Fields
		private static int s_valueA;
		private static int s_valueB;
		private static int s_valueC;
		private static int s_valueD;

		/// <summary>
		/// The inspector shows MD as a slider from 0.5 to 4, starting at 1.
		/// </summary>
		[Range(0.5f, 4f)]
		public float MD = 1f;

		private Queue<string> _messages = new Queue<string>();
		private List<float> _samples = new List<float>();
		/// <summary>
		/// Evaluates to about 1.26, the float cube root of 2, once per instance.
		/// </summary>
		private readonly float _cubeRootOfTwo = Mathf.Pow(2f, 0.33333334f);
		[SXF]
		private ServerConnection _serviceA;
		[SXF]
		private OWA _serviceB;
		[SXF]
		private ALA _progressManager;
		[SXF]
		private UXA _serviceC;
		[SXF]
		private FacebookSocialLoginHelper _facebookLoginHelper;
		[SXF]
		private XOF _serviceD;
		[SXF]
		private ZRF _serviceE;
		[SXF]
		private POF _serviceF;

		static Texture2D s_whiteTexture;

		/// <summary>
		/// Created on first read and then shared, so WNF can tint this one white pixel to any solid
		/// colour.
		/// </summary>
		public static Texture2D VDF {
			get {
				if (s_whiteTexture == null) {
					s_whiteTexture = new Texture2D(1, 1);
					s_whiteTexture.SetPixel(0, 0, Color.white);
					s_whiteTexture.Apply();
				}
				return s_whiteTexture;
			}
		}

		/// <summary>
		/// Each flag below is an MOF built from a name and a false default, and its property reads
		/// or writes that MOF's AA; of these flag properties only KNF has a public setter.
		/// </summary>
		private static readonly MOF s_fpsCounterEnabled = new MOF("debug_fps_counter_enabled", false);
		public static bool BDF { get => s_fpsCounterEnabled.AA; private set => s_fpsCounterEnabled.AA = value; }

		private static readonly MOF s_textureDumpingEnabled = new MOF("debug_texture_dumping_enabled", false);
		public static bool MDF { get => s_textureDumpingEnabled.AA; private set => s_textureDumpingEnabled.AA = value; }

		private static readonly MOF s_artistMode = new MOF("artist_mode", false);
		public static bool KNF { get => s_artistMode.AA; set => s_artistMode.AA = value; }

		private static readonly MOF s_debugWin = new MOF("debug_win", false);
		public static bool ANF { get => s_debugWin.AA; private set => s_debugWin.AA = value; }

		private static readonly MOF s_skipTutorial = new MOF("_skip_tutorial", false);
		public static bool FNF { get => s_skipTutorial.AA; private set => s_skipTutorial.AA = value; }

		private static MOF s_gameCenterDisabled = new MOF("game_center_disabled", false);
		public static bool INF { get => s_gameCenterDisabled.AA; private set => s_gameCenterDisabled.AA = value; }

		private static readonly MOF s_hashLogging = new MOF("hash_logging", false);
		public static bool JNF { get => s_hashLogging.AA; private set => s_hashLogging.AA = value; }

		private static readonly MOF s_useRectImage = new MOF("use_rect_image", false);

		bool _stateFlag;
		float _elapsed;
		float _scale;
		float _value;
		static bool s_battleBenchmark;
		long _ticks;
		public static bool BattleBenchmark {
			get => s_battleBenchmark;
			private set => s_battleBenchmark = value;
		}
		static bool? s_isSmallScreen;
		/// <summary>
		/// Divides the pixel diagonal by Screen.dpi to get inches and reports a small screen below
		/// 6. Example: 1920x1080 gives about 2203 pixels, which at 440 dpi is about 5 inches, so
		/// true. A dpi of 0 falls back to 10 inches, which is never small. The result is cached on
		/// first read.
		/// </summary>
		public static bool ENF {
			get {
				if (!s_isSmallScreen.HasValue) {
					float num = Mathf.Sqrt(Mathf.Pow((float)Screen.width, 2f) + Mathf.Pow((float)Screen.height, 2f));
					float num2 = (Mathf.Approximately(Screen.dpi, 0f) ? 10f : (num / Screen.dpi));
					s_isSmallScreen = num2 < 6f;
				}
				return s_isSmallScreen.Value;
			}
		}

		/// <summary>
		/// Reports a count of shaders followed by one name per line.
		/// </summary>
		public static void CNF() {
			Shader[] array = Resources.FindObjectsOfTypeAll<Shader>();
			JLA.SDF("Shader count: " + array.Length + "\n" + string.Join("\n", array.Select((Shader a) => a.name).ToArray()));
		}

		public static void RNF() {
			LogTextureSizes(Resources.FindObjectsOfTypeAll<Texture2D>());
			LogRenderTextures();
		}

		/// <summary>
		/// Turns each byte estimate into whole kilobytes. Textures above 16 KB get their own entry,
		/// smaller ones are pooled into one Other sum, and all of them count toward the total. If
		/// none is above 16 KB it returns before building any text. Example: 1024x1024 RGBA32 gives
		/// 4,194,304 bytes, so 4096 KB and its own entry.
		/// </summary>
		private static void LogTextureSizes(IEnumerable<Texture2D> textures) {
			List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
			int num = 0;
			int num2 = 0;
			foreach (Texture2D item in textures) {
				int num3 = EstimateTextureSize(item) / 1024;
				if (num3 > 16) {
					list.Add(new KeyValuePair<int, string>(num3, $"{item.name} ({item.width}x{item.height} {item.format})"));
				} else {
					num2 += num3;
				}
				num += num3;
			}
			if (list.Count == 0) {
				return;
			}
			// Largest size first.
			list.Sort((KeyValuePair<int, string> a, KeyValuePair<int, string> b) => b.Key - a.Key);
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("Textures total size " + num + " kb");
			foreach (KeyValuePair<int, string> item2 in list) {
				stringBuilder.AppendLine(item2.Key + ", " + item2.Value);
			}
			stringBuilder.AppendLine(num2 + ", Other");
		}

		private static void LogRenderTextures() {
			UnityEngine.Object[] array = Resources.FindObjectsOfTypeAll(typeof(RenderTexture));
			StringBuilder stringBuilder = new StringBuilder();
			UnityEngine.Object[] array2 = array;
			for (int i = 0; i < array2.Length; i++) {
				RenderTexture renderTexture = (RenderTexture)array2[i];
				stringBuilder.AppendLine($"RenderTexture {renderTexture.width}x{renderTexture.height} format {renderTexture.format}");
			}
		}

		/// <summary>
		/// Returns pixel count times bytes per pixel for the format, with block-compressed formats
		/// as fractions. ASTC cases multiply by 8 and divide by the block area, so 1024x1024 at 6x6
		/// gives 8388608 / 36 = 233016 after integer division. Formats not listed return 0 and add
		/// nothing to the totals.
		/// </summary>
		private static int EstimateTextureSize(Texture2D a) {
			int num = a.width * a.height;
			switch (a.format) {
				case TextureFormat.PVRTC_RGB2:
				case TextureFormat.PVRTC_RGBA2:
					return num / 4;
				case TextureFormat.DXT1:
				case TextureFormat.DXT1Crunched:
				case TextureFormat.PVRTC_RGB4:
				case TextureFormat.PVRTC_RGBA4:
				case TextureFormat.ETC_RGB4:
				case TextureFormat.ATC_RGB4:
				case TextureFormat.EAC_R:
				case TextureFormat.EAC_R_SIGNED:
				case TextureFormat.ETC_RGB4_3DS:
					return num / 2;
				case TextureFormat.Alpha8:
				case TextureFormat.DXT5:
				case TextureFormat.DXT5Crunched:
				case TextureFormat.ATC_RGBA8:
				case TextureFormat.EAC_RG:
				case TextureFormat.EAC_RG_SIGNED:
				case TextureFormat.ETC_RGBA8_3DS:
					return num;
				case TextureFormat.ARGB4444:
				case TextureFormat.RGB565:
				case TextureFormat.R16:
				case TextureFormat.RGBA4444:
				case TextureFormat.RHalf:
					return num * 2;
				case TextureFormat.RGB24:
				case TextureFormat.RGBA32:
				case TextureFormat.ARGB32:
				case TextureFormat.BGRA32:
				case TextureFormat.RGHalf:
				case TextureFormat.RFloat:
					return num * 4;
				case TextureFormat.RGBAHalf:
				case TextureFormat.RGFloat:
					return num * 8;
				case TextureFormat.RGBAFloat:
					return num * 16;
				case TextureFormat.ASTC_RGB_4x4:
				case TextureFormat.ASTC_RGBA_4x4:
					return num * 8 / 16;
				case TextureFormat.ASTC_RGB_5x5:
				case TextureFormat.ASTC_RGBA_5x5:
					return num * 8 / 25;
				case TextureFormat.ASTC_RGB_6x6:
				case TextureFormat.ASTC_RGBA_6x6:
					return num * 8 / 36;
				case TextureFormat.ASTC_RGB_8x8:
				case TextureFormat.ASTC_RGBA_8x8:
					return num * 8 / 64;
				case TextureFormat.ASTC_RGB_10x10:
				case TextureFormat.ASTC_RGBA_10x10:
					return num * 8 / 100;
				case TextureFormat.ASTC_RGB_12x12:
				case TextureFormat.ASTC_RGBA_12x12:
					return num * 8 / 144;
				default:
					return 0;
			}
		}
		/// <summary>
		/// Sets the white texture as the box background so GUI.backgroundColor paints rectangle a
		/// in colour b, then restores the old tint for later GUI calls.
		/// </summary>
		public static void WNF(Rect a, Color b) {
			Color backgroundColor = GUI.backgroundColor;
			GUI.skin.box.normal.background = VDF;
			GUI.backgroundColor = b;
			GUI.Box(a, GUIContent.none);
			GUI.backgroundColor = backgroundColor;
		}

		/// <summary>
		/// Needs an object tagged MainCanvas; the message reaches scripts on it and on all its
		/// descendants.
		/// </summary>
		private static void RebuildCanvasGeometry() {
			GameObject gameObject = GameObject.FindWithTag("MainCanvas");
			gameObject.BroadcastMessage("RebuildCanvasSpriteGeometry");
		}

		private static void DumpCanvasHierarchy() {
			GameObject gameObject = GameObject.FindGameObjectWithTag("MainCanvas");
			// False leaves out the root's component list; the recursion passes true, so every
			// descendant lists its components.
			string str = DumpHierarchy(gameObject.transform, false);
			ZCA.I(str);
		}

		/// <summary>
		/// Writes one line per transform, depth first: five spaces per level c, 1 or 0 for
		/// activeSelf, a dash, the name, and when b is true the type of each component except
		/// Transform. Every level appends to the shared builder d, so the outermost call returns
		/// the whole dump.
		/// </summary>
		private static string DumpHierarchy(Transform a, bool b, int c = 0, StringBuilder d = null) {
			if (d == null) {
				d = new StringBuilder();
			}
			string text = (a.gameObject.activeSelf ? "1" : "0");
			text += "-";
			string text2 = "";
			if (b) {
				text2 += " -> ";
				List<Component> list = new List<Component>();
				a.GetComponents(list);
				for (int i = 0; i < list.Count; i++) {
					Component component = list[i];
					if (!(component.GetType() == typeof(Transform))) {
						text2 = text2 + component.GetType() + "; ";
					}
				}
			}
			string str = new string(' ', c * 5);
			d.AppendLine(str + text + a.name + text2);
			int childCount = a.childCount;
			for (int j = 0; j < childCount; j++) {
				DumpHierarchy(a.GetChild(j), true, c + 1, d);
			}
			return d.ToString();
		}
	}
}
