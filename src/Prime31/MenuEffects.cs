using System.Collections;
using A;
using P31.UI.Text;
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// The menu's fireworks and the coins that fly from a label to a target.
	/// </summary>
	public sealed class MenuEffects : MonoBehaviour
	{
		public FireworksGraphic Fireworks;
		public UssStaticRenderer Coins;

		public void PlayFireworks(float delay)
		{
			Fireworks.Delay = delay;
			Fireworks.Trigger(null);
		}

		/// <summary>
		/// Ends when the flight has run for its duration.
		/// </summary>
		public IEnumerator FlyCoins(int amount, SText from, Transform to, float duration, float scale, bool forceEntireDuration, bool useParent, bool playSounds)
		{
			Coins.transform.position = from.transform.position;
			Coins.IsPlayEffectSounds = playSounds;
			Coins.NA(to);
			Coins.ZA(duration, amount, scale, forceEntireDuration, useParent);
			yield return new WaitForSeconds(duration);
		}
	}
}
