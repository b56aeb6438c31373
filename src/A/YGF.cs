/*
 * Dialog for buying a battle item with gems: PFF shows the item's icon, name and owned count,
 * wires the buy, minus and plus buttons, and resets quantity to 1. Quantity stays between 1 and
 * THA.HA for this item and profile, and Refresh redraws the count, the button states and the total
 * price after each change.
 */
using DarkTonic.MasterAudio;
using GameLogic;
using GameLogic.Shop;
using JetBrains.Annotations;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class YGF : ORA
	{
		[SerializeField, UsedImplicitly]
		private LHA CF;
		public override string TrackingId
		{
			get
			{
				return "BuyBattleItem";
			}
		}
		public override LHA Frame
		{
			get
			{
				return this.CF;
			}
		}
		[SerializeField, UsedImplicitly]
		private Image AS;
		[SerializeField, UsedImplicitly]
		private AYA PZ;
		[SerializeField, UsedImplicitly]
		private AYA AQA;
		[SerializeField, UsedImplicitly]
		private ZHA WIA;
		[SerializeField, UsedImplicitly]
		private ZHA TIA;
		[SerializeField, UsedImplicitly]
		private ZHA UIA;
		[SerializeField, UsedImplicitly]
		private AYA FQA;
		private int quantity;
		private string itemId;
		[SXF]
		private UXA dialogService;
		[SXF]
		private ALA accountService;
		[SXF]
		private OWA gameData;
		private WNF profile;
		public void PFF(string id, OWA data)
		{
			this.KHJ();
			this.itemId = id;
			this.profile = this.accountService.RXF;
			this.AS.sprite = data.MA.I[id].I();
			this.PZ.VF(this.gameData.XF(id));
			this.AQA.VF("shop.inventorycount", "[#!]" + this.profile.IF.Z(id) + "[#]");
			this.TIA.IIF(new object[]
			{
				CQF.Z("-")
			});
			this.UIA.IIF(new object[]
			{
				CQF.Z("+")
			});
			this.WIA.LF = new Action(this.Buy);
			this.TIA.LF = new Action(this.Decrease);
			this.UIA.LF = new Action(this.Increase);
			this.quantity = 1;
			this.Refresh();
		}
		private void Increase()
		{
			// Plus stops at the cap from THA.HA; Decrease stops at 1.
			if (this.quantity < THA.HA(this.itemId, this.profile))
			{
				this.quantity++;
			}
			this.Refresh();
		}
		private void Decrease()
		{
			if (this.quantity > 1)
			{
				this.quantity--;
			}
			this.Refresh();
		}
		private void Refresh()
		{
			this.FQA.KI(this.quantity.ToString());
			this.UIA.UMA(this.quantity < THA.HA(this.itemId, this.profile));
			this.TIA.UMA(this.quantity > 1);
			// The total is quantity times the item's gem price, so 3 items at 20 gems show 60.
			int price = this.quantity * this.profile.FF.GetGemPrice(this.itemId);
			this.WIA.IIF(new object[]
			{
				"shop.buy",
				HHA.IA(ResourceType.Gems),
				CQF.Z(price.ToString())
			});
			this.WIA.WIF = ZHA.ButtonStyle.Green;
		}
		private void Buy()
		{
			this.dialogService.YWF(null);
			// CanPurchase is checked once, then WXF runs once per unit and KTF gets the item and
			// the quantity; NotEnoughGems calls STF, and any other result does nothing beyond the
			// earlier YWF call.
			if (this.profile.FF.CanPurchase(this.itemId) == OperationResult.Ok)
			{
				for (int i = 0; i < this.quantity; i++)
				{
					this.accountService.WXF(this.itemId, null, 0L);
				}
				this.dialogService.KTF(this.itemId, this.quantity);
				return;
			}
			if (this.profile.FF.CanPurchase(this.itemId) == OperationResult.NotEnoughGems)
			{
				this.dialogService.STF();
			}
		}
	}
}
