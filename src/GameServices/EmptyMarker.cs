/*
 * Declares a sealed class that has no fields or methods.
 */
using System.Runtime;
using UnityEngine;

namespace GameServices {
    public sealed class EmptyMarker {
    }
}
