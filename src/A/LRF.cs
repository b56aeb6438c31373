/*
 * Drives the quest screen: which quest line is open, the stories played when a line starts and
 * ends, and the layout of the shared menu. selectedQuestLineId is the shared state, where -1 means
 * the map with no line open. BPI sets it once any start story ends, KZI sets it directly, and MPI
 * clears it. GMA hooks IG.LA to questLines.BXA and QMA unhooks it, so the two must be called in
 * pairs.
 */
using GameLogic;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameLogic.Quests;
using System;

namespace A
{
	public sealed class LRF : XTA
	{
		public override string LA => "Quest";

		public override GameObject XMA => IG.gameObject;

		public override bool LMA => true;

		public override void GMA()
		{
			NHF(ref IG);
			IG.XA(this, questLines, progress);
			questLines.BXA += IG.LA;
			questLines.ZZI();
			XMA.SetActive(true);
			ShowEndStoryIfNeeded();
		}

		public override void QMA()
		{
			questLines.BXA -= IG.LA;
			XMA.SetActive(false);
		}

		public override void YMA()
		{
			IG.LA();
		}

		/// <summary>
		/// Back counts as handled in both branches. With no line open it goes to WW.MHF.CFI;
		/// otherwise it closes the open line with animation.
		/// </summary>
		public override bool DMA()
		{
			if (selectedQuestLineId == -1)
			{
				WW.MHF.CFI();
				return true;
			}

			MPI(true);
			return true;
		}

		public WNF RXF => progress.RXF;

		public void VPI()
		{
			WW.UWF("EasterEventInfo", EQF.RA("quests.event.info"), EQF.RA("quests.event.info.event_easter2017"), DialogType.Normal);
		}

		public OWA MPA => gameData;

		public QuestConfig PPI => gameData.PA.Quests;

		public UXA ZLI => WW;

		public void BPI(int input)
		{
			// justStarted is true only when a start story was played, and in that case IG.DA and
			// IGF get false as their first argument.
			ShowStartStory(input, (justStarted) =>
			{
				selectedQuestLineId = input;
				IG.DA(!justStarted);
				IGF(!justStarted, AZI(selectedQuestLineId));
			});
		}

		public void MPI(bool value = true)
		{
			// This is read before the id is cleared, because AZI(-1) afterwards would no longer
			// describe the line being closed.
			bool customizationMode = AZI(selectedQuestLineId);
			selectedQuestLineId = -1;
			IG.NA(value);
			IGF(value, customizationMode);
		}

		public void KZI(int value)
		{
			selectedQuestLineId = value;
		}

		public int ZPI => selectedQuestLineId;

		public bool AZI(int questLineId)
		{
			QuestLineConfig questLine = questLines.OZI(questLineId);
			return questLine != null && questLine.KA;
		}

		public void FZI(int questIndex)
		{
			ActiveQuestLine entry = questLines.UZI(selectedQuestLineId);
			QuestLineConfig questLine = questLines.CTI(entry.QuestLineId);
			WW.MGF(questLine.Quests[questIndex].Level.I, selectedQuestLineId);
		}

		public void FZI(int questLineId, int questIndex)
		{
			ActiveQuestLine entry = questLines.UZI(questLineId);
			QuestLineConfig questLine = questLines.CTI(entry.QuestLineId);
			// The level is opened with the requested questLineId, which may differ from the
			// selected line.
			WW.MGF(questLine.Quests[questIndex].Level.I, questLineId);
		}

		public void IGF(bool animated = false, bool customizationMode = false)
		{
			bool isMainScreen = selectedQuestLineId == -1;
			// A true customizationMode from the caller is kept; otherwise it comes from the open
			// line's config.
			if (!isMainScreen && !customizationMode)
			{
				customizationMode = AZI(selectedQuestLineId);
			}

			WW.MHF.JFI(isMainScreen ? HZA.LayoutMode.QuestsMap : HZA.LayoutMode.QuestsProvince, CloseQuestLine, animated, customizationMode);
		}

		private void ShowStartStory(int questLineId, System.Action<bool> onDone)
		{
			ActiveQuestLine entry = questLines.UZI(questLineId);
			if (RXF.EF.Z(questLineId))
			{
				GVN.I(onDone, false);
			}
			else
			{
				// The steps are copied because PlayStory removes each played step from the list it
				// is given.
				PlayStory(new List<TutorialStep>(gameData.RF.I[entry.QuestLineId].StartStory), () =>
				{
					OnStartStoryShown(questLineId);
					WW.XSF();
					GVN.I(onDone, true);
				});
			}
		}
		
		private void OnStartStoryShown(int questLineId)
		{
			// A negative MapPositionIndex marks a line with no map slot. In that case every such
			// line id is recorded in one call, not just this one.
			if (questLines.UZI(questLineId).MapPositionIndex < 0)
			{
				progress.MXF(GetUnplacedQuestLineIds().ToList());
			}
			else
			{
				progress.MXF(new List<int>
				{
					questLineId
				});
			}
		}

		private void OnEndStoryShown(int questLineId)
		{
			if (questLines.UZI(questLineId).MapPositionIndex < 0)
			{
				progress.KLF(GetUnplacedQuestLineIds().ToList());
			}
			else
			{
				progress.KLF(new List<int>
				{
					questLineId
				});
			}
		}

		private IEnumerable<int> GetUnplacedQuestLineIds()
		{
			return from line in questLines.WZI
				where line.MapPositionIndex < 0
				select line.Id;
		}

		private void ShowEndStoryIfNeeded()
		{
			if (selectedQuestLineId == -1)
			{
				return;
			}

			ActiveQuestLine entry = questLines.UZI(selectedQuestLineId);
			// A missing line, or one with no stored state, sends the screen back to the map
			// without animation.
			if (entry == null)
			{
				MPI(false);
				return;
			}

			TEI questLineStates = RXF.EF;
			if (!questLineStates.Z(selectedQuestLineId))
			{
				MPI(false);
				return;
			}

			UEI state = questLineStates.KA(entry.Id);
			if (state.EndStoryShown || !state.AA(gameData.PA.Quests.QuestLines[entry.QuestLineId]))
			{
				return;
			}

			PlayStory(new List<TutorialStep>(gameData.RF.I[entry.QuestLineId].EndStory), () =>
			{
				// OnEndStoryShown reads selectedQuestLineId, so it must run before MPI resets the
				// id to -1.
				OnEndStoryShown(selectedQuestLineId);
				MPI(false);
				WW.XSF();
			});
		}

		private void PlayStory(List<TutorialStep> steps, System.Action onDone)
		{
			// Steps play one at a time: each step's callback removes that step and recurses. An
			// empty list calls onDone at once, so with three steps onDone runs after the third.
			if (steps.Count == 0)
			{
				GVN.I(onDone);
				return;
			}

			WW.YSF(steps[0], () =>
			{
				if (steps.Count > 0)
				{
					steps.RemoveAt(0);
				}

				PlayStory(steps, onDone);
			});
		}

		private void CloseQuestLine()
		{
			MPI(true);
		}

		[SerializeField]
		private KHF IG;

		[SXF]
		private ZRF questLines;

		[SXF]
		private ALA progress;

		[SXF]
		private OWA gameData;

		private int selectedQuestLineId = -1;
	}
}
