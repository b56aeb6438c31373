namespace A
{
    /// <summary>
    /// A boost offered for watching an ad.
    /// </summary>
    public sealed class YFR : RLR
    {
        public WSR Boost;
        public MPR Ads;

        public void Config(WSR boost, MPR ads)
        {
            Boost = boost;
            Ads = ads;
        }
    }
}
