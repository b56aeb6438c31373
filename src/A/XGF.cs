/*
 * Controller for the NGF offer view: GMA fills the view from the account's active offer and the
 * store's state, shows it and subscribes to store.YA, and QMA hides it, calls NGF.ZA and
 * unsubscribes. It also gives NGF the price text, the sort order, the buy action and two value
 * figures, each derived from a reference gem pack's store price.
 */
using DarkTonic.MasterAudio;
using GameLogic;
using GameLogic.Items;
using GameLogic.Shop;
using System;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class XGF : XTA
	{
		[SerializeField, UsedImplicitly]
		private NGF IG;
		[SXF]
		private OWA gameData;
		[SXF]
		private ALA accountService;
		[SXF]
		private SRA store;
		public override string LA
		{
			get
			{
				return "LimitedOffer";
			}
		}
		public override GameObject XMA
		{
			get
			{
				return this.IG.gameObject;
			}
		}
		public override bool LMA
		{
			get
			{
				return false;
			}
		}
		public override void GMA()
		{
			this.NHF<NGF>(ref this.IG);
			BEI offers = this.accountService.RXF.FF;
			this.IG.QA(this, this.gameData, offers.ActiveOfferProductId, offers.Countdown);
			this.IG.VA(this.store.LAF);
			this.XMA.SetActive(true);
			// Removing a new delegate of the same method in QMA works because delegates compare
			// equal by target and method.
			this.store.YA += new Action(this.OnStoreStateChanged);
		}
		public override void QMA()
		{
			this.XMA.SetActive(false);
			this.IG.ZA();
			this.store.YA -= new Action(this.OnStoreStateChanged);
		}
		public string XBI(string productId)
		{
			IRA price = this.store.ZAF(productId);
			return (price == null) ? "???" : price.AA;
		}
		private void OnStoreStateChanged()
		{
			this.IG.VA(this.store.LAF);
		}
		public int LBI(CatalogueEntity first, CatalogueEntity second, ItemType preferredType)
		{
			// The arguments are swapped so that heavier entries sort first.
			return this.GetSortWeight(second, preferredType).CompareTo(this.GetSortWeight(first, preferredType));
		}
		private int GetSortWeight(CatalogueEntity content, ItemType preferredType)
		{
			// Gem entries weigh 100 times their gem value and items of preferredType 50 times;
			// gems worth 10 score 1000, while a preferred item worth 30 scores 1500 and sorts
			// ahead.
			int weight = content.GemValue(this.gameData.PA);
			if (content.Type == EntityType.Gem)
			{
				weight *= 100;
			}
			if (content.Type == EntityType.Item && this.gameData.PA.Inventory.Items[content.Id].ItemType == preferredType)
			{
				weight *= 50;
			}
			return weight;
		}
		public void DBI()
		{
			BEI offers = this.accountService.RXF.FF;
			// Buys only when CanPurchase returns Ok; any other result opens the offer-expired
			// message.
			if (offers.CanPurchase(offers.ActiveOfferProductId) == OperationResult.Ok)
			{
				this.store.BAF(offers.ActiveOfferProductId);
			}
			else
			{
				WW.WWF("OfferExpired", EQF.RA("starterpack.limited"), EQF.RA("limitedoffer.expired"), DialogType.Normal, new EHA[0]);
			}
		}
		public void ZNF()
		{
			if (this.Status == LTA.KA)
			{
				WW.YWF(null);
			}
		}
		public string NBI(string productId)
		{
			string gemPackId = this.gameData.KF.I;
			IRA gemPackPrice = this.store.ZAF(gemPackId);
			if (gemPackPrice == null)
			{
				return "??";
			}
			GemProduct gemPack = (GemProduct)this.gameData.PA.Shop.Products[gemPackId];
			float pricePerGem = (float)gemPackPrice.IA / (float)gemPack.Gems;
			IRA offerPrice = this.store.ZAF(productId);
			if (offerPrice == null)
			{
				return "??";
			}
			LimitedOfferProduct offer = (LimitedOfferProduct)XUF.IA<CatalogueProduct, string>(productId, this.gameData.PA.Shop.Products);
			int gemValue = Enumerable.Sum<CatalogueEntity>(offer.Contents, (CatalogueEntity content) => content.GemValue(this.gameData.PA));
			float fullPrice = (float)gemValue * pricePerGem;
			double price = (double)offerPrice.IA;
			double discount = 1.0 - price / (double)fullPrice;
			// Truncates to a whole percent, then down to a multiple of 5. With a pack at IA 10 for
			// 100 gems, one gem costs 0.1; contents worth 500 gems cost 50; an offer at IA 20
			// gives 0.6, shown as "60", and 0.63 also gives 60.
			int percent = (int)(discount * 100.0) / 5 * 5;
			return percent.ToString();
		}
		public int PBI(LimitedOfferProduct offer)
		{
			string gemPackId = this.gameData.KF.I;
			IRA gemPackPrice = this.store.ZAF(gemPackId);
			if (gemPackPrice == null)
			{
				return 0;
			}
			GemProduct gemPack = (GemProduct)this.gameData.PA.Shop.Products[gemPackId];
			float gemsPerPrice = (float)gemPack.Gems / (float)gemPackPrice.IA;
			IRA offerPrice = this.store.ZAF(offer.Id);
			if (offerPrice == null)
			{
				return 0;
			}
			float offerValue = (float)offerPrice.IA * gemsPerPrice;
			// Returns the percent of gem value above the offer's price in gems, or 0 if either
			// price is missing. 100 gems for IA 10 gives 10 gems per unit, so an offer at IA 20 is
			// worth 200, and contents worth 500 give (500−200)/200×100 = 150.
			return Mathf.RoundToInt(((float)offer.Contents.Sum(new Func<CatalogueEntity, int>(this.GetGemValue)) - offerValue) / offerValue * 100f);
		}
		private int GetGemValue(CatalogueEntity content)
		{
			return content.GemValue(this.gameData.PA);
		}
	}
}
