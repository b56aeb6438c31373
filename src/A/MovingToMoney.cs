using UnityEngine;

namespace A
{
    /// <summary>
    /// Icons that fly from this object's position to TargetTransform in FlightSeconds: toward the
    /// counter for income, away from it for spending.
    /// </summary>
    public sealed class MovingToMoney : MonoBehaviour
    {
        public bool IsIncome;
        public float FlightSeconds;
        public Transform TargetTransform;

        public float LaunchSeconds { get; private set; }
        public int Count { get; private set; }
        public float Scale { get; private set; }

        /// <summary>
        /// Launches count icons of the scale over launchSeconds; show makes them visible.
        /// </summary>
        public void BoostMoving(float launchSeconds, int count, float scale, bool show)
        {
            LaunchSeconds = launchSeconds;
            Count = count;
            Scale = scale;
            gameObject.SetActive(show);
        }
    }
}
