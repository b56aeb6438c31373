using UnityEngine;

namespace Com.IxlaVex.Rope {
	/// <summary>
	/// Base of the game's popups: a popup is shown while its object is active.
	/// </summary>
	public abstract class Popup : MonoBehaviour {
		public void Close() {
			gameObject.SetActive(false);
		}
	}
}
