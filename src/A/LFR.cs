/*
 * A component that holds a single sprite field, OR, for Unity to serialize.
 */
using UnityEngine;

namespace A
{
    public sealed class LFR : MonoBehaviour
    {
        public Sprite OR;
    }
}
