using JetBrains.Annotations;
using System.Collections;
using GameLogic;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace UI.TabPopup
{
	/// <summary>
	/// Owns both tab lists; Init must run before OnEnable uses the popup reference, and Update
	/// keeps the visible cells in sync with scrolling.
	/// </summary>
	public sealed class LeaderboardView : MonoBehaviour
	{
		[SerializeField]
		[UsedImplicitly]
		private TabGroup _tabs;

		[SerializeField]
		[UsedImplicitly]
		private CloseButton _closeButton;

		[SerializeField]
		[UsedImplicitly]
		private ResourceLabel _trophies;

		[UsedImplicitly]
		[SerializeField]
		private Color _firstColor;

		[UsedImplicitly]
		[SerializeField]
		private Color _secondColor;

		[UsedImplicitly]
		[SerializeField]
		private Color _thirdColor;

        #region Player

        [Header("Top Players")]

        [UsedImplicitly]
        [SerializeField]
		private GameObject _playerCellPrefab;

        [SerializeField]
        [UsedImplicitly]
        private ScrollRect _playerScrollRect;

        [UsedImplicitly]
        [SerializeField]
        private RectTransform _playerContentTransform;

        [UsedImplicitly]
        [SerializeField]
        private RectTransform _playerCategoryTransform;

        [UsedImplicitly]
        [SerializeField]
        private GameObject _playersLoading;

		[SerializeField]
		[UsedImplicitly]
		private LocalizedRichTextLabel _playerRanking;

		[SerializeField]
		[UsedImplicitly]
		private LocalizedRichTextLabel _playerName; 

        #endregion

		#region Alliance

		[Header("Top Alliances")]

		[UsedImplicitly]
		[SerializeField]
		private GameObject _allianceCellPrefab;

        [SerializeField]
        [UsedImplicitly]
        private ScrollRect _alliancesScrollRect;

        [UsedImplicitly]
        [SerializeField]
        private RectTransform _allianceContentTransform;

        [UsedImplicitly]
        [SerializeField]
        private RectTransform _allianceCategoryTransform;

        [UsedImplicitly]
        [SerializeField]
        private GameObject _alliancesLoading; 

		#endregion

		private LeaderBoardType _leaderboard;
		
		private CategoryList<AllianceLeaderboardInfoModel, AllianceLeaderBoardCell> _alliances;
		private CategoryList<LeaderboardModel, PlayerLeaderBoardCell> _players;

		/// <summary>
		/// Sorts by descending score, so index 0 is the highest-scoring alliance; ties keep no
		/// guaranteed order because List.Sort is not stable.
		/// </summary>
		private static System.Comparison<AllianceLeaderboardInfo> AllianceRanksComparison = (a, b) => b.Score.CompareTo(a.Score);

		/// <summary>
		/// Init selects the tab and also calls the handler directly, so the first tab's data is
		/// requested even if Select raises no event.
		/// </summary>
		public void Init(LeaderBoardType leaderboard, TabType tabType)
		{
			_leaderboard = leaderboard;

			// Player Data
			_playerRanking.SetText("-");
			_playerName.SetText(_leaderboard.Player.Profile.Name);
			_trophies.SetValue(ResourceType.Trophies, Mathf.Max(0, _leaderboard.Player.Trophies), false, false);

			_tabs.SetTabs(new System.Collections.Generic.List<TabType>
			{
				TabType.TopPlayers,
				TabType.TopAlliances
			});

			_tabs.Select(tabType);
			onTabSelect(tabType);
		}

		public void SetAlliancesLoading(bool value)
		{
			_alliancesLoading.SetActive(value);
			_alliancesScrollRect.gameObject.SetActive(!value);
		}

		public void SetPlayersLoading(bool value)
		{
			_playersLoading.SetActive(value);
			_playerScrollRect.gameObject.SetActive(!value);
		}

		/// <summary>
		/// Ranking starts at 1 in the order the server sent the entries; the list is not re-sorted
		/// here.
		/// </summary>
		public void SetPlayers(System.Collections.Generic.IEnumerable<BorderedPlayerBanner> top20, int myRanking)
		{
			var models = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, LeaderboardModel>>();

			int i = 1;
			foreach (var info in top20)
			{
				var sprite = _leaderboard.Assets.AvatarIcons.Get(info.AvatarId);

				var model = new LeaderboardModel { Info = info, Membership = info.AllianceMembership, Avatar = sprite, Ranking = i++, AvatarClickCallback = _leaderboard.OnPlayerClicked };
				models.Add(new System.Collections.Generic.KeyValuePair<string, LeaderboardModel>(info.Id, model));
			}
			_players = new CategoryList<LeaderboardModel, PlayerLeaderBoardCell>(dictionary: models,
			                                                                     scrollObject: _playerCategoryTransform,
			                                                                     scrollRect: _playerScrollRect,
			                                                                     prefabParent: _playerContentTransform,
			                                                                     getNewInstance: true,
			                                                                     refreshAction: null);
			// A ranking of 0 or less means the player is unranked and shows as a dash.
			_playerRanking.SetText(myRanking > 0 ? myRanking.ToString("D") : "-");

			SetPlayersLoading(false);
		}

		/// <summary>
		/// Sorts the passed list in place, so the cached response in the popup ends up sorted as
		/// well.
		/// </summary>
		public void SetAlliances(System.Collections.Generic.List<AllianceLeaderboardInfo> leaderboard)
		{
			leaderboard.Sort(AllianceRanksComparison);
			// TopRank is the index after sorting plus one, for example the third-highest score
			// gets rank 3.
			var convert = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(leaderboard, (x, idx) => new AllianceLeaderboardInfoModel
			{ 
				Info = x, 
				TopRank = idx + 1,
				Icon = _leaderboard.Assets.AllianceIcons.Get(x.SymbolId), 
				MaxMemberCount = _leaderboard.Assets.Balance.Alliance.MaxMembers
			}));

			var models = System.Linq.Enumerable.Select(convert, x => new System.Collections.Generic.KeyValuePair<string, AllianceLeaderboardInfoModel>(x.Info.Id.ToString("D"), x));

			_alliances = new CategoryList<AllianceLeaderboardInfoModel, AllianceLeaderBoardCell>(dictionary: models,
			                                                                                     scrollObject: _allianceCategoryTransform,
			                                                                                     scrollRect: _alliancesScrollRect,
			                                                                                     prefabParent: _allianceContentTransform,
			                                                                                     getNewInstance: true,
			                                                                                     refreshAction: (i =>
			                                                                                     {
				var entry = _alliances.CategoryList[i];
				entry.Cell.ClickAction = () => _leaderboard.OnAllianceClicked(entry.Value.Info);
			})
			                                                                                    );

			SetAlliancesLoading(false);
		}

		#region Monobehaviour Functions

		[UsedImplicitly]
		private void Update()
		{
			if (_alliances != null)
				_alliances.RefreshVisibility();

			if (_players != null)
				_players.RefreshVisibility();
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			// Assigned on every enable because the popup reference is only set after Init; an
			// enable before Init would dereference null.
			_closeButton.OnClicked = _leaderboard.OnCloseLeaderboardClicked;
			_tabs.OnTabSelected += onTabSelect;
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			_tabs.OnTabSelected -= onTabSelect;
		}

		private void onTabSelect(TabType id)
		{
			switch(id)
			{
			case TabType.TopPlayers:
				_playerCellPrefab.SetActive(true);
				_allianceCellPrefab.SetActive(false);
				_playerScrollRect.verticalNormalizedPosition = 1;
				break;
			case TabType.TopAlliances:

				// Without an alliance the tab cannot be opened: the requirement message is shown
				// and the selection returns to Top Players one step later, because selecting
				// inside the tab event would re-enter this handler.
				if (!_leaderboard.HasAlliance)
				{
                    _leaderboard.OnLevelRequirementInfoClicked();

					Async.Execute(this, () => _tabs.Select(TabType.TopPlayers));
					return;
				}else
				{
					_playerCellPrefab.SetActive(false);
					_allianceCellPrefab.SetActive(true);
					_alliancesScrollRect.verticalNormalizedPosition = 1;
				}
				break;
			}

			_leaderboard.RequestLeaderboardInfo(id);
		}

		#endregion
	}
}
