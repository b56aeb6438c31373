/*
 * An empty Unity component class, HPR, with no members at all.
 */
using UnityEngine;

namespace A
{
    public sealed class HPR : MonoBehaviour
    {    }
}
