/*
 * Shows a marker icon drawn by four stacked images sharing one sprite. WA assigns a new session
 * id, sizes and fills the images, resets the appear progress and runs Update at once. Update then
 * scales the root from 0.3 to full size and passes the same progress to TA until it reaches 1. OA
 * changes the session id, so holders that compare it, like SAF, let go.
 */
using GameLogic;
using GameLogic.Battle;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class YAF : MonoBehaviour
	{
		[UnityEngine.SerializeField]
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private RectTransform scaleRoot;
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private Image mainImage;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private Image layerImage1;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private Image layerImage2;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private Image layerImage3;

		private float appearProgress;


		public bool get_YA()
		{
			return this.appearProgress >= 1f;
		}

		public float get_SA()
		{
			return this.mainImage.color.a;
		}

		/// <summary>
		/// Static and shared by every instance, so each WA call takes the next id.
		/// </summary>
		private static int nextSessionId = 0;

		public int UniqueSessionId { get; private set; }

		public DBF AttackInfo { get; private set; }

		public RectTransform RectTransform { get; private set; }

		public float DistanceToFog { get; set; }

		public void WA(RectTransform target, Sprite icon, DBF attackInfo)
		{
			this.UniqueSessionId = nextSessionId++;
			this.RectTransform = target;
			// For example, a 64 x 64 sprite gives 48 x 48 for each image.
			Vector2 sizeDelta = icon.rect.size * 0.75f;
			this.mainImage.GetComponent<RectTransform>().sizeDelta = sizeDelta;
			this.layerImage1.GetComponent<RectTransform>().sizeDelta = sizeDelta;
			this.layerImage2.GetComponent<RectTransform>().sizeDelta = sizeDelta;
			this.layerImage3.GetComponent<RectTransform>().sizeDelta = sizeDelta;
			this.mainImage.sprite = icon;
			this.layerImage1.sprite = icon;
			this.layerImage2.sprite = icon;
			this.layerImage3.sprite = icon;
			this.AttackInfo = attackInfo;
			this.appearProgress = 0f;
			// Starts far above SAF's default fogDistanceThreshold of 200, so a beam tracking a
			// fresh marker holds until this is lowered.
			this.DistanceToFog = 10000f;
			this.Update();
		}
		[UsedImplicitly]
		private void Update()
		{
			// Once fully appeared, Update does nothing, so later TA calls are not overwritten.
			if (this.get_YA())
			{
				return;
			}
			// Takes 0.15 seconds of unscaled time, so Time.timeScale does not change it.
			this.appearProgress = Mathf.Min(1f, this.appearProgress + Time.unscaledDeltaTime / 0.15f);
			this.scaleRoot.localScale = Vector3.Lerp(new Vector3(0.3f, 0.3f, 1f), Vector3.one, this.appearProgress);
			this.TA(this.appearProgress);
		}

		public void TA(float alpha)
		{
			ChameleonUtil.JA(this.mainImage, alpha);
			ChameleonUtil.JA(this.layerImage1, alpha);
			ChameleonUtil.JA(this.layerImage2, alpha);
			ChameleonUtil.JA(this.layerImage3, alpha);
		}

		public void UA(Material material)
		{
			this.mainImage.material = material;
			this.layerImage1.material = material;
			this.layerImage2.material = material;
			this.layerImage3.material = material;
		}

		public void OA()
		{
			// XOR with int.MinValue flips the sign bit, so 5 becomes -2147483643; a second call
			// restores the old id.
			this.UniqueSessionId ^= int.MinValue;
		}
	}
}
