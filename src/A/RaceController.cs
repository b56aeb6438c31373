using UnityEngine;

namespace A
{
    /// <summary>
    /// The race scene's controller: race speed, spectator places on the grid and the players'
    /// offset along the track spline.
    /// </summary>
    public sealed class RaceController : MonoBehaviour
    {
        public float Speed { get; private set; } = 1f;
        public int SplinePlayerOffset { get; private set; }

        public void SetSpeed(float speed)
        {
            Speed = speed;
        }

        /// <summary>
        /// Places the spectators, the children of root, one grid spacing apart along x.
        /// </summary>
        public void MoveSpectatorsToPositions(float gridSpacing, Transform root)
        {
            for (var i = 0; i < root.childCount; i++)
            {
                root.GetChild(i).localPosition = new Vector3(i * gridSpacing, 0f, 0f);
            }
        }

        public void AssignSplinePlayerOffsets(int offset)
        {
            SplinePlayerOffset = offset;
        }
    }
}
