using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class DRA : MonoBehaviour
    {
        public GameObject I;
        /// <summary>
        /// Degrees per second of unscaled time, so -180 gives half a turn per second, even while
        /// paused.
        /// </summary>
        public float Z = -180f;

        [UsedImplicitly]
        private void Update()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            I.transform.Rotate(0f, 0f, Z * Time.unscaledDeltaTime);
        }
    }
}
