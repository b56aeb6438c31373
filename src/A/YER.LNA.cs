using System;

namespace A
{
    public sealed partial class YER
    {
        /// <summary>
        /// The missions popup.
        /// (The name LNA is also a main-program class, so the racing one stands inside YER.)
        /// </summary>
        public sealed class LNA : RLR
        {
            public OHR Connection;
            public PFR CurrencyManager;
            public JBR Missions;
            public FTR Sound;
            public Action OnClose;

            public void Config(OHR connection, PFR currencyManager, JBR missions, FTR sound, Action onClose)
            {
                Connection = connection;
                CurrencyManager = currencyManager;
                Missions = missions;
                Sound = sound;
                OnClose = onClose;
            }
        }
    }
}
