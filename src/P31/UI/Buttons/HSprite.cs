using UnityEngine;
using UnityEngine.UI;

namespace P31.UI.Buttons
{
	/// <summary>
	/// A button's sprite with a second colour kept beside its own.
	/// </summary>
	public sealed class HSprite : Image
	{
		public Color DisabledColor;
	}
}
