using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	/// <summary>
	/// The subscription card of the resources tab: its store price, or the active mark while the
	/// subscription runs.
	/// </summary>
	public sealed class EYF : MonoBehaviour
	{
		[SerializeField, UsedImplicitly]
		private MyText I; //Title Label

		[SerializeField, UsedImplicitly]
		private ZHA Z; //Buy Button

		[SerializeField, UsedImplicitly]
		private GameObject KA; //Active Mark

		private CatalogueProduct product;
		private BEI shopCatalog;
		private SRA purchasing;

		public void EA(CatalogueProduct shopItem, BEI catalog, SRA store, UXA contractManager, Action onBuy)
		{
			product = shopItem;
			shopCatalog = catalog;
			purchasing = store;
			I.VF(JQF.YJ(product.Id));
			Z.LF = onBuy;
			CA();
		}

		public void CA()
		{
			bool active = shopCatalog.IsSubscriptionActive;
			KA.SetActive(active);
			Z.gameObject.SetActive(!active);
			IRA price = purchasing.ZAF(product.Id);
			Z.IIF(CQF.Z(price == null ? string.Empty : price.AA));
		}
	}
}
