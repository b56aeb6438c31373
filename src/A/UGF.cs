/*
 * Hero-cap-increased dialog: PFF writes the old cap followed by " >" and the new cap into two
 * labels and sets the icon, so 20 and 25 show "20 >" and "25".
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class UGF : ORA
	{
		[SerializeField, UsedImplicitly]
		private LHA CF;
		[SerializeField, UsedImplicitly]
		private Image XC;
		[SerializeField, UsedImplicitly]
		private AYA TQA;
		[UsedImplicitly, SerializeField]
		private AYA UQA;
		public override string TrackingId
		{
			get
			{
				return "HeroCapIncreased";
			}
		}
		public override LHA Frame
		{
			get
			{
				return this.CF;
			}
		}
		public void PFF(int oldCap, int newCap, Sprite icon)
		{
			this.TQA.KI(oldCap + " >");
			this.UQA.KI(newCap.ToString());
			this.XC.sprite = icon;
		}
	}
}
