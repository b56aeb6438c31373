/*
 * Holds twelve colors, all black by default, and turns eleven of them into a 256-entry ramp. The
 * ramp runs in bands of 13, 25 or 26 entries, from GD at the low end to PD at the top. LD copies
 * the ramp into all 8 rows of a 256x8 texture with point filtering and clamping, so every sample
 * stays on one band color.
 */
using System;
using JetBrains.Annotations;
using P31RestKit;
using UnityEngine;

namespace A
{
[Serializable]
[Renamable]
public sealed class ZUD
{
	public static ZUD XD = new ZUD();

	public Color MD = Color.black;
	public Color OD = Color.black;
	public Color ZD = Color.black;
	public Color UD = Color.black;
	public Color RD = Color.black;
	public Color JD = Color.black;
	public Color HD = Color.black;
	public Color PD = Color.black;
	public Color SD = Color.black;
	public Color CD = Color.black;
	public Color GD = Color.black;
	public Color KD = Color.black;
	/// <summary>
	/// The ramp array is static, so each QD call on any instance overwrites the array returned by
	/// earlier calls.
	/// </summary>
	private static readonly Color32[] ramp = new Color32[256];

	public Texture2D LD()
	{
		Color32[] array = QD();
		Texture2D texture = new Texture2D(256, 8, TextureFormat.ARGB32, false);
		texture.filterMode = FilterMode.Point;
		texture.wrapMode = TextureWrapMode.Clamp;
		Texture2D result = texture;
		for (int i = 0; i < 8; i++)
		{
			result.SetPixels32(0, i, 256, 1, array);
		}
		result.Apply();
		return result;
	}

	public Color32[] QD()
	{
		int index = 0;
		while (index < 13)
		{
			ramp[index++] = GD;
		}
		while (index < 38)
		{
			ramp[index++] = CD;
		}
		while (index < 64)
		{
			ramp[index++] = SD;
		}
		while (index < 89)
		{
			ramp[index++] = HD;
		}
		while (index < 115)
		{
			ramp[index++] = JD;
		}
		while (index < 140)
		{
			ramp[index++] = RD;
		}
		while (index < 166)
		{
			ramp[index++] = UD;
		}
		while (index < 191)
		{
			ramp[index++] = ZD;
		}
		while (index < 217)
		{
			ramp[index++] = OD;
		}
		while (index < 242)
		{
			ramp[index++] = MD;
		}
		while (index < 256)
		{
			ramp[index++] = PD;
		}
		return ramp;
	}
}
}
