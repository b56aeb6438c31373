/*
 * Holds a portrait id and sprite, where Get returns the sprite or, when it is unset, a SpriteUtil
 * null sprite after a debug-only asset error.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using MergeMonsters;
using UnityEngine;

[Serializable]
[SuppressMessage("ReSharper", "SpecifyArgumentName")]
public class HeroPortraitData {
	public string Id;
	public Sprite Portrait;
		
	public HeroPortraitData(string id) {
		Id = id;
	}

	public Sprite Get() {
		if (Portrait == null) {
			if (DebugUtil.IsDebug) {
				DebugUtil.AssetError($"Missing portrait asset for {Id}");
			}
			return SpriteUtil.GetNullSprite();
		}
		return Portrait;
	}
}
