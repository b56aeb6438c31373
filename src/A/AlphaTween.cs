/*
 * A component that holds only a serialized string identifier for an opacity source.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class AlphaTween : MonoBehaviour
    {
        [KSA]
        public string MyUIOpacitySourceId;
    }
}
