using System;

namespace Pellevex
{
    /// <summary>
    /// The starter offer: its settings, when it ends, and whether it is limited. ShowInfo raises
    /// InfoShown for whoever presents the offer's details.
    /// </summary>
    public sealed class RaldeNoOffersManager
    {
        public OfferSettings Settings;
        public DateTime EndTime;
        public bool IsLimited;

        public event Action InfoShown;

        /// <summary>
        /// Seconds until the offer ends, never below zero.
        /// </summary>
        public double GetFinishingTimeLeft()
        {
            return Math.Max(0d, (EndTime - DateTime.UtcNow).TotalSeconds);
        }

        public void ShowInfo()
        {
            if (InfoShown != null)
                InfoShown();
        }

        public sealed class OfferSettings
        {
            public int IndexOfCharacter;
            public string IdOfTierCharacter;
            public string IdOfTierExtraLives;
        }
    }
}
