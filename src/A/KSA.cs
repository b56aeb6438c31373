using System;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Marks a string field that holds the name of an entry picked from a list (a tint gradient,
    /// an opacity source).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class KSA : PropertyAttribute
    {
    }
}
