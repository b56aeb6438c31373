/*
 * Serializable look of one lottery tile, applied by IEF; all three tints default to white.
 */
using System;
using UnityEngine;

[Serializable]
public class LotterySelectionItemStyle
{
	public string ItemId;
	public Sprite Background;
	public bool HasParticleEffect;
	public bool HasFlameEffect;
	public bool HasCherryEffect;
	public Color EffectTint = Color.white;
	public Color BorderTint = Color.white;
	public Color BackgroundTint = Color.white;
}
