/*
 * Settings that ZZA copies onto a grid: I, Z and the flags IA, EA, FA and CA. It calls KA and AA
 * with ZZA's name on the grid's two actions. Each integer property returns a fixed value, and FA
 * starts true.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace A
{
	public sealed class VZA : TQF
	{
		public TroopState I;
		public List<int> Z;
		public Action<string> KA;
		public Action<string> AA;
		public bool IA;
		public bool JA;
		public bool EA;
		public bool CA;
		public bool FA = true;
		private RectTransform _PREFAB;

		public int NA
		{
			get
			{
				return 206;
			}
		}

		public int PA
		{
			get
			{
				return 260;
			}
		}

		public int ZA
		{
			get
			{
				return 5;
			}
		}

		public int VA
		{
			get
			{
				return 44;
			}
		}

		public int BA
		{
			get
			{
				return 5;
			}
		}

		public int MA
		{
			get
			{
				return 5;
			}
		}

		public int KF
		{
			get
			{
				return 46;
			}
		}

		public int AF
		{
			get
			{
				return 20;
			}
		}

		public RectTransform Prefab
		{
			get
			{
				return _PREFAB;
			}
			set
			{
				_PREFAB = value;
			}
		}
	}
}
