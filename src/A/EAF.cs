/*
 * Plays a timed intro in which the opponent and player name panels slide across in opposite
 * directions. A canvas group follows a fade curve, and a flash image pulses at both ends. RA fills
 * in the names first. HA then activates the object and starts PlayIntro through MXF.Z, which
 * drives everything from one value t that the code treats as running from 0 to 1.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class EAF : MonoBehaviour
	{
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private Image flashImage;

		[UnityEngine.SerializeField]
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private CanvasGroup canvasGroup;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private EAF.PlayerInfo playerInfo;
		[SerializeField]
		[UsedImplicitly]
		private PlayerInfo opponentInfo;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private AnimationCurve slideCurve;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private AnimationCurve fadeCurve;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField] 
		private float duration = 2f;

		[SerializeField]
		[UsedImplicitly]
		private float flashFraction = 0.1f;

		[SerializeField]
		[UsedImplicitly]
		private float flashAlpha = 0.4f;

		/// <summary>
		/// The opponent name comes from match.QA, and the player name comes from the HBF passed in.
		/// </summary>
		public void RA(HBF player, WNF match)
		{
			this.opponentInfo.Name.YI(match.QA.Name);
			this.playerInfo.Name.YI(player.Name);
		}

		public void HA()
		{
			base.gameObject.SetActive(true);
			MXF.Z(this, this.PlayIntro(), new TaskTag[0]);
		}

		private IEnumerator PlayIntro()
		{
			TaskObject.Current.XA(delegate
			{
				base.gameObject.SetActive(false);
			});
			// Only the opponent panel's width is used for both panels. For example, a 300-wide
			// panel in a 1000-wide rect gives 300 + 500 + 40 = 840, so each panel travels between
			// x = -840 and 840.
			float distance = this.opponentInfo.Parent.rect.width + base.GetComponent<RectTransform>().rect.width / 2f + 40f;
			float opponentY = this.opponentInfo.Parent.anchoredPosition.y;
			float playerY = this.playerInfo.Parent.anchoredPosition.y;
			float introDuration = this.duration;
			float fraction = this.flashFraction;
			yield return TaskObject.LA(introDuration, delegate(float t)
			{
				// With flashFraction 0.1 the flash is set only while t is below 0.1, from the
				// range 0 to flashAlpha, and above 0.9, from flashAlpha back to 0. In between it
				// keeps the last value set.
				if (t < fraction)
				{
					ChameleonUtil.JA(this.flashImage, MathMx.Z(t, 0f, fraction, 0f, this.flashAlpha));
				}
				if (t > 1f - fraction)
				{
					ChameleonUtil.JA(this.flashImage, MathMx.Z(t, 1f - fraction, 1f, this.flashAlpha, 0f));
				}
				this.canvasGroup.alpha = this.fadeCurve.Evaluate(t);
				// Both panels use the same slideCurve value, so the opponent moves left to right
				// while the player mirrors it right to left.
				this.opponentInfo.Parent.anchoredPosition = Vector2.Lerp(new Vector2(-distance, opponentY), new Vector2(distance, opponentY), this.slideCurve.Evaluate(t));
				this.playerInfo.Parent.anchoredPosition = Vector2.Lerp(new Vector2(distance, playerY), new Vector2(-distance, playerY), this.slideCurve.Evaluate(t));
			});
			yield break;
		}
		[Serializable]
		private sealed class PlayerInfo
		{
			public RectTransform Parent;
			public MyText Name;
			public AYA Alliance;
		}
	}
}
