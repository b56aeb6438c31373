using P31.Meter.LoadScripts;

namespace A
{
    public sealed class ITR : DER
    {
        public override string BW => "CharacterScreen";
        public override bool XW => true;
        public override bool SW => true;
        public override QER LW => QER.Basic;
    }
}
