/*
 * Pairs a promotion value with a data value; Config sets both public fields in one call.
 */
namespace A
{
    /// <summary>
    /// A character promotion.
    /// </summary>
    public sealed class AKR : RLR
    {
        public GSR Promo;
        public SPR Data;

        public void Config(GSR promo, SPR data)
        {
            Promo = promo;
            Data = data;
        }
    }
}
