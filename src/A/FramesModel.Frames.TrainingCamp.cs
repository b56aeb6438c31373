/*
 * Drives a training camp panel for a single building. ECF binds the panel to a building id,
 * caching the camp, research state and config from the controller's game state, so it must run
 * before any other method. GMA shows the view and subscribes to controller events, and QMA hides
 * it and unsubscribes, so the two must be called in pairs. QJI rebuilds the collect button; Update
 * calls it when the training count changes, and so do building updates for this id and finished
 * collections. WJI routes a recipe tap by the state LJI reports, OEI changes the training amount,
 * and OMA advances the training tutorial steps.
 */
using System;
using DarkTonic.MasterAudio;
using GameLogic;
using GameLogic.TrainingCamp;
using GameLogic.Tutorials;
using JetBrains.Annotations;
using UnityEngine;

#region Usings

#endregion

namespace A
{
	public sealed class NVA : XTA, ZWF
	{
		#region Fields

		/// <summary>
		/// Holds the CompletedAmount seen at the last Update refresh; starting at -1 makes the
		/// first training frame refresh for any non-negative count.
		/// </summary>
		private int lastCompletedAmount = -1;

		[UsedImplicitly]
		[SerializeField]
		private MVA IG;

		[SXF]
		private ALA controller;

		[SXF]
		private OWA config;

		[SXF]
		private CTF tutorials;

		private WNF gameState;

		private WRI camp;

		private TRI researchState;

		private string buildingId;

		private TrainingCampConfiguration campConfig;

		#endregion

		#region Properties

		public override string LA
		{
			get
			{
				return "TrainingCamp";
			}
		}

		public override GameObject XMA
		{
			get
			{
				return IG.gameObject;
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
				// Gives null when the camp has no active recipe.
				return camp.ActiveRecipe != null ? camp.ActiveRecipe.Id : null;
			}
		}

		#endregion

		#region Public methods

		public void ECF(string id)
		{
			NHF(ref IG);

			buildingId = id;
			gameState = controller.RXF;
			// An explicit reference cast, so a building of another type throws
			// InvalidCastException; a null lookup result only fails on later use.
			camp = (WRI) gameState.VA.OA(id);
			researchState = gameState.KF;
			campConfig = config.PA.TrainingCamp;

			// The view is set up before QJI, because QJI writes the collect button onto it.
			IG.UA(this, campConfig);

			QJI();
		}

		public override void GMA()
		{
			IG.gameObject.SetActive(true);

			// Both events share one handler, and QMA removes all three subscriptions in the same
			// way.
			controller.JQ += OnStateChanged;
			controller.EQ += OnStateChanged;
			controller.RQ += OnBuildingUpdated;

			// When a tutorial step is active, showing the panel tries to collect right away.
			if (tutorials.PFJ != null)
			{
				TryCollect();
			}
		}

		public override void QMA()
		{
			IG.gameObject.SetActive(false);

			controller.JQ -= OnStateChanged;
			controller.EQ -= OnStateChanged;
			controller.RQ -= OnBuildingUpdated;
		}

		#endregion

		#region Update

		[UsedImplicitly]
		private void Update()
		{
			// Polls only while training and calls QJI only when the completed count changes, not
			// on every frame.
			if (camp != null &&
				camp.Action == TrainingCampAction.Training &&
				camp.HF.CompletedAmount != lastCompletedAmount)
			{
				lastCompletedAmount = camp.HF.CompletedAmount;

				QJI();
			}
		}

		#endregion

		#region Events

		private void OnStateChanged(GNF change)
		{
			IG.XA();
		}

