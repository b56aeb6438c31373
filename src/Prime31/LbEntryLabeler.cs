/*
 * Fills one leaderboard row with rank, avatar, name (a localized "you" for the player), time and
 * player highlight colours. It then requests the user's picture by id and assigns the texture when
 * the image task continues.
 */
using JetBrains.Annotations;
using P31.UI.Buttons;
using P31.UI.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Prime31
{
	public sealed class LbEntryLabeler : MonoBehaviour
	{
		public SText PlayerNameLabel;
		public Image AvatarImage;
		public RawImage PlayerImage;
		public SText TimerLabel;
		public SText ScoreLabel;

		public HSprite LabelHSprite;
		public Color PlayerSpriteColor;
		public Color PlayerTextColor;

		public void SetUp ( int position, Sprite avatar, string userId, string userName, float time, bool isPlayer )
		{
			ScoreLabel.Text = position.ToString ();
			AvatarImage.sprite = avatar;
			PlayerNameLabel.Text = isPlayer ? ZenUtils.GetLocalizedString ("social.you") : userName;
			// A time of about zero shows the "--:--.---" placeholder instead of a formatted time.
			TimerLabel.Text = Mathf.Approximately(time,0) ? "--:--.---" : ZenUtils.FormatSeconds (time);

			// Only the player's row has its label colours changed here.
			if (isPlayer)
			{
				LabelHSprite.color = PlayerSpriteColor;
				LabelHSprite.DisabledColor = PlayerTextColor;
			}

			PlayerImage.gameObject.SetActive (true);

			FacebookLoginHelper helper = Context.GetInstance<FacebookLoginHelper> ();
			Task<Texture2D> task = helper.GetUserImage (userId);
			// WhenImageComplete receives the loaded texture; the second argument is passed as
			// null.
			task.ContinueOn (WhenImageComplete, null);
		}

		private void WhenImageComplete ( Texture2D tex )
		{
			PlayerImage.texture = tex;
		}
	}
}
