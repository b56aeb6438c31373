/*
 * Empty sealed Unity PropertyAttribute, acting as a marker with no data.
 */
#nullable enable
using UnityEngine;

namespace Backtrace.Unity.Common
{
    public sealed class RuntimeInitializeOnLoadAttribute : PropertyAttribute { }
}
