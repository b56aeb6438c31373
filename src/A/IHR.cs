using UnityEngine;

namespace A
{
    /// <summary>
    /// The race about to start: TR is its stake, and RA is told once its scene has loaded.
    /// </summary>
    public sealed class IHR : MonoBehaviour
    {
        public int TR;

        public void RA()
        {
        }
    }
}
