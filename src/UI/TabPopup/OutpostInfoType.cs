using GameLogic.Map;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace UI.TabPopup
{
	public sealed class OutpostInfoType : BasePopupType
	{
		[SerializeField]
		private OutpostInfoView _view;

		[Inject]
		private IAssetManager _assets;

		[Inject]
		private IPlayerDataManager _player;

		private LevelId _levelId;
		private bool _hasVisited;
		private bool _nextButton;

		public override string Name { get { return "Outpost"; } }

		public override UnityEngine.GameObject UiSuperParent { get { return _view.gameObject; } }

		public override bool IsFullScreen { get { return true; } }

		public IPlayer Player { get { return _player.Player; } }

		public IAssetManager Assets { get { return _assets; } }


		#region Public Interface

		/// <summary>
		/// Must be called before Setup: visited state and whether the level comes before the
		/// current one are fixed here and not updated while open.
		/// </summary>
		public void Initialize(LevelId id)
		{
			SetInstance(ref _view);
			_levelId = id;
			_hasVisited = Player.Map.IsLevelVisited(id);
			_nextButton = LevelId.IsBefore(id, Player.Map.CurrentLevelId);
		}

		public override void Setup()
		{
			_view.Init(this, _hasVisited, _nextButton);

			// Only unvisited outposts look up an opponent; visited ones show the player themself
			// and need no request.
			if (!_hasVisited)
			{
				_view.SetLoading(true);

				// Try to find an enemy
				_player.GetOpponent(false, _levelId, OnSuccess);
			}

			_view.gameObject.SetActive(true);
		}

		public override void Teardown()
		{
			_view.gameObject.SetActive(false);
		}

		public void OnActionButtonClicked()
		{
			if (_hasVisited)
			{
				OnClose();
				return;
			}

			// For a visited outpost the button only closes; otherwise it jumps the world map to
			// this level.
			_uiManager.QuickWorldMap(_levelId);
		}

		public void OnClose()
		{
			_uiManager.CloseTopPopup(null);
		}

		#endregion

		private void OnSuccess(BattlePlayback playback)
		{
			// A null playback means no opponent was found; the message appears only after this
			// popup has closed, so it is not stacked under it.
			if (playback == null)
			{
				_uiManager.CloseTopPopup(ShowNoOpponentFound);
				return;
			}

			_view.SetOpponent(playback);
		}

		private void ShowNoOpponentFound()
		{
			_uiManager.CreateStaticPopup("NoOpponentFound", ContentTerm.FromKey("raids.noopponent.title"), ContentTerm.FromKey("raids.noopponent.message"), DialogType.Normal);
		}
	}
}
