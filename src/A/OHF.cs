using System;
using GameLogic.Alliance;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Another player's profile: asks the server for it and shows it in the popup, with the
	/// alliance actions the viewer's rank allows.
	/// </summary>
	public sealed class OHF : XTA
	{
		[SerializeField]
		private QHF IG;

		[SXF]
		private ServerConnection server;

		[SXF]
		private OWA KA;

		[SXF]
		private TQA alliance;

		private string playerId;

		private ClientEnemyData player;

		/// <summary>
		/// Told to hide while the profile is open and to show again once it closes.
		/// </summary>
		private Action<bool> onBackgroundShown;

		private bool keepBackgroundHidden;

		public override string LA {
			get { return "PlayerInfo"; }
		}

		public override GameObject XMA {
			get { return IG.gameObject; }
		}

		public override bool LMA {
			get { return true; }
		}

		public OWA MPA {
			get { return KA; }
		}

		public void ECF (string id, Action<bool> backgroundShown, bool keepHidden)
		{
			this.NHF<QHF> (ref IG);
			playerId = id;
			onBackgroundShown = backgroundShown;
			keepBackgroundHidden = keepHidden;
		}

		public override void GMA ()
		{
			IG.VA (this);
			IG.gameObject.SetActive (true);
			GVN.I (onBackgroundShown, false);
			Load ();
		}

		public override void QMA ()
		{
			IG.gameObject.SetActive (false);
			if (!keepBackgroundHidden) {
				GVN.I (onBackgroundShown, true);
			}
		}

		/// <summary>
		/// Shows the loading state until the server answers; an error closes the profile.
		/// </summary>
		private void Load ()
		{
			IG.BA (true);
			server.OEJ<Networking.Main.GetPlayerInfoRequest, Networking.Main.GetPlayerInfoResponse> (new Networking.Main.GetPlayerInfoRequest {
				PlayerId = playerId
			}, delegate (Networking.Main.GetPlayerInfoResponse response) {
				player = response.PlayerInfo;
				Refresh ();
			}, delegate (string error) {
				Debug.LogError ("Player info for " + playerId + " failed: " + error);
				RJI ();
			});
		}

		/// <summary>
		/// Without an alliance of its own the viewer counts as a plain member, who may act on no one.
		/// </summary>
		private void Refresh ()
		{
			AllianceRank rank = alliance.JZF ? alliance.CurrentAlliance.Rank : AllianceRank.Member;
			IG.MA (player, rank);
		}

		public void RJI ()
		{
			WW.YWF (null);
		}

		public void DZF (ClientEnemyData member)
		{
			alliance.DZF (member, Load, OnAllianceError);
		}

		public void PZF (ClientEnemyData member)
		{
			alliance.PZF (member, Load, OnAllianceError);
		}

		private void OnAllianceError (string error)
		{
			Debug.LogError ("Alliance rank change for " + playerId + " failed: " + error);
			Load ();
		}

		/// <summary>
		/// Team cost of the player's defence team: the sum of its heroes' costs at their ascension.
		/// </summary>
		public int DVI (ClientEnemyData member)
		{
			int cost = 0;
			foreach (HeroDefinition hero in member.Team.HeroDefinitions) {
				HeroConfig config = KA.PA.Battle.Heroes [hero.Id];
				cost += KA.PA.CharacterLevelUp.KA (config.Rarity, hero.AscensionLevel).TeamCost;
			}
			return cost;
		}

		/// <summary>
		/// The highest team cost the player's level allows.
		/// </summary>
		public int NVI (ClientEnemyData member)
		{
			return KA.PA.Progression.XpLevels [member.XpLevel - 1].MaximumTeamCost;
		}

		public void QHF (EQF title, EQF text, RectTransform target, int offset)
		{
			WW.QHF (title, text, target, offset);
		}

		public void MXI (HeroDefinition hero)
		{
			WW.LWF (hero, false, null, new EHA ("button.ok"));
		}

		public void GJI (TroopState troop)
		{
			WW.QWF (troop, false);
		}
	}
}
