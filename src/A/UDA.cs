using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	/// <summary>
	/// The players who dealt a titan the most damage, best first.
	/// </summary>
	public sealed class UDA : ORA
	{
		[SerializeField, UsedImplicitly]
		private LHA CF;
		[SerializeField, UsedImplicitly]
		private RectTransform content;
		[SerializeField, UsedImplicitly]
		private UDailyLeaderItem rowPrefab;
		[SerializeField, UsedImplicitly]
		private GameObject loading;
		public override string TrackingId
		{
			get
			{
				return "TitanTopDamage";
			}
		}
		public override LHA Frame
		{
			get
			{
				return this.CF;
			}
		}
		/// <summary>
		/// Shows the entries in the order given, ranked from 1.
		/// </summary>
		public void ZVF(List<GetTopPlayersOperationResult> entries)
		{
			ChameleonUtil.GA(this.content);
			for (int i = 0; i < entries.Count; i++)
			{
				UDailyLeaderItem row = Object.Instantiate(this.rowPrefab, this.content, false);
				row.Show(entries[i].PlayerData.Name, entries[i].Damage, i + 1);
			}
			this.loading.SetActive(false);
		}
	}
}
