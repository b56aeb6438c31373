/*
 * Declares a component that adds no fields or methods to MonoBehaviour.
 */
using UnityEngine;

namespace A
{
    public sealed class FHR : MonoBehaviour
    {    }
}
