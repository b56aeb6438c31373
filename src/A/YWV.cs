using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
{
	public static class YWV
	{
		/// <summary>
		/// Makes the button the selected one, for keys and gamepads.
		/// </summary>
		public static void VV(Button button)
		{
			EventSystem.current.SetSelectedGameObject(button.gameObject);
		}
	}
}
