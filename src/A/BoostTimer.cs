using System;

namespace A
{
    /// <summary>
    /// A boost that runs for Duration seconds from its activation. PendingTime is set while an
    /// activation waits for its ad.
    /// </summary>
    public sealed class BoostTimer
    {
        public int Duration;
        public bool Available = true;
        public float PendingTime;

        private DateTime m_EndTime;

        public TimeSpan RemainingTime => m_EndTime - DateTime.UtcNow;
        public bool Active => RemainingTime > TimeSpan.Zero;

        public void Activate()
        {
            PendingTime = 0f;
            m_EndTime = DateTime.UtcNow.AddSeconds(Duration);
        }
    }
}
