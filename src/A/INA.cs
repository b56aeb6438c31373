/*
 * Value type pairing a Unity Sprite icon with a LocalizedText description.
 */
using UnityEngine;

namespace A
{
    public struct INA
    {
        public Sprite   Icon;
        public LocalizedText Info;
    }
}
