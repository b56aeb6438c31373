using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace A
{
    /// <summary>
    /// The racing game's settings (NR) and the synced character choice.
    /// </summary>
    public sealed class SPR : MonoBehaviour
    {
        public Settings NR = new Settings();
        public readonly StrongBox<string> SelectedCharacter = new StrongBox<string>();

        public event Action VR;
        public event Action CharactersVariableChanged;

        public sealed class Settings
        {
            public TournamentSettings SR = new TournamentSettings();
            public TournamentSettings ZR = new TournamentSettings();
            public LotterySettings TR = new LotterySettings();
            public List<Avatar> MR = new List<Avatar>();
            public Characters DR = new Characters();
            public string OR;
            public int MaxLevel;
            public Dictionary<string, LevelReward> LevelRewards = new Dictionary<string, LevelReward>();
        }

        /// <summary>
        /// What reaching a level unlocks (Name).
        /// </summary>
        public sealed class LevelReward
        {
            public float Level;
            public string Name;
        }

        /// <summary>
        /// I is the level that unlocks the tournaments (and the cost shown with it), AR the price of a
        /// rematch, VR whether invites are on.
        /// </summary>
        public sealed class TournamentSettings
        {
            public int I;
            public int AR;
            public bool VR;
        }

        public sealed class LotterySettings
        {
            public List<int> I = new List<int>();
            public int RR;
        }

        public sealed class Avatar
        {
            public Sprite GV;
            public VXR GA;
        }

        public sealed class Characters
        {
            public Dictionary<string, DPR> Definitions = new Dictionary<string, DPR>();

            public DPR AR(string id)
            {
                return Definitions[id];
            }
        }
    }
}
