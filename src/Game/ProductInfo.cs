/*
 * Holds one store product's id, title, description, display price text, numeric price and currency
 * code as read-only fields, all set once by the constructor.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Game
{
	[Serializable]
	[Renamable]
	public sealed class ProductInfo
	{
		public readonly string ProductId;

		public readonly string Title;

		public readonly string Description;

		public readonly string PriceText;

		public readonly string CurrencyCode;

		public readonly double Price;

		/// <summary>
		/// The price parameter comes before currencyCode, unlike the order in which the fields are
		/// declared.
		/// </summary>
		public ProductInfo(string productId, string title, string description, string priceText, double price, string currencyCode)
		{
			this.ProductId = productId;
			this.Title = title;
			this.Description = description;
			this.PriceText = priceText;
			this.Price = price;
			this.CurrencyCode = currencyCode;
		}
	}
}
