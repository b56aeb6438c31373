using System;
using System.Collections.Generic;
using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Rotates a list of timed products one after another on a repeating cycle, or shows the
    /// active event's lottery while an event runs.
    /// </summary>
    public sealed class ARI : MEI
    {
        [Json]
        private YNF _timer;

        [Json(Optional = true)]
        private EventId _associatedEvent;

        private HNF _gameLogic;
        private List<UCI> _products;
        private long _totalDuration;
        private bool _isEvent;

        [Json]
        public int Index { get; private set; }

        [Json]
        public bool NewProductSeen { get; private set; }

        [Json]
        public int CurrentLimit { get; private set; }

        public TNF CA
        {
            get { return _timer; }
        }

        /// <summary>
        /// Clamped so an out-of-range Index still resolves to the last product.
        /// </summary>
        private string Id
        {
            get { return _products[Math.Min(Index, _products.Count - 1)].ProductId; }
        }

        public OCI EA
        {
            get
            {
                return _associatedEvent != EventId.None
                    ? _gameLogic.Config.Shop.LotteriesByEvent[_associatedEvent]
                    : _gameLogic.Config.Shop.Products[Id];
            }
        }

        public int RA
        {
            get { return CurrentLimit; }
        }

        /// <summary>
        /// Zero or negative LimitPerCycle means no limit.
        /// </summary>
        public bool HA
        {
            get { return _products[Index].LimitPerCycle > 0; }
        }

        public bool GA
        {
            get { return HA && RA == 0; }
        }

        /// <summary>
        /// A loaded state keeps its saved Index, timer and limit; only a new one starts at the
        /// first product with a full limit.
        /// </summary>
        public void SA(HNF gameLogic, List<UCI> products, bool isNew, bool isEvent)
        {
            _gameLogic = gameLogic;
            _products = products;
            _isEvent = isEvent;
            _totalDuration = 0;
            foreach (UCI product in _products)
            {
                _totalDuration += product.Duration;
            }

            if (_timer == null)
            {
                _timer = new YNF();
            }

            _timer.OA(_gameLogic);

            if (isNew)
            {
                Index = 0;
                _timer.XA(_products[Index].Duration, 0);
                CurrentLimit = _products[Index].LimitPerCycle;
                NewProductSeen = true;
            }
        }

        public void WA()
        {
            INF activeEvent = _gameLogic.TF;
            if (_isEvent && activeEvent != null && _associatedEvent != activeEvent.Id)
            {
                // The event's lottery stays until one tick after the event ends.
                _associatedEvent = activeEvent.Id;
                _timer = new YNF();
                _timer.OA(_gameLogic);
                long totalDuration = activeEvent.EndTime - activeEvent.StartTime;
                long remainingDuration = activeEvent.EndTime + 1 - _gameLogic.Time;
                _timer.XA(totalDuration, 0, remainingDuration - totalDuration);
                CurrentLimit = 0;
                NewProductSeen = false;
                return;
            }

            if (!_timer.Finished)
            {
                return;
            }

            // Skips every product whose time passed while the game was not updated.
            long startTimeOffset = (_gameLogic.Time - _timer.TA) % _totalDuration;
            while (startTimeOffset >= 0)
            {
                Index = (Index + 1) % _products.Count;
                startTimeOffset -= _products[Index].Duration;
            }

            _associatedEvent = EventId.None;
            _timer = new YNF();
            _timer.OA(_gameLogic);
            _timer.XA(_products[Index].Duration, 0, -(startTimeOffset + _products[Index].Duration));
            CurrentLimit = _products[Index].LimitPerCycle;
            NewProductSeen = false;
        }

        public void TA()
        {
            NewProductSeen = true;
        }

        /// <summary>
        /// Never lets the limit go below zero.
        /// </summary>
        public void UA()
        {
            if (CurrentLimit <= 0)
            {
                return;
            }

            CurrentLimit--;
        }
    }
}
