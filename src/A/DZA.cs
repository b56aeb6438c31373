/*
 * Fills an upgrade dialog for one building. PFF stores the building id, sets the upgrade time and
 * required level, then builds one body, because each branch returns: resource rows for a producing
 * or storing building, a food and iron table for the watchtower, or a description for any other
 * building. Each row compares the value at the current level with the value at level + 1. OMA
 * shows a pointer for one tutorial step, and confirming it hides the tutorial view and calls
 * EIJ(false) on the tutorial controller.
 */
using GameLogic;
using GameLogic.Base;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class DZA : ORA, ZWF
	{
		/// <summary>
		/// Only PFF sets _BUILDINGID, so this id carries the building only after PFF has run.
		/// </summary>
		public override string TrackingId
		{
			get
			{
				return "BuildingUpgrade" + _BUILDINGID;
			}
		}

		public override LHA Frame
		{
			get
			{
				return _FRAME;
			}
		}

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private LHA _FRAME;
		[SerializeField]
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private AYA _DESCRIPTION;
		[UnityEngine.SerializeField]
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private AYA _UPGRADETIME;
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private GameObject _UPGRADETIMEROW;
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private AYA _REQUIREDLEVEL;
		[UnityEngine.SerializeField]
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private Transform _INFOCONTAINER;
		[SerializeField]
		[UsedImplicitly]
		private LZA _RESOURCEROWPREFAB;
		[UsedImplicitly]
		[SerializeField]
		private ABA _DOUBLEROWPREFAB;
		private string _BUILDINGID = string.Empty;
		[SXF]
		private UXA _TUTORIALVIEW;
		[SXF]
		private CTF _TUTORIALCTRL;

		public override void GMA()
		{
			KHJ();
		}

		public void PFF(HZF building, WNF state)
		{
			_BUILDINGID = building.Config.Id;
			// The upgrade time can be null, and then the time value is left as it was.
			var upgradeTime = building.Config.AA(building.Level);
			if (upgradeTime != null)
			{
				_UPGRADETIME.AI(upgradeTime.Value, 2);
			}
			// Only the stronghold slot hides the time row, and the time value above is still
			// written.
			if (building.Slot == "stronghold")
			{
				_UPGRADETIMEROW.SetActive(false);
			}
			var requiredLevel = building.MA();
			_REQUIREDLEVEL.KI(requiredLevel.ToString("D"));
			// The requirement is tinted only when the level read from state is below it; otherwise
			// its colour is not changed here.
			if (state.VA.CA.Level < requiredLevel)
			{
				_REQUIREDLEVEL.PF = TextColor.ResourceUnavailable;
			}
			// Production is checked before storage. A building configured for both gets the
			// production layout, which already has a storage capacity row.
			if (building.Config.ProductionType != ResourceType.None)
			{
				ShowResourceInfo(building, ResourceInfoType.ProductionRate);
				return;
			}
			if (building.Config.StorageType != ResourceType.None)
			{
				ShowResourceInfo(building, ResourceInfoType.StorageCapacity);
				return;
			}
			var buildingType = building.TypeOfBuilding;
			// A building that neither produces nor stores and is not a watchtower gets only a
			// description, looked up from its id.
			if (buildingType != BuildingType.Watchtower)
			{
				_DESCRIPTION.gameObject.SetActive(true);
				_DESCRIPTION.VF(EQF.RA(JQF.BI(_BUILDINGID)));
				return;
			}
			// The watchtower layout enlarges the frame and the info container to fit two rows of
			// paired values.
			_FRAME.XF = LHA.DialogSize.LargeMinus;
			_INFOCONTAINER.GetComponent<LayoutElement>().preferredHeight = 460f;
			_INFOCONTAINER.GetComponent<VerticalLayoutGroup>().padding.bottom = 20;
			_INFOCONTAINER.GetComponent<VerticalLayoutGroup>().padding.top = 20;
			// A Watchtower building must be a UHI here, because the cast throws otherwise.
			var watchtower = (UHI)building;
			// Each row passes food and iron at the current level and then at level + 1. The last
			// argument marks the production row.
			AddDoubleResourceRow(new EQF("resource.info.storagecapacity"), watchtower.FF(ResourceType.Food, building.Level), watchtower.FF(ResourceType.Iron, building.Level), watchtower.FF(ResourceType.Food, building.Level + 1), watchtower.FF(ResourceType.Iron, building.Level + 1), false);
			AddDoubleResourceRow(new EQF("resource.info.productionperhour"), watchtower.IF(ResourceType.Food, building.Level), watchtower.IF(ResourceType.Iron, building.Level), watchtower.IF(ResourceType.Food, building.Level + 1), watchtower.IF(ResourceType.Iron, building.Level + 1), true);
			return;
		}

		/// <summary>
		/// Reads config values at the current level and at the next one. For example, at Level 3
		/// each row shows the level-3 amount against the level-4 amount.
		/// </summary>
		private void ShowResourceInfo(HZF building, ResourceInfoType infoType)
		{
			switch (infoType)
			{
			case ResourceInfoType.ProductionRate:
			{
				var type = building.Config.ProductionType;
				AddResourceRow(type, new EQF("resource.info.storagecapacity"), building.Config.EA(building.Level), building.Config.EA(building.Level + 1), false);
				AddResourceRow(type, new EQF("resource.info.productionperhour"), building.Config.JA(building.Level), building.Config.JA(building.Level + 1), true);
				break;
			}
			case ResourceInfoType.StorageCapacity:
			{
				var type = building.Config.StorageType;
				AddResourceRow(type, new EQF("resource.info.storagecapacity"), building.Config.IA(type, building.Level), building.Config.IA(type, building.Level + 1), false);
				break;
			}
			}
		}

		/// <summary>
		/// Rows are appended in call order. localScale is reset because SetParent keeps world scale
		/// by default, which can leave a child scaled.
		/// </summary>
		private void AddResourceRow(ResourceType type, EQF label, int amount, int nextAmount, bool isProduction)
		{
			var row = Instantiate(_RESOURCEROWPREFAB);
			row.transform.SetParent(_INFOCONTAINER);
			row.transform.localScale = Vector3.one;
			row.FA(type, label, amount, nextAmount, isProduction);
		}

		private void AddDoubleResourceRow(EQF label, int food, int iron, int nextFood, int nextIron, bool isProduction)
		{
			var row = Instantiate(_DOUBLEROWPREFAB);
			row.transform.SetParent(_INFOCONTAINER);
			row.transform.localScale = Vector3.one;
			row.EA(label, food, iron, nextFood, nextIron, isProduction);
		}

		/// <summary>
		/// With no active step the view gets AWF. Only the stronghold_upgrade_start step shows a
		/// pointer, and any other step does nothing.
		/// </summary>
		public void OMA()
		{
			if (_TUTORIALCTRL.PFJ == null)
			{
				_TUTORIALVIEW.AWF();
				return;
			}
			var stepId = _TUTORIALCTRL.PFJ.Id;
			switch (stepId)
			{
			case "stronghold_upgrade_start":
			{
				var target = WA[0].ZFF;
				_TUTORIALVIEW.BSF(target, OnUpgradeStepConfirmed, ArrowPosition.Down, null, TextAnchor.MiddleCenter, true, false);
				break;
			}
			}
		}

		/// <summary>
		/// Clears the tutorial view before reporting to the controller.
		/// </summary>
		private void OnUpgradeStepConfirmed()
		{
			_TUTORIALVIEW.KWF();
			_TUTORIALCTRL.EIJ(false);
		}

		private enum ResourceInfoType
		{
			ProductionRate,
			StorageCapacity
		}
	}
}
