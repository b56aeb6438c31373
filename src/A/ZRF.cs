/*
 * Keeps the player's active quest lines as sent by the server. It re-requests them on progress
 * updates, and on per-second ticks while fewer than two quests are held or any held quest has
 * expired. Requests are throttled by a cooldown of 30 ticks. Each response replaces the whole set,
 * passes the ids to the session and raises BXA. It also keeps a short list of seen quest ids,
 * stored as JSON in a setting, and uses it to count unseen quests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Networking;
using Networking.Main;
using Support;
using UnityEngine;

namespace A
{
	public sealed class ZRF : Service
	{
		[SXF]
		private ALA session;

		[SXF]
		private OWA services;

		[SXF]
		private ServerConnection connection;

		/// <summary>
		/// Counted in OnSecondTick calls, and only decremented while EZF is true.
		/// </summary>
		private int requestCooldown;

		private readonly IndexedDictionary<int, ActiveQuestLine> activeQuests = new IndexedDictionary<int, ActiveQuestLine>();
		private List<int> seenQuestIds = new List<int>();

		private static readonly AXF SeenQuestsSetting = new AXF("seen_quests", string.Empty);

		public event Action BXA;

		public bool EZF // has_quest_requirements
		{ get {
			// Requires the session's LIJ flag, quests enabled in config, and an XP level at least
			// the configured requirement.
			return this.session.LIJ && this.GetQuestConfig().Enabled && !(this.session.RXF.DA.XpLevel < this.services.PA.Quests.PlayerLevelRequirement);
		} }

		private QuestConfig GetQuestConfig() // quest_config
		{
			return this.services.PA.Quests;
		}

		public List<ActiveQuestLine> WZI // active_quests
		{ get {
			// Builds a new list on each access, so callers can change it without affecting the
			// stored quests.
			return this.activeQuests.Values.ToList<ActiveQuestLine>();
		} }

		public bool TZI // has_free_daily_quest
		{ get {
			return this.WZI.Any(this.IsFreeQuest);
		} }

		public QuestLineConfig CTI(string questLineId) // quest_line_by_id
		{
			if (!string.IsNullOrEmpty(questLineId))
			{
				QuestLineConfig result;
				if (this.GetQuestConfig().QuestLines.TryGetValue(questLineId, out result))
				{
					return result;
				}
			}
			return null;
		}

		public ActiveQuestLine UZI(int questId) // active_quest_by_id
		{
			ActiveQuestLine result;
			if (this.activeQuests.TryGetValue(questId, out result))
			{
				return result;
			}
			return null;
		}

		public QuestLineConfig OZI(int questId) // quest_line_for_id
		{
			ActiveQuestLine quest = this.UZI(questId);
			if (quest == null)
			{
				return null;
			}
			return this.CTI(quest.QuestLineId);
		}

		protected override void Initialize()
		{
			this.session.SL += new Action<WNF, UpdateProgressReason>(this.OnProgressUpdated);
			this.session.WL += new Action(this.OnSecondTick);
			this.connection.TEJ<GetActiveQuestsResponse>(new Action<GetActiveQuestsResponse>(this.OnActiveQuestsResponse));
			base.Initialize();
		}

		private void RequestActiveQuests() // send_quest_list_request
		{
			// The cooldown is reset even when not connected, so a failed attempt also waits 30
			// ticks before the next one.
			if (this.requestCooldown <= 0)
			{
				this.requestCooldown = 30;
				if (!this.connection.FEJ)
				{
					return;
				}
				this.connection.UEJ<GetActiveQuestsRequest>(new GetActiveQuestsRequest(), true);
			}
		}

		public bool LZI(int questId) // time_has_passed_for_quest
		{
			ActiveQuestLine quest;
			// An id that is not held counts as already passed, the same as an expired quest.
			return !this.activeQuests.TryGetValue(questId, out quest) || quest.ExpirationTime < OTF.JA;
		}

		private void SetActiveQuests(List<ActiveQuestLine> quests) // set_active_quests
		{
			// The server list fully replaces the held quests; quests missing from the response are
			// dropped.
			this.activeQuests.Clear();
			foreach (ActiveQuestLine current in quests)
			{
				this.activeQuests.Add(current.Id, current);
			}
			this.PassActiveQuestIds();
			GVN.I(this.BXA);
		}

		private void OnProgressUpdated(WNF player, UpdateProgressReason reason) // on_player_data_update
		{
			this.RequestActiveQuests();
		}

		private void PassActiveQuestIds()
		{
			if (!this.session.LIJ)
			{
				return;
			}
			this.session.ALF(this.activeQuests.Keys.ToList<int>());
		}

		private void OnSecondTick() // per_second_update
		{
			if (!this.EZF)
			{
				return;
			}
			int count = this.activeQuests.Count;
			if (this.requestCooldown > 0)
			{
				this.requestCooldown--;
			}
			// With fewer than two quests held, every tick asks for more, limited by the cooldown.
			if (count < 2)
			{
				this.RequestActiveQuests();
				return;
			}
			long now = OTF.JA;
			// A single expired quest is enough to request a fresh list, and the loop stops at the
			// first one.
			for (int i = 0; i < count; i++)
			{
				if (this.activeQuests.GetAt(i).Value.ExpirationTime < now)
				{
					this.RequestActiveQuests();
					return;
				}
			}
		}

		public int PZI() // unseen_quest_count
		{
			this.LoadSeenQuests();
			return this.activeQuests.Count(delegate(KeyValuePair<int, ActiveQuestLine> entry)
			{
				return !this.seenQuestIds.Contains(entry.Key);
			});
		}

		public void ZZI() // mark_quests_as_seen
		{
			this.LoadSeenQuests();
			foreach (int current in this.activeQuests.Keys)
			{
				if (!this.seenQuestIds.Contains(current))
				{
					this.seenQuestIds.Add(current);
				}
			}
			// Only the single oldest id is dropped per call, so with 5 stored and 2 new ids the
			// list keeps 6.
			if (this.seenQuestIds.Count > 5)
			{
				this.seenQuestIds.RemoveAt(0);
			}
			ZRF.SeenQuestsSetting.AA = JOF.DA(this.seenQuestIds, null).BF(false);
		}

		private void LoadSeenQuests()
		{
			// The loaded list is cached; an empty list is read from the setting again on each
			// call.
			if (this.seenQuestIds.Count > 0)
			{
				return;
			}
			NXF json = new NXF(ZRF.SeenQuestsSetting.AA, -2, false, false);
			this.seenQuestIds = JOF.UA<List<int>>(json);
		}

		private bool IsFreeQuest(ActiveQuestLine quest) // is_quest_free
		{
			return this.CTI(quest.QuestLineId).KA;
		}

		private void OnActiveQuestsResponse(GetActiveQuestsResponse response) // on_get_active_quests_response
		{
			this.SetActiveQuests(response.ActiveQuestLines);
		}
	}
}
