namespace A
{
	/// <summary>
	/// A product of the catalogue: the coins it gives, its price and the price's text.
	/// </summary>
	public sealed class JXV
	{
		public int Amount;
		public string PriceString;
		public ProductPrice PriceTry = new ProductPrice();

		public sealed class ProductPrice
		{
			public double Price;
		}
	}
}
