using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// A tournament as the player sees it: its owner, the rounds of its participants, the own
    /// position and avatar, and when the prize can be claimed (server clock seconds).
    /// </summary>
    public sealed class SessionState
    {
        public bool IsParticipant;
        public bool IsEnded;
        public TournamentResult Owner = new TournamentResult();
        public int OwnAvatar;
        public int OwnPosition;
        public long ClaimTimeUTC;
        public List<TournamentResult> ParticipantRounds = new List<TournamentResult>();
    }
}
