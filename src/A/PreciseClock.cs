using System.Diagnostics;

namespace A
{
    /// <summary>
    /// Seconds since the clock was first used, from a high-resolution timer.
    /// </summary>
    public sealed class PreciseClock
    {
        public static readonly PreciseClock Instance = new PreciseClock();

        private readonly Stopwatch m_Stopwatch = Stopwatch.StartNew();

        public double Seconds => m_Stopwatch.Elapsed.TotalSeconds;
    }
}
