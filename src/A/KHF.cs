/*
 * Quest map panel. It places up to IA.Count recurring quest markers and a single daily marker GA,
 * and keeps a map from quest id to marker. It switches between the map and a detail view of the
 * selected quest, which shows its steps, title colour and timer. XA stores the controller, quest
 * service and session and then draws the markers. DA and NA switch views, instantly or with a
 * two-phase fade. A selected quest with a negative MapPositionIndex is shown by YA instead of the
 * step list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Support;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class KHF : MonoBehaviour
	{
		[UsedImplicitly]
		[SerializeField]
		private GameObject Z;
		
		[UsedImplicitly]
		[SerializeField]
		private DCF I;
		
		[UsedImplicitly]
		[SerializeField]
		private CanvasGroup EA;
		
		[SerializeField]
		[UsedImplicitly]
		private GameObject SA;

		[UsedImplicitly]
		[SerializeField]
		private GameObject KA;

		[UsedImplicitly]
		[SerializeField]
		private AYA AA;

		[UsedImplicitly]
		[SerializeField]
		private AYA FA;

		[UsedImplicitly]
		[SerializeField]
		private List<BRF> IA;

		[SerializeField]
		[UsedImplicitly]
		private CanvasGroup CA;
		
		[UsedImplicitly]
		[SerializeField]
		private CanvasGroup RA;

		[UsedImplicitly]
		[SerializeField]
		private Image HA;
		
		[SerializeField]
		[UsedImplicitly]
		private List<DRF> JA;
		
		[SerializeField]
		[UsedImplicitly]
		private BRF GA;
		
		[UsedImplicitly]
		[SerializeField]
		private TRF YA;

		private LRF controller;

		private ZRF quests;

		private ALA session;

		private readonly Dictionary<int, BRF> markers = new Dictionary<int, BRF>();
			
		public void XA(LRF controller, ZRF quests, ALA session)
		{
			this.controller = controller;
			this.quests = quests;
			this.session = session;
			this.YA.QA(controller, quests, session);
			this.LA();
		}

		public void LA() // show_all
		{
			// Markers are rebuilt from scratch on every call, so stale quest ids do not remain.
			this.markers.Clear();
			JTA questListWindowData = this.controller.MPA.RF;
			int recurringQuestCount = 0;
			bool hasDailyQuest = false;
			List<int> unOccupied = new List<int>();

            // setup unoccupied position as number sequence
		    for (int i = 0; i < questListWindowData.Z.Count; i++)
		    {
		        unOccupied.Add(i);
		    }

            // the daily quest always occupies index0 or index2
			if (this.quests.TZI)
			{
				// Remove does nothing for an index that is not in the list, so this also works
				// with fewer than three slots.
				unOccupied.Remove(0);
				unOccupied.Remove(2);
			}
			// Quests are visited in the order the service's dictionary yields them.
			foreach (ActiveQuestLine current in this.quests.WZI)
			{
				// Once every recurring marker is used the loop stops, and this also skips a daily
				// quest that comes later in the order.
				if (recurringQuestCount >= this.IA.Count)
				{
					break;
				}
				QuestLineConfig questLine = this.controller.PPI.QuestLines[current.QuestLineId];
				bool isDailyQuest = questLine.KA;
				// Daily quests use GA and do not count against IA; if there are several, each
				// overwrites GA and the last one wins.
				BRF marker = (!isDailyQuest) ? this.IA[recurringQuestCount] : this.GA;
				Vector2 position;
				if (isDailyQuest)
				{
					hasDailyQuest = true;
					position = Vector2.zero;
				}
				else
				{
					recurringQuestCount++;
					int positionIndex = current.MapPositionIndex;
					// A saved slot that is taken or does not exist falls back to the lowest free
					// slot. For example, with 5 slots and a daily quest the free slots are
					// {1,3,4}; a first quest saved at 3 takes 3, and a second one saved at 3 gets
					// 1. Min throws on an empty list, so there must be at least as many slots as
					// recurring markers placed.
					if (!unOccupied.Contains(positionIndex))
					{
						positionIndex = unOccupied.Min();
					}
					unOccupied.Remove(positionIndex);
					position = questListWindowData.Z[positionIndex];
				}
				this.markers[current.Id] = marker;
				Sprite sprite = questListWindowData.I[current.QuestLineId].I();
				marker.BJF(current, questLine, sprite, position, this.controller.RXF, this.controller.BPI);
			}
			// Recurring markers left over from earlier, larger quest lists are hidden.
			for (int i = recurringQuestCount; i < IA.Count; i++)
			{
				this.IA[i].gameObject.SetActive(false);
			}
			this.GA.gameObject.SetActive(hasDailyQuest);
			this.UpdateSelectedQuest();
		}

		private void UpdateSelectedQuest() // update_selected_quest_window
		{
			int selectedQuestId = this.controller.ZPI;
			// −1 means no quest is selected, and in that case the detail view is left as it is.
			if (selectedQuestId == -1)
			{
				return;
			}
			ActiveQuestLine quest = this.quests.UZI(selectedQuestId);
			// If the selected quest is gone or expired, the controller is told to leave the detail
			// view instead of showing stale data.
			if (quest == null)
			{
				this.controller.MPI(false); // close_completable
				return;
			}
			int secondsLeft = (int)(quest.ExpirationTime - OTF.JA);
			if (secondsLeft <= 0)
			{
				this.controller.MPI(false); // close_completable
				return;
			}
			if (quest.MapPositionIndex < 0)
			{
				this.YA.DA(quest);
				return;
			}
			UEI progress = this.session.RXF.EF.KA(selectedQuestId); // quest_progressions
			QuestLineConfig questLine = this.quests.CTI(quest.QuestLineId);
			List<QuestEntryConfig> questList = questLine.Quests;
			for (int i = 0; i < this.JA.Count; i++)
			{
				DRF step = this.JA[i];
				// Step widgets beyond the quest line's length are hidden; quests beyond JA.Count
				// get no widget.
				if (i >= questList.Count)
				{
					step.gameObject.SetActive(false);
				}
				else
				{
					// For example, with NextQuestIndex 2, steps 0 and 1 are finished, step 2 is
					// accessible but not finished, and steps 3 and later are locked.
					bool finished = progress.NextQuestIndex > i; // quest_is_finished
					bool accessible = progress.NextQuestIndex >= i; // quest_accessible
					step.BJF(this.controller.MPA, this.controller.ZLI, questList[i], questLine, accessible, finished, i, questLine.Type, this.controller.FZI, this.controller.ZPI);
					step.gameObject.SetActive(true);
				}
			}
			JTA.QuestlineClientData questlineClientData = this.controller.MPA.RF.I[quest.QuestLineId]; // quest_client_data
			this.HA.color = questlineClientData.TitleOutlineColor;
			this.AA.VF(EQF.RA(JQF.FE(quest.QuestLineId)));
			RHA timer = new RHA();
			timer.SetEnvironment(this.controller.RXF);
			timer.StartTimer(secondsLeft);
			this.FA.VF(timer, 2);
		}

		public void DA(bool animate = true) // show_completable_quest
		{
			this.SwitchView(true, animate);
			this.I.DA.StopMovement();
			this.I.IF();
			// The camera stops moving and then focuses on a fixed-size box around the selected
			// quest's marker.
			this.I.BA(this.GetMarkerBounds(this.controller.ZPI), true, 1f, animate);
			this.UpdateSelectedQuest();
		}

		public void NA(bool animate = true) // show_quest_map
		{
			this.SwitchView(false, animate);
			this.I.JF(animate);
		}

		private void SwitchView(bool showDetails, bool animate)
		{
			// Without animation the end state is applied at once: RA and EA are fully visible on
			// the map, and CA is fully visible in the detail view.
			if (!animate)
			{
				this.ApplyView(showDetails);
				this.RA.alpha = (float) ((!showDetails) ? 1 : 0);
				this.EA.alpha = (float) ((!showDetails) ? 1 : 0);
				this.CA.alpha = (float) ((!showDetails) ? 0 : 1);
                return;
			}
			// Markers and step widgets run a ChameleonUtil.SA effect over half the transition
			// duration while the panels blend.
			foreach (BRF current in this.IA)
			{
				ChameleonUtil.SA(current, UYA.GA.Z.Duration * 0.5f);
			}
			foreach (DRF current2 in this.JA)
			{
				ChameleonUtil.SA(current2, UYA.GA.Z.Duration * 0.5f);
			}
			MXF.Z(this, this.BlendViews(showDetails, UYA.GA.Z.Duration), new TaskTag[0]);
		}

		private void ApplyView(bool showDetails)
		{
			this.Z.SetActive(!showDetails);
			this.EA.gameObject.SetActive(!showDetails);
			this.KA.SetActive(showDetails);
			bool useSpecialPanel = showDetails && this.controller.AZI(this.controller.ZPI);
			this.YA.gameObject.SetActive(useSpecialPanel);
			this.SA.SetActive(!useSpecialPanel);
		}

		[System.Diagnostics.DebuggerHidden]
        private IEnumerator BlendViews(bool showDetails, float duration) // blend_to_map_or_fullscreen
		{
		    TaskObject.Current.XA(() =>
		    {
		        this.RA.alpha = (showDetails ? 0 : 1);
		        this.EA.alpha = (showDetails ? 0 : 1);
		        this.CA.alpha = (showDetails ? 1 : 0);
		        this.ApplyView(showDetails);
		    });
			
            // The transition has two tweens with ApplyView between them. Going to details with
            // duration 1 takes 0.6 for the first tween and 0.4 for the second; going to the map
            // takes 0.4 then 0.6.
            float scaleVal = 0.4f;
		    if (showDetails)
		    {
		        scaleVal = 0.6f;
		    }
			yield return TaskObject.LA(duration * scaleVal, (alpha) =>
			{
                // In the first tween only the outgoing groups change, following 1 − alpha, while
                // the incoming groups stay at 0.
                this.RA.alpha = (!showDetails ? 0f : 1f - alpha);
                this.EA.alpha = (!showDetails ? 0f : 1f - alpha);
                this.CA.alpha = (!showDetails ? 1f - alpha : 0f);
			});

			// Objects are toggled between the tweens, while the incoming groups are still at 0 and
			// the outgoing ones have finished their first tween.
			this.ApplyView(showDetails);
            yield return TaskObject.LA(duration * (1f - scaleVal), (alpha) =>
            {
                // In the second tween the incoming groups follow alpha and the outgoing groups
                // stay at 0.
                this.RA.alpha = (showDetails ? 0f : alpha);
                this.EA.alpha = (showDetails ? 0f : alpha);
                this.CA.alpha = (showDetails ? alpha : 0f);
            });
		}

		private Bounds GetMarkerBounds(int questId)
		{
		    BRF marker;
			if (!this.markers.TryGetValue(questId, out marker))
			{
				// An unknown quest id falls back to the first marker; First throws if LA placed no
				// markers, so DA needs at least one.
				marker = this.markers.First().Value;
			}
			Vector3 position = marker.GetComponent<RectTransform>().position;
			Vector3 localPosition = this.I.QA.InverseTransformPoint(position);
			// The box is a fixed 650 by 850 in I.QA's local space, centred on the marker.
			Bounds bounds = new Bounds(localPosition, new Vector3(650f, 850f));
			return bounds;
		}
	}
}
