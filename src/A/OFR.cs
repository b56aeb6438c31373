using System;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Server notifications (VR) and the local notifications the player is offered.
    /// </summary>
    public sealed class OFR : MonoBehaviour
    {
        public enum EventType
        {
            Z
        }

        public event Action<Support.SGNotificationType> VR;

        public void JR(EventType type, LocalizedText message, string name, DialogImage image)
        {
        }

        public void UR()
        {
        }

        public void GR()
        {
        }
    }
}
