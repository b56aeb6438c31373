/*
 * Fills one shop cell from a JXV product: price and price color, an optional extra amount, the
 * title and the icon.
 */
using System;
using Prime31;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class VVN : MonoBehaviour, MFN<JXV>
	{
		public YAN I, Z;
		public Image BV, VV;
		public YAN NV;
		public Button FV;

		private static readonly Color SilverColor = new Color32( 226, 254, 71, 255 );
		private static readonly Color GoldColor = new Color32( 255, 226, 57, 255 );

		public void PV( JXV a )
		{
			// A gold price JV above 0 is shown; otherwise BN is shown in the silver color.
			Boolean payedWithSilver = a.JV <= 0L;

			I.PN = YZV.TN( payedWithSilver ? a.BN : a.JV );
			I.color = payedWithSilver ? SilverColor : GoldColor;
			Z.gameObject.SetActive( a.UV > 0 );
			Z.PN = YZV.TN( a.UV );
			NV.PN = a.JN;
			VV.sprite = a.ZV;
			VV.SetNativeSize();
			Transform t;
			( t = VV.transform ).localPosition = a.GV * t.localScale.x;
			BV.sprite = a.CV;
		}
	}
}
