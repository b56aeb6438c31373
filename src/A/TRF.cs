/*
 * Shows event quest lines in three difficulty tabs, each listing the quests of the first line of
 * that type. The two scroll pages in EA take turns. A tab change builds the list on the hidden
 * page, scrolls it toward the next quest, then slides it in while the visible page slides out, and
 * swaps the two. QA must run before the object is enabled, because OnEnable and DA read the
 * references it stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameLogic.Battle;
using GameLogic.Quests;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class TRF : MonoBehaviour
	{
		[Serializable]
		private sealed class ScrollReferences
		{
			public ScrollRect ScrollRect;
			public RectTransform Parent;
			public RectTransform Content;
		}

		[UsedImplicitly, SerializeField]
		private AYA I;

		[UsedImplicitly, SerializeField]
		private AYA Z;

		[SerializeField, UsedImplicitly]
		private CGA KA;

		[SerializeField, UsedImplicitly]
		private LYF AA;

		[SerializeField, UsedImplicitly]
		private GameObject FA;

		[UsedImplicitly, SerializeField]
		private GRF IA;
	
		[SerializeField, UsedImplicitly]
		private RRF JA;

		[SerializeField, UsedImplicitly]
		private List<ScrollReferences> EA;

		/// <summary>
		/// The slide coroutine is started under this tag, and every tab change passes the tag to
		/// TaskManager.GA before starting a new slide.
		/// </summary>
		private TaskTag slideLock = new TaskTag("event_tabs_slide");
		
		private LRF questsTab;
		private ZRF questLines;
		private ALA progress;
		private readonly List<GRF> questItems = new List<GRF>();
		private int visiblePageIndex;
		private float slideDistance;
		private int nextQuestIndex;
		private TabType currentTab = TabType.EventsEasy;

		private ScrollReferences VisiblePage => EA[visiblePageIndex];
		/// <summary>
		/// visiblePageIndex is only ever 0 or 1, so EA needs at least two entries, and 1 -
		/// visiblePageIndex names the other page.
		/// </summary>
		private ScrollReferences HiddenPage => EA[1 - visiblePageIndex];

		public void QA(LRF tab, ZRF lines, ALA state)
		{
			questsTab = tab;
			questLines = lines;
			progress = state;
			AA.AA(new List<TabType>
			{
				TabType.EventsEasy,
				TabType.EventsMedium,
				TabType.EventsHard
			});
			visiblePageIndex = 0;

			PoolManager.AA<GRF>(IA, 30);
		}

		public void DA(ActiveQuestLine input)
		{
			I.VF(EQF.RA(JQF.FE(input.QuestLineId)));

			RHA questEndedTimeargs = new RHA();
			questEndedTimeargs.SetEnvironment(questsTab.RXF);
			int secondsUntilEnd = (int)(input.ExpirationTime - OTF.JA);
			questEndedTimeargs.StartTimer(secondsUntilEnd);
			Z.VF(questEndedTimeargs, 2);

			AA.FA(currentTab);

			// While the object is inactive, the OnEnable handler is not attached to AA.Z, so the
			// tab is applied directly.
			if (!gameObject.activeInHierarchy)
			{
				OnTabSelected(currentTab);
			}
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			KA.LF = questsTab.VPI;
			AA.Z += OnTabSelected;
			if (Mathf.Approximately(slideDistance, 0f))
			{
				// The distance is measured once as the page width plus 100, so a page 800 wide
				// moves 900 per slide.
				slideDistance = GetComponent<RectTransform>().rect.width + 100f;
			}
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			AA.Z -= OnTabSelected;
		}

		private void OnTabSelected(TabType tab)
		{
			TaskManager.GA(slideLock);

			bool tabChanged = currentTab != tab;
			// This compares enum values. Moving to a lower tab or the same tab counts as from the
			// left, so the new page enters from the left and the old one leaves to the right.
			bool fromLeft = currentTab >= tab;
			currentTab = tab;

			switch (tab)
			{
				case TabType.EventsEasy:
					ActiveQuestLine e = questLines.WZI.FirstOrDefault(line => IsEasy(line));
					ShowQuestLine(e);
					// The selection changes only when a line of this type exists. With none, the
					// page is emptied and the previous id stays.
					if (e != null) questsTab.KZI(e.Id);
					break;
				case TabType.EventsMedium:
					e = questLines.WZI.FirstOrDefault(line => IsMedium(line));
					ShowQuestLine(e);
					if (e != null) questsTab.KZI(e.Id);
					break;
				case TabType.EventsHard:
					e = questLines.WZI.FirstOrDefault(line => IsHard(line));
					ShowQuestLine(e);
					if (e != null) questsTab.KZI(e.Id);
					break;
			}

			MXF.Z(questsTab, SlideTabs(tabChanged, fromLeft), new TaskTag[] { slideLock });
		}

		private void ShowQuestLine(ActiveQuestLine questLine)
		{
			foreach (GRF old in HiddenPage.Content.GetComponentsInChildren<GRF>())
			{
				PoolManager.IA<GRF>(old, IA);
			}

			ChameleonUtil.GA(HiddenPage.Content);
			questItems.Clear();
			if (questLine == null)
			{
				return;
			}

			UEI entry = progress.RXF.EF.KA(questLine.Id);
			QuestLineConfig definition = questLines.CTI(questLine.QuestLineId);
			List<QuestEntryConfig> quests = definition.Quests;
			nextQuestIndex = entry.NextQuestIndex;
			for (int i = 0; i < quests.Count; i++)
			{
				GRF questItem = PoolManager.FA<GRF>(IA);
				questItem.transform.SetParent(HiddenPage.Content);
				// With NextQuestIndex 2, items 0 and 1 are solved, item 2 is unlocked and current,
				// and items 3 onward are locked.
				bool solved = entry.NextQuestIndex > i;
				bool unlocked = entry.NextQuestIndex >= i;
				QuestEntryConfig currentQuest = quests[i];
				HashSet<ElementType> elements = GetQuestsElements(currentQuest.Level);
				// The callback carries this line's Id, so its level opens even if another line is
				// selected.
				questItem.BJF(currentQuest, unlocked, solved, i, index => questsTab.FZI(questLine.Id, index), i == quests.Count - 1, elements);
				questItem.gameObject.SetActive(true);
				questItems.Add(questItem);
			}

			// An unfinished line ends with the last quest's displayed rewards, and a finished line
			// gets the FA object instead. Both are instantiated rather than taken from the pool.
			if (nextQuestIndex < quests.Count)
			{
				List<CatalogueEntity> rewards = quests.Last().RewardsDisplayed;
				RRF eventRewardExpandedIndicator = Instantiate(JA, HiddenPage.Content, false);
				eventRewardExpandedIndicator.Z(rewards, questsTab.MPA, questsTab.ZLI);
			}
			else
			{
				Instantiate(FA, HiddenPage.Content, false);
			}
		}

		private HashSet<ElementType> GetQuestsElements(LevelConfiguration level)
		{
			HashSet<ElementType> result = new HashSet<ElementType>();
			List<string> enemyDefinitionIds = level.CommonEnemyIds.ToList();
			// Common and boss enemies are merged, and the set drops repeats, so elements A, A and
			// B give {A, B}.
			enemyDefinitionIds.AddRange(level.BossEnemyDefinitions.Select(definition => definition.Id));
			BattleConfiguration data = questsTab.MPA.PA.Battle;
			IEnumerable<ElementType> elements = enemyDefinitionIds.Select(id => data.Enemies[id].Element);
			foreach (ElementType elementType in elements)
			{
				result.Add(elementType);
			}

			return result;
		}

		private IEnumerator SlideTabs(bool animate, bool fromLeft)
		{
			yield return null;
			// The index is clamped so a finished line scrolls to its last item. An empty page
			// keeps its scroll position.
			if (questItems.Count > 0) HiddenPage.ScrollRect.verticalNormalizedPosition = GetScrollPosition(HiddenPage, Math.Min(nextQuestIndex, questItems.Count - 1));

			Vector2 idlePosition = new Vector2(0, VisiblePage.Parent.anchoredPosition.y);
			Vector2 startPosition = idlePosition + (fromLeft ? Vector2.left : Vector2.right) * slideDistance;
			Vector2 endPosition = idlePosition + (fromLeft ? Vector2.right : Vector2.left) * slideDistance;

			// When there is no animation this runs directly; otherwise it is handed to
			// TaskObject.Current.XA. It snaps both pages to their final places, then flips
			// visiblePageIndex so the page just built becomes the visible one. The positions must
			// be set before the flip, while HiddenPage still names the new page.
			Action moveTabs = () =>
			{
				HiddenPage.Parent.anchoredPosition = idlePosition;
				VisiblePage.Parent.anchoredPosition = endPosition;
				visiblePageIndex = 1 - visiblePageIndex;
			};

			if (!animate)
			{
				GVN.I(moveTabs);
			}
			else
			{
				TaskObject.Current.XA(moveTabs);
				yield return TaskObject.LA(0.25f, amount => { HiddenPage.Parent.anchoredPosition = Vector2.Lerp(startPosition, idlePosition, amount); VisiblePage.Parent.anchoredPosition = Vector2.Lerp(idlePosition, endPosition, amount); });
			}
		}

		private float GetScrollPosition(ScrollReferences page, int index)
		{
			GRF item = questItems[index];
			float itemHeight = item.ZFF.rect.height;
			float viewportHeight = page.ScrollRect.viewport.rect.height;
			float scrollableHeight = page.Content.rect.height - viewportHeight;
			// Every item is treated as having this item's height, stacked from the top. With
			// height 100, viewport 500, content 1500 and index 4: the center is 450, minus (500 -
			// 100) * 0.5 = 200 gives 250, and 250 over 1000 scrollable is 0.25. That is returned
			// as 0.75, since 1 is the top. Index 0 clamps to 1.
			float itemCenter = itemHeight * (index + 1) - itemHeight / 2;
			return 1f - Mathf.Clamp01((itemCenter - (viewportHeight - itemHeight) * 0.5f) / scrollableHeight);
		}

		private bool IsEasy(ActiveQuestLine questLine)
		{
			return questLines.CTI(questLine.QuestLineId).Type == QuestLineType.SeasonalEasy;
		}

		private bool IsMedium(ActiveQuestLine questLine)
		{
			return questLines.CTI(questLine.QuestLineId).Type == QuestLineType.SeasonalMedium;
		}

		private bool IsHard(ActiveQuestLine questLine)
		{
			return questLines.CTI(questLine.QuestLineId).Type == QuestLineType.SeasonalHard;
		}
	}
}
