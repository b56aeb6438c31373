/*
 * Plain data holder for one top-player row, built by LeaderboardView.SetPlayers.
 */
using UnityEngine;

namespace A
{
	public class LeaderboardModel
	{
		public ClientPlayerData Z;

		public OPF Membership;

		public Sprite AA;

		public int FA;

		public System.Action<string> IA;
	}
}
