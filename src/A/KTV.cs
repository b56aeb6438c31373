using System;
using Support;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Notifications: FV passes the server's notices on, and YV shows one to the player.
	/// </summary>
	public sealed class KTV : MonoBehaviour
	{
		public enum EventType
		{
			Z,
		}

		public event Action<SGNotificationType> FV;

		public EventType Type { get; private set; }
		public EQF Message { get; private set; }
		public string Feature { get; private set; }
		public DialogImage Image { get; private set; }

		public void YV(EventType type, EQF message, string feature, DialogImage image)
		{
			Type = type;
			Message = message;
			Feature = feature;
			Image = image;
		}
	}
}
