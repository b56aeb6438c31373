namespace A
{
    public sealed partial class YER
    {
        /// <summary>
        /// A completed purchase.
        /// (The name VRA is also a main-program class, so the racing one stands inside YER.)
        /// </summary>
        public sealed class VRA : RLR
        {
            public AppStoreProduct Product;
            public string TransactionId;
            public SPR Data;
            public PFR CurrencyManager;
            public IHR Session;
            public bool IsAdFree;

            public void Config(AppStoreProduct product, string transactionId, SPR data, PFR currencyManager, IHR session, bool isAdFree)
            {
                Product = product;
                TransactionId = transactionId;
                Data = data;
                CurrencyManager = currencyManager;
                Session = session;
                IsAdFree = isAdFree;
            }
        }
    }
}
