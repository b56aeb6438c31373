/*
 * Keeps the player's tournament session and the chosen hero and trail as public fields. Each
 * nested object is created up front, so the session's state is there before any tournament data
 * arrives.
 */
using System.Collections.Generic;
using UnityEngine;

namespace A
{
    /// <summary>
    /// The tournament the player is in (Session) and the chosen hero and trail.
    /// </summary>
    public sealed class TournamentState : MonoBehaviour
    {
        public Heroes heroes = new Heroes();
        public Trails trails = new Trails();
        public TournamentSession Session = new TournamentSession();

        public void Claim()
        {
        }

        public void ShowChooseHeroScreen()
        {
        }

        public void ShowChooseTrailScreen()
        {
        }

        public sealed class Heroes
        {
            public string SelectedCharacterName;
            public Dictionary<string, CharacterDescriptionItem> Characters = new Dictionary<string, CharacterDescriptionItem>();

            /// <summary>
            /// Throws KeyNotFoundException for a code not in Characters.
            /// </summary>
            public CharacterDescriptionItem getCharacter(string code)
            {
                return Characters[code];
            }
        }

        public sealed class Trails
        {
            public string SelectedTrailName;
        }

        public sealed class TournamentSession
        {
            public bool IsWaitingClaim;
            public SessionState State = new SessionState();

            /// <summary>
            /// Returns the same SessionState instance each time, so changes made through it are
            /// seen by every holder.
            /// </summary>
            public SessionState GetState()
            {
                return State;
            }
        }
    }
}
