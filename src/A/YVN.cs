/*
 * Draws a bar of Z skewed segments, coloring filled, pending and remaining ones separately.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class YVN : Graphic
	{
		public Int32 Z = 10;
		[Range( 0f, 5f )] public Int32 FV;
		public Color AV, YV;
		[Range( 0f, 0.9f )] public Single VV = 0.2f;
		[Range( 0f, 1f )] public Single NV = 0.5f;
		public Single BV;
		private static readonly UIVertex[] Vertices = { UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert, };

		protected override void Awake()
		{
			useLegacyMeshGeneration = false;
			base.Awake();
		}

		protected override void OnPopulateMesh( VertexHelper vh )
		{
			Rect rect = GetPixelAdjustedRect();

			vh.Clear();
			// Each segment takes width/Z, with fraction VV left as a gap; BV shears a segment by
			// moving its top corners right and its bottom corners left.
			Single width = rect.width / Z;
			Single lengthHor = ( 1 - VV ) * width;
			Single height = rect.yMax - rect.yMin;
			for ( Int32 i = 0; i < Z; i++ )
			{
				Vector3 p = new Vector3( rect.xMin + width * i, rect.yMin );
				Vertices[0].position = new Vector3( p.x - BV, p.y );
				Vertices[1].position = new Vector3( p.x + BV, p.y + height );
				Vertices[2].position = new Vector3( p.x + lengthHor + BV, p.y + height );
				Vertices[3].position = new Vector3( p.x + lengthHor - BV, p.y );
				Int32 roundedProgress = Mathf.RoundToInt( NV * Z );
				Boolean isDone = i < roundedProgress;
				Boolean inNeedRange = i < roundedProgress + FV;
				// Example: Z 10, NV 0.5, FV 2 → segments 0–4 take AV, 5–6 take YV, and 7–9 take
				// the base color.
				Color c = inNeedRange ? isDone ? AV : YV : color;
				Vertices[0].color = Vertices[1].color = Vertices[2].color = Vertices[3].color = c;
				vh.AddUIVertexQuad( Vertices );
			}
		}
	}
}
