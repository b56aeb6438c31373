/*
 * Draws a UI quad with one or both side edges slanted and optional per-side color gradients, and
 * can apply named palette colors loaded from Resources.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	[AddComponentMenu( "UI/Slanted Quad" )]
	public sealed class PVN : MaskableGraphic
	{
		public enum Mode
		{
			I,
			Z,
			BV
		}

		/// <summary>
		/// Mode.I slants both edges, Z only the left and BV only the right; the shift is rect
		/// height times VV, so height 40 with VV 0.5 gives 20.
		/// </summary>
		public Mode BV;
		[Range( 0f, 1f )] public Single VV = 0.5f;
		/// <summary>
		/// Shared scratch buffer, refilled on every OnPopulateMesh.
		/// </summary>
		private static readonly UIVertex[] Vertices = { UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert };
		static AWV buttonColors;
		public Boolean NV, AV;
		public Color FV = Color.white, YV = Color.white;
		public ButtonColor PV;

		protected override void Awake()
		{
			useLegacyMeshGeneration = false;
			base.Awake();
			UpdateColors();
		}

		[ContextMenu( "Update colors" )]
		private void UpdateColors()
		{
			if ( PV != default( ButtonColor ) )
				RV( PV );
		}

		protected override void OnPopulateMesh( VertexHelper vh )
		{
			Rect rect = GetPixelAdjustedRect();
			Vertices[0].position = new Vector3( rect.xMin, rect.yMin );
			Vertices[1].position = new Vector3( rect.xMin + ( BV != Mode.BV ? rect.height * VV : 0f ), rect.yMax );
			Vertices[2].position = new Vector3( rect.xMax, rect.yMax );
			Vertices[3].position = new Vector3( rect.xMax - ( BV != Mode.Z ? rect.height * VV : 0f ), rect.yMin );

			// With NV both top corners take FV; with AV the bottom-right corner takes YV, and the
			// top-right does too when NV is off.
			Color leftColor = NV ? FV : color;
			Color rightColor = AV ? YV : color;
			Vertices[0].color = color;
			Vertices[1].color = leftColor;
			Vertices[2].color = NV ? leftColor : rightColor;
			Vertices[3].color = rightColor;

			vh.Clear();
			vh.AddUIVertexQuad( Vertices );
		}

		public void RV( ButtonColor a )
		{
			// The palette asset is loaded once into a static field shared by all instances; an
			// attached EWV receives the new base color.
			if ( !buttonColors )
				buttonColors = Resources.Load<AWV>( PFN.BV( "_ButtonColors" ) );

			IWV f = buttonColors.HV( a );
			color = f.I;
			FV = f.Z;
			EWV d = GetComponent<EWV>();
			if ( d )
				d.SV( color );
		}
	}
}
