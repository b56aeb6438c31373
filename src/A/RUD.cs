/*
 * Holds two server-configured integers read by key. Preset values are written only when a.VN is
 * true, and before FD reads the keys.
 */
using System;
using P31RestKit;
using UnityEngine;

namespace A
{
[Serializable]
[Renamable]
public sealed class RUD
{
	[Header("Server")]
	public int I;
	public int Z;

	public RUD(HFN a)
	{
		if (a.VN) {
			I = 79_200;
			Z = 180;
		}

		FD(a);
	}

	public void FD(HFN a)
	{
		a.UN(ref I, "triggerFrequencySeconds");
		a.UN(ref Z, "duration");
	}
}
}
