/*
 * Builds and shows the two leaderboard lists for LeaderBoardType. Each list is an OQF over its own
 * scroll rect, content and template. Init stores the owner, fills the header with the local
 * player's name and trophies, registers both tabs and selects the opening one. onTabSelect then
 * asks the owner for data, and the owner answers through SetPlayers or SetAlliances. Update calls
 * KF on whichever lists exist. OnEnable binds the close button through _leaderboard, so Init must
 * run before the view is activated, which is the order LeaderBoardType.GMA uses.
 */
using JetBrains.Annotations;
using System.Collections;
using A;
using GameLogic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.TabPopup
{
	public sealed class LeaderboardView : MonoBehaviour
	{
		[SerializeField]
		[UsedImplicitly]
		private LYF _tabs;

		[SerializeField]
		[UsedImplicitly]
		private XHA _closeButton;

		[SerializeField]
		[UsedImplicitly]
		private NGA _trophies;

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
		private AYA _playerRanking;

		[SerializeField]
		[UsedImplicitly]
		private AYA _playerName; 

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
		
		private OQF<VQA, ZQA> _alliances;
		private OQF<LeaderboardModel, PlayerLeaderBoardCell> _players;

		/// <summary>
		/// Orders alliances by Score, highest first, because it compares b to a.
		/// </summary>
		private static System.Comparison<PlayerAllianceData> AllianceRanksComparison = (a, b) => b.Score.CompareTo(a.Score);

		public void Init(LeaderBoardType leaderboard, TabType tabType)
		{
			// Stored first because the header, tab selection and all later callbacks read the
			// owner.
			_leaderboard = leaderboard;

			// Player Data
			_playerRanking.KI("-");
			_playerName.KI(_leaderboard.Player.QA.Name);
			// A negative trophy count is shown as 0.
			_trophies.NFF(ResourceType.Trophies, Mathf.Max(0, _leaderboard.Player.Trophies), false, false);

			_tabs.AA(new System.Collections.Generic.List<TabType>
			{
				TabType.TopPlayers,
				TabType.TopAlliances
			});

			_tabs.FA(tabType);
			// Called directly so the opening tab's cells, scroll position and data request are set
			// up during Init.
			onTabSelect(tabType);
		}

		public void SetAlliancesLoading(bool value)
		{
			// The loading indicator and the list are never visible together.
			_alliancesLoading.SetActive(value);
			_alliancesScrollRect.gameObject.SetActive(!value);
		}

		public void SetPlayersLoading(bool value)
		{
			_playersLoading.SetActive(value);
			_playerScrollRect.gameObject.SetActive(!value);
		}

		/// <summary>
		/// Ranks follow enumeration order starting at 1, so top20 must arrive already ordered; each
		/// entry is keyed by player Id. A myRanking of 0 or below shows "-". Each call replaces the
		/// previous list object.
		/// </summary>
		public void SetPlayers(System.Collections.Generic.IEnumerable<AllianceMemberData> top20, int myRanking)
		{
			var models = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, LeaderboardModel>>();

			int i = 1;
			foreach (var info in top20)
			{
				var sprite = _leaderboard.Assets.AF.KA(info.AvatarId);

				// Example: the third entry gets FA 3, and its avatar click calls OnPlayerClicked
				// with that player's Id.
				var model = new LeaderboardModel { Z = info, Membership = info.AllianceMembership, AA = sprite, FA = i++, IA = _leaderboard.OnPlayerClicked };
				models.Add(new System.Collections.Generic.KeyValuePair<string, LeaderboardModel>(info.Id, model));
			}
			_players = new OQF<LeaderboardModel, PlayerLeaderBoardCell>(items: models,
			                                               template: _playerCategoryTransform,
			                                               scroll: _playerScrollRect,
			                                               content: _playerContentTransform,
			                                               isWrappingItems: true,
			                                               onBind: null);
			_playerRanking.KI(myRanking > 0 ? myRanking.ToString("D") : "-");

			SetPlayersLoading(false);
		}

		/// <summary>
		/// Sorts the caller's list in place by descending Score, then numbers the entries from 1 in
		/// that order. Example: scores 50, 80 and 20 become 80 (rank 1), 50 (rank 2) and 20 (rank
		/// 3). Keys are alliance Ids formatted with "D".
		/// </summary>
		public void SetAlliances(System.Collections.Generic.List<PlayerAllianceData> leaderboard)
		{
			leaderboard.Sort(AllianceRanksComparison);
			var convert = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(leaderboard, (x, idx) => new VQA
			{ 
				Z = x, 
				I = idx + 1,
				KA = _leaderboard.Assets.CF.Z(x.SymbolId), 
				AA = _leaderboard.Assets.PA.Alliance.MaxMembers
			}));

			var models = System.Linq.Enumerable.Select(convert, x => new System.Collections.Generic.KeyValuePair<string, VQA>(x.Z.Id.ToString("D"), x));

			_alliances = new OQF<VQA, ZQA>(items: models,
			                               template: _allianceCategoryTransform,
			                               scroll: _alliancesScrollRect,
			                               content: _allianceContentTransform,
			                               isWrappingItems: true,
			                               onBind: (i =>
			                               {
				var entry = _alliances.UA[i];
				// Makes each bound alliance cell open its alliance's banner through
				// OnAllianceClicked.
				entry.FA.SVF = () => _leaderboard.OnAllianceClicked(entry.Z.Z);
			})
			                               );

			SetAlliancesLoading(false);
		}

		#region Monobehaviour Functions

		[UsedImplicitly]
		private void Update()
		{
			// Either list is still null until its first data arrives.
			if (_alliances != null)
				_alliances.KF();

			if (_players != null)
				_players.KF();
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			_closeButton.LF = _leaderboard.OnCloseLeaderboardClicked;
			// Subscribed here and removed in OnDisable, so a hidden view ignores tab changes and
			// repeated activation adds no duplicate handler.
			_tabs.Z += onTabSelect;
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			_tabs.Z -= onTabSelect;
		}

		private void onTabSelect(TabType id)
		{
			// Activates the chosen tab's cell prefab, scrolls that list to the top (normalized
			// position 1), then asks the owner for the tab's data.
			switch(id)
			{
			case TabType.TopPlayers:
				_playerCellPrefab.SetActive(true);
				_allianceCellPrefab.SetActive(false);
				_playerScrollRect.verticalNormalizedPosition = 1;
				break;
			case TabType.TopAlliances:

				// When HasAlliance is false, the level-requirement message is shown and the tab is
				// switched back to top players through this.I. The method returns before any data
				// request.
				if (!_leaderboard.HasAlliance)
				{
                    _leaderboard.OnLevelRequirementInfoClicked();

					this.I(() => _tabs.FA(TabType.TopPlayers));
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
