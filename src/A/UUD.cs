/*
 * Holds server upgrade settings: an enabled flag, a maximum count Z and a cost list from
 * "upgradeCosts".
 */
using System;
using P31RestKit;
using UnityEngine;

namespace A
{
[Serializable]
[Renamable]
public sealed class UUD
{
	[Header("Server")]
	public bool I = true;
	public int Z = 3;
	public System.Collections.Generic.List<int> FD = new System.Collections.Generic.List<int>();

	public UUD(HFN data)
	{
		ND(data);
	}

	public void ND(HFN a)
	{
		a.UN(ref I, "enabled");
		a.UN(ref Z, "maxUpgradeCount");

		YDN.I<int>(
			a.UN("upgradeCosts"),
			FD,
			cost => (int)cost.UD);
	}

	public int? VD(int a, int b)
	{
		if (!I)
		{
			return null;
		}
		if (b >= Z)
		{
			return null;
		}
		// VD returns null when disabled, when b is at least Z, or when the index runs past the
		// list. For example, a=1 and b=2 give FD[2].
		int index = a + b - 1;
		if (index >= FD.Count)
		{
			return null;
		}
		return FD[index];
	}
}
}
