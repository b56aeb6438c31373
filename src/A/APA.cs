/*
 * Fills a building info panel with rows and labels for one building. PFF chooses what to show from
 * the building's config: a producing building gets a capacity row and a per-hour row, a
 * storage-only building gets one capacity row, and any other building gets a text line in PV
 * instead. Each row is a new LZA instance placed under VV.
 */
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class APA : ORA
	{
		[SerializeField, UsedImplicitly] private LHA VP;
		[UsedImplicitly, SerializeField] private LZA BV;
		[SerializeField, UsedImplicitly] private AYA PV;
		[UsedImplicitly, SerializeField] private AYA ZV;
		[UsedImplicitly, SerializeField] private Transform VV;

		public override string TrackingId => "BuildingInfo";

		public override LHA Frame => VP;

		public void PFF(HZF building)
		{
			// Production takes priority over storage, so a building that has both types only shows
			// its production rows.
			if (building.Config.ProductionType != ResourceType.None)
			{
				AddRow(building.Config.ProductionType, new EQF("resource.info.storagecapacity"), building.FF(), false);
				// Only the per-hour row is abbreviated; the capacity rows pass false.
				AddRow(building.Config.ProductionType, new EQF("resource.info.productionperhour"), building.IF(), true);
			}
			else if (building.Config.StorageType != ResourceType.None)
			{
				AddRow(building.Config.StorageType, new EQF("resource.info.storagecapacity"), building.AF(building.Config.StorageType), false);
			}
			else
			{
				PV.gameObject.SetActive(true);
				PV.VF(EQF.RA(JQF.MI(building.Config.Id)));
			}
			// ZV is set for every building, whichever branch ran above.
			ZV.VF(EQF.RA(JQF.VI(building.Config.Id)));
		}

		private void AddRow(ResourceType type, EQF aRowText, int aMaximum, bool abbreviate)
		{
			// Each call adds a new row and never removes old ones, so PFF is meant to run once per
			// panel.
			var instance = Instantiate(BV);
			instance.transform.SetParent(VV);
			// SetParent without a second argument keeps the world transform, so the scale is reset
			// here.
			instance.transform.localScale = Vector3.one;
			instance.FA(type, aRowText, aMaximum, 0, abbreviate);
		}
	}
}
