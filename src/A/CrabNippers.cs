/*
 * Moves a grabber point out from the player and back, in player-relative coordinates. GO starts a
 * run, SO advances it each frame, and LO hands the grabber's world position and the player-offset
 * point to player.KO.RO. The run turns back once it passes openDistance, and ends in RO when it is
 * within one unit of the player. AUO forwards OnAnimatorIK to its VUO's YP.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A {

public sealed class NUO {
	private readonly Transform grabber;
	private readonly Transform playerTransform;
	private readonly Vector2 openTarget = Vector2.one * 100f;
	private readonly Vector2 closedTarget = Quaternion.Euler(0, 0, -90f) * Vector2.one * 100f;
	private VUO player;
	private float openDistance;
	private float speed;
	private bool closing;
	private Vector2 localPosition;
	private bool active;
	private bool returning;

	public Vector2 LocalPosition {
		get { return localPosition; }
		private set { localPosition = value; }
	}

	public bool Active {
		get { return active; }
		private set { active = value; }
	}

	public bool Returning {
		get { return returning; }
		private set { returning = value; }
	}

	public NUO(VUO player, Transform grabber, float openDistance, float speed) {
		this.player = player;
		playerTransform = player.transform;
		this.grabber = grabber;
		this.openDistance = openDistance;
		this.speed = speed;
	}

	public void GO(bool close) {
		closing = close;
		LocalPosition = Vector2.zero;
		player.KO.SO();
		Returning = false;
		Active = true;
	}

	public void SO() {
		if (!Active) return;
		if (Returning) {
			LocalPosition = Quaternion.Euler(0, 0, -30f * Time.deltaTime) * LocalPosition;
			// On the way back the point turns clockwise 30 degrees per second and only closes in
			// when it points low enough. A normalized y of 0.4 gives t = 0.4, while 2/3 or more
			// gives t = 0, so a swing from (100, 100) first rotates down before it shrinks.
			var t = 1 - Mathf.Clamp01(LocalPosition.normalized.y * 1.5f);
			LocalPosition = Vector2.MoveTowards(LocalPosition, Vector2.zero, speed * t * Time.deltaTime);
			if (LocalPosition.magnitude < 1f) RO();
		} else {
			LocalPosition = Vector2.MoveTowards(LocalPosition, closing ? closedTarget : openTarget, speed * Time.deltaTime);
			if (LocalPosition.magnitude > openDistance) Returning = true;
		}
	}

	public void LO() {
		if (!Active) return;
		player.KO.RO((Vector2)grabber.position, (Vector2)playerTransform.position + LocalPosition);
	}

	public void RO() {
		Active = false;
		player.KO.SO();
	}
}

public sealed class AUO : MonoBehaviour {
	public VUO Z;

	[UsedImplicitly]
	private void OnAnimatorIK(int layerIndex) {
		Z.YP();
	}
}
}
