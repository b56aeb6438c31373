/*
 * A component with no fields or methods, only its type.
 */
using UnityEngine;

namespace A
{
    public sealed class MPR : MonoBehaviour
    {    }
}
