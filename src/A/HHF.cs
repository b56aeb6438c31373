using System;
using UnityEngine;

namespace A
{
    /// <summary>
    /// A leaderboard row: the player (Z), its avatar (AA), its place starting at 1 (FA) and what
    /// selecting the row does with the player's id (IA).
    /// </summary>
    public class HHF
    {
        public VNF Z;
        public Sprite AA;
        public int FA;
        public Action<string> IA;
    }
}
