using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// This component brings together the elements of the animated startup screen, such as the splash and the fog,
	/// setting up the animation.
	/// </summary>
	public sealed class GBA:MonoBehaviour
	{
		/// <summary>The logo to display in the center, simply displayed in white.</summary>
		[UsedImplicitly][SerializeField] private SBA Z;

		/// <summary>The fog component to display in the background to the logo.</summary>
		[UsedImplicitly] [SerializeField] private OBA KA;
			
		/// <summary>The component that will animate the fade-in and -out of the background.</summary>
		[UsedImplicitly] [SerializeField] private WBA AA;

		/// <summary>Reference to background bottom edge UI image.</summary>
		[UsedImplicitly] [SerializeField] private Image FA;

		/// <summary>Reference to background top edge UI image.</summary>
		[UsedImplicitly] [SerializeField] private Image IA;

		/// <summary>Reference to background fog UI image.</summary>
		[UsedImplicitly] [SerializeField] private YBA JA;

		/// <summary>Reference to progress bar indicator UI image to be colored.</summary>
		[UsedImplicitly] [SerializeField] private Image EA;

		/// <summary>Reference to the background game object allowing access to more UI images to be colored.</summary>
		[UsedImplicitly] [SerializeField] private GameObject CA;

		private float phaseScale;
		private bool playAnimation;

		/// <summary>Whether this component is configured to play the logo animation.</summary>
		public bool GA{[UsedImplicitly]get{return playAnimation;}}

		/// <summary>Sets up this startup animation with a given shared state data package and configured to play
		/// the full show or not</summary>
		public void YA(PSA state, bool animate)
		{
			Z.HA = state.I;
			Z.RA = 0f;

			KA.Z = state.Z;

			AA.FA = state.AA;
			AA.IA = state.FA;
			AA.JA = state.IA;

			JA.SA = state.KA;

			EA.color = state.JA;
			foreach(Image image in CA.GetComponentsInChildren<Image>())
			{
				image.color = state.EA;
			}

			playAnimation = animate;

			// The aspect ratio comes from the first sprite of the package, so the package's first
			// sprite must be non-null and have a non-zero width.
			Vector2 size = state.I[0].rect.size;
			float height = Z.GetComponent<RectTransform>().rect.width * size.y / size.x;
			// Scales the timing by the logo's drawn height, taking 2400 units as the reference; a
			// height of 1200 gives a factor of 0.5, halving the duration.
			phaseScale = height / 2400f;
		}

		/// <summary>Makes the startup animation component forget its shared state package.</summary>
		public void SA()
		{
			Z.HA = new List<Sprite>
			{
				null,
				null,
				null
			};
			KA.Z = null;
		}

		/// <summary>Coroutine to progress the startup animation, setting the phase of the animation as time goes on.</summary>
		public IEnumerator WA(int TOTAL_DURATION_SECONDS)
		{
			if(playAnimation)
			{
				// A scale of 0.5 with 4 seconds gives a 2 second run in unscaled time.
				float duration = TOTAL_DURATION_SECONDS * phaseScale;
				float startTime = 0f;
				float maxPhase = Z.RA;
				while(startTime < duration)
				{
					// Ease returns a value between 0 and duration, so dividing by phaseScale maps
					// the phase advance back onto 0..TOTAL_DURATION_SECONDS whatever the logo
					// height.
					Z.RA = maxPhase + Ease(startTime, duration) / phaseScale;
					yield return null;
					startTime += Time.unscaledDeltaTime;
				}
				// Sets the exact end phase after the loop, because the last eased value falls
				// short of it whenever the loop ends before time reaches duration.
				Z.RA = maxPhase + TOTAL_DURATION_SECONDS;
			}
		}

		/// <summary>Animator function to give a nice transition effect, used to animate the phase of the startup animation.</summary>
		private static float Ease(float time, float duration)
		{
			// With a zero duration this divides by zero; Clamp01 is then handed NaN or infinity.
			float ratio = Mathf.Clamp01(time / duration);
			ratio = 1f - ratio;
			// Squaring 1 - t, then squaring again, gives an ease-out curve; at half time the ratio
			// is 0.75 and the result is 0.5625 of duration.
			ratio = 1f - ratio * ratio;
			return duration * ratio * ratio;
		}
	}
}
