/*
 * Lottery ticket view descriptor: named LotteryTicket, fullscreen, blocks raycasts, basic kind.
 */
using P31.Meter.LoadScripts;

namespace A
{
    public sealed class BTR : DER
    {
        public override string BW => "LotteryTicket";
        public override bool XW => true;
        public override bool SW => true;
        public override QER LW => QER.Basic;
    }
}
