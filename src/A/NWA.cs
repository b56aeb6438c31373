/*
 * Declares a Unity component class with no members of its own.
 */
using UnityEngine;

namespace A
{
    public sealed class NWA : MonoBehaviour
    {
    }
}
