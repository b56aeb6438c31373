using System;
using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Picks one recurring offer per fixed cycle, counting cycles from the configured reference
    /// date.
    /// </summary>
    public sealed class FRI
    {
        [Json] private int _index;
        [Json] public YNF Timer;
        [Json(Optional = true)] public bool CurrentOfferPurchased;

        private HNF _gameLogic;
        private TCI _config;
        private List<MCI> _offers;

        public bool AA
        {
            get { return !Timer.Finished && !CurrentOfferPurchased; }
        }

        public string FA
        {
            get { return Timer.Finished || CurrentOfferPurchased ? string.Empty : _offers[Math.Min(_index, _offers.Count - 1)].Id; }
        }

        public void IA(HNF gameLogic, List<MCI> offers, bool isNew)
        {
            if (isNew)
            {
                Timer = new YNF();
            }

            _gameLogic = gameLogic;
            _config = _gameLogic.Config.Shop.RecurringOffers;
            _offers = offers;
            Timer.OA(_gameLogic);
        }

        public void JA()
        {
            // Nothing rotates while an offer runs, or when no recurring offer is configured.
            if (!Timer.Finished || _offers.Count == 0)
            {
                return;
            }

            long sinceReferenceDate = _gameLogic.Time - _config.ReferenceDate;
            long completedCycles = sinceReferenceDate / _config.Timeout;
            long positionInCurrentCycle = sinceReferenceDate % _config.Timeout;
            _index = (int) (completedCycles % _offers.Count);
            // The timer counts from the start of the cycle; past Duration the cycle is in its gap
            // and no offer is active.
            Timer.XA(_config.Duration, 0, -positionInCurrentCycle);
            CurrentOfferPurchased = false;
        }
    }
}
