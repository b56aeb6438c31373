using P31.Meter.LoadScripts;

namespace A
{
    /// <summary>
    /// Choosing the opponent (KM) of a friendly race.
    /// </summary>
    public sealed class PTR : DER
    {
        public override string BW => "FriendlyTournamentCharacterSelection";
        public override bool XW => true;
        public override bool SW => true;
        public override QER LW => QER.Basic;

        public BBR KM;
    }
}
