/*
 * Shows the active offer's icon beside a countdown: BJF sets the click action and the time, and
 * VBI updates the seconds label and reloads the icon only when the account's ActiveOfferProductId
 * differs from the id cached by GetOfferIcon.
 */
using GameLogic;
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class LGF : Service
	{
		[UsedImplicitly, SerializeField]
		private XHA SF;
		public Action LF
		{
			set
			{
				this.SF.LF = value;
			}
		}
		[UsedImplicitly, SerializeField]
		private Image XC;
		[SerializeField, UsedImplicitly]
		private AYA OQA;
		[UsedImplicitly, SerializeField]
		private AYA XQA;
		[SXF]
		private OWA gameData;
		[SXF]
		private ALA accountService;
		public void BJF(Action onClick, int seconds)
		{
			this.KHJ();
			this.SF.LF = onClick;
			this.VBI(seconds);
		}
		public void VBI(int seconds)
		{
			this.XQA.AI(seconds, 2);
			if (this.currentOfferId != this.accountService.RXF.FF.ActiveOfferProductId)
			{
				this.BBI();
			}
		}
		[UsedImplicitly]
		private void OnEnable()
		{
			this.BBI();
		}
		public void BBI()
		{
			this.XC.sprite = this.GetOfferIcon();
		}
		private string currentOfferId;
		private Sprite GetOfferIcon()
		{
			this.currentOfferId = this.accountService.RXF.FF.ActiveOfferProductId;
			// A null or empty offer id falls back to HHA.AA() instead of the offer's own icon.
			return string.IsNullOrEmpty(this.currentOfferId) ? HHA.AA() : this.gameData.KF.EA.JA(this.currentOfferId).JA();
		}
	}
}
