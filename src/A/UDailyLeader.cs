/*
 * Fills a fixed set of row views from a tourney's top players and clears the rows past the player
 * count. It also toggles an empty-state object and a show-all control by player count. Row text is
 * written inside the callback passed to nameResolver.AKF, not directly in the loop.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class UDailyLeader : MonoBehaviour
	{
		[UsedImplicitly, SerializeField] private List<UDailyLeaderItem> items;

		[UsedImplicitly, SerializeField] private XHA showAllButton;

		[UsedImplicitly, SerializeField] private GameObject showAllRoot;

		[UsedImplicitly, SerializeField] private GameObject emptyState;

		public void FA(TitanBattle tourney, UQA nameResolver, Action<string> onShowAll)
		{
			List<PlayerDamageEntry> topPlayers;
			
			int count, index, playerCount;
			bool hasEnoughPlayers;

			topPlayers = tourney.TopPlayers;
			count = items.Count;
			// Loop locals are declared outside the loop, so the closures below capture
			// per-iteration copies of the item, player and rank instead.
			for (index = 0; index < count; index++)
			{
				var item = items[index];

				// This means index >= Count: with 5 rows and 2 players, rows 0–1 are filled and
				// rows 2–4 are cleared. With no players, every row is cleared.
				if (index > topPlayers.Count - 1)
				{
					item.Clear();
				}
				else
				{
					var player = topPlayers[index];
					var rank = index + 1;
					
					nameResolver.AKF(player.PlayerId, delegate(string name)
					{
						item.Show(name, player.Damage, rank);
					});
				}
			}

			playerCount = topPlayers.Count;
			emptyState.SetActive(playerCount == 0);

			// Show-all needs at least three players.
			hasEnoughPlayers = playerCount >= 3;
			showAllButton.UMA(hasEnoughPlayers);
			showAllRoot.SetActive(hasEnoughPlayers);
			// Assigned with =, so a repeat call replaces the handler rather than stacking another.
			showAllButton.LF = delegate
			{
				GVN.I(onShowAll, tourney.Id);
			};
		}
	}
}
