/*
 * While a collider on layer VUO.HZ stays in this trigger, pushes the player along transform.right
 * with force 3 * YO each step and calls TZ with PO when ZO is set, else with 1.55. The static
 * lastSoundTime limits the sound to once per second across all instances.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A {

[ExecuteInEditMode]
public sealed class ZUO : MonoBehaviour {
	public bool ZO;

	private MKO soundManager;

	public float YO = 30f;
	public float PO = 1.55f;
	private static double lastSoundTime;

	[UsedImplicitly]
	private void Start() {
		soundManager = JZY.CO<MKO>();
	}

	[UsedImplicitly]
	private void OnTriggerStay2D(Collider2D other) {
		var otherObject = other.gameObject;
		if (otherObject.layer != VUO.HZ) return;
		var now = CPY.AO.VO;
		if (now - lastSoundTime > 1.0) {
			soundManager.JO(SoundType.SpeedGate);
			lastSoundTime = now;
		}
		var player = otherObject.GetComponentInParent<VUO>();
		player.CachedRigidBody.AddForce(transform.right * YO * 3f);
		if (ZO) {
			player.TZ(PO);
		} else {
			player.TZ(1.55f);
		}
	}
}
}
