/*
 * Backs the outpost info popup for one LevelId. Initialize must run first: it passes _view to NHF
 * and stores two flags read from Player.BA.EA and Player.BA.FA. GMA initialises the view with
 * those flags and shows it. For an unvisited level it also shows loading and asks _player.TLF for
 * a playback. OnSuccess gives that playback to the view, or, when it is null, calls WW.YWF with
 * ShowNoOpponentFound.
 */
using A;
using GameLogic.Map;
using UnityEngine;
using UnityEngine.UI;

namespace UI.TabPopup
{
	public sealed class OutpostInfoType : XTA
	{
		[SerializeField]
		private OutpostInfoView _view;

		[SXF]
		private OWA _assets;

		[SXF]
		private ALA _player;

		private LevelId _levelId;
		private bool _hasVisited;
		private bool _nextButton;

		public override string LA { get { return "Outpost"; } }

		public override UnityEngine.GameObject XMA { get { return _view.gameObject; } }

		public override bool LMA { get { return true; } }

		public WNF Player { get { return _player.RXF; } }

		public OWA Assets { get { return _assets; } }


		#region Public Interface

		public void Initialize(LevelId id)
		{
			NHF(ref _view);
			_levelId = id;
			_hasVisited = Player.BA.EA(id);
			_nextButton = Player.BA.FA(id);
		}

		public override void GMA()
		{
			_view.Init(this, _hasVisited, _nextButton);

			if (!_hasVisited)
			{
				_view.SetLoading(true);

				// Try to find an enemy
				_player.TLF(false, _levelId, OnSuccess);
			}

			_view.gameObject.SetActive(true);
		}

		public override void QMA()
		{
			_view.gameObject.SetActive(false);
		}

		public void OnActionButtonClicked()
		{
			// For a visited outpost the button only closes the popup; otherwise the level id goes
			// to WW.NYF.
			if (_hasVisited)
			{
				OnClose();
				return;
			}

			WW.NYF(_levelId);
		}

		public void OnClose()
		{
			WW.YWF(null);
		}

		#endregion

		private void OnSuccess(HBF playback)
		{
			if (playback == null)
			{
				WW.YWF(ShowNoOpponentFound);
				return;
			}

			_view.SetOpponent(playback);
		}

		private void ShowNoOpponentFound()
		{
			WW.WWF("NoOpponentFound", EQF.RA("raids.noopponent.title"), EQF.RA("raids.noopponent.message"), DialogType.Normal);
		}
	}
}
