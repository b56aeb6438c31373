using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// Component intended to be used like an <see cref="Image"/>, but instead of a texture it masks three textures against
	/// progressive distortion noise, controlled by <see cref="RA"/>.
	/// </summary>
	/// <remarks>
	/// The main texture is the first texture, <see cref="I"/>.
	/// </remarks>
	public sealed class SBA:Graphic
	{
		/// <summary>The first (top-left) texture.</summary>
		[UsedImplicitly] [SerializeField] private Sprite I;

		/// <summary>The second (top-right) texture.</summary>
		[UsedImplicitly] [SerializeField] private Sprite Z;

		/// <summary>The third (bottom) texture.</summary>
		[UsedImplicitly] [SerializeField] private Sprite KA;

		/// <summary>The point at which to cut off the edges, changing its default makes the soft edge smaller,
		/// leaving this at 0 results in no soft edge.</summary>
		[UsedImplicitly] [SerializeField] [Range(0f,5f)] private float AA = 3;

		/// <summary>The rate of decay of the distortion, it's recommended you leave this at 3.</summary>
		[UsedImplicitly] [SerializeField] [Range(0f,10)] private float FA=3;

		/// <summary>The distortion, where it's composed of 1 wave linger on each texture, in order.</summary>
		[UsedImplicitly] [SerializeField] [Range(0f,15f)] private float IA;

		/// <summary>The description of which texture should be on display over a given region of the logo, must have
		/// an element per region (one per the width of the texture).</summary>
		/// <remarks>
		/// 0 is the first texture, 1 is the second texture, and 2 is the third texture.
		/// </remarks>
		[UsedImplicitly] [SerializeField] private int[] JA;

		/// <summary>The distortion, where it's composed of 1 wave linger on each texture, in order.</summary>
		public float RA{get{return IA;}set
		{
			IA = value;
			float normRA = IA*0.5f;
			// Half the phase, wrapped into 0..1; RA of 3 sends 0.5 to the shader, and RA of 4
			// sends 0.
			materialForRendering.SetFloat("_Phase", normRA - Mathf.Floor(normRA));
		}}

		/// <summary>The first (top-left) texture through the third (bottom) texture.</summary>
		public List<Sprite> HA{[UsedImplicitly]set
		{
			//Bah, ideally this ugly setter will get optimized by the runtime so assignment can be as fast as they'd have been
			//if this wasn't a property!
			I = value[0];
			// The list needs at least three entries; index 2 is read without a check.
			Z = value[1];
			KA = value[2];
			SetAllDirty();
		}}

		public override Texture mainTexture
		{
			get
			{
				return I != null ? I.texture : base.mainTexture;
			}
		}

		private Material sectionMaterial;

		private Texture2D sectionSelector;

		/// <summary>The material instance, created from the base material on first access.</summary>
		public override Material materialForRendering
		{
			get
			{
				if(sectionMaterial == null)
				{
					// Created once and then reused, so RA's per-frame writes and the mesh settings
					// all land on one instance.
					sectionMaterial = new Material(base.materialForRendering);
				}
				return sectionMaterial;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			useLegacyMeshGeneration = false;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
		}

		protected override void OnTransformParentChanged()
		{
			base.OnTransformParentChanged();
			GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
		}

		protected override void OnCanvasHierarchyChanged()
		{
			base.OnCanvasHierarchyChanged();
			GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			Material mat = materialForRendering;
			SetSectionRect(mat, "_Section1Rect", I);
			SetSectionRect(mat, "_Section2Rect", Z);
			SetSectionRect(mat, "_Section3Rect", KA);

			//Create the mapping texture, necessary because the shader lacks multiple condition logic useful to select which
			//texture to render in the lower segment, besides the total amount of IF statements that run per fragment is roughly
			//equivalent, which makes this method a super stellar choice since it has literrally the same performance.
			if(sectionSelector != null)
			{
				if(Application.isPlaying) Destroy(sectionSelector);
				else DestroyImmediate(sectionSelector);
			}
			Texture2D mapSampler = new Texture2D(4, JA.Length, TextureFormat.ARGB32, false);
			sectionSelector = mapSampler;
			// Point filtering keeps the pure selector colour in each row, so neighbouring regions
			// do not blend.
			mapSampler.filterMode = FilterMode.Point;

			//Makes all the rows specified, writing the selector color of each row's texture index into its pixels
			Color32[] buffer = new Color32[JA.Length * 4];
			// Each entry of JA must be 0, 1 or 2, or the colour lookup throws. A null JA throws
			// when the texture is built.
			for(int i = 0; i < JA.Length; i++)
			{
				Color32 v = sectionColors[JA[i]];
				// Only three of the four pixels in each row are written; the fourth stays at the
				// default colour, all zero.
				for(int j = 0; j < 3; j++)
					buffer[i * 4 + j] = v;
			}

			mapSampler.SetPixels32(buffer);
			mapSampler.Apply();
			// A new selector texture is created on every mesh rebuild.
			mat.SetTexture("_SectionSelector", mapSampler);
			// Converts a region index into a vertical texture coordinate; with 5 regions each row
			// spans 0.2.
			mat.SetFloat("_SectionIndexScale", 1f/mapSampler.height);

			//Cutoff configuration, there's no keywords here because keywords are literally expensive
			mat.SetFloat("_CutoffPoint", AA);
			//Here for safety, ideally shouldn't have an impact
			mat.SetFloat("_CutoffSlope", FA);

			Rect r = GetPixelAdjustedRect();
			Vector2 size = I != null ? I.rect.size : Vector2.one;
			// The height the first sprite would take at the rect's width; a 2:1 sprite in a 1000
			// wide rect gives 500.
			float texScaled = size.y * r.width / size.x;
			//y is equal to something between 0..1 where close to 0 means very tall and close to 1 means excluding edge
			//cutoffs, this value is what gets fed to make proportional edge flaring
			float ccy = r.height / texScaled;

			vh.Clear();

			vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0, 0));
			// With a rect 400 tall and texScaled 500, the top V is 0.8.
			vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0, ccy));
			vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(1, ccy));
			vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1, 0));

			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}

		/// <summary>
		/// One channel per texture index, so the shader can pick the texture from a single channel
		/// of the selector texture.
		/// </summary>
		private static readonly Color32[] sectionColors =
		{
			new Color32(255, 0, 0, 0),
			new Color32(0, 255, 0, 0),
			new Color32(0, 0, 255, 0)
		};

		private static void SetSectionRect(Material material, string property, Sprite sprite)
		{
			Vector2[] points = sprite != null ? NLF.AA(sprite).AA : new Vector2[4];
			Vector4 bounds = new Vector4(points[0].x, points[3].x, points[0].y, points[3].y);
			material.SetVector(property, bounds);
		}
	}
}
