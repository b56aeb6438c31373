/*
 * Holds four server values read from HFN by key (enabled flag, active seconds, minimum XP level,
 * cooldown seconds) and parses them at construction.
 */
using System;
using P31RestKit;
using UnityEngine;

namespace A
{
[Serializable]
[Renamable]
public sealed class OUD
{
	[Header("Server")]
	public bool I;
	public int Z;
	public int FD;
	public int DD;

	public OUD(HFN data)
	{
		ND(data);
	}

	public void ND(HFN a)
	{
		a.UN(ref I, "enabled");
		a.UN(ref Z, "activeSeconds");
		a.UN(ref FD, "minimumXpLevel");
		a.UN(ref DD, "cooldownSeconds");
	}
}
}
