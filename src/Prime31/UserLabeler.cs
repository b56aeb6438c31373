/*
 * Sets a user's name at once and fetches their profile picture by id, assigning the texture when
 * the image task continues.
 */
using P31.UI.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Prime31
{
	public sealed class UserLabeler : MonoBehaviour
	{
		public RawImage UserImage;
		public SText UserName;

		public void LabelForUser ( string userId, string userName )
		{
			FacebookLoginHelper helper = Context.GetInstance<FacebookLoginHelper> ();
			Task<Texture2D> task = helper.GetUserImage (userId);
			task.ContinueOn (WhenImageComplete, null);
			UserName.Text = userName;
		}

		private void WhenImageComplete ( Texture2D tex )
		{
			UserImage.texture = tex;
		}
	}
}
