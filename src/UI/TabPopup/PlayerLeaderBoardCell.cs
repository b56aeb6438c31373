using JetBrains.Annotations;
using GameLogic;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace UI.TabPopup
{
	public sealed class PlayerLeaderBoardCell : MonoBehaviour, ICategoryCell<LeaderboardModel>
	{
		[SerializeField]
		[UsedImplicitly]
		private IconButton _avatarButton;

		[SerializeField]
		[UsedImplicitly]
		private NumberLabel _ranking;

		[SerializeField]
		[UsedImplicitly]
		private Image _rankingIcon;

		[SerializeField]
		[UsedImplicitly]
		private LocalizedRichTextLabel _level;

		[SerializeField]
		[UsedImplicitly]
		private LocalizedRichTextLabel _name; 

		[UsedImplicitly]
		[SerializeField]
		private ResourceLabel _trophies;

		[SerializeField]
		[UsedImplicitly]
		private Image _avatar;

		[SerializeField]
		[UsedImplicitly]
		private LocalizedRichTextLabel _allianceName;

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

		/// <summary>
		/// Must stay equal to CellSize, because the list sizes every row with this value.
		/// </summary>
		int ICategoryCell<LeaderboardModel>.GetSize(LeaderboardModel model)
		{
			return 140;
		}

		public void Setup(LeaderboardModel model)
		{
			var info = model.Info;
			// The player id is captured when the cell is bound; a reused cell gets new values on
			// the next Setup.
			_avatarButton.OnSelectActions = () => ActionUtils.SafeInvoke(model.AvatarClickCallback, info.Id);

			int ranking = model.Ranking;
			_ranking.SetText(ranking > 0 ? ranking.ToString("D") : "-");
			// Ranks 1 to 3 get medal sprites; the icon is hidden for every other rank, so the
			// third sprite only shows for rank 3.
			_rankingIcon.sprite = ranking == 1 ? _first : (ranking == 2 ? _second : _third);
			_rankingIcon.gameObject.SetActive(ranking > 0 && ranking < 4);

			_level.SetText(info.XpLevel.ToString("D"));
			_name.SetText(info.Name);

			if (model.Membership != null)
			{
				_allianceName.SetText(model.Membership.Name);
				_allianceName.gameObject.SetActive(true);
			}
			else
				_allianceName.gameObject.SetActive(false);

			_avatar.sprite = model.Avatar;
			_trophies.SetValue(ResourceType.Trophies, info.Trophies, false, false);
		}

		public void SetScale(float scale)
		{
		}

		public void Recycle()
		{
		}
	}
}
