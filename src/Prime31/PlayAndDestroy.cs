/*
 * Plays the assigned animation and destroys its own game object one second later.
 */
using UnityEngine;

namespace Prime31
{
	public sealed class PlayAndDestroy : MonoBehaviour
	{
		public Animation TargetAnimation;

		[ContextMenu("Play")]
		public void Play()
		{
			TargetAnimation.Play();
			Destroy(gameObject, 1f);
		}
	}
}
