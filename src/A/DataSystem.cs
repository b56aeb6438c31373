using System;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Holds the game configuration and the player's settings.
    /// </summary>
    public sealed class DataSystem : MonoBehaviour
    {
        public RXV Config = new RXV();
        public PlayerSettings Settings = new PlayerSettings();

        public event Action DataLoaded;

        public sealed class PlayerSettings
        {
            public bool MusicOn = true;
            public bool SoundEffectsOn = true;
            public bool SocialOnboardDeclined;
        }
    }
}
