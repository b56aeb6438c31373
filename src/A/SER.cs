using P31.Meter.LoadScripts;

namespace A
{
    public sealed class SER : DER
    {
        public override string BW => "CoinPromo";
        public override bool XW => true;
        public override bool SW => true;
        public override QER LW => QER.Basic;
    }
}
