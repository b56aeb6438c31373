using System;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Timer for a batch of TotalAmount equal units that finish one after another from StartTime.
    /// OA must be called with the game logic before any time-based member is read. A StartTime of
    /// zero marks the timer as not started.
    /// </summary>
    public sealed class YNF : TNF
    {
        private HNF _gameLogic;

        [Json]
        public long StartTime { get; private set; }

        [Json]
        public long UnitDuration { get; private set; }

        [Json]
        public int UnitSkipCost { get; private set; }

        [Json]
        public int TotalAmount { get; private set; }

        public long TA
        {
            get { return StartTime + FullDuration; }
        }

        public long FullDuration
        {
            get { return UnitDuration * TotalAmount; }
        }

        public int FullSkipCost
        {
            get { return UnitSkipCost * TotalAmount; }
        }

        public long UA
        {
            get { return Math.Max(TA - _gameLogic.Time, 0); }
        }

        /// <summary>
        /// The cost falls with the remaining time, rounded to the nearest gem, and stays at least
        /// one while there is a cost at all.
        /// </summary>
        public int CurrentSkipCost
        {
            get
            {
                return FullSkipCost > 0
                    ? Math.Max((int) ((FullSkipCost * UA + FullDuration / 2) / FullDuration), 1)
                    : 0;
            }
        }

        public bool CanSkip
        {
            get { return _gameLogic.Time < TA && _gameLogic.Gems >= CurrentSkipCost; }
        }

        public bool CanDecrementTotalAmount
        {
            get { return TotalAmount > CompletedAmount + 1; }
        }

        public bool CanCollect
        {
            get { return CompletedAmount > 0; }
        }

        public bool Active
        {
            get { return StartTime > 0; }
        }

        public int CompletedAmount
        {
            get { return Math.Max(0, Math.Min(TotalAmount, (int) ((_gameLogic.Time - StartTime) / UnitDuration))); }
        }

        public bool Finished
        {
            get { return _gameLogic.Time >= TA; }
        }

        public void OA(HNF gameLogic)
        {
            _gameLogic = gameLogic;
        }

        public void XA(long unitDuration, int unitSkipCost, long startTimeOffset = 0)
        {
            TotalAmount = 1;
            StartTime = _gameLogic.Time + startTimeOffset;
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
        /// Removes completed units and moves StartTime past them, so the units left keep their end
        /// times.
        /// </summary>
        public void DA(int amount)
        {
            XUF.GA(CompletedAmount >= amount);
            TotalAmount -= amount;
            StartTime += UnitDuration * amount;
        }

        public void NA()
        {
            // The cost is read before StartTime moves, because it drops once the timer is done.
            if (!_gameLogic.PA.JA(GameLogicModifier.FreeSkipTimers))
            {
                _gameLogic.PF(-CurrentSkipCost);
            }

            StartTime = _gameLogic.Time - FullDuration;
        }

        public void PA()
        {
            StartTime = 0;
        }
    }
}
