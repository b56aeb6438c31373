/*
 * An empty MonoBehaviour; it declares no fields or methods.
 */
#region using

using UnityEngine;

#endregion

namespace A
{
    public sealed class ZFF : MonoBehaviour
    {
    }
}
