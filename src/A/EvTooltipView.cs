using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// A button's scale animation, played by its animator.
	/// </summary>
	public static class EvTooltipView
	{
		public static void MakeBaseScaleAnimation(Button button)
		{
			button.animator.enabled = true;
		}

		public static void MakeNoScaleAnimation(Button button)
		{
			button.animator.enabled = false;
			button.transform.localScale = Vector3.one;
		}
	}
}
