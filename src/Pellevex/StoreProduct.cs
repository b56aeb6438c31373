using System;

namespace Pellevex
{
    /// <summary>
    /// A store product: its shown price, its default price and its base price in euros.
    /// </summary>
    [Serializable]
    public sealed class StoreProduct
    {
        public string DisplayPrice;
        public double DefaultPrice;
        public Price BasePrice = new Price();

        [Serializable]
        public sealed class Price
        {
            public double InEuros;
        }
    }
}
