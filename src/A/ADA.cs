/*
 * Fills one titan entry in a results list: TA scales a fresh copy of the titan's model into FA,
 * sets icon, colour, name, health text, star width and rewards, and decides from health,
 * enhancement and processing state which label and status appear. TA stores the enhancement and
 * the depleted flag that WA later reads, so TA must run before WA. WA only ever moves the entry
 * from usable to depleted, never back; only a new TA call recomputes the flag.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
namespace A
{
	public sealed class ADA : MonoBehaviour
	{
		[UsedImplicitly]
		[SerializeField]
		private AYA I;

		[UsedImplicitly]
		[SerializeField]
		private RectTransform Z;

		[UsedImplicitly]
		[SerializeField]
		private Slider KA;

		[UsedImplicitly]
		[SerializeField]
		private AYA AA;

		[UsedImplicitly]
		[SerializeField]
		private RectTransform FA;

		[SerializeField]
		[UsedImplicitly]
		private AYA IA;

		[SerializeField]
		[UsedImplicitly]
		private GameObject JA;

		[SerializeField]
		[UsedImplicitly]
		private AYA EA;

		[SerializeField]
		[UsedImplicitly]
		private ZHA CA;

		[UsedImplicitly]
		[SerializeField]
		private Image RA;

		[UsedImplicitly]
		[SerializeField]
		private Image HA;

		[UsedImplicitly]
		[SerializeField]
		private UDailyLeader GA;

		private RHA currentEnhancement;

		/// <summary>
		/// Latched by WA once the enhancement's UA reaches zero or below; only TA can set it back
		/// to false.
		/// </summary>
		private bool isDepleted;
		public void WA()
		{
			if (isDepleted)
			{
				return;
			}
			isDepleted = (currentEnhancement.UA <= 0L);
			if (isDepleted)
			{
				CA.UMA(false);
				IA.gameObject.SetActive(true);
				IA.VF(EQF.RA("titanresults.processing"));
			}
		}
		public void TA(TitanBattle titan, Sprite icon, Color color, RectTransform modelPrefab, RHA enhancement, UQA rewards, Action<string> onSelect, Action<string> onRewardSelected)
		{
			ChameleonUtil.GA(this.FA);
			RectTransform rectTransform = UnityEngine.Object.Instantiate<RectTransform>(modelPrefab);
			rectTransform.SetParent(this.FA, false);
			rectTransform.pivot = new Vector2(0.5f, 0f);
			rectTransform.anchorMin = new Vector2(0.5f, 0f);
			rectTransform.anchorMax = new Vector2(0.5f, 0f);
			rectTransform.anchoredPosition = new Vector2(0f, 10f);
			// Scale must be one before measuring so the bounds give the unscaled height; the
			// factor then fits that height to FA, e.g. FA 300 high and bounds 150 high give scale
			// 2.
			rectTransform.localScale = Vector3.one;
			Bounds boundsOf = ZOF.FA(rectTransform, this.FA);
			float num = Mathf.Abs(this.FA.rect.height / boundsOf.size.y);
			rectTransform.localScale = Vector3.one * num;
			this.RA.sprite = icon;
			this.HA.color = color;
			this.I.VF(EQF.RA(JQF.EJ(titan.EnemyConfigId)));
			int health = titan.YA;
			this.AA.KI(string.Format("{0} / {1}", health, titan.MaxHealth));
			((CYA)(object)this.KA).DA(titan);
			Vector2 sizeDelta = this.Z.sizeDelta;
			// Width is stars times height, e.g. 3 stars at height 40 give width 120.
			sizeDelta.x = (float)titan.Stars * sizeDelta.y;
			this.Z.sizeDelta = sizeDelta;
			this.GA.FA(titan, rewards, onRewardSelected);
			this.currentEnhancement = enhancement;
			bool isAlive = health > 0;
			this.JA.SetActive(isAlive);
			this.EA.gameObject.SetActive(isAlive);
			this.EA.VF((TNF)this.currentEnhancement, 2);
			this.isDepleted = (this.currentEnhancement.UA <= 0L);
			bool canAttack = isAlive && !this.isDepleted;
			this.CA.IIF(new object[]
			{
				canAttack ? "raids.attack" : "common.view"
			});
			this.CA.LF = delegate
			{
				GVN.I(onSelect, titan.Id);
			};
			// The status label shows for a dead titan or a depleted enhancement; WA may also
			// switch it on later.
			this.IA.gameObject.SetActive(!isAlive || this.isDepleted);
			string statusKey;
			if (titan.Processed)
			{
				statusKey = (isAlive ? "titanresults.escaped" : "titanresults.defeated");
			}
			else
			{
				statusKey = "titanresults.processing";
			}
			this.IA.VF(EQF.RA(statusKey));
			AYA statusLabel = this.IA;
			TextColor statusColor;
			if (titan.Processed)
			{
				statusColor = (isAlive ? TextColor.Negative : TextColor.Positive);
			}
			else
			{
				statusColor = TextColor.Default;
			}
			statusLabel.PF = statusColor;
		}
	}
}
