using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JetBrains.Annotations;
using System;

namespace A
{
	public sealed class HWV : Graphic
	{
		public CKV I;

		[Range(0, 1)]
		public float Z;

		[SerializeField]
		private FXV BV;

		public FXV PV {
			get {
				return BV;
			}
			set {
				BV = value;
				// Assigning a palette marks the graphic dirty, so the mesh is regenerated with the
				// new colours.
				SetAllDirty();
			}
		}

		protected override void Awake ()
		{
			useLegacyMeshGeneration = false;
			base.Awake ();
		}

		private static Bounds s_MeshBounds;

		private static List<Vector3> s_Positions = null;

		private static CKV s_BuiltSource;

		private static float s_BuiltPose;

		private static List<int> s_ColorIndices;

		private static List<int> s_Triangles;

		protected override void OnPopulateMesh (VertexHelper vh)
		{
			Rect rect = base.GetPixelAdjustedRect ();
			BuildMesh ();
			Color32[] source;
			if (BV != null) {
				source = BV.JV ();
			} else {
				source = s_FallbackColors;
			}
			Color32[] palette = source;
			vh.Clear ();
			var uIVertex = UIVertex.simpleVert;
			// Fits the mesh inside the rect: e.g. a 200x100 rect with z extent 2 and y extent 1
			// gives min(100, 100) * 0.5 = 50, so a vertex at z = 2 lands at x = 100, the rect's
			// half width.
			float scale = Mathf.Min (rect.width / (s_MeshBounds.extents.z), rect.height / (s_MeshBounds.extents.y)) * 0.5f;
			for (int k = 0; k < s_Positions.Count; k++) {
				uIVertex.position = s_Positions [k] * scale;
				uIVertex.color = palette [s_ColorIndices [k]];
				vh.AddVert (uIVertex);
			}
			for (int l = 0, max = s_Triangles.Count / 3; l < max; l++)
				vh.AddTriangle (s_Triangles [l * 3], s_Triangles [l * 3 + 1], s_Triangles [l * 3 + 2]);
		}

		private void BuildMesh ()
		{
			if (s_Positions != null && s_BuiltSource == I && s_BuiltPose == Z) {
				return;
			}
			CKV instance = Instantiate (I);
			instance.XF (Z);
			Mesh mesh = new Mesh ();
			instance.DV.BakeMesh (mesh);
			s_MeshBounds = mesh.bounds;
			// The temporary copy is destroyed immediately once its pose has been baked into mesh.
			DestroyImmediate (instance.gameObject);

			Vector3[] vertices = mesh.vertices;
			int[] triangles = mesh.triangles;
			s_Positions = new List<Vector3> ();
			for (var k = 0; k < vertices.Length; k++) {
				// Centres on the bounds and drops x: baked z becomes screen x and baked y stays
				// vertical.
				var v = vertices [k] - s_MeshBounds.center;
				s_Positions.Add (new Vector3 (v.z, v.y, 0));
			}
			s_Triangles = new List<int> ();
			var triangleCount = triangles.Length / 3;
			float[] sortKeys = new float[triangleCount];
			int[] sortedIndices = new int[triangleCount];
			for (var v = 0; v < triangleCount; v++) {
				Vector3 vertex3 = vertices [triangles [v * 3]];
				Vector3 vertex4 = vertices [triangles [v * 3 + 1]];
				Vector3 vertex5 = vertices [triangles [v * 3 + 2]];
				// The key is the negated x sum, so the ascending sort puts larger-x triangles
				// first. Smaller-x triangles are emitted later and draw over them in the UI's
				// order.
				sortKeys [v] = -(vertex3.x + vertex4.x + vertex5.x);
				sortedIndices [v] = v;
			}
			Array.Sort<float, int> (sortKeys, sortedIndices);
			for (var v = 0; v < sortedIndices.Length; v++) {
				int firstIndex = sortedIndices [v] * 3;
				// Each triangle's indices are written in reverse, which flips its winding relative
				// to the baked mesh.
				s_Triangles.Add (triangles [firstIndex + 2]);
				s_Triangles.Add (triangles [firstIndex + 1]);
				s_Triangles.Add (triangles [firstIndex]);
			}
			s_ColorIndices = new List<int> ();
			Color32[] colors = mesh.colors32;
			for (var k = 0; k < colors.Length; k++)
				s_ColorIndices.Add (colors [k].r);
			s_BuiltSource = I;
			s_BuiltPose = Z;
		}

		/// <summary>
		/// One entry for each possible red byte value.
		/// </summary>
		private static readonly Color32[] s_FallbackColors = new Color32[256];
	}
}
