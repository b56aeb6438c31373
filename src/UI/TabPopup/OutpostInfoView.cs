/*
 * Shows an outpost's state for OutpostInfoType: a visited badge, a button label, an image and the
 * opponent's name. Its loading mode hides the name and the button. OnEnable binds both buttons to
 * the model, so Init must come before activation. A visited outpost shows the localized "you" term
 * and ends loading at once. An unvisited one gets its name later through SetOpponent.
 */
using A;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.TabPopup
{
	public sealed class OutpostInfoView : MonoBehaviour
	{
		[UsedImplicitly]
		[SerializeField]
		private XHA _closeButton;

		[UsedImplicitly]
		[SerializeField]
		private ZHA _primaryButton;

		[UsedImplicitly]
		[SerializeField]
		private Image _image;

        [UsedImplicitly]
        [SerializeField]
        private AYA _opponentName;

		[UsedImplicitly]
		[SerializeField]
        private GameObject _visitedBadge;

		[UsedImplicitly]
		[SerializeField]
		private GameObject _loadingIcon;

        private OutpostInfoType _model;

		[UsedImplicitly]
		private void OnEnable()
		{
			_primaryButton.LF = _model.OnActionButtonClicked;
			_closeButton.LF = _model.OnClose;
		}

		public void Init(OutpostInfoType model, bool hasVisited, bool nextButton)
		{
			_model = model;
			_visitedBadge.SetActive(hasVisited);
			_primaryButton.IIF(EQF.RA(hasVisited ? "common.ok" : "common.next"));

			if (hasVisited)
			{
				_opponentName.VF(EQF.RA("common.you"));
				SetLoading(false);
			}

			// A visited outpost gets PlayerOutpost. An unvisited one gets EnemyOutpost when
			// nextButton is true, and EnemyOutpostReplay otherwise.
			_image.sprite = hasVisited ? HHA.FA(IconType.PlayerOutpost) : (nextButton ? HHA.FA(IconType.EnemyOutpost) : HHA.FA(IconType.EnemyOutpostReplay));

		}

		public void SetLoading(bool value)
		{
			_loadingIcon.SetActive(value);
			_opponentName.gameObject.SetActive(!value);
            _primaryButton.gameObject.SetActive(!value);
		}

		public void SetOpponent(HBF playback)
		{
			_opponentName.KI(playback.Name);
			SetLoading(false);
		}
	}
}
