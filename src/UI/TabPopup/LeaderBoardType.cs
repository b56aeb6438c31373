using JetBrains.Annotations;
using System;
using UnityEngine;
using UnityEngine.UI;
using Networking.Main;
using GameLogic;
using GameLogic.Alliance;
using UI.Common.Tabs;

namespace UI.TabPopup
{
	public sealed class LeaderBoardType : BasePopupType
	{
		[SerializeField]
		[UsedImplicitly]
		private LeaderboardView _view;

		[Inject]
		private IPlayerDataManager _player;

		[Inject]
		private IAssetManager _assets;

		[Inject]
		private IServerService _serverService;

		[Inject]
		private IAllianceService _allianceService;

		[Inject]
		private IGlobalPlayerData _globalPlayerData;

		private GetAlliancesResponse _topAlliancesCache;

		private TabType _tabType;

		public override string Name { get { return "Leaderboard"; } }

		public override GameObject UiSuperParent { get { return _view.gameObject; } }

		public override bool IsFullScreen { get { return true; } }

		public IPlayer Player { get { return _player.Player; } }

		public IAssetManager Assets { get { return _assets; } }

		public bool HasAlliance { get { return _allianceService.HasAlliance; } }

		/// <summary>
		/// Called before Setup; clears the alliance cache so each opening of the popup fetches a
		/// fresh list, while the top-players cache lives on the server service and survives.
		/// </summary>
		public void Initialize(TabType tabType)
		{
			_tabType = tabType;
			_topAlliancesCache = null;
		}

		/// <summary>
		/// Caches are replayed after the view is shown, so switching back to this popup shows
		/// earlier results without a new request.
		/// </summary>
		public override void Setup()
		{
			SetInstance(ref _view);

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
		/// A request starts only when nothing is cached for that tab; once a list is cached,
		/// selecting the tab again reuses it and shows no spinner.
		/// </summary>
		public void RequestLeaderboardInfo(TabType id)
		{
			switch (id)
			{
			case TabType.TopPlayers:
				if (_serverService.TopPlayersCache == null)
				{
					_view.SetPlayersLoading(true);
					Async.Execute(this, RequestTopPlayers);
				}
				break;
			case TabType.TopAlliances:
				if (_topAlliancesCache == null)
				{
					_view.SetAlliancesLoading(true);
					Async.Execute(this, RequestTopAlliances);
				}
				break;
			}
		}

		/// <summary>
		/// Errors that arrive after the popup was closed or covered are dropped instead of shown
		/// over another screen.
		/// </summary>
		private void OnServerError(string error)
		{
			if (Status == PopupStatus.Enabled)
				_uiManager.ShowServerError(error);
		}

		public void OnLevelRequirementInfoClicked()
		{
			var requiredLevel = _assets.Balance.Alliance.PlayerLevelRequirement;
			var msg = new ContentTerm("alliance.info.level_requirement", requiredLevel);
			_uiManager.ShowStaticMessage(msg);
		}

		public override void Teardown()
		{
			_view.gameObject.SetActive(false);
		}

		private void SetTopPlayers(LeaderboardResponse response)
		{
			_view.SetPlayers(response.TopPlayers, response.MyRankingPosition);
		}

		public void SetTopAlliances(GetAlliancesResponse response)
		{
			_topAlliancesCache = response;
			_view.SetAlliances(response.Alliances);
		}

		public void OnCloseLeaderboardClicked()
		{
			_uiManager.CloseTopPopup(null);
		}

		public void OnPlayerClicked(string playerId)
		{
			_uiManager.ShowPlayerInfo(playerId, false);
		}

		public void OnTrophyInfoClicked(AllianceLeaderboardInfo info, RectTransform rectTransform)
		{
			_uiManager.ShowTooltip(ContentTerm.FromKey("alliance.score.title"), ContentTerm.Format("alliance.score.description", info.Trophies, info.TitanScore), rectTransform, 0, TextAnchor.MiddleCenter, TooltipView.VerticalPosition.Auto, null);
		}

		public void OnAllianceClicked(AllianceLeaderboardInfo info)
		{
			System.Action onJoinClickAction = null;
			System.Action onRequestJoinClickAction = null;

			// Banner is clickable when alliance can be joined
			bool canJoin = info.TrophyRequirement <= Mathf.Max(0, Player.Trophies) && info.MembersCount < _assets.Balance.Alliance.MaxMembers;
			if (canJoin)
			{
				// Types other than Open and InviteOnly leave both actions null, so the info popup
				// offers no join button.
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

			_uiManager.ShowAllianceInfo(info, onJoinClickAction, onRequestJoinClickAction);
		}

		private void OnJoinClicked(AllianceLeaderboardInfo info)
		{
			// The spinner hides the alliance list until the join finishes; both the success and
			// failure callbacks clear it.
			_view.SetAlliancesLoading(true);
			_allianceService.JoinAlliance(info, OnAllianceJoined, OnJoinFailed);
		}

		private void OnRequestJoinClicked(AllianceLeaderboardInfo info)
		{
			_uiManager.ShowRequestJoinAlliance(info, message =>
				_allianceService.RequestJoinAlliance(info.Id, message, () => _uiManager.CreateNotification(ContentTerm.FromKey("alliance.requestjoin.sent"), 0, false), _uiManager.ShowErrorNotification));
		}

		private void RequestTopPlayers()
		{
			_serverService.GetTopPlayers(SetTopPlayers, OnServerError, false);
		}

		private void RequestTopAlliances()
		{
			_allianceService.GetAllianceList(SetTopAlliances);
		}

		private void OnAllianceJoined(AllianceLeaderboardInfo info)
		{
			_view.SetAlliancesLoading(false);
			_uiManager.ShowAllianceMessage(AllianceInfoType.Joined, info.Name);
		}

		private void OnJoinFailed(string error)
		{
			_view.SetAlliancesLoading(false);
			_uiManager.ShowStaticMessage(error.ToErrorTerm());
		}
	}
}
