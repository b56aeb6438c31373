using System;
using GameLogic.Shop;
using UnityEngine;
using UnityEngine.Purchasing;

namespace A
{
	/// <summary>
	/// The app store: registers every real-money product of the shop config, gives their store
	/// prices and runs purchases. A purchase the store approves is applied as a product purchase
	/// with its transaction id.
	/// </summary>
	public sealed class SRA : Service, IStoreListener
	{
		[SXF]
		private OWA gameData;
		[SXF]
		private ALA accountService;

		private IStoreController controller;
		private bool purchaseInProgress;

		/// <summary>
		/// Raised when the store becomes ready or a purchase starts or ends.
		/// </summary>
		public event Action YA;

		/// <summary>
		/// Raised when the store's products change.
		/// </summary>
		public event Action GA;

		/// <summary>
		/// True once the store has initialised.
		/// </summary>
		public bool QAF
		{
			get { return controller != null; }
		}

		public bool LAF
		{
			get { return purchaseInProgress; }
		}

		/// <summary>
		/// The store is set up once the game config is there, and again whenever it changes.
		/// </summary>
		protected override void Initialize()
		{
			gameData.XA += OnConfigUpdated;
			if (gameData.LA != null)
			{
				OnConfigUpdated();
			}

			base.Initialize();
		}

		private void OnConfigUpdated()
		{
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			foreach (CatalogueProduct product in gameData.PA.Shop.Products.Values)
			{
				// Only products without a gem price are bought with real money.
				if (product.GemPrice != 0)
				{
					continue;
				}

				builder.AddProduct(product.Id, product.ProductType == GameLogic.Shop.ProductType.Subscription
					? UnityEngine.Purchasing.ProductType.Subscription
					: UnityEngine.Purchasing.ProductType.Consumable);
			}

			UnityPurchasing.Initialize(this, builder);
		}

		/// <summary>
		/// Null until the store is ready, and for a product it does not sell.
		/// </summary>
		public IRA ZAF(string productId)
		{
			if (controller == null)
			{
				return null;
			}

			Product product = controller.products.WithID(productId);
			if (product == null || !product.availableToPurchase)
			{
				return null;
			}

			ProductMetadata metadata = product.metadata;
			return new IRA(productId, metadata.localizedTitle, metadata.localizedPriceString, (double) metadata.localizedPrice, metadata.isoCurrencyCode);
		}

		public void BAF(string productId)
		{
			if (controller == null || purchaseInProgress)
			{
				return;
			}

			purchaseInProgress = true;
			GVN.I(YA);
			controller.InitiatePurchase(productId, string.Empty);
		}

		public void OnInitialized(IStoreController storeController, IExtensionProvider extensions)
		{
			controller = storeController;
			GVN.I(YA);
			GVN.I(GA);
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.LogWarning("Store initialisation failed: " + error);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			Product product = e.purchasedProduct;
			accountService.WXF(product.definition.id, product.transactionID, 0L);
			purchaseInProgress = false;
			GVN.I(YA);
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
			purchaseInProgress = false;
			GVN.I(YA);
		}
	}
}
