using P31.Meter.LoadScripts;

namespace A
{
    public sealed class TTR : DER
    {
        public override string BW => "Shop";
        public override bool XW => true;
        public override bool SW => true;
        public override QER LW => QER.Basic;

        public ShopSection Section;

        public enum ShopSection
        {
            Cash,
            Leaf
        }

        public void SelectSection(ShopSection section)
        {
            Section = section;
        }
    }
}
