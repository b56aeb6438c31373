/*
 * An empty component; it holds no data and runs nothing.
 */
using UnityEngine;

namespace A
{
    public sealed class MSR : MonoBehaviour
    {    }
}
