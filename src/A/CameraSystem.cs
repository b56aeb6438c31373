using UnityEngine;

namespace A
{
    /// <summary>
    /// Camera framing of the starting grid: the grid spacing it frames and its zoom.
    /// </summary>
    public sealed class CameraSystem : MonoBehaviour
    {
        public float GridSpacing;
        public float ZoomLevel = 1f;

        public void ResetCamera()
        {
            GridSpacing = 0f;
            ZoomLevel = 1f;
        }
    }
}
