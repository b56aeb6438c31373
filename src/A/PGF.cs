/*
 * Purchase-completed dialog that shows the received amount as "x N": PFF for a gem pack sets only
 * the text, while FMI also sets the item's sprite from the data and resets the icon's scale to
 * one.
 */
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class PGF : ORA
	{
		[JetBrains.Annotations.UsedImplicitly, SerializeField]
		private LHA VP;
		[UsedImplicitly, SerializeField]
		private AYA FJA;
		[SerializeField, UsedImplicitly]
		private Image AS;
		public RectTransform KMI
		{
			get
			{
				return this.AS.rectTransform;
			}
		}
		/// <summary>
		/// Expose the amount label and the icon's rect to callers.
		/// </summary>
		public AYA AMI
		{
			get
			{
				return this.FJA;
			}
		}
		public override string TrackingId
		{
			get
			{
				return "PurchaseCompleted";
			}
		}
		public override LHA Frame
		{
			get
			{
				return this.VP;
			}
		}
		private OWA gameData;
		public void PFF(GemProduct gemPack, OWA data)
		{
			this.gameData = data;
			this.FJA.KI("x " + gemPack.Gems.ToString());
		}
		public void FMI(string itemId, int amount, OWA data)
		{
			this.gameData = data;
			this.AS.sprite = this.gameData.MA.I[itemId].I();
			this.AS.transform.localScale = Vector3.one;
			this.FJA.KI("x " + amount.ToString());
		}
	}
}
