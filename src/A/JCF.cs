/*
 * Builds a UI mesh from a center square plus four border strips and renders it through a
 * CanvasRenderer with a private copy of the configured material. EnsureMesh builds the mesh once
 * and reattaches the material and mesh each time it runs, which matters because OnDisable clears
 * the renderer. XA sets the material's mask texture, falling back to a lazily made 4x4 transparent
 * texture, along with the glow color.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

namespace A
{
	[RequireComponent(typeof(CanvasRenderer))]
	[ExecuteInEditMode]
	[RequireComponent(typeof(RectTransform))]
	public sealed class JCF : UIBehaviour
	{
		/// <summary>
		/// Corner indices for AddQuad: bit 0 picks uMax, bit 1 picks vMax. The rotated order gives
		/// the vertex at (left, bottom) the corner (uMin, vMax), turning the texture a quarter turn
		/// on the top and bottom strips.
		/// </summary>
		private static readonly int[] StraightUvOrder = new[] {0, 1, 2, 3};
		private static readonly int[] RotatedUvOrder = new[] {2, 0, 3, 1};

		[UsedImplicitly]
		[SerializeField]
		private Material I;

		/// <summary>
		/// Side length of the center square in mesh units; it is only read when the mesh is first
		/// built, so later changes do not reshape an existing mesh.
		/// </summary>
		[SerializeField]
		[UsedImplicitly]
		private int Z = 10000;
		public int WA { get { return this.Z; } }

		/// <summary>
		/// Thickness of each border strip; like Z, it is only read when the mesh is first built.
		/// </summary>
		[SerializeField]
		[UsedImplicitly]
		private int KA = 3075;
		public int TA { get { return this.KA; } }

		private readonly List<Vector3> vertices = new List<Vector3>();
		private readonly List<Vector2> uvs = new List<Vector2>();
		private readonly List<Vector2> areaUvs = new List<Vector2>();
		private readonly List<Color32> colors = new List<Color32>();
		private readonly List<int> triangles = new List<int>();

		private CanvasRenderer targetRenderer;
		private Material materialInstance;
		private Mesh borderMesh;
		private Texture2D emptyMaskTexture;

		[UsedImplicitly]
		protected override void OnEnable()
		{
			EnsureMesh();
		}

		[UsedImplicitly]
		protected override void OnDisable()
		{
			targetRenderer.Clear();
		}

		private void EnsureMesh()
		{
			if (borderMesh == null)
			{
				vertices.Clear();
				uvs.Clear();
				areaUvs.Clear();
				colors.Clear();
				triangles.Clear();

				// With Z=10000 and KA=3075 the mesh spans -3075..13075 on both axes: a 10000-unit
				// center plus strips 3075 thick and 13075 long that wrap around it without
				// overlapping.
				int outerLow = -KA;
				int origin = 0;
				int size = Z;
				int outerHigh = Z + KA;

				// The center uses the full UV range in black; the four strips each sample a
				// different quarter of the texture's U range, inset slightly from the quarter
				// boundaries, in white.
				this.AddQuad(origin, origin, size, size, 0f, 0f, 1f, 1f, Color.black, StraightUvOrder);
				this.AddQuad(origin, size, outerHigh, outerHigh, 0.25024414f, 0f, 0.49975586f, 1f, Color.white, RotatedUvOrder);
				this.AddQuad(size, outerLow, outerHigh, size, 0.75024414f, 0f, 1f, 1f, Color.white, StraightUvOrder);
				this.AddQuad(outerLow, outerLow, size, origin, 0.50024414f, 0f, 0.74975586f, 1f, Color.white, RotatedUvOrder);
				this.AddQuad(outerLow, origin, origin, outerHigh, 0f, 0f, 0.24975586f, 1f, Color.white, StraightUvOrder);

				borderMesh = new Mesh();
				borderMesh.SetVertices(vertices);
				borderMesh.SetUVs(0, uvs);
				borderMesh.SetUVs(1, areaUvs);
				borderMesh.SetColors(colors);
				borderMesh.SetTriangles(triangles, 0);
				// Bounds are set to a fixed unit box at the origin rather than computed from the
				// vertices.
				borderMesh.bounds = new Bounds(Vector3.zero, Vector3.one);
			}

			if (targetRenderer == null)
			{
				targetRenderer = GetComponent<CanvasRenderer>();
				materialInstance = new Material(I);
			}

			// The material and mesh are reassigned on every call, since OnDisable clears the
			// renderer and OnEnable must restore it.
			targetRenderer.materialCount = 1;
			targetRenderer.SetMaterial(materialInstance, 0);
			targetRenderer.SetMesh(borderMesh);
		}

		private void AddQuad(float left, float bottom, float right, float top, float uMin, float vMin, float uMax, float vMax, Color32 color, int[] uvOrder)
		{
			// Four vertices per quad, in the order (left,bottom), (right,bottom), (left,top),
			// (right,top); the UV corner for each comes from uvOrder.
			int baseIndex = vertices.Count;
			vertices.Add(new Vector3(left, bottom));
			vertices.Add(new Vector3(right, bottom));
			vertices.Add(new Vector3(left, top));
			vertices.Add(new Vector3(right, top));
			for (int idx = 0; idx < 4; idx++)
			{
				var uv = uvOrder[idx];
				uvs.Add(new Vector3((uv&1) == 0?uMin:uMax, (uv&2) == 0?vMin:vMax));
				colors.Add(color);
			}

			// The second UV set maps each vertex into 0..1 over the center square; border vertices
			// outside it clamp, assuming MathMx.KA clamps.
			areaUvs.Add(new Vector2(MathMx.KA(left, 0f, Z), MathMx.KA(bottom, 0f, Z)));
			areaUvs.Add(new Vector2(MathMx.KA(right, 0f, Z), MathMx.KA(bottom, 0f, Z)));
			areaUvs.Add(new Vector2(MathMx.KA(left, 0f, Z), MathMx.KA(top, 0f, Z)));
			areaUvs.Add(new Vector2(MathMx.KA(right, 0f, Z), MathMx.KA(top, 0f, Z)));

			// Two triangles per quad, (0,2,3) and (3,1,0), relative to baseIndex.
			triangles.Add(baseIndex);
			triangles.Add(baseIndex+2);
			triangles.Add(baseIndex+3);
			triangles.Add(baseIndex+3);
			triangles.Add(baseIndex+1);
			triangles.Add(baseIndex);
		}

		/// <summary>
		/// Sets the mask texture and the glow color.
		/// </summary>
		/// <param name="texture">Texture, can be <code>null</code> (in which case a transparent texture will be used).</param>
		/// <param name="color">Glow color.</param>
		public void XA(Texture texture, Color color)
		{
			// EnsureMesh runs first so materialInstance exists even when XA is called before
			// OnEnable.
			EnsureMesh();
			if (emptyMaskTexture == null)
			{
				emptyMaskTexture = new Texture2D(4, 4);
				emptyMaskTexture.SetPixels32(new Color32[16]);
				emptyMaskTexture.Apply();
			}

			materialInstance.SetTexture("_MaskTex", texture != null ? texture : emptyMaskTexture);
			materialInstance.SetColor("_GlowColor", color);
		}
	}
}
