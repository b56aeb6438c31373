using UnityEngine;

namespace A
{
    public sealed partial class UTR
    {
        /// <summary>
        /// The lottery's view. DA is set while a draw runs; VV binds it to the lottery and its
        /// services, LA refreshes it when the lottery resumes and PA when the settings change. (The
        /// name XNA is also a main-program class, so the racing one stands inside UTR.)
        /// </summary>
        public sealed class XNA : MonoBehaviour
        {
            public bool DA;
            public UTR Lottery;
            public TER Screens;
            public FTR Sound;
            public IHR Session;
            public OHR Player;
            public SPR Settings;

            public void VV(UTR lottery, TER screens, FTR sound, IHR session, OHR player, SPR settings, IHR raceSession)
            {
                Lottery = lottery;
                Screens = screens;
                Sound = sound;
                Session = session;
                Player = player;
                Settings = settings;
            }

            public void LA()
            {
            }

            public void PA()
            {
            }
        }
    }
}
