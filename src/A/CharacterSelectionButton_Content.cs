/*
 * Holds a serializable five-colour palette, the JGD view model, and HGD, which stores an active
 * flag and applies it to a GameObject.
 */
using System;
using UnityEngine;

namespace A
{
	#region UTILITIES

		[Serializable,Renamable]
		public sealed class TGD
		{
			public Color I;
			public Color Z;
			public Color FD;
			public Color DD;
			public Color ND;
		}

	#endregion

	public sealed class JGD
	{
		public IUD I;
		public PPD Z;
		public int FD;
	}

	public sealed class HGD: MonoBehaviour
	{
		public GameObject I;
		public bool Z;

		public void FD(bool active)
		{
			Z = active;
			I.SetActive(Z);
		}
	}
}
