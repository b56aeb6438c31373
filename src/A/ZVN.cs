using UnityEngine;
using UnityEngine.UI;

namespace A
{
	[AddComponentMenu("UI/Window Background")]
	public sealed class ZVN : Graphic
	{
		public float I;

		protected override void Awake()
		{
			useLegacyMeshGeneration = false;
			base.Awake();
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			var r = GetPixelAdjustedRect();

			vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin), color, Vector2.zero);
			vh.AddVert(new Vector3(r.xMin, r.yMax), color, Vector2.zero);
			// For a 100 by 100 rect at the origin with I = 10, the top edge stops at x = 90 and
			// the right edge starts at y = 90.
			vh.AddVert(new Vector3(r.xMax - I, r.yMax), color, Vector2.zero);
			vh.AddVert(new Vector3(r.xMax, r.yMax - I), color, Vector2.zero);
			vh.AddVert(new Vector3(r.xMax, r.yMin), color, Vector2.zero);
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(0, 2, 3);
			vh.AddTriangle(0, 3, 4);
		}
	}
}