		private void OnBuildingUpdated(BuildingUpdatedEvent change)
		{
			// Updates for other buildings are ignored.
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

		public void QJI()
		{
			// TF is used as the collect check. With 3 completed out of 5, the label reads "3/5",
			// the 3 in the available colour, and a click runs OnCollectClicked; any other result
			// hides the button through WA.
			if (camp.TF() == OperationResult.Ok)
			{
				int completed = camp.HF.CompletedAmount;
				int total = camp.HF.TotalAmount;

				string completedText = (JQF.GI(completed.ToString(), XYA.LA.QA(TextColor.ResourceAvailable)));
				EQF label = new EQF("crafting.collect", completedText + "/" + total);

				IG.SA(label, OnCollectClicked);
			}
			else
			{
				IG.WA();
			}
		}

		private bool TryCollect()
		{
			// Returns false only for HeroCapReached, after showing the expand dialog. Every other
			// result returns true, even when neither TF nor YF gives Ok and nothing is collected.
			OperationResult result = camp.TF();

			if (result == OperationResult.HeroCapReached)
			{
				WW.RTF("common.cancel", null, "herocap.notenough.expand");

				return false;
			}

			if (result == OperationResult.Ok || camp.YF() == OperationResult.Ok)
			{
				WW.IWF(camp, IG.XA);
			}

			return true;
		}

		public void WQF()
		{
			// The controller is told to collect only if TryCollect did not stop on the hero cap.
			if (TryCollect())
			{
				controller.WQF(buildingId);
			}
		}

		public void WJI(string recipeId)
		{
			// Taps are ignored unless the panel's Status is LTA.KA.
			if (Status != LTA.KA)
			{
				return;
			}

			switch (LJI(recipeId))
			{
				case TrainingItemState.ReadyToResearch:
					WW.PWF(EQF.RA(JQF.GJ(recipeId)),
						GetRecipe(recipeId), XZA.DialogType.TrainingCampResearch,
						new EHA("button.research", () =>
						{
							ZNF();
							StartResearch(recipeId);

							IG.XA();
						}));

					break;

				case TrainingItemState.ReadyToTrain:
					WW.PWF(EQF.RA(JQF.GJ(recipeId)),
						GetRecipe(recipeId), XZA.DialogType.TrainingCampTrain,
						new EHA("button.train", () =>
						{
							ZNF();
							StartTraining(recipeId);

							IG.XA();
						}));

					break;

				case TrainingItemState.Researching:
				case TrainingItemState.Training:

					// While work is in progress, the tap skips it when the timer allows that, and
					// otherwise shows STF.
					var data = DEI();

					if (data.CanSkip)
					{
						RequestSkip();
					}
					else
					{
						WW.STF();
					}

					break;

				case TrainingItemState.ResearchDone:
				// Finished research or training is collected, and the item views refresh
				// afterwards.
				case TrainingItemState.TrainingDone:
					WW.IWF(camp, IG.XA);
					break;
			}
		}

		private void StartResearch(string recipeId)
		{
			// UF attempts the research locally; only on Ok is the controller told. A food or iron
			// shortage opens YTF with the research cost and a retry that runs WJI again, and an
			// unlisted result is logged.
			OperationResult result = camp.UF(recipeId);
			TrainingCampRecipe recipe = GetRecipe(recipeId);

			switch (result)
			{
				case OperationResult.Ok:
					controller.RQF(buildingId, recipeId);
					break;

				case OperationResult.NotEnoughItems:
					WW.NUF();
					break;

				case OperationResult.NotEnoughFood:
					WW.YTF(recipe.ResearchCost, ResourceType.Food, () => WJI(recipeId));
					break;

				case OperationResult.NotEnoughIron:
					WW.YTF(recipe.ResearchCost, ResourceType.Iron, () => WJI(recipeId));
					break;

				case OperationResult.NotEnoughRecruits:
					WW.WTF();
					break;

				default:
					Debug.LogError("Unexpected error trying to research training camp recipe " + recipeId + ": " + result);
					break;
			}
		}

		public void OEI(string id, TrainingAmountChange change)
		{
			// Amount changes apply only while this recipe is the one training.
			if (LJI(id) != TrainingItemState.Training)
			{
				return;
			}

			// On Ok the controller gets the same change and the collect label is rebuilt.
			var result = camp.XF(change);
			if (result == OperationResult.Ok)
			{
				controller.YQF(buildingId, change);
				QJI();
				return;
			}

			if (change == TrainingAmountChange.Decrement)
			{
				// A failed decrement asks for confirmation. With a TotalAmount of 3 it uses the
				// remove wording, and with 1 it uses the stop/cancel wording, since the last unit
				// would end the training.
				bool removeOne = DEI().TotalAmount > 1;

				WW.WWF("CancelCraft",
					EQF.RA(removeOne ? "buildings.remove.title" : "forge.cancel.title"),
					EQF.RA(removeOne ? "buildings.remove.message" : "forge.cancel.message"),
					default(DialogType),
					new EHA[]
					{
						new EHA(removeOne ? "common.remove" : "common.stop", OnCancelConfirmed, ZHA.ButtonStyle.Red, false),
						new EHA("button.train")
					});
			}
			else if (change == TrainingAmountChange.Increment)
			{
				// A failed increment shows the missing-resources dialog for the recipe.
				WW.PWF(
					EQF.RA("common.insufficientitems.title"),
					GetRecipe(id), XZA.DialogType.TrainingCampMissingResources);
			}
		}

		private void StartTraining(string recipeId)
		{
			// Follows StartResearch, but uses OF, the training cost and controller.GQF.
			OperationResult result = camp.OF(recipeId);
			TrainingCampRecipe recipe = GetRecipe(recipeId);

			switch (result)
			{
				case OperationResult.Ok:
					controller.GQF(buildingId, recipeId);
					break;

				case OperationResult.NotEnoughItems:
					WW.NUF();
					break;

				case OperationResult.NotEnoughFood:
					WW.YTF(recipe.TrainingCost, ResourceType.Food, () => WJI(recipeId));
					break;

				case OperationResult.NotEnoughIron:
					WW.YTF(recipe.TrainingCost, ResourceType.Iron, () => WJI(recipeId));
					break;

				case OperationResult.NotEnoughRecruits:
					WW.WTF();
					break;

				default:
					Debug.LogError("Unexpected error trying to start training camp recipe " + recipeId + ": " + result);
					break;
			}
		}

		public TrainingItemState LJI(string id)
		{
			// The checks run in order. The active recipe reports its progress before any level
			// check, then BuildingLevel above camp.Level gives Locked, then researchState.KA and
			// IA are tested. For example, an inactive recipe of level 3 at camp level 2 is Locked.
			// An active recipe whose Action is neither Researching nor Training falls through to
			// the later checks.
			var recipe = GetRecipe(id);

			if (camp.PA && camp.ActiveRecipe != null && recipe.Id == camp.ActiveRecipe.Id)
			{
				if (camp.Action == TrainingCampAction.Researching)
				{
					return camp.HF.Finished ? TrainingItemState.ResearchDone :
						TrainingItemState.Researching;
				}
				else if (camp.Action == TrainingCampAction.Training)
				{
					return camp.HF.Finished ? TrainingItemState.TrainingDone :
						TrainingItemState.Training;
				}
			}

			if (recipe.BuildingLevel > camp.Level)
			{
				return TrainingItemState.Locked;
			}

			if (researchState.KA(recipe.Id))
			{
				return TrainingItemState.ReadyToTrain;
			}

			if (researchState.IA(recipe.Id))
			{
				return TrainingItemState.ResearchingElsewhere;
			}

			return TrainingItemState.ReadyToResearch;
		}

		public string LEI()
		{
			// The count is capped for display: 42 gives "42" and 150 gives "99+".
			int i = THA.RA(PJI().TrainingCost, gameState);
			var text = i > 99 ? "99+" : i.ToString();

			return text;
		}

		public bool VJI(string id)
		{
			return GetRecipe(id).Rare;
		}

		#endregion

		#region Helpers

		private TrainingCampRecipe GetRecipe(string id)
		{
			return config.PA.TrainingCamp.Recipes[id];
		}

		private void RequestSkip()
		{
			Action onSkip = ConfirmSkip;

			// With the FreeTraining modifier the skip goes to GVN.I directly, rather than through
			// WW.QUF with the current skip cost.
			if (controller.RXF.PA.JA(GameLogicModifier.FreeTraining))
			{
				GVN.I(onSkip);
			}
			else
			{
				WW.QUF(DEI().CurrentSkipCost, onSkip);
			}
		}

		public TNF DEI()
		{
			return camp.HF;
		}

		public TrainingCampRecipe PJI()
		{
			return camp.ActiveRecipe;
		}

		public Sprite NEI(string itemId)
		{
			return config.EF.I[itemId].I();
		}

		public int PEI(string id)
		{
			return GetRecipe(id).BuildingLevel;
		}

		public int ZEI()
		{
			return camp.Level;
		}

		public int VEI()
		{
			return camp.Config.MaxLevel;
		}

		#endregion

		#region Tutorials

		public void OMA()
		{
			// Nothing happens unless the panel's Status is LTA.KA; if no tutorial step is active,
			// AWF runs instead.
			if (Status != LTA.KA)
			{
				return;
			}

			if (tutorials.PFJ == null)
			{
				WW.AWF();

				return;
			}

			var stepId = tutorials.PFJ.Id;
			// The tutorial always targets the view of the first configured recipe.
			var firstRecipe = campConfig.Recipes.GetAt(0);
			var recipeId = firstRecipe.Value.Id;

			var target = IG.LA(recipeId);

			switch (stepId)
			{
				case "training_craft_dialog":

					// If that view does not exist yet, OMA is queued again through MXF.I rather
					// than pointing at nothing.
					if (target == null)
					{
						MXF.I(this, OMA);

						return;
					}

					WW.BSF(target, () => tutorials.JIJ(stepId));

					break;

				case "training_skip":

					// If the timer is not active there is nothing to skip, so the step is
					// completed and the current step is then set to null.
					if (!camp.HF.Active)
					{
						tutorials.JIJ(stepId);

						tutorials.JIJ(null);

						break;
					}

					// If training already finished, the panel collects and completes the step
					// through MXF.I.
					if (camp.HF.Finished)
					{
						TryCollect();

						MXF.I(this, () => tutorials.JIJ(stepId));

						break;
					}

					if (target == null)
					{
						MXF.I(this, OMA);

						return;
					}

					// Otherwise the target's button is relabelled as free, and tapping it plays a
					// sound, collects and completes the step.
					target.GetComponent<ZHA>().IIF("common.free");

					WW.BSF(target, () =>
					{
						MasterAudio.PlaySoundAndForget("collect_valuable");

						TryCollect();

						MXF.I(this, () => tutorials.JIJ(stepId));
					},
					ArrowPosition.Down,
					null,
					TextAnchor.MiddleCenter,
					true,
					false);

					break;
			}
		}

		#endregion

		#region Event Dispatch

		private void OnCollectClicked()
		{
			WW.IWF(camp, OnCollected);
		}

		private void OnCancelConfirmed()
		{
			// Confirming a cancel runs YWF, then collects and informs the controller, then
			// refreshes the views.
			WW.YWF();
			WQF();

			IG.XA();
		}

		private void ConfirmSkip()
		{
			// CanSkip is checked again when the skip is confirmed, so a skip that became
			// unavailable after the dialog opened does nothing.
			if (!DEI().CanSkip)
			{
				return;
			}

			controller.SQF(buildingId);

			IG.XA();
		}

		private void OnCollected()
		{
			// After a collection the collect button and all item views are rebuilt.
			QJI();

			IG.XA();
		}

		#endregion
	}
}
