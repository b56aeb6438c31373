/*
 * Marker attribute on string fields that name a tint gradient; it carries no data.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Core {

    public sealed class GradientNameAttribute : PropertyAttribute
    {
    }
}
