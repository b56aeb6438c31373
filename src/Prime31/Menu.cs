using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// The menu that shows the pages, with its effects; it is open while its object is active.
	/// </summary>
	public sealed class Menu : MonoBehaviour
	{
		public MenuEffects Effects;

		public void Close()
		{
			gameObject.SetActive(false);
		}
	}
}
