/*
 * Shows progress out of 12 on a YVN bar, either directly or with a short color flash, and can
 * recolor the bar for a highlighted state. RV stores the values first; SV and the animation reuse
 * them.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class IVN : MonoBehaviour
	{
		public YAN Z;
		public Color BV, VV, NV;

		[Range( 0f, 12f )] public Int32 YV;
		public YVN PV;
		public AnimationCurve EV;
		private Int32 progress, extraProgress;

		public void RV( Int32 a, Int32 b, Boolean c = false )
		{
			progress = a;
			extraProgress = b;
			if ( c )
				Animate( 0.6f );
			else
				ApplyProgress( a, BV, NV, VV );
		}

		private void ApplyProgress( Int32 a, Color b, Color c, Color e )
		{
			// 6 gives 0.5, which YVN rounds to half of its segments.
			PV.NV = a / 12f;
			PV.FV = extraProgress;
			ApplyColors( b, c, e );
		}

		private void ApplyColors( Color a, Color b, Color c )
		{
			PV.color = c;
			PV.AV = a;
			PV.YV = b;
			PV.SetVerticesDirty();
		}

		private void Animate( Single a )
		{
			XFN.FV( this, a, OnAnimationStep );
		}

		public void SV( Boolean a, Single b )
		{
			Color color = a ? Color.white * b : BV;
			Color border = a ? Color.black : VV;

			color.a = 1f;
			Z.color = a ? color : Color.white;
			ApplyProgress( progress, color, NV, border );
		}

		private void OnAnimationStep( Single a )
		{
			Single e = EV.Evaluate( a );
			Color ee = Color.Lerp( VV, Color.white, e );
			Color eee = Color.Lerp( NV, Color.white, e );

			// The first half only tints; the new progress appears from the midpoint.
			if ( a < 0.5f )
				ApplyColors( BV, eee, ee );
			else
				ApplyProgress( progress, BV, eee, ee );
		}
	}
}
