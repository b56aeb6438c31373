using System;

using UnityEngine;

/// <summary>
/// Icon for a status effect, keyed by effect id.
/// </summary>
[System.Serializable]
public class StatusEffectClientData
{
	public string Id;

	public UnityEngine.Sprite Icon;

	public StatusEffectClientData(string id)
	{
		Id = id;
	}

	/// <summary>
	/// A missing icon falls back to the placeholder. The id is logged only when JLA.CDF is set.
	/// </summary>
	public Sprite I()
	{
		if ((UnityEngine.Object)Icon == (UnityEngine.Object)null)
		{
			if (A.JLA.CDF)
			{
				A.JLA.YDF("Missing icon for " + Id);
			}
			return A.HHA.AA();
		}
		else
		{
			return Icon;
		}
	}
}
