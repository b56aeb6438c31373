using UnityEngine;

namespace A
{
	/// <summary>
	/// Base of the dialog contents; GameManager is the screen manager that goes back from them.
	/// </summary>
	public abstract class OUV : MonoBehaviour
	{
		protected static TER GameManager => SystemManager.GetSystem<TER>();

		/// <summary>
		/// Plays the tap and goes back from the dialog.
		/// </summary>
		protected void NotifyShowPromoDialog()
		{
			Sounds.Play(SoundType.Tap);
			GameManager.ResumeParent();
		}
	}
}
