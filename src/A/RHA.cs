/*
 * Holds timing state for a countdown. StartTimer stamps the current environment time and stores
 * the duration, and the end time and remaining time are derived from these. SetEnvironment must
 * run before StartTimer or UA, because both read _Environment.Time.
 */
using JetBrains.Annotations;

namespace A
{
    public sealed class RHA : TNF
    {
        public RHA()
        {
        }

        private WNF _Environment;

        public long StartTime { get; private set; }
        public long UnitDuration { get; private set; }
        public int UnitSkipCost { get; private set; }
        public int TotalAmount { get; private set; }

        /// <summary>
        /// End time, for example a start of 100 with a duration of 50 gives 150.
        /// </summary>
        public long TA
        {
            get { return StartTime + FullDuration; }
        }

        public long FullDuration { get; private set; }
        public int FullSkipCost { get; private set; }

        public long UA
        {
            // Remaining time, clamped at 0. At time 120 that timer has 30 left, and at 170 it has
            // 0.
            get { return System.Math.Max(TA - _Environment.Time, 0L); }
        }

        public int CurrentSkipCost { get; private set; }
        public bool CanSkip { get; private set; }
        public bool CanDecrementTotalAmount { get; private set; }
        public bool CanCollect { get; private set; }

        public bool Active { get; private set; }
        public int CompletedAmount { get; private set; }
        public bool Finished { get; private set; }

        public void SetEnvironment(WNF environment)
        {
            _Environment = environment;
        }

        public void StartTimer(long duration)
        {
            StartTime = _Environment.Time;
            FullDuration = duration;
        }
    }
}
