using System;
using P31.Meter.LoadScripts;

namespace A
{
    /// <summary>
    /// The friendly tournaments: the room the player is in (BJ) and how many are running (WO).
    /// </summary>
    public sealed class FER : DER
    {
        public override string BW => "FriendlyTournamentList";
        public override bool XW => true;
        public override bool SW => true;
        public override QER LW => QER.Basic;

        public PBR Room = PBR.MR;
        public bool YJ;
        public int ActiveCount;

        /// <summary>
        /// Reloads the friendly tournaments; the racing game's server is not in this tree, so nothing
        /// is reloaded and the callback is not called.
        /// </summary>
        public void AO(Action reloaded, bool ignoreTime)
        {
        }

        public PBR BJ()
        {
            return Room;
        }

        public int WO()
        {
            return ActiveCount;
        }
    }
}
