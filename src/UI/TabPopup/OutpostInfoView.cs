using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.TabPopup
{
	public sealed class OutpostInfoView : MonoBehaviour
	{
		[UsedImplicitly]
		[SerializeField]
		private CloseButton _closeButton;

		[UsedImplicitly]
		[SerializeField]
		private RedButton _primaryButton;

		[UsedImplicitly]
		[SerializeField]
		private Image _image;

        [UsedImplicitly]
        [SerializeField]
        private LocalizedRichTextLabel _opponentName;

		[UsedImplicitly]
		[SerializeField]
        private GameObject _visitedBadge;

		[UsedImplicitly]
		[SerializeField]
		private GameObject _loadingIcon;

        private OutpostInfoType _model;

		/// <summary>
		/// Relies on Init having set the model before the object is activated; Setup calls Init
		/// before SetActive.
		/// </summary>
		[UsedImplicitly]
		private void OnEnable()
		{
			_primaryButton.OnSelectActions = _model.OnActionButtonClicked;
			_closeButton.OnClicked = _model.OnClose;
		}

		public void Init(OutpostInfoType model, bool hasVisited, bool nextButton)
		{
			_model = model;
			_visitedBadge.SetActive(hasVisited);
			// Term keys, not display text; they are localized by the button.
			_primaryButton.SetLabel(hasVisited ? "common.ok" : "common.next");

			if (hasVisited)
			{
				_opponentName.SetTerm(ContentTerm.FromKey("common.you"));
				SetLoading(false);
			}

			// Visited uses the own-outpost icon; otherwise a level before the current one gets the
			// enemy icon and any other gets the replay icon.
			_image.sprite = hasVisited ? IconLibrary.GetSprite(IconType.PlayerOutpost) : (nextButton ? IconLibrary.GetSprite(IconType.EnemyOutpost) : IconLibrary.GetSprite(IconType.EnemyOutpostReplay));

		}

		/// <summary>
		/// Hides the name and the primary button while loading, so the button cannot be pressed
		/// before an opponent is known.
		/// </summary>
		public void SetLoading(bool value)
		{
			_loadingIcon.SetActive(value);
			_opponentName.gameObject.SetActive(!value);
            _primaryButton.gameObject.SetActive(!value);
		}

		public void SetOpponent(BattlePlayback playback)
		{
			_opponentName.SetText(playback.Name);
			SetLoading(false);
		}
	}
}
