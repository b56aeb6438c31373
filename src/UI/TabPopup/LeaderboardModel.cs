using UnityEngine;

namespace UI.TabPopup
{
	/// <summary>
	/// Row data for one top-player cell; Membership is null when the player is in no alliance.
	/// </summary>
	public class LeaderboardModel
	{
		public PlayerSummary Info;

		public AllianceMembership Membership;

		public Sprite Avatar;

		public int Ranking;

		public System.Action<string> AvatarClickCallback;
	}
}
