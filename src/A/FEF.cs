/*
 * Drives the shop tab named "Lottery". GMA prepares the CEF view in IG, passes it this tab
 * together with AA.RXF and KA, and shows it; QMA hides it again. The button handlers forward to
 * WW, and WQI and TQI read products from the catalogue held in KA. When Status is LTA.KA, OMA
 * reads the id of RC.PFJ and asks WW.BSF to point an upward arrow at the matching product element,
 * with VIF as its callback.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogic.Shop;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class FEF : XTA, ZWF
	{
		public override string LA
		{
			get { return "Lottery"; }
		}
		public override GameObject XMA
		{
			get { return IG.gameObject; }
		}
		public override bool LMA
		{
			get { return true; }
		}
		public override void GMA()
		{
			this.NHF<CEF>(ref IG);
			IG.HA(this, AA.RXF, KA);
			XMA.SetActive(true);
		}
		public override void QMA()
		{
			XMA.SetActive(false);
		}
		public void ZNF()
		{
			WW.YWF(null);
		}
		public void GQI()
		{
			WW.ASF(TabType.ShopGems);
		}
		public void YQI(LotteryProduct offer)
		{
			WW.ISF(offer);
		}
		public void SQI(string button)
		{
			THA.SA(button, KA, WW);
		}
		/// <summary>
		/// Fixed order of hero, troop, then magic. Each cast throws if the product is not a LotteryProduct.
		/// </summary>
		public List<LotteryProduct> WQI()
		{
			List<LotteryProduct> list = new List<LotteryProduct>();
			ShopCatalogueSettings lottery = KA.PA.Shop.Lottery;
			list.Add((LotteryProduct)TQI(lottery.HeroLotteryProductId));
			list.Add((LotteryProduct)TQI(lottery.TroopLotteryProductId));
			list.Add((LotteryProduct)TQI(lottery.MagicLotteryProductId));
			return list;
		}
		public CatalogueProduct TQI(string itemId)
		{
			// The whole catalogue is read through KA on every call; nothing is cached here.
			return KA.PA.Shop.Products[itemId];
		}
		public void OMA()
		{
			// In any other status, no arrow is shown and WW is not called.
			if (Status != LTA.KA)
			{
				return;
			}
			// With nothing in RC.PFJ, WW.AWF runs instead of showing an arrow.
			if (RC.PFJ == null)
			{
				WW.AWF();
				return;
			}
			ShopCatalogueSettings lottery = KA.PA.Shop.Lottery;
			string id = RC.PFJ.Id;
			// Ids not listed below fall through without showing an arrow. The two "great" ids both
			// lead to IG.WA and the magic product.
			switch (id)
			{
			case "summon_hero_select":
				IG.TA();
				WW.BSF(IG.SA(lottery.HeroLotteryProductId), VIF, ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, true);
				break;
			case "troops_select_great_summon":
				IG.WA();
				WW.BSF(IG.SA(lottery.MagicLotteryProductId), VIF, ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, true);
				break;
			case "summon_great_select":
				IG.WA();
				WW.BSF(IG.SA(lottery.MagicLotteryProductId), VIF, ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, true);
				break;
			}
		}
		/// <summary>
		/// Completion callback passed to every BSF call above: it calls WW.KWF, then RC.EIJ with
		/// false.
		/// </summary>
		private void VIF()
		{
			WW.KWF();
			RC.EIJ(false);
		}

		[UsedImplicitly]
		[SerializeField]
		private CEF IG;

		[SXF]
		private ALA AA;

		[SXF]
		private OWA KA;

		[SXF]
		private CTF RC;
	}
}
