using UnityEngine;

namespace A
{
	/// <summary>
	/// The coin promotion's state: whether it is highlighted and whether it has been shown.
	/// </summary>
	public sealed class TGV : MonoBehaviour
	{
		public bool IsHighlighted;

		public bool PromoShown { get; private set; }

		public void ShowPromo()
		{
			PromoShown = true;
		}
	}
}
