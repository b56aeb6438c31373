/*
 * Holds a record read from HFN, with the FD name and a "stars" count in DD, along with client-side
 * sprites, animation and speech types, a pair of color schemes and three values from 1 to 10. It
 * can also build material-rendered copies of its two sprites. The bool getters choose between a
 * paired value, where true picks the second member.
 */
using System;
using JetBrains.Annotations;
using P31RestKit;
using UnityEngine;

namespace A
{
[Serializable]
[Renamable]
public sealed class IUD: NRD
{
	public enum AnimationType
	{
		I,
		Z,
		FD,
		DD,
		ND,
		VD
	}

	public enum SpeechType
	{
		I,
		Z,
		FD,
		DD
	}

	public static int I;
	public static string Z;

	/// <summary>
	/// ON is true only when FD is exactly "Base".
	/// </summary>
	public bool ON => FD == "Base";

	public string FD;

	public int DD;

	[Header("Client")]
	public Sprite ND;
	public Sprite VD;
	public AnimationType BD;
	public SpeechType ED;
	public CharacterPromoColorScheme WD;
	[Range(1f, 10f)]
	public int YD;
	[Range(1f, 10f)]
	public int AD;
	[Range(1f, 10f)]
	public int TD;

	[SerializeField]
	private ZUD XD;
	[SerializeField]
	private ZUD MD;
	private Sprite OD;
	private Sprite ZD;
	private bool UD;

	public IUD(string a, HFN b)
	{
		// Empty sprites are created first so that ND and VD are never null, then IN parses the
		// data.
		ND = new Sprite();
		VD = new Sprite();
		IN(a, b);
	}

	public bool XN
	{
		get
		{
			return UD;
		}
		set
		{
			UD = value;
		}
	}

	public void IN(string a, HFN b)
	{
		FD = a;
		b.UN(ref DD, "stars");

		// XN is marked true after every parse.
		XN = true;
	}

	public ZUD ZN(bool a)
	{
		return a ? MD : XD;
	}

	public Sprite UN(bool a)
	{
		return a ? VD : ND;
	}

	public Sprite RN(bool a)
	{
		// Returns null until JN has rendered OD and ZD.
		return a ? ZD : OD;
	}

	public void JN(Material a)
	{
		OD = RenderWithMaterial(ND, a);
		ZD = RenderWithMaterial(VD, a);
	}

	private static Sprite RenderWithMaterial(Sprite source, Material material)
	{
		// Blit stretches the source texture into a 128x128 target through the material, whatever
		// the source size, and ReadPixels copies it into a readable texture.
		RenderTexture renderTexture =  new RenderTexture(128, 128, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
		
		Texture2D texture = new Texture2D(128, 128, TextureFormat.ARGB32, false);
		RenderTexture.active = renderTexture;
		Graphics.Blit(source.texture, renderTexture, material);
		texture.ReadPixels(new Rect(0f, 0f, 128f, 128f), 0, 0);
		texture.Apply();
		// The active target is reset and the temporary render texture is destroyed at once; the
		// Texture2D stays alive as the returned sprite's texture, with its pivot at the centre.
		RenderTexture.active = null;
		UnityEngine.Object.DestroyImmediate(renderTexture);
		return Sprite.Create(texture, new Rect(0f, 0f, 128f, 128f), new Vector2(0.5f, 0.5f));
	}
}
}
