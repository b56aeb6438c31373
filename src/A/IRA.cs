namespace A
{
    /// <summary>
    /// A store product as the store reports it: id, title, price text, price and currency code.
    /// </summary>
    public sealed class IRA
    {
        public readonly string I;

        public readonly string Z;

        public readonly string AA;

        public readonly double IA;

        public readonly string FA;

        public IRA(string productId, string title, string priceText, double price, string currencyCode)
        {
            this.I = productId;
            this.Z = title;
            this.AA = priceText;
            this.IA = price;
            this.FA = currencyCode;
        }
    }
}
