/*
 * A button component whose only content is a shop section enum with one member.
 */
using UnityEngine;

namespace P31.UI.Buttons
{
	public sealed class CenterButton : MonoBehaviour
	{
		public enum ShopSection
		{
			Lives
		}
	}
}
