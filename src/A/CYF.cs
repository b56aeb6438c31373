using System;
using GameLogic;
using GameLogic.Shop;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// One product card of the shop grid: title, art and a buy button showing the gem price, or the
	/// store price for products bought with real money.
	/// </summary>
	public sealed class CYF : MonoBehaviour
	{
		[SerializeField, UsedImplicitly]
		private MyText I; //Title Label

		[SerializeField, UsedImplicitly]
		private Image Z; //Art

		[SerializeField, UsedImplicitly]
		private ZHA KA; //Buy Button

		public void PA(CatalogueProduct product, BEI catalog, OWA stateManager, SRA store, Action onBuy)
		{
			I.VF(JQF.YJ(product.Id));
			Z.sprite = stateManager.KF.Z[product.Id].I();
			KA.LF = onBuy;
			if (product.ProductType == ProductType.Gem)
			{
				IRA price = store.ZAF(product.Id);
				// The price stays blank until the store knows the product.
				KA.IIF(CQF.Z(price == null ? string.Empty : price.AA));
			}
			else
			{
				KA.IIF(HHA.IA(ResourceType.Gems), CQF.Z(catalog.GetGemPrice(product.Id).ToString()));
			}
		}
	}
}
