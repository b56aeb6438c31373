using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// This component can be used, instead of an <see cref="Image"/>, to fill a UI <see cref="GameObject"/> with
	/// an animated, procedurally distorted fog.
	/// </summary>
	/// <remarks>
	/// While originally written for UI, logic will run outside of UI context.
	/// </remarks>
	public sealed class YBA:Graphic
	{
		/// <summary>The main fog texture.</summary>
		[UsedImplicitly] [SerializeField] private Sprite I;

		/// <summary>The alternate fog texture.</summary>
		[UsedImplicitly] [SerializeField] private Sprite Z;

		/// <summary>The gradient applied to the fog material.</summary>
		[UsedImplicitly] [SerializeField] private GradientDefinition KA;

		/// <summary>The rate at which the phase of the <see cref="I"/> texture advances.</summary>
		[UsedImplicitly] [SerializeField] [Range(0,1)] private float AA;

		/// <summary>The rate at which the phase of the <see cref="Z"/> texture advances.</summary>
		[UsedImplicitly] [SerializeField] [Range(0,1)] private float FA;

		/// <summary>
		/// Values of 0 make the 1/IA and 1/JA scales in the material infinite.
		/// </summary>
		[UsedImplicitly] [SerializeField] [Range(0,2)] private float IA = 1f;
		[UsedImplicitly] [SerializeField] [Range(0,2)] private float JA = 1f;

		private float mainPhase;
		private float altPhase;
		private Material fogMaterial;

		/// <summary>The main texture, this is actually a property rather than a field for convenience.</summary>
		public Sprite GA
		{
			[UsedImplicitly] get{return I;}
			[UsedImplicitly]set
			{
				I = value;
				SetMaterialDirty();
			}
		}

		/// <summary>The alternate texture, this is actually a property rather than a field for convenience.</summary>
		public Sprite YA
		{
			[UsedImplicitly] get{return Z;}
			[UsedImplicitly] set
			{
				Z = value;
				SetMaterialDirty();
			}
		}

		/// <summary>The gradient, this is actually a property rather than a field for convenience.</summary>
		public GradientDefinition SA
		{
			[UsedImplicitly] get{return KA;}
			[UsedImplicitly] set
			{
				KA = value;
				SetMaterialDirty();
			}
		}

		/// <summary>Simply returns the texture of <see cref="I"/> if set, the base texture otherwise.</summary>
		public override Texture mainTexture
		{
			get
			{
				return I != null ? I.texture : base.mainTexture;
			}
		}

		private static Shader fogShader;

		/// <remarks>
		/// Overriding this property is the cleanest way to control material behavior, the alternatives, which involve
		/// either creating instances of materials or assetdb stuff don't work so well with prefabs.
		/// </remarks>
		public override Material materialForRendering
		{
			get
			{
				//Patching shader in because it can be null if it was null on its last use(story of my life)
				if(fogShader == null)
					fogShader = Shader.Find("Custom/Fog Tintable");
				//Create new instance instead of base.materialForRendering because using base would affect all instances of
				//this component
				ReleaseFogMaterial();
				fogMaterial = new Material(fogShader);
				// A new material is built on every access, so every setting has to be written
				// again here and none carries over from the last instance.
				GradientDefinitions.HA(KA, fogMaterial);
				fogMaterial.SetVector("_Phases", new Vector4(mainPhase, altPhase));
				// A scale of 2 is passed as 0.5.
				fogMaterial.SetVector("_Scales", new Vector4(1f/IA, 1f/JA));
				if(I != null)
				{
					Vector2[] points = NLF.AA(I).AA;
					// Corners 0 and 3 of the sprite's points give its min and max UV on each axis,
					// so the shader can sample only this sprite's region of an atlas.
					fogMaterial.SetVector("_TextureRect", new Vector4(points[0].x, points[3].x, points[0].y, points[3].y));
				}
				if(Z != null)
				{
					Vector2[] points = NLF.AA(Z).AA;
					fogMaterial.SetVector("_TextureRectAlt", new Vector4(points[0].x, points[3].x, points[0].y, points[3].y));
				}
				return fogMaterial;
			}
		}

		/// <summary>Fills the mesh with a quad from edge to edge, centered vertically on the rect transform.</summary>
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			Rect r = GetPixelAdjustedRect();
			// With the larger scale at 1 the inset is 0.25 of the height at the top and at the
			// bottom; at 2 the inset is zero and the quad fills the full rect.
			float diff = 0.5f - Mathf.Max(IA, JA) * 0.25f;
			float halfSquareOff = diff * r.height;
			vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin + halfSquareOff), color, new Vector2(0, diff));
			vh.AddVert(new Vector3(r.xMin, r.yMax - halfSquareOff), color, new Vector2(0, 1 - diff));
			vh.AddVert(new Vector3(r.xMax, r.yMax - halfSquareOff), color, new Vector2(1, 1 - diff));
			vh.AddVert(new Vector3(r.xMax, r.yMin + halfSquareOff), color, new Vector2(1, diff));

			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}
		protected override void Awake()
		{
			base.Awake();
			useLegacyMeshGeneration = false;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			ReleaseFogMaterial();
		}

		private void ReleaseFogMaterial()
		{
			if(fogMaterial == null)
				return;
			if(Application.isPlaying)
				Destroy(fogMaterial);
			else
				DestroyImmediate(fogMaterial);
			fogMaterial = null;
		}

		[UsedImplicitly]
		private void Update()
		{
			mainPhase += AA * Time.unscaledDeltaTime;
			// Keeps each phase in 0..1 so the float never grows without bound over long runs.
			mainPhase -= Mathf.Floor(mainPhase);
			altPhase += FA * Time.unscaledDeltaTime;
			altPhase -= Mathf.Floor(altPhase);

			// Writes straight to the material already on the renderer, so the phase changes every
			// frame without rebuilding the material.
			Material mat = canvasRenderer.GetMaterial();
			if(mat != null)
				mat.SetVector("_Phases", new Vector4(mainPhase, altPhase));
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Removes this graphic from the canvas registry right after base registration, which
			// leaves it out of the canvas raycast list.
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
	}
}
