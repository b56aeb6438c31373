/*
 * Holds three public references that Config sets together, overwriting all three in one call;
 * nothing else reads them here.
 */
namespace A
{
    /// <summary>
    /// A coin promotion.
    /// </summary>
    public sealed class YKR : RLR
    {
        public SPR Data;
        public OHR Connection;
        public MSR Promo;

        public void Config(SPR data, OHR connection, MSR promo)
        {
            Data = data;
            Connection = connection;
            Promo = promo;
        }
    }
}
