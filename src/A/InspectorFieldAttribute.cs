/*
 * Unity PropertyAttribute with no settings, serving only as a marker on fields.
 */
using UnityEngine;

namespace A
{
    public sealed class InspectorFieldAttribute : PropertyAttribute
    {
        public InspectorFieldAttribute()
        {
        }
    }
}
