using System;
using System.Collections.Generic;
using UnityEngine;

namespace A
{
    /// <summary>
    /// The characters and features the player has unlocked, and the server's clock (seconds since
    /// 1970).
    /// </summary>
    public sealed class PlayerProgress : MonoBehaviour
    {
        public HashSet<string> UnlockedCharacters = new HashSet<string>();
        public HashSet<string> OpenFeatures = new HashSet<string>();

        public bool IsCharacterUnlocked(string code)
        {
            return UnlockedCharacters.Contains(code);
        }

        public bool IsFeatureOpen(string feature)
        {
            return OpenFeatures.Contains(feature);
        }

        public long GetCurrentTimeUTC()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
