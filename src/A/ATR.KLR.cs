using UnityEngine;

namespace A
{
    public sealed partial class ATR
    {
        /// <summary>
        /// The global tournament room's view: DR shows while a race loads, IR while the room is
        /// refreshed or results are sent; GA binds it and UA refreshes it. (The name KLR is also the
        /// tournament screen in KLR.cs, so the room's view stands inside ATR.)
        /// </summary>
        public sealed class KLR : MonoBehaviour
        {
            public GameObject DR;
            public GameObject IR;
            public ATR Room;
            public FTR Sound;
            public TER Screens;
            public SPR Settings;
            public OHR Player;
            public FacebookLoginHelper Facebook;

            public void GA(ATR room, FTR sound, TER screens, SPR settings, OHR player, FacebookLoginHelper facebook)
            {
                Room = room;
                Sound = sound;
                Screens = screens;
                Settings = settings;
                Player = player;
                Facebook = facebook;
            }

            public void UA()
            {
            }
        }
    }
}
