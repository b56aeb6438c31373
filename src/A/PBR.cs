using System.Collections.Generic;
using System.Linq;

namespace A
{
    /// <summary>
    /// A tournament room: its arena, owner, entries and times (server clock seconds).
    /// </summary>
    public sealed class PBR
    {
        /// <summary>
        /// Stands in when no room is selected.
        /// </summary>
        public static readonly PBR MR = new PBR();

        public string I;
        public Arena NR = new Arena();
        public int RR;
        public string AR;
        public string OwnerName;
        public List<GBR> UR = new List<GBR>();
        public long JR;
        public long OR;
        public TournamentRoomState DR;
        public int OwnPosition;
        public float OwnTime;
        public bool KR;
        public bool LR;
        public bool GR;
        public bool HR;
        public bool NA;
        public bool VA;
        public bool Z;
        public bool RecentlyClosed;

        public PBR()
        {
        }

        /// <summary>
        /// A placeholder room, which the list shows as the room to join.
        /// </summary>
        public PBR(TournamentRoomState state, long closeTime, string id)
        {
            DR = state;
            OR = closeTime;
            I = id;
            KR = true;
            LR = true;
        }

        public sealed class Arena
        {
            public string I;
        }

        /// <summary>
        /// The room's contents as text; with all set, the entries are listed too.
        /// </summary>
        public string AA(bool all)
        {
            var text = string.Join("|", I, NR.I, DR, JR, OR, OwnPosition, GR);
            return all ? text + "|" + string.Join("|", UR.Select(entry => entry.I + ":" + entry.RR)) : text;
        }
    }
}
