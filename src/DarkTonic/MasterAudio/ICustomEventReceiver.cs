/*
 * Contract for components that receive named custom events together with a Vector3 origin point.
 * It covers a subscription check, registering and unregistering, a check for illegal events, and
 * listing the AudioEventGroup entries.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio {
public interface ICustomEventReceiver {
	void CheckForIllegalCustomEvents();
	void ReceiveEvent(string customEventName, Vector3 originPoint);
	bool SubscribesToEvent(string customEventName);
	void RegisterReceiver();
	void UnregisterReceiver();
	IList<AudioEventGroup> GetAllEvents();
}
}
