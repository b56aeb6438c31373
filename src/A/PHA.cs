using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Asks whether an item another hero wears should be moved: shows that item's name and
	/// description.
	/// </summary>
	public sealed class PHA : ORA
	{
		[SerializeField, UsedImplicitly]
		private LHA CF;
		[SerializeField, UsedImplicitly]
		private AYA itemName;
		[SerializeField, UsedImplicitly]
		private AYA description;
		[SXF]
		private OWA gameData;
		public override string TrackingId
		{
			get
			{
				return "EquipToOther";
			}
		}
		public override LHA Frame
		{
			get
			{
				return this.CF;
			}
		}
		public void MFF(string itemId)
		{
			this.itemName.VF(EQF.RA(JQF.KJ(itemId)));
			this.description.VF(this.gameData.XF(itemId));
		}
	}
}
