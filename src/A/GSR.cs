/*
 * A component whose only method, WA, has an empty body.
 */
using UnityEngine;

namespace A
{
    public sealed class GSR : MonoBehaviour
    {
        public void WA()
        {
        }
    }
}
