using System;
using GameLogic;
using GameLogic.Forge;
using GameLogic.TrainingCamp;
using GameLogic.Tutorials;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Forge screen: holds the forge state and turns row clicks into research, crafting, skip or
	/// collect dialogs. Rows share the training camp's item states; crafting shows as training.
	/// </summary>
	public sealed class EVA : XTA, ZWF
	{
		#region Fields

		/// <summary>
		/// Starts at -1 so the first Update while crafting always refreshes the collect button.
		/// </summary>
		private int lastCompletedAmount = -1;

		[UsedImplicitly]
		[SerializeField]
		private GameObject IG;

		[UsedImplicitly]
		[SerializeField]
		private SVA list;

		[UsedImplicitly]
		[SerializeField]
		private XHA collectButton;

		[UsedImplicitly]
		[SerializeField]
		private AYA collectText;

		[SXF]
		private ALA controller;

		[SXF]
		private OWA config;

		[SXF]
		private CTF tutorials;

		private WNF gameState;

		private MAI forge;

		private KFI researchState;

		private string buildingId;

		#endregion

		#region Properties

		public override string LA
		{
			get
			{
				return "Forge";
			}
		}

		public override GameObject XMA
		{
			get
			{
				return IG;
			}
		}

		public override bool LMA
		{
			get
			{
				return true;
			}
		}

		public override bool ZMA
		{
			get
			{
				return WW.VHF;
			}
		}

		public string YJI
		{
			get
			{
				return forge.ActiveRecipe != null ? forge.ActiveRecipe.ItemId : null;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Must run before GMA or Update, since every other method reads the forge set here.
		/// </summary>
		public void ECF(string id)
		{
			buildingId = id;
			gameState = controller.RXF;
			// The cast assumes the building with this id is a forge.
			forge = (MAI) gameState.VA.OA(id);
			researchState = gameState.MA;

			list.UA(this, config.PA.Forge);

			QJI();
		}

		public override void GMA()
		{
			IG.SetActive(true);

			controller.JQ += OnStateChanged;
			controller.EQ += OnStateChanged;
			controller.RQ += OnBuildingUpdated;
		}

		public override void QMA()
		{
			IG.SetActive(false);

			controller.JQ -= OnStateChanged;
			controller.EQ -= OnStateChanged;
			controller.RQ -= OnBuildingUpdated;
		}

		#endregion

		#region Update

		[UsedImplicitly]
		private void Update()
		{
			// Completed units tick up with time and raise no event, so they are polled.
			if (forge != null &&
				forge.Action == ForgeAction.Crafting &&
				forge.HF.CompletedAmount != lastCompletedAmount)
			{
				lastCompletedAmount = forge.HF.CompletedAmount;

				QJI();
			}
		}

		#endregion

		#region Events

		private void OnStateChanged(GNF change)
		{
			list.XA();
		}

		private void OnBuildingUpdated(BuildingUpdatedEvent change)
		{
			if (change.IA == buildingId)
			{
				QJI();
			}
		}

		#endregion

		#region Button callbacks

		public void ZNF()
		{
			WW.YWF();
		}

		#endregion

		#region App logic methods

		/// <summary>
		/// Shows the collect button with an "available/total" label while items can be collected,
		/// else hides it.
		/// </summary>
		public void QJI()
		{
			if (forge.TF() == OperationResult.Ok)
			{
				int completed = forge.HF.CompletedAmount;
				int total = forge.HF.TotalAmount;

				string completedText = JQF.GI(completed.ToString(), XYA.LA.QA(TextColor.ResourceAvailable));
				collectText.VF(new EQF("crafting.collect", completedText + "/" + total));
				collectButton.LF = OnCollectClicked;
				collectButton.gameObject.SetActive(true);
			}
			else
			{
				collectButton.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Ignores clicks unless the screen is active, so clicks during transitions do nothing.
		/// </summary>
		public void WJI(string itemId)
		{
			if (Status != LTA.KA)
			{
				return;
			}

			switch (LJI(itemId))
			{
				case TrainingItemState.ReadyToResearch:
					WW.DWF(EQF.RA(JQF.KJ(itemId)),
						GetRecipe(itemId), XZA.DialogType.ForgeResearch,
						new EHA("button.research", () =>
						{
							ZNF();
							StartResearch(itemId);

							list.XA();
						}));

					break;

				case TrainingItemState.ReadyToTrain:
					WW.DWF(EQF.RA(JQF.KJ(itemId)),
						GetRecipe(itemId), XZA.DialogType.ForgeCraft,
						new EHA("forge.craft.button", () =>
						{
							ZNF();
							StartCrafting(itemId);

							list.XA();
						}));

					break;

				case TrainingItemState.Researching:
				case TrainingItemState.Training:
					if (forge.HF.CanSkip)
					{
						RequestSkip();
					}
					else
					{
						WW.STF();
					}

					break;

				case TrainingItemState.ResearchDone:
				case TrainingItemState.TrainingDone:
					WW.IWF(forge, list.XA);
					break;
			}
		}

		/// <summary>
		/// Only an Ok result is sent to the controller; shortfalls show a purchase dialog that
		/// re-runs WJI to retry.
		/// </summary>
		private void StartResearch(string itemId)
		{
			OperationResult result = forge.GF(itemId);
			NAI recipe = GetRecipe(itemId);

			switch (result)
			{
				case OperationResult.Ok:
					controller.StartForgeResearch(buildingId, itemId);
					break;

				case OperationResult.NotEnoughFood:
					WW.YTF(recipe.ResearchCost, ResourceType.Food, () => WJI(itemId));
					break;

				case OperationResult.NotEnoughIron:
					WW.YTF(recipe.ResearchCost, ResourceType.Iron, () => WJI(itemId));
					break;

				case OperationResult.NotEnoughRecruits:
					WW.WTF();
					break;

				default:
					Debug.LogError("Unexpected error trying to research forge recipe " + itemId + ": " + result);
					break;
			}
		}

		private void StartCrafting(string itemId)
		{
			OperationResult result = forge.SF(itemId);
			NAI recipe = GetRecipe(itemId);

			switch (result)
			{
				case OperationResult.Ok:
					controller.StartForgeCrafting(buildingId, itemId);
					break;

				case OperationResult.NotEnoughItems:
					WW.NUF();
					break;

				case OperationResult.NotEnoughFood:
					WW.YTF(recipe.CraftingCost, ResourceType.Food, () => WJI(itemId));
					break;

				case OperationResult.NotEnoughIron:
					WW.YTF(recipe.CraftingCost, ResourceType.Iron, () => WJI(itemId));
					break;

				case OperationResult.NotEnoughRecruits:
					WW.WTF();
					break;

				default:
					Debug.LogError("Unexpected error trying to craft forge recipe " + itemId + ": " + result);
					break;
			}
		}

		/// <summary>
		/// Amount changes apply only to the recipe being crafted.
		/// </summary>
		public void TJI(string itemId, CraftingAmountChange change)
		{
			if (LJI(itemId) != TrainingItemState.Training)
			{
				return;
			}

			var result = forge.WF(change);
			if (result == OperationResult.Ok)
			{
				controller.ChangeForgeCraftingAmount(buildingId, change);
				QJI();
				return;
			}

			if (change == CraftingAmountChange.Decrement)
			{
				// With more than one item queued the dialog removes one; with a single item it
				// stops the job.
				bool removeOne = forge.HF.TotalAmount > 1;

				WW.WWF("CancelCraft",
					EQF.RA(removeOne ? "buildings.remove.title" : "forge.cancel.title"),
					EQF.RA(removeOne ? "buildings.remove.message" : "forge.cancel.message"),
					default(DialogType),
					new EHA[]
					{
						new EHA(removeOne ? "common.remove" : "common.stop", OnCancelConfirmed, ZHA.ButtonStyle.Red, false),
						new EHA("forge.craft.button")
					});
			}
			else if (change == CraftingAmountChange.Increment)
			{
				WW.DWF(
					EQF.RA("common.insufficientitems.title"),
					GetRecipe(itemId), XZA.DialogType.ForgeMissingResources);
			}
		}

		/// <summary>
		/// The active recipe's state wins over all other checks; otherwise level lock, then
		/// researched, then researching elsewhere.
		/// </summary>
		public TrainingItemState LJI(string itemId)
		{
			var recipe = GetRecipe(itemId);

			if (forge.PA && forge.ActiveRecipe != null && recipe.ItemId == forge.ActiveRecipe.ItemId)
			{
				if (forge.Action == ForgeAction.Researching)
				{
					return forge.HF.Finished ? TrainingItemState.ResearchDone : TrainingItemState.Researching;
				}
				if (forge.Action == ForgeAction.Crafting)
				{
					return forge.HF.Finished ? TrainingItemState.TrainingDone : TrainingItemState.Training;
				}
			}

			if (recipe.BuildingLevel > forge.Level)
			{
				return TrainingItemState.Locked;
			}

			if (researchState.KA(recipe.ItemId))
			{
				return TrainingItemState.ReadyToTrain;
			}

			if (researchState.IA(recipe.ItemId))
			{
				return TrainingItemState.ResearchingElsewhere;
			}

			return TrainingItemState.ReadyToResearch;
		}

		public bool VJI(string itemId)
		{
			return GetRecipe(itemId).Rare;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Throws if the item id is not among the configured recipes.
		/// </summary>
		private NAI GetRecipe(string itemId)
		{
			var recipe = config.PA.Forge.Recipes.Find(each => each.ItemId == itemId);
			XUF.UA(recipe, "Forge " + itemId);
			return recipe;
		}

		private void RequestSkip()
		{
			Action onSkip = ConfirmSkip;

			// With the FreeSkipTimers modifier the skip is confirmed without showing a cost.
			if (controller.RXF.PA.JA(GameLogicModifier.FreeSkipTimers))
			{
				GVN.I(onSkip);
			}
			else
			{
				WW.QUF(forge.HF.CurrentSkipCost, onSkip);
			}
		}

		public TNF DEI()
		{
			return forge.HF;
		}

		public NAI PJI()
		{
			return forge.ActiveRecipe;
		}

		public Sprite NEI(string itemId)
		{
			return config.MA.I[itemId].I();
		}

		/// <summary>
		/// The forge level the recipe needs.
		/// </summary>
		public int ZJI(string itemId)
		{
			return GetRecipe(itemId).BuildingLevel;
		}

		/// <summary>
		/// The forge's current level.
		/// </summary>
		public int BJI()
		{
			return forge.Level;
		}

		/// <summary>
		/// The forge's highest level.
		/// </summary>
		public int MJI()
		{
			return forge.Config.MaxLevel;
		}

		#endregion

		#region Tutorials

		public void OMA()
		{
			if (Status != LTA.KA)
			{
				return;
			}

			if (tutorials.PFJ == null)
			{
				WW.AWF();
			}
		}

		#endregion

		#region Event Dispatch

		private void OnCollectClicked()
		{
			WW.IWF(forge, OnCollected);
		}

		private void OnCancelConfirmed()
		{
			WW.YWF();
			controller.CancelForgeActivity(buildingId);

			list.XA();
		}

		/// <summary>
		/// Checked again because the job may have finished or changed while the dialog was open.
		/// </summary>
		private void ConfirmSkip()
		{
			if (!forge.HF.CanSkip)
			{
				return;
			}

			controller.EQF(buildingId);

			list.XA();
		}

		private void OnCollected()
		{
			QJI();

			list.XA();
		}

		#endregion
	}
}
