using System;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Tells XV's listeners when the game has been paused, and for how long.
	/// </summary>
	public sealed class BLV : MonoBehaviour
	{
		public enum PauseLength
		{
		}

		public event Action<PauseLength> XV;
	}
}
