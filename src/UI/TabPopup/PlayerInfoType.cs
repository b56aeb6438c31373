/*
 * Shows a player's profile popup, filled either from a locally built entry or from a server
 * request. Initialize stores the player id, the action callback and whether the local shortcut may
 * be used. Setup then puts the view in loading state, starts the lookup through OnPlayerIdChanged
 * and subscribes to OnPlayerInfoCacheComplete; Teardown unsubscribes. _searchOpen marks a lookup
 * in flight, so a failed cache completion closes the popup only while a search is pending. Promote
 * and demote first confirm through an alliance dialog, then report true and close. After the
 * server call ends, either way, they report false.
 */
using GameLogic;
using System;
using UI.Common;
using Networking.Main;

/// <summary>
/// Player info screen.
/// </summary>
namespace UI.TabPopup
{
	public sealed class PlayerInfoType : BasePopupType
	{
		/// <summary>
		/// Called with true when a promote or demote is confirmed, and with false when the server
		/// call completes or fails.
		/// </summary>
		private System.Action<bool> _onActionSuccess;

		[UnityEngine.SerializeField]
		private PlayerInfoView _view;

		[Inject]
		private IAssetManager _assets;

		[Inject]
		private IPlayerDataManager _player;

		[Inject]
		private IGlobalPlayerData _globalPlayerData;

		[Inject]
		private IAllianceService _allianceService;

        [Inject]
        private IServerService _server;

		private string _playerId;

		/// <summary>
		/// True while a lookup is outstanding. A response, an error or the local shortcut clears
		/// it.
		/// </summary>
		private bool _searchOpen;

		private bool _useCache;

		public override string Name { get { return "PlayerInfo"; } }

		public override UnityEngine.GameObject UiSuperParent { get { return _view.gameObject; } }

		public override bool IsFullScreen { get { return false; } }

		public IPlayer Player { get { return _player.Player; } }

		public IAssetManager Assets { get { return _assets; } }

		public void Initialize(string playerId, System.Action<bool> onActionSuccess, bool useCache)
		{
			SetInstance(ref _view);
			_playerId = playerId;
			_onActionSuccess = onActionSuccess;
			_useCache = useCache;
		}

		#region Base Functions

		public override void Setup()
		{
			_view.Init(this);

			_view.SetLoading(true);

			OnPlayerIdChanged(_playerId);

			_view.gameObject.SetActive(true);

			_globalPlayerData.OnPlayerInfoCacheComplete += OnPlayerInfoCacheComplete;
		}
		
		public override void Teardown()
		{
			_view.gameObject.SetActive(false);
			_globalPlayerData.OnPlayerInfoCacheComplete -= OnPlayerInfoCacheComplete;
        }

		#endregion

		public void OnPlayerIdChanged(string newId)
		{
			_playerId = newId;
			_searchOpen = true;

			// When caching is allowed and the id is the local player's own, the profile is built
			// locally and no request is sent.
			if (_useCache && newId == _globalPlayerData.PlayerId)
			{
				_searchOpen = false;
				SetPlayerInfo(GetMyPlayerInfo());
				return;
			}

			_globalPlayerData.SendRequest<GetPlayerInfoRequest, GetPlayerInfoResponse>(new GetPlayerInfoRequest { PlayerId = newId }, OnPlayerInfoReceived, OnPlayerInfoError);
		}

        private MiniPlayerCache GetMyPlayerInfo()
		{
			IPlayer player = _player.Player;
			ITeam myTeam = player.Teams.GetTeam(player.Teams.DefenseTeamId);
			string playerId = _globalPlayerData.PlayerId;
			// The name comes from a localized term and the avatar id is a fixed string. The
			// timestamp is the current UTC Unix time minus 60 seconds. The ranking is 0 when no
			// top-players cache exists.
			string playerName = "raids.doppelganger".ToUnityLocalized();
			string playerAvatarId = "profile_icon_15";
			int playerLevelIndex = player.Progress.XpLevel;
			int playerTrophies = player.Trophies;
			int playerTeamPower = player.Teams.DefenseTeamPower;
			int playerRankingPosition = _server.TopPlayersCache != null ? _server.TopPlayersCache.MyRankingPosition : 0;
			return new MiniPlayerCache(playerId, playerName, playerAvatarId, playerLevelIndex, playerTrophies, playerTeamPower, null, playerRankingPosition, myTeam, TimeUtil.UnixTimeStampUTC - 60L);
		}

		private void OnPlayerInfoCacheComplete(bool success)
		{
			// Only a failure that arrives while a search is open closes the popup; successes and
			// failures arriving after a response are ignored.
			if (!_searchOpen || success) return;

			OnSearchFailed();
		}

		private void OnSearchFailed()
		{
            OnCloseClicked();
            _uiManager.CreateNotification(ContentTerm.FromKey("playerinfo.searching.failed"), 0, false);
		}

