/*
 * Drives the leaderboard popup. It owns a LeaderboardView, gives it the opening tab, and fills its
 * top-players and top-alliances lists from server data. Top players are read back from
 * _serverService.TopPlayersCache and top alliances from _topAlliancesCache. GMA redraws from
 * either cache, and RequestLeaderboardInfo fetches only when the matching cache is empty. ECF must
 * run before GMA to set the tab and clear the alliance cache. GMA passes _view to NHF and calls
 * the view's Init, whose tab selection calls back into RequestLeaderboardInfo. Clicking an
 * alliance banner decides whether a join or a request-to-join action is offered.
 */
using JetBrains.Annotations;
using System;
using UnityEngine;
using Networking.Main;
using GameLogic.Alliance;
using UI.TabPopup;

namespace A
{
	public sealed class LeaderBoardType : XTA
	{
		[SerializeField]
		[UsedImplicitly]
		private LeaderboardView _view;

		[SXF]
		private ALA _player;

		[SXF]
		private OWA _assets;

		[SXF]
		private TopPlayersService _serverService;

		[SXF]
		private TQA _allianceService;

		[SXF]
		private ServerConnection _globalPlayerData;

		/// <summary>
		/// Last top-alliances response. Null means not fetched, and RequestLeaderboardInfo then
		/// asks the alliance service again. ECF clears it.
		/// </summary>
		private GetAlliancesResponse _topAlliancesCache;

		/// <summary>
		/// The tab the view opens on. It is set by ECF and read only by GMA.
		/// </summary>
		private TabType _tabType;

		public override string LA { get { return "Leaderboard"; } }

		public override GameObject XMA { get { return _view.gameObject; } }

		public override bool LMA { get { return true; } }

		public WNF Player { get { return _player.RXF; } }

		public OWA Assets { get { return _assets; } }

		public bool HasAlliance { get { return _allianceService.JZF; } }

		public void ECF(TabType tabType)
		{
			_tabType = tabType;
			// Clearing the cache forces a new top-alliances request the next time that tab is
			// selected.
			_topAlliancesCache = null;
		}

		public override void GMA()
		{
			NHF(ref _view);

			// Init selects the tab, and that selection already calls RequestLeaderboardInfo. The
			// cached redraws below fill lists that need no fetch.
			_view.Init(this, _tabType);

			_view.gameObject.SetActive(true);

			// Restore top players if needed
			if (_serverService.TopPlayersCache != null)
				SetTopPlayers(_serverService.TopPlayersCache);

			// Restore top alliances if needed
			if (_topAlliancesCache != null)
				SetTopAlliances(_topAlliancesCache);
		}

		/// <summary>
		/// Shows the tab's loading state and schedules the fetch through this.I, but only when that
		/// tab has no cached data. With a cache present nothing happens here, because GMA has
		/// already drawn it. Any other TabType is ignored.
		/// </summary>
		public void RequestLeaderboardInfo(TabType id)
		{
			switch (id)
			{
			case TabType.TopPlayers:
				if (_serverService.TopPlayersCache == null)
				{
					_view.SetPlayersLoading(true);
					this.I(RequestTopPlayers);
				}
				break;
			case TabType.TopAlliances:
				if (_topAlliancesCache == null)
				{
					_view.SetAlliancesLoading(true);
					this.I(RequestTopAlliances);
				}
				break;
			}
		}

		private void OnServerError(string error)
		{
			// Errors are passed on only while Status equals LTA.KA; otherwise they are dropped.
			if (Status == LTA.KA)
				WW.PSF(error);
		}

		public void OnLevelRequirementInfoClicked()
		{
			var requiredLevel = _assets.PA.Alliance.PlayerLevelRequirement;
			var msg = new EQF("alliance.info.level_requirement", requiredLevel);
			WW.MTF(msg);
		}

		public override void QMA()
		{
			_view.gameObject.SetActive(false);
		}

		private void SetTopPlayers(LeaderboardResponse response)
		{
			// Passes the player list and the local player's ranking position to the view. Nothing
			// is stored here.
			_view.SetPlayers(response.TopPlayers, response.MyRankingPosition);
		}

		public void SetTopAlliances(GetAlliancesResponse response)
		{
			// Stored before drawing, so later GMA calls redraw it and RequestLeaderboardInfo skips
			// the refetch.
			_topAlliancesCache = response;
			_view.SetAlliances(response.Alliances);
		}

		public void OnCloseLeaderboardClicked()
		{
			WW.YWF(null);
		}

		public void OnPlayerClicked(string playerId)
		{
			WW.PGF(playerId, false);
		}

		public void OnTrophyInfoClicked(PlayerAllianceData info, RectTransform rectTransform)
		{
			WW.QHF(EQF.RA("alliance.score.title"), EQF.JA("alliance.score.description", info.Trophies, info.TitanScore), rectTransform, 0, TextAnchor.MiddleCenter, GGA.VerticalPosition.Auto, null);
		}

		public void OnAllianceClicked(PlayerAllianceData info)
		{
			System.Action onJoinClickAction = null;
			System.Action onRequestJoinClickAction = null;

			// Banner is clickable when alliance can be joined
			bool canJoin = info.TrophyRequirement <= Mathf.Max(0, Player.Trophies) && info.MembersCount < _assets.PA.Alliance.MaxMembers;
			// Example: a player with -5 trophies counts as 0, so only alliances with
			// TrophyRequirement 0 or lower qualify. An alliance with MembersCount equal to
			// MaxMembers never qualifies. Open alliances get a join action and InviteOnly
			// alliances get a request action; any other type gets neither.
			if (canJoin)
			{
				switch (info.Type)
				{
				case AllianceType.Open:
					onJoinClickAction = () => OnJoinClicked(info);
					break;
				case AllianceType.InviteOnly:
					onRequestJoinClickAction = () => OnRequestJoinClicked(info);
					break;
				}
			}

			WW.VTF(info, onJoinClickAction, onRequestJoinClickAction);
		}

		private void OnJoinClicked(PlayerAllianceData info)
		{
			// The alliance list stays in its loading state until OnAllianceJoined or OnJoinFailed
			// turns it off.
			_view.SetAlliancesLoading(true);
			_allianceService.EPF(info, OnAllianceJoined, OnJoinFailed);
		}

		private void OnRequestJoinClicked(PlayerAllianceData info)
		{
			// The join request is sent only from the FUF callback, with the message it supplies.
			// Success and failure each go to their own WW callback.
			WW.FUF(info, message =>
				_allianceService.CPF(info.Id, message, () => WW.NSF(EQF.RA("alliance.requestjoin.sent"), 0, false), WW.ZSF));
		}

		private void RequestTopPlayers()
		{
			_serverService.EDF(SetTopPlayers, OnServerError, false);
		}

		private void RequestTopAlliances()
		{
			_allianceService.QZF(SetTopAlliances);
		}

		private void OnAllianceJoined(PlayerAllianceData info)
		{
			_view.SetAlliancesLoading(false);
			WW.BTF(AllianceInfoType.Joined, info.Name);
		}

		private void OnJoinFailed(string error)
		{
			_view.SetAlliancesLoading(false);
			WW.MTF(JQF.DI(error));
		}
	}
}
