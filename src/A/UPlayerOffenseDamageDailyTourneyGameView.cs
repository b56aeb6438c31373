/*
 * Builds a scrollable top-damage leaderboard. ShowLeaderboard turns each result into item data
 * keyed by player id, gives the list with the template and scroll parts to OQF, then hides the
 * loading indicator. Update calls KF on that list every frame once it exists. A row press passes
 * the player id to profileController.PGF.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class UPlayerOffenseDamageDailyTourneyGameView : ORA
	{		
		[UsedImplicitly, SerializeField] private LHA frame;

		[UsedImplicitly, SerializeField] private ScrollRect scrollRect;
		[UsedImplicitly, SerializeField] private RectTransform contentRoot;
		[SerializeField, UsedImplicitly] private RectTransform itemTemplate;

		[UsedImplicitly, SerializeField] private GameObject loadingIndicator;

		private OQF<PlayerOffenseDamageLeaderboardItemData, ULeaderboardItem> leaderboardList;

		[SXF]
		private UXA profileController;

		[SXF]
		private OWA gameAssets;
		
		public override string TrackingId { get { return "TitanTopDamage"; } }
		public override LHA Frame { get { return frame; } }

		public void ShowLeaderboard(List<GetTopPlayersOperationResult> players)
		{
			KHJ();
			var items = new List<KeyValuePair<string, PlayerOffenseDamageLeaderboardItemData>>();
			for (var index = 0; index < players.Count; index++)
			{
				var player = players[index];
				var playerId = player.PlayerData.Id;

				// Rank comes from list position, so the third result gets rank 3 and the input
				// order decides the ranking.
				var itemData = new PlayerOffenseDamageLeaderboardItemData
				{
					Z = player.PlayerData,
					AA = gameAssets.AF.KA(player.PlayerData.AvatarId),
					FA = index + 1,
					Damage = player.Damage,
					IA = OnPlayerSelected
				};
				items.Add(new KeyValuePair<string, PlayerOffenseDamageLeaderboardItemData>(playerId, itemData));
			}

			// Every call builds a new list object and replaces the previous one, which Update then
			// stops driving.
			leaderboardList = new OQF<PlayerOffenseDamageLeaderboardItemData, ULeaderboardItem>(items, itemTemplate, scrollRect, contentRoot, false, null);
			loadingIndicator.SetActive(false);
		}

		[UsedImplicitly]
		private void Update()
		{
			// Stays null until ShowLeaderboard first runs, so earlier frames skip the update.
			if (leaderboardList != null)
			{
				leaderboardList.KF();
			}
		}

		private void OnPlayerSelected(string playerId)
		{
			profileController.PGF(playerId, false);
		}
	}

	/// <summary>
	/// Adds Damage to the base model fields that ShowLeaderboard fills.
	/// </summary>
	public sealed class PlayerOffenseDamageLeaderboardItemData : LeaderboardModel
	{
		public int Damage;
	}
}
