/*
 * Connects Unity IAP to the BUD listener. DD registers each id as a consumable and starts
 * initialization, and OnInitialized keeps the controller and sends the purchasable products to
 * listener.JD. ProcessPurchase checks for a transaction id, a receipt and a receipt payload, then
 * forwards to listener.HD and returns Pending. The transaction stays open until VD confirms it. BD
 * also confirms, so a failed transaction is closed the same way as a successful one.
 */
using System.Collections.Generic;
using System.Linq;
using P31RestKit;
using UnityEngine;
using UnityEngine.Purchasing;

namespace A
{
public sealed class MUD : MonoBehaviour, IStoreListener, EUD
{
	private BUD listener;
	private IStoreController storeController;

	public void DD(IEnumerable<string> a, BUD b)
	{
		listener = b;

		var ConfigurationBuilderinstance = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		ConfigurationBuilderinstance.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

		foreach (string s in a)
		{
			ConfigurationBuilderinstance.AddProduct(s, ProductType.Consumable);
		}

		UnityPurchasing.Initialize(this, ConfigurationBuilderinstance);
	}

	public void ND(string id)
	{
		// storeController is null until OnInitialized runs, so purchases must not start before
		// then.
		storeController.InitiatePurchase(id, "test+" + id);
	}

	public void VD(string a)
	{
		// The product is found by transaction id among all of the controller's products.
		Product product = storeController.products.all.FirstOrDefault(p => p.transactionID == a);

		if (product == null)
		{
			Debug.LogError("Failed to confirm purchase as there is no product for " + a);
			return;
		}

		storeController.ConfirmPendingPurchase(product);
	}

	public void BD(string a)
	{
		Debug.LogWarning("Failing purchases not supported, marking transation " + a + " as complete");

		VD(a);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		if (PRD.VN) {
			Debug.Log("AppStore initialized");
		}

		storeController = controller;

		List<VUD> list = new List<VUD>();
		foreach (Product storeProduct in controller.products.all)
		{
			// Products not available to buy are left out, so their catalog entries keep a null PN.
			if (storeProduct.availableToPurchase)
			{
				list.Add(new VUD(
					storeProduct.definition.id,
					storeProduct.metadata.localizedTitle,
					storeProduct.metadata.localizedDescription,
					storeProduct.metadata.localizedPriceString,
					(double)storeProduct.metadata.localizedPrice,
					storeProduct.metadata.isoCurrencyCode
				)
				);
			}
		}
		
		listener.JD(list);
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.LogError("AppStore initalization failed");
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Product purchasedProduct = e.purchasedProduct;
		string id = purchasedProduct.definition.id;
		string transactionID = purchasedProduct.transactionID;
		string receipt = purchasedProduct.receipt;
		if (transactionID == null)
		{
			// Each missing piece is reported with no transaction id and answered Complete, so the
			// store does not deliver the purchase again.
			listener.PD(id, "TransactionMissing", "AppStore provided no transactionId");
			return PurchaseProcessingResult.Complete;
		}
		if (receipt == null)
		{
			listener.PD(id, "ReceiptMissing", "AppStore provided no receipt");
			return PurchaseProcessingResult.Complete;
		}
		// The receipt is parsed and its "Payload" field is what gets validated.
		string payload = new HFN(receipt, -2, false, false).UN("Payload").MD;
		if (payload == null)
		{
			listener.PD(id, "PayloadMissing", "AppStore provided no receipt payload in " + receipt);
			return PurchaseProcessingResult.Complete;
		}
		listener.HD(id, transactionID, payload);
		// Pending keeps the purchase open until VD confirms it.
		return PurchaseProcessingResult.Pending;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		string id = product.definition.id;
		string text = failureReason.ToString();
		// A user cancel fails quietly; the reason's name serves as both the error id and the
		// details.
		bool showDialog = failureReason != PurchaseFailureReason.UserCancelled;
		listener.PD(id, text, text, showDialog);
	}
}
}
