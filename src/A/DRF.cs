/*
 * Fills one quest node of a quest line list from its config and progress flags, and makes it a
 * clickable button. BJF first runs SetState to switch the node's parts for unlocked and completed.
 * It then fills the number, energy cost, recommended team power, difficulty label and reward
 * slots, and last stores the click action in LF. SZI puts the node back into the locked look
 * through the same SetState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using GameLogic;
using GameLogic.Quests;

namespace A
{
	public sealed class DRF : XHA
	{
		[UsedImplicitly, SerializeField]
		private Button SF;

		protected override Button Button => SF;

		public void BJF(OWA gameData, UXA ui, QuestEntryConfig quest, QuestLineConfig questLine, bool unlocked, bool completed, int index, QuestLineType lineType, System.Action<int> onClick, int iteration)
		{
			SetState(unlocked, completed);

			int number = index + 1;
			QC.KI(number.ToString("D"));

			SXA.sprite = unlocked ? GXA : YXA;
			WXA.sprite = unlocked ? GXA : YXA;
			WXA.gameObject.SetActive(lineType != QuestLineType.RecurringRare);

			TOA.BJF(ResourceType.PveEnergy, quest.Level.EnergyCost);
			TOA.gameObject.SetActive(!completed);

			// The multiplier is per mil, so 1000 leaves RecommendedTeamPower unchanged: with 1250
			// and a power of 4000 the result is 1250 * 4000 / 1000 = 5000. The same
			// quest.KA(iteration, index) value also drives the reward list below.
			long difficultyMultiplier = quest.KA(iteration, index).EA(questLine.MinDifficultyMultiplierPerMil, questLine.MaxDifficultyMultiplierPerMil);
			long teamPower = difficultyMultiplier * quest.RecommendedTeamPower / 1000;

			// Integer division drops the last digit, so 5037 is shown as 5030.
			OXA.KI((teamPower / 10 * 10).ToString("D"));

			XXA.LF = () =>
			{
				ui.QHF(EQF.RA("quests.recommendedteampower.title"), EQF.RA("quests.recommendedteampower.description"), OXA.GetComponentInParent<RectTransform>());
			};

			XXA.gameObject.SetActive(!completed);
			AXA.gameObject.SetActive(!completed);

			// spriteState is a struct, so it is copied, changed and assigned back. Completed nodes
			// get TXA as the disabled sprite and all others get UXA.
			var spriteState = SF.spriteState;
			spriteState.disabledSprite = completed ? TXA : UXA;
			SF.spriteState = spriteState;
			
			// Recurring rare and uncommon lines shift the key up by one, so the first quest
			// (number 1) reads quests.difficulty.2 there and quests.difficulty.1 on other lines.
			AXA.VF(new EQF("quests.difficulty." + (lineType == QuestLineType.RecurringRare || lineType == QuestLineType.RecurringUncommon ? number + 1 : number)));

			List<CatalogueEntity> rewards = quest.Z(gameData.PA, quest.KA(iteration, index));
			// Rewards are sorted in descending order of the value Rarity returns. Subtraction as the
			// comparer can overflow for very large values.
			rewards.Sort((first, second) => second.Rarity(gameData.PA) - first.Rarity(gameData.PA));

			List<CatalogueEntity> shownRewards = new List<CatalogueEntity>();
			shownRewards.AddRange(quest.RewardsDisplayed.Count > 0 ? quest.RewardsDisplayed : THA.UA(rewards));
			// Slots in ICA are filled in order, and slots past the end of shownRewards are hidden.
			// With three slots and two rewards the third slot is turned off, and rewards beyond
			// the last slot are not shown.
			for (int i = 0; i < ICA.Count; i++)
			{
				var rewardView = ICA[i];
				if (i > shownRewards.Count - 1)
				{
					rewardView.gameObject.SetActive(false);
					continue;
				}

				rewardView.XA(shownRewards[i], gameData, ui);
				rewardView.gameObject.SetActive(true);
			}

			LF = () =>
			{
				GVN.I(onClick, index);
			};
		}

		private void SetState(bool unlocked, bool completed)
		{
			// Three looks follow from the flags: locked (scale 0.6, the LOCKED icon), current
			// (scale 0.7, the CURRENT icon) and completed (scale 0.7, AVAILABLE_2).
			bool isCurrent = unlocked && !completed;
			FXA.SetActive(completed);
			QC.gameObject.SetActive(isCurrent);
			UMA(isCurrent);
			RXA.SetActive(completed);
			HXA.SetActive(!completed);
			JXA.SetActive(isCurrent);
			IXA.SetActive(isCurrent);
			CXA.SetActive(isCurrent);
			EXA.SetActive(!isCurrent);
			TH.transform.localScale = new Vector3(unlocked ? 0.7f : 0.6f, unlocked ? 0.7f : 0.6f, 1);
			TH.sprite = HHA.FA(unlocked ? (completed ? IconType.STORY_CAMPAIGN_STAGE_AVAILABLE_2 : IconType.STORY_CAMPAIGN_STAGE_AVAILABLE_CURRENT) : IconType.STORY_CAMPAIGN_STAGE_LOCKED);
		}

		public void SZI()
		{
			SetState(false, false);
		}

		[SerializeField, UsedImplicitly]
		private Image TH;

		[UsedImplicitly, SerializeField]
		private AYA QC;

		[UsedImplicitly, SerializeField]
		private AYA AXA;

		[SerializeField, UsedImplicitly]
		private GameObject FXA;

		[UsedImplicitly, SerializeField]
		private GameObject IXA;

		[UsedImplicitly, SerializeField]
		private GameObject JXA;

		[SerializeField, UsedImplicitly]
		private GameObject EXA;

		[SerializeField, UsedImplicitly]
		private GameObject CXA;

		[UsedImplicitly, SerializeField]
		private GameObject RXA;

		[UsedImplicitly, SerializeField]
		private GameObject HXA;

		[UsedImplicitly, SerializeField]
		private List<AVA> ICA;

		[UsedImplicitly, SerializeField]
		private Sprite GXA;

		[UsedImplicitly, SerializeField]
		private Sprite YXA;

		[UsedImplicitly, SerializeField]
		private Image SXA;

		[UsedImplicitly, SerializeField]
		private Image WXA;

		[UsedImplicitly, SerializeField]
		private UVA TOA;

		[UsedImplicitly, SerializeField]
		private Sprite TXA;

		[SerializeField, UsedImplicitly]
		private Sprite UXA;

		[SerializeField, UsedImplicitly]
		private AYA OXA;

		[UsedImplicitly, SerializeField]
		private XHA XXA;
	}
}
