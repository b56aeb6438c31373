/*
 * Sets up one quest marker button on the quest map. BJF, called once per quest by KHF.LA, sets the
 * icon, the rarity badges, the title and the rarity label, whose colour depends on the quest line
 * type. It also starts a countdown to the quest's expiry and sets the marker's position. It sets
 * the LF click handler, which hides the marker once its timer has run out and otherwise passes the
 * quest id to onSelected.
 */
using System;
using Support;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class BRF : XHA
	{
		[SerializeField]
		[UsedImplicitly]
		private Button SF;

		[UsedImplicitly]
		[SerializeField]
		private GameObject MXA;

		[UsedImplicitly]
		[SerializeField]
		private AYA GP;

		[SerializeField]
		[UsedImplicitly]
		private Image TH;

		[SerializeField]
		[UsedImplicitly]
		private AYA ILA;

		[SerializeField]
		[UsedImplicitly]
		private AYA LI;

		[UsedImplicitly]
		[SerializeField]
		private GameObject KLA;

		[SerializeField]
		[UsedImplicitly]
		private GameObject ALA;

		[SerializeField]
		[UsedImplicitly]
		private GameObject FLA;

		protected override Button Button
		{
			get { return this.SF; }
		}

		public void BJF(ActiveQuestLine quest, QuestLineConfig questLine, Sprite icon, Vector2 position, WNF player, Action<int> onSelected)
		{
			this.KHJ();
			this.TH.sprite = icon;
			// At most one of the rare and uncommon badges is shown; common and seasonal lines show
			// neither.
			this.ALA.SetActive(questLine.Type == GameLogic.Quests.QuestLineType.RecurringRare);
			this.FLA.SetActive(questLine.Type == GameLogic.Quests.QuestLineType.RecurringUncommon);
			// There is no default case, so for a quest line type not listed here a reused marker
			// keeps the title and label text from its previous quest.
			switch (questLine.Type)
			{
			case GameLogic.Quests.QuestLineType.RecurringCommon:
				this.GP.VF(EQF.RA(JQF.FE(quest.QuestLineId)));
				this.ILA.VF(EQF.RA("quests.common"));
				this.ILA.PF = TextColor.AttackWeak;
				break;
			case GameLogic.Quests.QuestLineType.RecurringRare:
				this.GP.VF(EQF.RA(JQF.FE(quest.QuestLineId)));
				this.ILA.VF(EQF.RA("quests.rare"));
				this.ILA.PF = TextColor.Default;
				break;
			case GameLogic.Quests.QuestLineType.RecurringUncommon:
				this.GP.VF(EQF.RA(JQF.FE(quest.QuestLineId)));
				this.ILA.VF(EQF.RA("quests.uncommon"));
				this.ILA.PF = TextColor.HighlightDefault;
				break;
			case GameLogic.Quests.QuestLineType.SeasonalEasy:
			case GameLogic.Quests.QuestLineType.SeasonalMedium:
			case GameLogic.Quests.QuestLineType.SeasonalHard:
				this.ILA.VF(EQF.RA("quests.special"));
				this.ILA.PF = TextColor.ResourceAvailable;
				this.GP.VF(EQF.RA(JQF.FE(quest.QuestLineId)));
				break;
			}
			// Remaining time is ExpirationTime minus OTF.JA, cast to int; for example 1000 − 940
			// gives 60, and an expiry already past gives zero or a negative value.
			int secondsLeft = (int)(quest.ExpirationTime - OTF.JA);
			RHA timer = new RHA();
			timer.SetEnvironment(player);
			timer.StartTimer(secondsLeft);
			this.LI.VF(timer, 2);
			base.transform.localPosition = position;
            var id = quest.Id;
			// MXA shows only when the player has no progress entry for this quest; KLA shows only
			// when an entry exists and its AA check passes for this quest line.
			bool hasProgress = player.EF.Z(id);
			this.MXA.SetActive(!hasProgress);
			if (hasProgress)
			{
				UEI unlockData = player.EF.KA(id);
				this.KLA.SetActive(unlockData.AA(questLine));
			}
			else
			{
				this.KLA.SetActive(false);
			}
			
		    // The handler captures this call's timer and id and checks the timer when clicked,
		    // because the marker can stay visible after expiry until BJF runs again.
		    LF = () =>
		    {
                if (timer.UA <= 0L)
		        {
                    gameObject.SetActive(false);
                    return;
                }
                GVN.I(onSelected, id);
		    };
			// If the timer has no time left right after starting, the marker is hidden from the
			// start.
			base.gameObject.SetActive(timer.UA > 0L);
		}
	}
}
