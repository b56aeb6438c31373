/*
 * Holds UI data and two local-sign sprites. ZO returns OO for LocalSignType.Z and YO for I, and
 * otherwise reports through TXO.XY and returns null.
 */
using UnityEngine;

namespace A {

public sealed class YUO : MonoBehaviour {
	[Header("UI")]
	public string Z;
	public Sprite I;
	[Renamable]
	public Color CO;
	[Header("Local Signs")]
	public Sprite OO;
	public Sprite YO;

	public Sprite ZO(LocalSignType signType) {
		switch(signType) {
			case LocalSignType.Z: return OO;
			case LocalSignType.I: return YO;
			default: TXO.XY("Unknown sign type!"); return null;
		}
	}
}
}
