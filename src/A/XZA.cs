/*
 * Fills a recipe dialog for a forge item or a training camp unit, and picks the time row and cost
 * layout from XFA, which defaults to ForgeResearch. Research variants list resource costs plus a
 * no-item-cost text. Craft and train variants list resources and item costs. Missing-resources
 * variants shrink the frame and hide the time row. OMA points the tutorial at a target for three
 * step ids.
 */
using System;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class XZA : ORA, ZWF
	{
		/// <summary>
		/// Uses the enum name, for example "RecipeForgeCraft".
		/// </summary>
		public override string TrackingId
		{
			get
			{
				return "Recipe" + XFA;
			}
		}

		public override LHA Frame
		{
			get
			{
				return _FRAME;
			}
		}

		[UsedImplicitly]
		[SerializeField]
		private LHA _FRAME;
		[SerializeField]
		[UsedImplicitly]
		private AYA _TIMELABEL;
		[UsedImplicitly]
		[SerializeField]
		private AYA _TIMEVALUE;
		[SerializeField]
		[UsedImplicitly]
		private AYA _NAME;
		[UsedImplicitly]
		[SerializeField]
		private AYA _INVENTORY;
		[SerializeField]
		[UsedImplicitly]
		private GameObject _TIMEROW;
		[SerializeField]
		[UsedImplicitly]
		private Image _ICON;
		[UsedImplicitly]
		[SerializeField]
		private Transform _ITEMCONTAINER;
		[UsedImplicitly]
		[SerializeField]
		private TVA _ITEMPREFAB;
		[SerializeField]
		[UsedImplicitly]
		private Transform _RESOURCECONTAINER;
		[SerializeField]
		[UsedImplicitly]
		private NGA _RESOURCEPREFAB;
		[UsedImplicitly]
		[SerializeField]
		private AYA _NOITEMCOST;
		public DialogType XFA = DialogType.ForgeResearch;
		[SXF]
		private UXA _TUTORIALVIEW;
		[SXF]
		private CTF _TUTORIALCTRL;
		[SXF]
		private OWA _GAMEDATA;

		/// <summary>
		/// Only the three Forge dialog types fill the time row and costs. The name comes from the
		/// injected _GAMEDATA, while the icon comes from the gameData argument.
		/// </summary>
		public void PFF(NAI recipe, OWA gameData, WNF state)
		{
			KHJ();
			_NAME.VF(_GAMEDATA.XF(recipe.ItemId));
			_INVENTORY.VF(new EQF("forge.inventory", state.IF.Z(recipe.ItemId)));
			_ICON.sprite = gameData.MA.I[recipe.ItemId].I();
			switch (XFA)
			{
			case DialogType.ForgeResearch:
				_TIMELABEL.VF(EQF.RA("forge.researchtime"));
				_TIMEVALUE.AI(recipe.ResearchTime, 2);
				ShowResearchCost(recipe.ResearchCost);
				break;
			case DialogType.ForgeCraft:
				_TIMELABEL.VF(EQF.RA("forge.crafttime"));
				_TIMEVALUE.AI(recipe.CraftingTime, 2);
				ShowCraftCost(recipe.CraftingCost);
				break;
			case DialogType.ForgeMissingResources:
				_FRAME.XF = LHA.DialogSize.Medium;
				_TIMEROW.SetActive(false);
				ShowCraftCost(recipe.CraftingCost);
				break;
			}
		}

		/// <summary>
		/// Unlike the other overload, this one does not call KHJ, and only the three TrainingCamp
		/// types fill the time row and costs.
		/// </summary>
		public void PFF(TrainingCampRecipe unit, OWA gameData)
		{
			_NAME.VF(EQF.RA(JQF.HJ(unit.Id)));
			_INVENTORY.VF(EQF.RA(string.Empty));
			_ICON.sprite = gameData.EF.I[unit.Id].I();
			ZOF.Z(_ICON.rectTransform);
			_ICON.rectTransform.anchoredPosition = Vector2.zero;
			// With a zero position, a sizeDelta of -40 makes the icon 40 smaller than the area
			// between its anchors.
			_ICON.rectTransform.sizeDelta = new Vector2(-40f, -40f);
			switch (XFA)
			{
			case DialogType.TrainingCampResearch:
				_TIMELABEL.VF(EQF.RA("forge.researchtime"));
				_TIMEVALUE.AI(unit.ResearchTime, 2);
				ShowResearchCost(unit.ResearchCost);
				break;
			case DialogType.TrainingCampTrain:
				_TIMELABEL.VF(EQF.RA("trainingcamp.trainingtime"));
				_TIMEVALUE.AI(unit.TrainingTime, 2);
				ShowCraftCost(unit.TrainingCost);
				break;
			case DialogType.TrainingCampMissingResources:
				_FRAME.XF = LHA.DialogSize.Medium;
				_TIMEROW.SetActive(false);
				ShowCraftCost(unit.TrainingCost);
				break;
			}
		}

		/// <summary>
		/// Resource rows come first. If Items is null or empty, the no-item text replaces item
		/// rows; otherwise one row is added per KA entry.
		/// </summary>
		private void ShowCraftCost(KNF cost)
		{
			ShowResources(cost);
			var items = cost.Items;
			if (items == null || items.Count == 0)
			{
				_NOITEMCOST.gameObject.SetActive(true);
				_NOITEMCOST.VF(EQF.RA("forge.recipe.noitemcost"));
				return;
			}
			_NOITEMCOST.gameObject.SetActive(false);
			foreach (var entry in cost.KA)
			{
				AddItem(entry.Key, entry.Value);
			}
		}

		/// <summary>
		/// The research path never adds item rows, so the no-item text is always shown.
		/// </summary>
		private void ShowResearchCost(MDF cost)
		{
			ShowResources(cost);
			_NOITEMCOST.gameObject.SetActive(true);
			_NOITEMCOST.VF(EQF.RA("forge.research.noitemcost"));
		}

		/// <summary>
		/// Checks every ResourceType value and adds a row only where the amount is above 0, so zero
		/// and negative costs stay hidden.
		/// </summary>
		private void ShowResources(BDF cost)
		{
			var values = Enum.GetValues(typeof(ResourceType));
			foreach (var value in values)
			{
				var type = (ResourceType)(int)value;
				var amount = cost.EA(type);
				if (amount > 0)
				{
					AddResource(type, amount);
				}
			}
		}

		/// <summary>
		/// Rows are appended in call order, and localScale is reset after reparenting.
		/// </summary>
		private void AddItem(string itemId, int amount)
		{
			var item = Instantiate(_ITEMPREFAB);
			item.transform.SetParent(_ITEMCONTAINER);
			item.transform.localScale = Vector3.one;
			item.BJF(itemId, amount);
		}

		private void AddResource(ResourceType type, int amount)
		{
			var resource = Instantiate(_RESOURCEPREFAB);
			resource.transform.SetParent(_RESOURCECONTAINER);
			resource.transform.localScale = Vector3.one;
			resource.NFF(type, amount, true, false);
		}

		/// <summary>
		/// With no active step the view gets AWF. The research step shows a text looked up from the
		/// step id, while both crafting steps show none. Each confirm passes the captured step id
		/// to JIJ.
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
			case "start_forge_research":
			{
				var target = WA[0].ZFF;
				_TUTORIALVIEW.BSF(target, () => { _TUTORIALCTRL.JIJ(stepId); }, ArrowPosition.Right, EQF.RA(JQF.PJ(stepId)), TextAnchor.UpperCenter, true, false);
				break;
			}
			case "training_start_crafting":
			case "forge_start_crafting":
			{
				var target = WA[0].ZFF;
				_TUTORIALVIEW.BSF(target, () => { _TUTORIALCTRL.JIJ(stepId); }, ArrowPosition.Right, null, TextAnchor.MiddleCenter, true, false);
				break;
			}
			}
		}

		public enum DialogType
		{
			ForgeResearch,
			ForgeCraft,
			ForgeMissingResources,
			TrainingCampResearch,
			TrainingCampTrain,
			TrainingCampMissingResources
		}
	}
}
