/*
 * Renders one row of the top-players list from a LeaderboardModel: rank and medal, level, name,
 * alliance, avatar and trophies. FKF and CellSize both report a fixed height of 140, and spacing
 * is 30. JKF and EKF do nothing.
 */
using JetBrains.Annotations;
using A;
using GameLogic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.TabPopup
{
	public sealed class PlayerLeaderBoardCell : MonoBehaviour, LQF<LeaderboardModel>
	{
		[SerializeField]
		[UsedImplicitly]
		private XHA _avatarButton;

		[SerializeField]
		[UsedImplicitly]
		private AYA _ranking;

		[SerializeField]
		[UsedImplicitly]
		private Image _rankingIcon;

		[SerializeField]
		[UsedImplicitly]
		private AYA _level;

		[SerializeField]
		[UsedImplicitly]
		private AYA _name; 

		[UsedImplicitly]
		[SerializeField]
		private NGA _trophies;

		[SerializeField]
		[UsedImplicitly]
		private Image _avatar;

		[SerializeField]
		[UsedImplicitly]
		private AYA _allianceName;

		[SerializeField]
		[UsedImplicitly]
		private Sprite _third;

		[SerializeField]
		[UsedImplicitly]
		private Sprite _second;

		[SerializeField]
		[UsedImplicitly]
		private Sprite _first;

		public int MinSize { get; private set; }

		public int MaxSize { get; private set; }

		public int CellSize { get { return 140; } }

		public int Spacing { get { return 30; } }

		public float ScaleDuration { get; private set; }

		int LQF<LeaderboardModel>.FKF(LeaderboardModel model)
		{
			return 140;
		}

		public void IKF(LeaderboardModel model)
		{
			var info = model.Z;
			_avatarButton.LF = () => GVN.I(model.IA, info.Id);

			int ranking = model.FA;
			_ranking.KI(ranking > 0 ? ranking.ToString("D") : "-");
			// Ranks 1, 2 and 3 show the first, second and third medal sprites. A rank of 4 or more
			// shows the number with the icon hidden. A rank of 0 or below shows "-" and no icon.
			_rankingIcon.sprite = ranking == 1 ? _first : (ranking == 2 ? _second : _third);
			_rankingIcon.gameObject.SetActive(ranking > 0 && ranking < 4);

			_level.KI(info.XpLevel.ToString("D"));
			_name.KI(info.Name);

			// The alliance label is hidden for players with no membership.
			if (model.Membership != null)
			{
				_allianceName.KI(model.Membership.Name);
				_allianceName.gameObject.SetActive(true);
			}
			else
				_allianceName.gameObject.SetActive(false);

			_avatar.sprite = model.AA;
			_trophies.NFF(ResourceType.Trophies, info.Trophies, false, false);
		}

		public void JKF(float scale)
		{
		}

		public void EKF()
		{
		}
	}
}
