/*
 * Draws a baked, skinned character mesh as a flat UI graphic, coloring each vertex from a
 * swappable palette. InitMesh bakes, centers, flattens and depth-sorts the mesh once into static
 * lists. Every SolidMesh instance then shares that one mesh, taken from whichever instance
 * populated first. OnPopulateMesh scales the shared mesh to fit the rect and looks up vertex
 * colors from the current palette.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Com.IxlaVex.Rope {
	public sealed class SolidMesh : Graphic {
		public CharacterRig Mesh;
		[Range(0f, 1f)]
		public float Scale;

		[SerializeField]
		PalettePool palettePool;
		/// <summary>
		/// Setting a pool marks the graphic dirty, so the mesh is rebuilt with the new colors.
		/// </summary>
		public PalettePool Pool { get { return palettePool; } set {
			palettePool = value;
			SetAllDirty();
		} }

		static Bounds bounds;
		static List<Vector3> vertices;
		static List<int> colorIndices;
		static List<int> triangles;

		/// <summary>
		/// Used when no pool is set. Its 256 entries cover every index a byte channel can hold.
		/// </summary>
		static readonly Color32[] fallbackPalette = new Color32[256];

		protected override void Awake() {
			// Must be set before base.Awake so the VertexHelper overload of OnPopulateMesh is
			// used.
			useLegacyMeshGeneration = false;
			base.Awake();
		}

		protected override void OnPopulateMesh(VertexHelper vh) {
			Rect r = GetPixelAdjustedRect();
			InitMesh();

			Color32[] palette = palettePool != null ? palettePool.GetPalette() : fallbackPalette;

			vh.Clear();
			UIVertex vert = UIVertex.simpleVert;
			// Vertices span ± extents, so this factor fits half the rect. For example, a 200×400
			// rect with z extent 1 and y extent 2 gives min(200, 200) × 0.5 = 100, which maps the
			// mesh edge to 100 px from center.
			float size = Mathf.Min(r.width / bounds.extents.z, r.height / bounds.extents.y) * 0.5f;
			for(int i = 0; i < vertices.Count; i++) {
				vert.position = vertices[i] * size;
				vert.color = palette[colorIndices[i]];
				vh.AddVert(vert);
			}

			int numTris = triangles.Count / 3;
			for(int i = 0; i < numTris; i++) {
				vh.AddTriangle(triangles[i * 3], triangles[i * 3 + 1], triangles[i * 3 + 2]);
			}
		}

		void InitMesh() {
			if(vertices != null)
				return;

			// Create mesh (without sorting faces)
			var o = Instantiate(Mesh);
			o.SetPose(Scale);
			var msh = new Mesh();
			o.Skin.BakeMesh(msh);
			bounds = msh.bounds;
			DestroyImmediate(o.gameObject);

			Vector3[] verts  = msh.vertices;
			int[]     tris   = msh.triangles;

			vertices = new List<Vector3>();

			// Center mesh
			for(int i = 0; i < verts.Length; i++) {
				Vector3 v = verts[i] - bounds.center;
				// The model's z and y become screen x and y; x is dropped and only used for depth
				// sorting below.
				vertices.Add(new Vector3(v.z, v.y, 0f));
			}

			triangles = new List<int>();

			// Sort faces by "Z"
			int numFaces = tris.Length / 3;
			float[] zs = new float[numFaces];
			int[] sort = new int[numFaces];
			for(int i = 0; i < numFaces; i++) {
				var a = verts[tris[i * 3]];
				var b = verts[tris[i * 3 + 1]];
				var c = verts[tris[i * 3 + 2]];
				// Keys are negated x sums, so the ascending sort puts faces with larger x first,
				// which draws them first and behind later faces.
				zs[i] = -(a.x+b.x+c.x);
				sort[i] = i;
			}
			System.Array.Sort(zs, sort);
			for(int i = 0; i < sort.Length; i++) {
				int j = sort[i] * 3;
				// Indices are written in reverse, flipping each face's winding order in the
				// flattened mesh.
				triangles.Add(tris[j + 2]);
				triangles.Add(tris[j + 1]);
				triangles.Add(tris[j + 0]);
			}

			colorIndices = new List<int>();
			Color32[] colors = msh.colors32;
			for(int i = 0; i < colors.Length; i++) {
				// The red channel of each baked vertex color serves as its palette index.
				colorIndices.Add(colors[i].r);
			}
		}
	}
}
