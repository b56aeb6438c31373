/*
 * Keeps a map from product id to payload id mirrored in PlayerPrefs under the key given to the
 * constructor. Every change rewrites the whole stored string through HFN.
 */
using System.Collections.Generic;
using P31RestKit;
using UnityEngine;

namespace A
{
public sealed class TUD
{
	private readonly string prefsKey;

	private readonly Dictionary<string, string> payloads = new Dictionary<string, string>();

	public TUD(string a)
	{
		prefsKey = a;
		payloads.Clear();
		HFN c = new HFN(PlayerPrefs.GetString(prefsKey, "{}"), -2, false, false);
		// If the stored text does not parse as YN, the map stays empty.
		if (!c.YN)
		{
			return;
		}
		foreach (KeyValuePair<string, HFN> item in c)
		{
			payloads[item.Key] = item.Value.MD;
		}
	}

	private void Save()
	{
		HFN c = new HFN();
		foreach (KeyValuePair<string, string> item in payloads)
		{
			c.TN(item.Key, item.Value);
		}
		PlayerPrefs.SetString(prefsKey, c.ToString());
	}

	public void DD(string productId, string payloadId)
	{
		// A null payload id is stored as an empty string; a repeated product id overwrites the old
		// entry.
		payloads[productId] = payloadId ?? string.Empty;
		Save();
	}

	public string ND(string productId)
	{
		if (payloads.TryGetValue(productId, out string value))
		{
			return value;
		}
		// A missing entry is logged and answered with "default", the same id AUD.NN uses when none
		// is given.
		PRD.JN("Error finding payloadId for transaction " + productId + " \n Trying default");
		return "default";
	}

	public void VD(string productId)
	{
		payloads.Remove(productId);
		Save();
	}
}
}
