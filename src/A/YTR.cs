using P31.Meter.LoadScripts;

namespace A
{
    public sealed class YTR : DER
    {
        public override string BW => "Home";
        public override bool XW => true;
        public override bool SW => true;
        public override QER LW => QER.Basic;
    }
}
