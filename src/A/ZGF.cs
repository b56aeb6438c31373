using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Offers to use a refill item: shows what the item refills.
	/// </summary>
	public sealed class ZGF : ORA
	{
		[SerializeField, UsedImplicitly]
		private LHA CF;
		[SerializeField, UsedImplicitly]
		private AYA description;
		[SXF]
		private OWA gameData;
		public override string TrackingId
		{
			get
			{
				return "UseRefill";
			}
		}
		public override LHA Frame
		{
			get
			{
				return this.CF;
			}
		}
		public void PFF(RefillItemConfig item)
		{
			this.description.VF(this.gameData.XF(item.Id));
		}
	}
}
