using System;
using System.Collections.Generic;
using UnityEngine;

namespace A
{
	/// <summary>
	/// The player's session: the server clock (BY, in seconds), the features the player has seen,
	/// the coin promo's end and the requests that wait for the server's answer.
	/// </summary>
	public sealed class KCV : MonoBehaviour
	{
		public long PromoEnd;

		private readonly HashSet<string> seen = new HashSet<string>();

		public event Action<bool> BN;
		public event Action VN;

		public bool RefreshRequested { get; private set; }
		public string TournamentName { get; private set; }
		public string TournamentArena { get; private set; }
		public Action<List<YMV>> TournamentCreated { get; private set; }

		public bool HI(string feature)
		{
			return seen.Contains(feature);
		}

		public void QI(string feature)
		{
			seen.Add(feature);
		}

		public long BY()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>
		/// Asks for the player's data again.
		/// </summary>
		public void AI()
		{
			RefreshRequested = true;
		}

		/// <summary>
		/// Asks to create a friendly tournament in the arena; onCreated gets the tournaments back.
		/// </summary>
		public void DA(string name, string arenaId, Action<List<YMV>> onCreated)
		{
			TournamentName = name;
			TournamentArena = arenaId;
			TournamentCreated = onCreated;
		}

		public long PromoTimeLeft()
		{
			return Math.Max(0, PromoEnd - BY());
		}
	}
}
