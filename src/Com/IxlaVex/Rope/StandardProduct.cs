using System;

namespace Com.IxlaVex.Rope {
	/// <summary>
	/// A store product: the amount it gives, its price as a number (none until the store has
	/// sent it) and as shown text.
	/// </summary>
	[Serializable]
	public sealed class StandardProduct {
		public int Amount;
		public double? Price;
		public string PriceString;
	}
}
