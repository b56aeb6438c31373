/*
 * Draws a triangle that fills the rect, with its apex at top centre. When Z is set, the base
 * corners use KA, so the colour blends from KA at the base to the graphic colour at the apex.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class QZA : Graphic
	{
		public bool Z;
		public Color KA;

		/// <summary>
		/// One static vertex array is shared by every instance and refilled on each mesh build.
		/// </summary>
		private static readonly UIVertex[] Triangle = { UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert };

		protected override void Awake()
		{
			base.Awake();
			useLegacyMeshGeneration = false;
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			var rect = GetPixelAdjustedRect();
			Triangle[0].position = new Vector3(rect.xMin, rect.yMin);
			Triangle[1].position = new Vector3((rect.xMin + rect.xMax) / 2f, rect.yMax);
			Triangle[2].position = new Vector3(rect.xMax, rect.yMin);
			var baseColor = Z ? KA : color;
			Triangle[0].color = baseColor;
			Triangle[1].color = color;
			Triangle[2].color = baseColor;
			vh.Clear();
			vh.AddUIVertexTriangleStream(Triangle.ToList());
		}
	}
}
