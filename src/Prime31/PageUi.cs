using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// Base of the menu's pages: the menu they belong to and its sounds.
	/// </summary>
	public abstract class PageUi : MonoBehaviour
	{
		public Menu Menu;
		public AudioManager Audio;
	}
}
