/*
 * Empty sealed Unity PropertyAttribute; a marker holding no data or logic.
 */
#nullable enable
using UnityEngine;

namespace Backtrace.Unity.Common
{
    public sealed class ReadOnlyAttribute : PropertyAttribute { }
}
