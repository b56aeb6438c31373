using UnityEngine;

namespace A
{
	/// <summary>
	/// Keeps a target object active according to a toggle state.
	/// </summary>
	public sealed class ActiveToggle : MonoBehaviour
	{
		// Object activated by the toggle.
		public GameObject Target;

		// Current toggle state.
		public bool IsOn;

		/// <summary>
		/// Change the toggle state and the target activation.
		/// </summary>
		/// <param name="isOn">The new state.</param>
		public void SetOn(bool isOn)
		{
			IsOn = isOn;
			// The stored state and the target activation are set together so they cannot disagree.
			Target.SetActive(IsOn);
		}
	}
}
