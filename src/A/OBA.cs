using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// The fog image behind the startup logo; its sprite comes from the shared state package.
	/// </summary>
	public sealed class OBA:Image
	{
		/// <summary>The fog sprite shown.</summary>
		public Sprite Z{get{return sprite;}set{sprite = value;}}
	}
}
