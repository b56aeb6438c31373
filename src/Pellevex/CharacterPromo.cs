using System;
using UnityEngine;

namespace Pellevex
{
    /// <summary>
    /// One promoted character: its text key, colours, portraits, badges and the lives it comes with.
    /// </summary>
    [Serializable]
    public sealed class CharacterPromo
    {
        public string Identifier;
        public CharacterPromoColorScheme Scheme;
        public Sprite UnlockedPortrait;
        public Sprite LockedPortrait;
        public int TopBadgesInitial;
        public int BottomBadgesInitial;
        public int LivesCount;

        public Sprite Portrait(bool unlocked)
        {
            return unlocked ? UnlockedPortrait : LockedPortrait;
        }
    }
}
