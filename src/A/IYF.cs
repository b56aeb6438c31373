using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// Asks to confirm buying a product for gems: shows the product.
	/// </summary>
	public sealed class IYF : ORA
	{
		[SerializeField, UsedImplicitly]
		private LHA CF;
		[SerializeField, UsedImplicitly]
		private AYA productName;
		public override string TrackingId
		{
			get
			{
				return "ConfirmPurchase";
			}
		}
		public override LHA Frame
		{
			get
			{
				return this.CF;
			}
		}
		public void PFF(CatalogueProduct product)
		{
			this.productName.VF(EQF.RA(JQF.YJ(product.Id)));
		}
	}
}
