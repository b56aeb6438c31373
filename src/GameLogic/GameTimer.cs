/*
 * Timer state for a batch of equal units, stored as start time, unit duration, per-unit skip cost
 * and count. All progress values are computed from the game clock reached through _data. Callers
 * start a one-unit batch with XA, grow or shrink it with LA and QA, take finished units off the
 * front with DA, finish at once with NA, and stop with PA.
 */
using System;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Timer for a batch of TotalAmount equal units that finish one after another from StartTime.
    /// OA must be called with the game data before any time-based member is read.
    /// </summary>
    public sealed class GameTimer : TNF
    {
        /// <summary>
        /// A StartTime of zero marks the timer as inactive; Active and PA rely on this value.
        /// </summary>
        public static long NotStarted = 0;

        /// <summary>
        /// Not serialized; it must be set again through OA after the timer is read from JSON.
        /// </summary>
        private HNF _data;

        [Json]
        public long StartTime { get; private set; }

        [Json]
        public long UnitDuration { get; private set; }

        [Json]
        public int UnitSkipCost { get; private set; }

        [Json]
        public int TotalAmount { get; private set; }

        public GameTimer()
        {
        }

        public long TA { get { return StartTime + FullDuration; } }

        public long FullDuration { get { return UnitDuration * TotalAmount; } }

        public int FullSkipCost { get { return UnitSkipCost * TotalAmount; } }

        public long UA { get { return Math.Max(TA - _data.Time, 0); } }

        /// <summary>
        /// Proportional share of the full skip cost, rounded to the nearest whole and never below
        /// 1. Example: 3 units at 100 s and 10 gems each, with 150 s left, give (30*150 + 150) /
        /// 300 = 15. With 0 s left it still gives 1.
        /// </summary>
        public int CurrentSkipCost
        {
            get
            {
                return FullSkipCost > 0
                    ? Math.Max((int)((FullSkipCost * UA + FullDuration / 2) / FullDuration), 1)
                    : 0;
            }
        }

        public bool CanSkip
        {
            get { return _data.Time < TA && _data.Gems >= CurrentSkipCost; }
        }

        /// <summary>
        /// Keeps at least one unit beyond those already completed, so shrinking never drops the
        /// batch to only finished units.
        /// </summary>
        public bool CanDecrementTotalAmount { get { return TotalAmount > CompletedAmount + 1; } }

        public bool CanCollect { get { return CompletedAmount > 0; } }

        public bool Active { get { return StartTime > 0; } }

        /// <summary>
        /// Clamped to 0..TotalAmount, so a start set in the future by XA's offset reads as zero
        /// done.
        /// </summary>
        public int CompletedAmount { get { return Math.Max(0, Math.Min(TotalAmount, (int)((_data.Time - StartTime) / UnitDuration))); } }

        public bool Finished { get { return _data.Time >= TA; } }

        public void OA(HNF data)
        {
            _data = data;
        }

        /// <summary>
        /// Always resets to a single unit. A positive offset delays the start and therefore every
        /// finish time.
        /// </summary>
        public void XA(long unitDuration, int unitSkipCost, long startTimeOffset = 0)
        {
            TotalAmount = 1;
            StartTime = _data.Time + startTimeOffset;
            UnitDuration = unitDuration;
            UnitSkipCost = unitSkipCost;
        }

        public void LA()
        {
            TotalAmount += 1;
        }

        public void QA()
        {
            XUF.GA(CanDecrementTotalAmount);
            TotalAmount -= 1;
        }

        /// <summary>
        /// Removes finished units from the front and moves StartTime forward to match, so TA stays
        /// put. Example: start 1000, 100 s units, 5 total, now 1250. DA(2) leaves 3 units from
        /// 1200, still ending at 1500.
        /// </summary>
        public void DA(int amount)
        {
            XUF.GA(CompletedAmount >= amount);
            TotalAmount -= amount;
            StartTime += UnitDuration * amount;
        }

        public void NA()
        {
            // The cost is taken before StartTime moves, because moving it first would drop UA to
            // zero and the cost to its floor of 1.
            if (!_data.TutorialsState.JA(GameLogicModifier.FreeSkipTimers)) {
                _data.PF(-CurrentSkipCost);
            }
            // Back-dates the start so TA equals now and every unit counts as completed.
            StartTime = _data.Time - FullDuration;
        }

        public void PA()
        {
            // Zero StartTime makes Active false.
            StartTime = 0;
        }
    }
}
