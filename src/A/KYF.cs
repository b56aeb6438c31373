using System.Collections.Generic;
using System.Linq;
using GameLogic;
using GameLogic.Shop;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	/// <summary>
	/// The shop screen: tabs of products, the featured rotation and purchases. Gem packs, offers and
	/// the subscription are bought from the store; everything else is paid in gems after a prompt.
	/// </summary>
	public sealed class KYF : XTA
	{
		[SerializeField, UsedImplicitly]
		private TYF UG;
		[SXF]
		private OWA gameData;
		[SXF]
		private ALA accountService;
		[SXF]
		private SRA store;

		private TabType tab = TabType.ShopGems;

		public override string LA
		{
			get { return "Shop"; }
		}

		public override GameObject XMA
		{
			get { return this.UG.gameObject; }
		}

		public override bool LMA
		{
			get { return false; }
		}

		public WNF RXF
		{
			get { return this.accountService.RXF; }
		}

		public void ECF(TabType initialTab)
		{
			this.tab = initialTab;
		}

		public override void GMA()
		{
			this.NHF<TYF>(ref this.UG);
			this.UG.VA(this, this.accountService.RXF.FF, this.gameData, this.store, WW, this.tab);
			this.XMA.SetActive(true);
		}

		public override void QMA()
		{
			this.XMA.SetActive(false);
		}

		/// <summary>
		/// The next opening of the shop starts on the gems tab.
		/// </summary>
		public void HMI()
		{
			this.tab = TabType.ShopGems;
		}

		/// <summary>
		/// Switches the open shop to the gems tab.
		/// </summary>
		public void JMI()
		{
			this.UG.JF(TabType.ShopGems);
		}

		public IEnumerable<CatalogueProduct> EMI(List<ProductType> types)
		{
			return this.gameData.PA.Shop.Products.Values.Where(product => types.Contains(product.ProductType));
		}

		public CatalogueProduct CMI(string productId)
		{
			return XUF.IA<CatalogueProduct, string>(productId, this.gameData.PA.Shop.Products);
		}

		/// <summary>
		/// Marks the rotating products as seen.
		/// </summary>
		public void OXF()
		{
			this.accountService.OXF();
		}

		public void RMI(ProductRotationSlot slot)
		{
			this.RMI(this.accountService.RXF.FF.GetRotationState(slot).EA.Id);
		}

		public void RMI(string productId)
		{
			CatalogueProduct product = this.CMI(productId);
			BEI shop = this.accountService.RXF.FF;
			switch (product.ProductType)
			{
				case ProductType.Gem:
				case ProductType.LimitedOffer:
				case ProductType.Subscription:
					this.store.BAF(productId);
					return;
			}

			switch (shop.CanPurchase(productId))
			{
				case OperationResult.Ok:
					// Items paid with a token or free in the tutorial need no prompt.
					if (shop.CanPayWithCurrency(productId) || shop.IsFreeByTutorial(productId))
					{
						this.Buy(productId);
					}
					else
					{
						WW.QUF(shop.GetGemPrice(productId), () => this.Buy(productId));
					}
					break;
				case OperationResult.NotEnoughGems:
					WW.STF();
					break;
			}
		}

		private void Buy(string productId)
		{
			this.accountService.WXF(productId);
			this.UG.CF();
		}

		public void ZNF()
		{
			if (this.Status == LTA.KA)
			{
				WW.YWF(null);
			}
		}
	}
}