		private void SetPlayerInfo(MiniPlayerCache cache)
		{
			GameLogic.Alliance.AllianceRank rank;
			// A player with no membership gets alliance id 0. CurrentAlliance.Rank is used only
			// when its Id matches; every other case falls back to Member.
			int clanId = cache.AllianceMembership != null ? cache.AllianceMembership.AllianceId : 0;
			if (_allianceService.CurrentAlliance != null && _allianceService.CurrentAlliance.Id == clanId)
				rank = _allianceService.CurrentAlliance.Rank;
			else
				rank = GameLogic.Alliance.AllianceRank.Member;

			_view.SetPlayerInfo(cache, rank);
		}

		/// <summary>
		/// Adds up TeamCost for each hero, looked up by the hero's rarity and ascension level.
		/// Example: heroes costing 3 and 5 give 8. An empty team gives 0.
		/// </summary>
		public int CalculateDefenseTeamCost(MiniPlayerCache cache)
		{
			var balance = _assets.Balance;
			int cost = 0;
			foreach (var heroDefinition in cache.Team.HeroDefinitions)
			{
				var character = DefinitionLookup.FindById(heroDefinition.Id, balance.Battle.Heroes);
				cost += balance.CharacterLevelUp.Get(character.Rarity, heroDefinition.AscensionLevel).TeamCost;
			}
			return cost;
		}

		public int FindPlayerMaxTeamPower(MiniPlayerCache cache)
		{
			var levels = _assets.Balance.Progression.XpLevels;
			// XpLevel is treated as 1-based and capped at the table's last entry. With 30 levels,
			// XpLevel 1 reads index 0 and XpLevel 40 reads index 29.
			int levelIndex = Math.Min(cache.XpLevel - 1, levels.Count - 1);
			return levels[levelIndex].MaximumTeamCost;
		}

		public void OnCloseClicked()
		{
			// Ignored unless Status is Enabled. The error, failed-search and button paths all call
			// this, so it only closes the top popup while this popup is enabled.
			if (Status != PopupStatus.Enabled)
				return;

			_uiManager.CloseTopPopup(null);
		}

		public void OnClickedHeroIcon(HeroDefinition def)
		{
			_uiManager.CreateCharacterInfo(def, true, string.Empty, new PopupButton("button.ok"));
		}

		public void OnClickedMachineIcon(MachineDefinition def)
		{
			_uiManager.CreateMachineInfo(def, true);
		}

		public void OnDemoteMemberClicked(MiniPlayerCache cache)
		{
			// Demoting a Member is confirmed as a kick instead, and the dialog's target rank is
			// the previous rank.
			var type = cache.AllianceMembership.Rank == GameLogic.Alliance.AllianceRank.Member ? AllianceInfoType.ConfirmKick : AllianceInfoType.ConfirmDemote;
			var rank = AllianceRankUtils.GetPreviousRank(cache.AllianceMembership.Rank);
			// On confirmation, success is reported and the popup closes before the server call;
			// false follows once Demote completes or fails. The dialog gets the player name and
			// the localized rank.
			_uiManager.CreateAllianceInfo(type, rank, () => {

				ActionUtils.SafeInvoke(_onActionSuccess, true);
				_uiManager.CloseTopPopup(null);

				_allianceService.Demote(cache, () => ActionUtils.SafeInvoke(_onActionSuccess, false), (error) =>
				{
					ActionUtils.SafeInvoke(_onActionSuccess, false);
					_uiManager.CreateNotification(error.ToErrorTerm(), 0, false);
				});
			}
			, new object[]{ cache.Name, rank.ToTermKey().ToUnityLocalized() });
		}

		public void OnPromoteMemberClicked(MiniPlayerCache cache)
		{
			var rank = AllianceRankUtils.GetNextRank(cache.AllianceMembership.Rank); 
			// Same flow as demotion, using the next rank and the promote dialog.
			_uiManager.CreateAllianceInfo(AllianceInfoType.ConfirmPromote, rank, () => {

				ActionUtils.SafeInvoke(_onActionSuccess, true);
				_uiManager.CloseTopPopup(null);
		
				_allianceService.Promote(cache, () => ActionUtils.SafeInvoke(_onActionSuccess, false), (error) =>
				{
					ActionUtils.SafeInvoke(_onActionSuccess, false);
					_uiManager.CreateNotification(error.ToErrorTerm(), 0, false);
				});
			}
			, new object[]{ cache.Name, rank.ToTermKey().ToUnityLocalized() });
		}

		private void OnPlayerInfoReceived(GetPlayerInfoResponse response)
		{
			_searchOpen = false;

			// A missing PlayerInfo, or one whose Id differs from the current _playerId, counts as
			// a failed search.
			if (response.PlayerInfo != null && response.PlayerInfo.Id == _playerId)
			{
				SetPlayerInfo(response.PlayerInfo);
				return;
			}

			OnSearchFailed();
		}

		private void OnPlayerInfoError(string error)
		{
			_searchOpen = false;
			OnCloseClicked();
			_uiManager.ShowServerError(error);
		}
	}
}
