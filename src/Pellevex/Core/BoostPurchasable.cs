using System;

namespace Pellevex.Core
{
    /// <summary>
    /// A timed boost: Activate starts it for the options' duration; it is active until then.
    /// </summary>
    public sealed class BoostPurchasable
    {
        public BoostOptions Options;
        public bool IsAvailable;
        public int NumberOfUnprocessedTransactions;
        public DateTime ActiveUntil;

        public bool IsActive
        {
            get { return DateTime.UtcNow < ActiveUntil; }
        }

        /// <summary>
        /// Seconds the boost still runs, never below zero.
        /// </summary>
        public double TimeLeft
        {
            get { return Math.Max(0d, (ActiveUntil - DateTime.UtcNow).TotalSeconds); }
        }

        public void Activate()
        {
            ActiveUntil = DateTime.UtcNow.AddSeconds(Options.Duration);
        }
    }
}
