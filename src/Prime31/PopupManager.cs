using A;
using P31.UI.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Prime31
{
	public sealed class PopupManager : MonoBehaviour
	{
		public GameObject Prompt;
		public SText Message;
		public Image Art;
		/// <summary>
		/// One sprite per DialogImage value, in its order.
		/// </summary>
		public Sprite[] Images;

		public enum EventType
		{
			Notifications
		}

		/// <summary>
		/// Shows the prompt with the text's key and the image; the event type and prompt id are
		/// not read.
		/// </summary>
		public void ShowPrompt(EventType type, LocalizedText text, string promptId, DialogImage image)
		{
			Message.SetTerm(text.Text);
			Art.sprite = Images[(int)image];
			Prompt.SetActive(true);
		}
	}
}
