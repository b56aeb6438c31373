/*
 * Drives the scrolling base map: one BuildingEntryGUI per building slot, the action menu AA that
 * opens over a selected building, and camera-like focusing through the DCF scroller. ZA must run
 * before the first OnEnable, because it assigns baseController, uiController and scroller, and it
 * fills buildingViews, the slot-id lookup that nearly every other method indexes. Selection builds
 * a list of PPA buttons in IF and passes it to AA, scrolling first if the building sits outside
 * IA. Game events (upgrade started or finished, updates) come in through OF, QF, DF, NF and PF and
 * refresh one slot or, for the stronghold, the whole base.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using GameLogic.Base;
using GameLogic.Tutorials;
using JetBrains.Annotations;
using Networking.Main;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class KPA : MonoBehaviour
	{
		/// <summary>
		/// Prefab cloned once per building slot by CreateBuildingView.
		/// </summary>
		[SerializeField, UsedImplicitly] private BuildingEntryGUI I;
		/// <summary>
		/// Parent of all building views; its child order is the drawing order that
		/// SortBuildingsByDepth rearranges.
		/// </summary>
		[UsedImplicitly, SerializeField] private RectTransform KA;
		[SerializeField, UsedImplicitly] private RectTransform Z;
		[UsedImplicitly, SerializeField] private ZPA AA;
		[SerializeField, UsedImplicitly] private FOWMaskImage JA;
		[SerializeField, UsedImplicitly] private FZA EA;
		[UsedImplicitly, SerializeField] private ScrollRect FA;
		[UsedImplicitly, SerializeField] private XHA CA;
		[SerializeField, UsedImplicitly] private Transform HA;
		[SerializeField, UsedImplicitly] private RectTransform IA;
		[SerializeField, UsedImplicitly] private RectTransform RA;
		[SerializeField, UsedImplicitly] private AYA GA;
		/// <summary>
		/// Makes only the first OnEnable jump the view to the stronghold.
		/// </summary>
		private bool isFirstEnable = true;
		/// <summary>
		/// Last level written into GA, so UpdateNextUnlockLabel can skip rewriting an unchanged
		/// label; starts at 0.
		/// </summary>
		private int shownUnlockLevel;
		private WNA baseController;
		private DCF scroller;
		/// <summary>
		/// Slot whose menu or selection is open; WF sets it to empty.
		/// </summary>
		private string focusedSlot;
		/// <summary>
		/// Section id last passed to JA, compared with baseController.AKI() to skip repeated
		/// initialisation.
		/// </summary>
		private string shownSectionsId;
		private UXA uiController;
		/// <summary>
		/// Added to the target in TF, so the focused building ends up offset by 200 units on y from
		/// the scroll target point.
		/// </summary>
		private readonly Vector3 focusOffset = new Vector3(0.0f, 200, 0.0f);
		private SlotToBuildingView buildingViews = new SlotToBuildingView();

		/// <summary>
		/// True while the ScrollRect still has velocity, for example during inertia after a drag.
		/// </summary>
		public bool DA => FA.velocity.SqrMagnitude() > 0.0f;

		public bool NA
		{
			get => FA.enabled;
			set => FA.enabled = value;
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			// Removed again in OnDisable so a disabled view gets no scroll callbacks.
			scroller.OA += PA;
			CA.LF = SetControllerFlag;
			if (isFirstEnable)
			{
				isFirstEnable = false;
				TF("stronghold");
			}
			UpdateStrongholdDecorations();
			UpdateNextUnlockLabel();
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			scroller.OA -= PA;
		}

		/// <summary>
		/// Scroll callback: a user-driven scroll closes the menu and stops all flashing, but
		/// scrolls started by code (AutoScrolling) or made while EBF is set leave them alone.
		/// </summary>
		public void PA()
		{
			if (scroller.AutoScrolling || baseController.EBF)
				return;
			WF();
			VF();
		}

		public void ZA(WNA controller, UXA ui, ALA context)
		{
			baseController = controller;
			uiController = ui;
			scroller = Z.GetComponent<DCF>();
			EA.EA(controller, context);
			// Views are only created when KA is empty, so calling ZA again does not duplicate
			// buildings.
			if (KA.childCount == 0)
				foreach (BaseConfigurationData.BuildingSlotClientData slotData in baseController.BVF)
					CreateBuildingView(slotData);
			SortBuildingsByDepth();
			UpdateBaseSections();
			MF();
		}

		/// <summary>
		/// Keys are the negated local y, so buildings are visited from top to bottom and each lower
		/// one is moved after the others. Example: y=100 gets key -100 and y=-50 gets key 50, so
		/// the y=-50 building becomes the last sibling and draws on top. Two children with the same
		/// y share a key, and only the last one visited is moved.
		/// </summary>
		private void SortBuildingsByDepth()
		{
			var sortedDictionary = new SortedDictionary<float, Transform>();
			foreach (Transform transform in KA)
				sortedDictionary[-transform.localPosition.y] = transform;
			foreach (Transform child in sortedDictionary.Values)
				child.SetAsLastSibling();
		}

		public void BA(string name)
		{
			buildingViews[name].SetFlashing(true);
		}

		public void MA(string slot, bool val)
		{
			buildingViews[slot].HighlightBg(val);
		}

		public RectTransform KF(string name)
		{
			return buildingViews[name].ButtonTransform;
		}

		public BuildingEntryGUI AF(string name)
		{
			return buildingViews[name];
		}

		private void CreateBuildingView(BaseConfigurationData.BuildingSlotClientData data)
		{
			BuildingEntryGUI buildingView = Instantiate(I);
			buildingView.Init(this, baseController, uiController, data.Id);
			// false keeps the prefab's local values, so the local position set below is in KA's
			// space.
			buildingView.transform.SetParent(KA, false);
			buildingView.name = data.Id;
			buildingView.transform.localPosition = baseController.WMF(data.Id).Position;
			buildingView.gameObject.SetActive(true);
			buildingViews.Add(data.Id, buildingView);
		}

		/// <summary>
		/// Opens the action menu for a slot. While EBF is set the slot is only forwarded to VBF.
		/// Without operation data the slot goes through GA and YMF and no menu is built. Otherwise
		/// buttons are collected in order and Info always comes last. NA shows only a skip-wait
		/// button before Info. keepCurrentFocus opens the menu without scrolling.
		/// </summary>
		public void IF(string aSlot, HZF aPlannedOpData, Action aPaymentCallback, bool keepCurrentFocus = false)
		{
			if (baseController.EBF)
			{
				baseController.VBF(aSlot);
			}
			else
			{
				VF();
				BA(aSlot);
				List<PPA> collection = new List<PPA>();
				if (aPlannedOpData == null)
				{
					XUF.GA(baseController.XBF(aSlot), "BaseViewController.cs:158");
					baseController.YMF(aSlot);
				}
				else
				{
					if (aPlannedOpData.TypeOfBuilding == BuildingType.Watchtower && aPlannedOpData.Level >= 1)
						collection.Add(new PPA("base.open", HHA.FA(IconType.Watchtower), () => baseController.VMF()));

					// Used after a skip-wait succeeds: it runs the caller's payment callback, then
					// rebuilds the slot's GUI and reselects it.
					Action<string> callback = delegate(string mSlot)
					{
						GVN.I(aPaymentCallback);
						RefreshAndFocus(mSlot);
					};
					if (aPlannedOpData.NA)
					{
						collection.Add(new PPA("button.skipwait", HHA.FA(IconType.Gems), () => baseController.VLF(aPlannedOpData, () => GVN.I(callback, aPlannedOpData.Slot)), aPlannedOpData.LA.CurrentSkipCost));
					}
					else
					{
						// canCollect is captured here and reused by the upgrade button. Pending
						// production is then collected as part of the upgrade, not as a separate
						// step. The watchtower collects through its own screen.
						bool canCollect = aPlannedOpData.TypeOfBuilding != BuildingType.Watchtower && aPlannedOpData.JF() > 0;
						if (canCollect)
							collection.Add(new PPA("base.collect", HHA.IA(aPlannedOpData.Config.ProductionType), () => {
								CollectProduction(aPlannedOpData);
								FI(aPlannedOpData.Slot);
							}));
						if (aPlannedOpData.TypeOfBuilding == BuildingType.Forge)
						{
							collection.Add(new PPA("forge.craft.button", HHA.FA(IconType.Forge), () => baseController.QMF(aSlot)));
							MAI forgeOp = (MAI) aPlannedOpData;
							if (forgeOp.PA && !forgeOp.HF.Finished)
								collection.Add(new PPA("button.skipwait", HHA.FA(IconType.Gems), () => baseController.EQF(aPlannedOpData, () => GVN.I(callback, aPlannedOpData.Slot)), forgeOp.HF.CurrentSkipCost));
						}

						if (aPlannedOpData.TypeOfBuilding == BuildingType.TrainingCamp)
						{
							collection.Add(new PPA("button.train", HHA.FA(IconType.TrainingCamp), () => baseController.DMF(aSlot)));
							WRI trainingOp = (WRI) aPlannedOpData;
							if (trainingOp.PA && !trainingOp.HF.Finished)
								collection.Add(new PPA("button.skipwait", HHA.FA(IconType.Gems), () => baseController.SQF(aPlannedOpData, () => GVN.I(callback, aPlannedOpData.Slot)), trainingOp.HF.CurrentSkipCost));
						}

						if (aPlannedOpData.TypeOfBuilding == BuildingType.Barracks)
							collection.Add(new PPA("button.practice", HHA.FA(IconType.Barracks), () => baseController.NMF()));
						// Upgrade and convert buttons are offered only when PA is false.
						if (!aPlannedOpData.PA)
						{
							// The upgrade button is hidden at MaxLevel.
							if (aPlannedOpData.Level < aPlannedOpData.Config.MaxLevel)
								collection.Add(new PPA("base.upgrade", HHA.FA(IconType.Upgrade), () => TryUpgrade(aSlot, aPlannedOpData, aPaymentCallback, canCollect)));
							if (baseController.MVF.FA && aPlannedOpData.Config.Z && baseController.IBF.RXF.PA.IA(SimpleTutorialType.AdvancedBuildings) && (aPlannedOpData.Config.I || !baseController.MVF.UA()))
								collection.Add(new PPA("base.convert", HHA.FA(IconType.ConvertBuilding), () => {
									int requiredLevel = baseController.JBF.ConvertToAdvancedBuildingLevelRequired;
									// Buildings without Config.I that are below the required level
									// get a message instead of converting; for example, with a
									// requirement of 10, a level 7 building stops here.
									if (!aPlannedOpData.Config.I && aPlannedOpData.Level < requiredLevel)
									{
										uiController.NSF(new EQF("base.convert.upgradebuilding", requiredLevel), 0, false);
										return;
									}
									WF();
									baseController.SMF(aSlot);
								}));
						}
					}

					collection.Add(new PPA("base.info", HHA.FA(IconType.Info), () => baseController.JMF(aPlannedOpData)));
					if (keepCurrentFocus)
						ShowActions(aSlot, baseController.XMF(aPlannedOpData), baseController.LMF(aPlannedOpData), collection.ToArray());
					else
						ShowActionsWithScroll(aSlot, baseController.XMF(aPlannedOpData), baseController.LMF(aPlannedOpData), collection.ToArray());
				}
			}
		}

		public void JF(string slot)
		{
			baseController.PBF(slot);
		}

		/// <summary>
		/// Rebuilds the slot's visuals and reselects it through FI.
		/// </summary>
		private void RefreshAndFocus(string slot)
		{
			buildingViews[slot].ShowBuildingGUI(false);
			FI(slot);
		}

		private void CollectProduction(HZF data)
		{
			// The amount is read before LBF is called, and that value is what the building view
			// displays.
			int amount = data.RF();
			baseController.LBF(data, null);
			buildingViews[data.Slot].ShowRewardCount(amount);
		}

		/// <summary>
		/// GMF receives the check as a callback. A non-Ok result goes to EMF together with a retry
		/// that calls TryUpgrade again with the same arguments, so it can repeat until BA returns
		/// Ok.
		/// </summary>
		private void TryUpgrade(string slot, HZF data, Action onPaid, bool collectFirst)
		{
			baseController.GMF(slot, () => {
				OperationResult result = data.BA();
				if (result == OperationResult.Ok)
					OnUpgradeConfirmed(slot, data, onPaid, collectFirst);
				else
					baseController.EMF(data, result, () => TryUpgrade(slot, data, onPaid, collectFirst));
			});
		}

		private void OnUpgradeConfirmed(string slot, HZF data, Action onPaid, bool collectFirst)
		{
			// Production is collected before IMF runs, then the payment callback fires and the
			// slot is reselected.
			if (collectFirst)
				CollectProduction(data);
			baseController.IMF(data);
			GVN.I(onPaid);
			FI(slot);
		}

		/// <summary>
		/// Resizes IA to fit the button count, then scrolls only if the building lies outside IA.
		/// An active object animates for 0.2 s and opens the menu from the scroll callback. An
		/// inactive one jumps at once and opens the menu immediately.
		/// </summary>
		private void ShowActionsWithScroll(string slot, string title, string description, PPA[] actions)
		{
			BuildingEntryGUI buildingView = buildingViews[slot];
			Action callback = () => ShowActions(slot, title, description, actions);
			ResizeVisibleArea(actions.Count());
			if (!RectTransformUtility.RectangleContainsScreenPoint(IA, buildingView.transform.position))
			{
				Vector3 localPosition = Z.InverseTransformPoint(ClampToArea(IA, buildingView.transform.position));
				if (gameObject.activeInHierarchy)
				{
					WF();
					// Clamped without inertia for the animated scroll; WF restores Elastic and
					// inertia later.
					FA.movementType = ScrollRect.MovementType.Clamped;
					FA.inertia = false;
					scroller.KF(localPosition, 0.2f, callback);
				}
				else
				{
					scroller.AF(localPosition);
					callback();
				}
			}
			else
				callback();
		}

		private void ShowActions(string slot, string title, string description, PPA[] actions)
		{
			// The menu is anchored at the building's world position; its fourth argument is the
			// negation of FBF.
			AA.EA(buildingViews[slot].transform.position, title, description, !baseController.FBF, actions);
			focusedSlot = slot;
		}

		private void ResizeVisibleArea(int buttonCount)
		{
			// Fewer buttons give a wider area. Width is max(0, 60 + 200·(3 − count)): 1 button
			// gives 460, 3 give 60, 4 give max(0, −140) = 0. Height is 820 up to 3 buttons and 440
			// above that.
			int num = 200 * (3 - buttonCount);
			IA.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Max(0.0f, 60f + num));
			IA.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, buttonCount <= 3 ? 820f : 440f);
		}

		public void WF()
		{
			// Resets the scroll behaviour changed by ShowActionsWithScroll and TF, hides the menu
			// and clears the focus.
			FA.movementType = ScrollRect.MovementType.Elastic;
			FA.inertia = true;
			AA.RA();
			focusedSlot = string.Empty;
		}

		public void TF(string aSlotName, float animationDuration = 0.0f, Action callback = null)
		{
			WF();
			Vector3 position = buildingViews[aSlotName].GetComponent<RectTransform>().position;
			Vector3 localPosition = Z.InverseTransformPoint(position) + focusOffset;
			// Stops any drag velocity and calls scroller.EF before starting the new move, so
			// inertia cannot pull the view away from the target.
			FA.StopMovement();
			scroller.EF();
			FA.movementType = ScrollRect.MovementType.Clamped;
			scroller.KF(localPosition, animationDuration, callback);
		}

		/// <summary>
		/// Returns a screen point to scroll to so that screenPoint lands inside area.
		/// GetWorldCorners lists bottom-left first and top-right third, so corners 0 and 2 give the
		/// bounds. The point found through MathMx.CA is clamped only on x, and the result is the
		/// view centre shifted back by the distance from screenPoint to that point. It is called
		/// only when screenPoint lies outside area.
		/// </summary>
		private Vector2 ClampToArea(RectTransform area, Vector2 screenPoint)
		{
			var areaCorners = new Vector3[4];
			area.GetWorldCorners(areaCorners);
			float minX = areaCorners[0].x;
			float maxX = areaCorners[2].x;
			float minY = areaCorners[0].y;
			float maxY = areaCorners[2].y;
			Vector3[] viewCorners = new Vector3[4];
			FA.GetComponent<RectTransform>().GetWorldCorners(viewCorners);
			Vector2 viewCenter = (viewCorners[0] + viewCorners[2]) * 0.5f;
			float x = screenPoint.x;
			float y = screenPoint.y;
			Vector2 impactPoint = new Vector2();
			if (x < minX)
				MathMx.CA(screenPoint, Vector2.right, areaCorners[0], Vector2.up, out impactPoint);
			else if (x > maxX)
				MathMx.CA(screenPoint, Vector2.left, areaCorners[2], Vector2.down, out impactPoint);
			// The y checks run after the x checks and overwrite impactPoint when both axes are out
			// of range.
			if (y < minY)
				MathMx.CA(screenPoint, Vector2.up, areaCorners[0], Vector2.right, out impactPoint);
			else if (y > maxY)
				MathMx.CA(screenPoint, Vector2.down, areaCorners[2], Vector2.left, out impactPoint);
			if (impactPoint.x < minX)
				impactPoint.x = minX;
			if (impactPoint.x > maxX)
				impactPoint.x = maxX;
			return viewCenter - (impactPoint - screenPoint);
		}

		public void OF(BuildingUpgradeFinishedEvent aEvent)
		{
			// A stronghold upgrade can change sections, decorations and the unlock label, so the
			// whole base is refreshed. Any other building refreshes only its own slot.
			if (aEvent.IA == "stronghold")
			{
				UpdateBaseSections();
				foreach (KeyValuePair<string, BuildingEntryGUI> pair in buildingViews)
					pair.Value.ShowBuildingGUI(false);
				RefreshAllBuildings();
				MF();
				UpdateStrongholdDecorations();
				UpdateNextUnlockLabel();
				baseController.OMA();
			}
			else
				RefreshSlotKeepSelection(aEvent.IA);
		}

		private void RefreshSlotKeepSelection(string slot)
		{
			RefreshSlot(slot);
			// Only the slot that is currently focused gets its tooltip reset.
			if (focusedSlot == slot)
				buildingViews[focusedSlot].ResetTooltip();
		}

		private void RefreshSlot(string slot)
		{
			buildingViews[slot].ShowBuildingGUI(false);
			RefreshAllBuildings();
			MF();
		}

		public void QF(BuildingUpgradeStartedEvent anEvent)
		{
			RefreshSlot(anEvent.IA);
		}

		public void DF(AZF anEvent)
		{
			RefreshSlot(anEvent.IA);
		}

		public void NF(KZF anEvent)
		{
			RefreshSlotKeepSelection(anEvent.IA);
		}

		public void PF(BuildingUpdatedEvent anEvent)
		{
			if (focusedSlot == anEvent.IA)
				buildingViews[focusedSlot].ResetTooltip();
			// JA both chooses the GUI mode and, when true, re-sorts the draw order, since the
			// building may have moved.
			buildingViews[anEvent.IA].ShowBuildingGUI(anEvent.JA);
			if (anEvent.JA)
				SortBuildingsByDepth();
		}

		public void ZF(string name)
		{
			buildingViews[name].ShowBuildingGUI(false);
		}

		public void VF()
		{
			foreach (KeyValuePair<string, BuildingEntryGUI> pair in buildingViews)
				pair.Value.SetFlashing(false);
		}

		private void RefreshAllBuildings()
		{
			foreach (KeyValuePair<string, BuildingEntryGUI> pair in buildingViews)
				pair.Value.ToggleIndicators();
		}

		public void MF()
		{
			// Collects the slots from YA and SA and refreshes each one's progress label.
			List<string> boostedSlots = baseController.MVF.YA();
			boostedSlots.AddRange(baseController.MVF.SA());
			foreach (string slot in boostedSlots)
				buildingViews[slot].RefreshProgressLabel();
		}

		private void UpdateStrongholdDecorations()
		{
			foreach (AZA decoration in HA.GetComponentsInChildren<AZA>(true))
				decoration.FHF(baseController.MVF.CA.Level);
		}

		private void UpdateNextUnlockLabel()
		{
			BaseConfigurationData.BaseSectionData baseSectionData = baseController.FKI();
			// The label is hidden when FKI returns no section.
			GA.gameObject.SetActive(baseSectionData != null);
			if (baseSectionData == null)
				return;
			int levelRequirement = baseSectionData.StrongholdLevelRequirement;
			if (shownUnlockLevel == levelRequirement)
				return;
			GA.VF("base.nextunlock", levelRequirement);
			GA.GetComponent<RectTransform>().anchoredPosition = baseSectionData.NextUnlockPosition;
			shownUnlockLevel = levelRequirement;
		}

		/// <summary>
		/// Null or empty slots are ignored. Animated selection goes through OnClick, otherwise
		/// through SelectForMove.
		/// </summary>
		public void FI(string slot, bool animated = true)
		{
			if (string.IsNullOrEmpty(slot))
				return;
			focusedSlot = slot;
			if (animated)
				buildingViews[slot].OnClick();
			else
				buildingViews[slot].SelectForMove();
		}

		public void II()
		{
			if (string.IsNullOrEmpty(focusedSlot))
				return;
			buildingViews[focusedSlot].ResetTooltip();
		}

		/// <summary>
		/// Starts a highlight mode. The RA overlay shrinks from 800×1000 to zero along the UYA
		/// curve, the main slot flashes, the other slots get a highlighted background, EA is turned
		/// off and every tooltip is hidden. EI undoes this.
		/// </summary>
		public void JI(string mainSlot, IEnumerable<string> highlightedSlots)
		{
			RA.sizeDelta = new Vector2(800, 1000);
			RA.gameObject.SetActive(true);
			UYA.AnimationData animationData = UYA.GA.KA;
			Action<float> shrink = progress => RA.sizeDelta = Vector2.Lerp(new Vector2(800, 1000), Vector2.zero, animationData.AnimationCurve.Evaluate(progress));
			MXF.Z(this, TaskObject.LA(animationData.Duration, shrink));
			WF();
			buildingViews[mainSlot].SetFlashing(true);
			foreach (string slot in highlightedSlots)
				buildingViews[slot].HighlightBg(true);
			EA.RA(false);
			foreach (BuildingEntryGUI buildingView in buildingViews.Values)
				buildingView.HideTooltip();
		}

		public void EI(bool animated)
		{
			// Without animation the overlay is hidden at once; otherwise RevealAnimation grows it
			// first.
			if (!animated)
				RA.gameObject.SetActive(false);
			else
				MXF.Z(this, RevealAnimation());
			EA.RA(true);
			foreach (BuildingEntryGUI buildingView in buildingViews.Values)
			{
				buildingView.HighlightBg(false);
				buildingView.SetFlashing(false);
				buildingView.ResetTooltip();
			}
		}

		private IEnumerator RevealAnimation()
		{
			// Registers hiding RA with the current task through XA, then grows the overlay from
			// zero to 800×1000 over 0.3 s.
			TaskObject.Current.XA(() => RA.gameObject.SetActive(false));
			yield return TaskObject.LA(0.3f, t => RA.sizeDelta = Vector2.Lerp(Vector2.zero, new Vector2(800, 1000), t));
		}

		public NPA RI(int index)
		{
			return AA.HA(index);
		}

		private void UpdateBaseSections()
		{
			if (shownSectionsId == baseController.AKI())
				return;
			int userStrongholdLevel = baseController.MVF.CA.Level;
			// Picks the last section whose requirement the stronghold level meets; LINQ Last
			// throws InvalidOperationException if none does.
			BaseConfigurationData.BaseSectionData baseSectionData = baseController.MMF().Last(section => section.StrongholdLevelRequirement <= userStrongholdLevel);
			JA.Init(baseSectionData, Z.GetComponent<JCF>().WA);
			shownSectionsId = baseController.AKI();
		}

		/// <summary>
		/// Default progress updates are ignored; any other reason reruns the scroll-stop handling
		/// and re-sorts the buildings.
		/// </summary>
		public void GI(WNF progress, UpdateProgressReason reason)
		{
			if (reason == UpdateProgressReason.Default)
				return;
			PA();
			SortBuildingsByDepth();
		}

		/// <summary>
		/// Assigned to CA.LF in each OnEnable.
		/// </summary>
		private void SetControllerFlag()
		{
			baseController.BBF(true);
		}

		/// <summary>
		/// Serializable slot-id-to-view map whose base receives a CWA instance.
		/// </summary>
		[Serializable]
		public class SlotToBuildingView : RXF<string, BuildingEntryGUI>
		{
			public SlotToBuildingView() : base(new CWA())
			{
			}
		}
	}
}
