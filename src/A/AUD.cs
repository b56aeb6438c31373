/*
 * Runs in-app purchasing. Once its dependencies are injected and the inventory reports ready, it
 * starts the store with the catalog's product ids. The store's product list comes back through JD,
 * which rebuilds three product groupings and a derived worth for each product. A purchase starts
 * in NN, which saves a payload id for the product and asks the store to buy. The store then calls
 * HD with the receipt, which goes to the validator, and the answer leads to CompletePurchase or
 * FailPurchase. PurchaseInProgress is the shared guard: NN sets it, and the success path,
 * FailPurchase and the validator's error callback each clear it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using P31RestKit;
using UnityEngine;

namespace A
{
public sealed class AUD : MonoBehaviour, BUD
{
	/// <summary>
	/// store is created in Awake; the other five are filled by the Set* callbacks registered in
	/// Awake.
	/// </summary>
	private EUD store;
	private GUD gameData;
	private USD inventory;
	private FZD dialogs;
	private UPD validator;
	private PSD playerState;

	/// <summary>
	/// Persisted map from product id to payload id, so HD can still find which reward a purchase
	/// was for after the app restarts.
	/// </summary>
	private TUD payloads;

	public readonly List<ARD> ED = new List<ARD>();
	public readonly Dictionary<string, ARD> WD = new Dictionary<string, ARD>();
	public readonly List<ARD> YD = new List<ARD>();
	/// <summary>
	/// The store's latest product list, replaced as a whole by JD; SD becomes true once it is
	/// non-empty.
	/// </summary>
	private readonly List<VUD> storeProducts = new List<VUD>();

	/// <summary>
	/// RefreshProducts sets this true after every rebuild, and nothing in this class sets it back
	/// to false.
	/// </summary>
	private bool dirtyProductsInShop;

	public bool DirtyProductsInShop { get => dirtyProductsInShop; set => dirtyProductsInShop = value; }

	public event Action XD;

	private bool isValidatingPurchase;
	public bool IsValidatingPurchase { get => isValidatingPurchase; private set => isValidatingPurchase = value; }

	public bool PurchaseInProgress { get => purchaseInProgress; private set => purchaseInProgress = value; }
	private bool purchaseInProgress;

	public bool SD => storeProducts.Count > 0;

	[UsedImplicitly]
	private void Awake()
	{
		// The TUD constructor reloads previously saved payloads, so a purchase still pending from
		// an earlier session can be matched in HD.
		payloads = new TUD("Payloads");

		store = gameObject.AddComponent<MUD>();

		QFN.VD<AUD>(this, OnDependenciesResolved, new FDN[]
		{
			FDN.VD<GUD>(SetGameData),
			FDN.VD<USD>(SetInventory),
			FDN.VD<FZD>(SetDialogs),
			FDN.VD<UPD>(SetValidator),
			FDN.VD<PSD>(SetPlayerState)
		});
	}

	private void OnDependenciesResolved()
	{
		inventory.PD += ShowDeliveredProduct;
		gameData.VD += RefreshProducts;

		// Store setup is deferred to a coroutine because it must wait for the inventory to be
		// ready.
		StartCoroutine(InitializeStoreWhenReady());
	}

	private IEnumerator InitializeStoreWhenReady()
	{
		// Polls once per frame until inventory.UE is true.
		while (!inventory.UE) {
			yield return null;
		}

		// The store registers every catalog key and later calls JD with the products it can sell.
		store.DD(gameData.FD.RD.Keys, this);
	}

	public void JD(IEnumerable<VUD> a)
	{
		storeProducts.Clear();
		storeProducts.AddRange(a);

		RefreshProducts();
	}

	private void RefreshProducts()
	{
		// All three groupings are cleared and rebuilt from scratch, so products the store no
		// longer lists drop out.
		ED.Clear();
		WD.Clear();
		YD.Clear();

		SUD.PUD catalog = gameData.FD.RD;

		// Resetting PN on every catalog product first means products missing from the store list
		// end with a null PN, which UpdateProductWorth skips.
		foreach (ARD value in catalog.Values) {
			value.PN = null;
		}

		foreach (VUD storeProduct in storeProducts) {
			// Store products with no catalog entry are ignored.
			if (!catalog.TryGetValue(storeProduct.I, out ARD value)) {
				continue;
			}

			// PN is attached before the TRD.I filter, so products that fail the filter still carry
			// their store data.
			value.PN = storeProduct;

			if (!TRD.I(value)) {
				continue;
			}

			switch (value.SD) {
				case ProductType.I:
					ED.Add(value);

					break;
				case ProductType.Z:
					// Reward DD keys must be unique across type Z products, because Dictionary.Add
					// throws on a duplicate and that would abort the rebuild before XD fires.
					foreach (XRD reward in value.QD) {
						WD.Add(reward.DD, value);
					}

					break;
				case ProductType.FD:
				case ProductType.DD:
					YD.Add(value);

					break;
			}
		}

		DirtyProductsInShop = true;
		// Worth is recomputed over the whole catalog, not only over the products that passed the
		// filter.
		UpdateProductWorth(gameData.FD.RD.Values);
		FFN.I(XD);
	}

	public ARD LD(string a)
	{
		return gameData.FD.RD.TryGetValue(a, out ARD value) ? value : null;
	}

	public ARD QD(string a)
	{
		return WD.TryGetValue(a, out ARD value) ? value : null;
	}

	/// <summary>
	/// FN removes a fixed id prefix wherever it appears. DN then appends "-" plus b only when b is
	/// non-empty, so DN(id, "") gives just the short id and DN(id, "x") gives the short id followed
	/// by "-x".
	/// </summary>
	public static string FN(string a)
		=> a.Replace("com.ixlavex.roperunner.", string.Empty);
	public static string DN(string a, string b)
	{
		string shortId = FN(a);
		string text = (string.IsNullOrEmpty(b) ? string.Empty : ("-" + b));
		return shortId + text;
	}

	public void NN(ARD product, string payloadId = "default")
	{
		// A second call while a purchase is running is logged and dropped; the flag stays set
		// until that purchase succeeds or fails.
		if (PurchaseInProgress) {
			PRD.JN("Concurrent purchase call", new Exception());
			return;
		}
		PurchaseInProgress = true;

		// The payload is saved before the store is asked to buy, so it survives even if the app
		// stops mid-purchase.
		payloads.DD(product.FD, payloadId);
		store.ND(product.FD);
	}

	public void HD(string productId, string transactionId, string receipt)
	{
		// A missing payload falls back to "default" inside TUD.ND.
		var payloadId = payloads.ND(productId);
		var product = LD(productId);
		if (product == null)
		{
			FailPurchase(transactionId, productId, "UnknownProduct", "Unknown productId " + productId);
			return;
		}

		var reward = product.QD.Find(r => r.I == payloadId);
		if (reward == null)
		{
			FailPurchase(transactionId, productId, "UnknownPayload", "Unknown payloadId " + payloadId);
			return;
		}

		IsValidatingPurchase = true;
		validator.PD(transactionId, receipt, payloadId,
			result =>
			{
				IsValidatingPurchase = false;

				switch (result)
				{
					case "valid":
						CompletePurchase(transactionId, product, reward);
						break;
					case "invalid":
						FailPurchase(transactionId, productId, "ServerRejected", "Rejected by server");
						break;
					default:
						FailPurchase(transactionId, productId, "UnknownValidationResult", "Unknown validation result " + result);
						break;
				}
			},
			(status, response) =>
			{
				IsValidatingPurchase = false;

				// On an HTTP failure the store transaction is neither confirmed nor failed and the
				// payload entry stays, but the flag is cleared so a new purchase can start.
				Debug.LogError("Failed to validate purchase " + transactionId + "due to HTTP status " + status + ", will not retry");
				ShowPurchaseErrorDialog(transactionId);
				PurchaseInProgress = false;
			}
		);
	}

	private void CompletePurchase(string transactionId, ARD product, XRD productReward, string error = null)
	{
		string fullId = DN(product.FD, productReward.I);
		if (error != null)
		{
			FailPurchase(transactionId, product.FD, "PurchaseInvalid", error);
			return;
		}
		if (PRD.VN) {
			Debug.Log("Completed validation for transaction: " + transactionId + ", product: " + fullId);
		}

		ACD.RD(EventCategory.Shop, "PurchaseValidated", FN(product.FD), default(long?));
		try
		{
			// Delivery runs inside try so that an exception still reaches FailPurchase and clears
			// PurchaseInProgress.
			inventory.TV(product, productReward, transactionId);
		}
		catch (Exception ex)
		{
			PRD.JN("Unexpected error delivering product " + fullId, ex);
			FailPurchase(transactionId, product.FD, "DeliveryException", "Unexpected error delivering product");
			return;
		}
		if (PRD.VN) {
			Debug.Log("Delivered product: " + fullId);
		}

		ACD.RD(EventCategory.Shop, "CompletePurchase", fullId, default(long?));
		TrackPurchase(transactionId, product);
		// The store transaction is confirmed only after delivery has succeeded; the saved payload
		// is removed after that.
		store.VD(transactionId);
		payloads.VD(product.FD);
		PurchaseInProgress = false;
	}

	private void FailPurchase(string transactionId, string productId, string errorId, string errorDetails, bool showDialog = true)
	{
		Debug.LogError("Failed transaction: " + transactionId + ", product: " + productId + ", errorId: " + errorId +
		               ", errorDetails: " + errorDetails);

		ACD.RD(EventCategory.Shop, "Failure" + errorId, FN(productId), default(long?));
		payloads.VD(productId);
		// transactionId is null when the call comes from PD, so there is no store transaction to
		// fail.
		if (transactionId != null)
		{
			store.BD(transactionId);
		}

		if (showDialog)
		{
			ShowPurchaseErrorDialog(transactionId);
		}

		PurchaseInProgress = false;
	}

	private void ShowPurchaseErrorDialog(string transactionId)
	{
		dialogs.AD.ME();
		
		// An empty or null id shows the generic error message; otherwise the message includes the
		// transaction id.
		IHD message = string.IsNullOrEmpty(transactionId) ? new IHD("dialog.purchaseerror.message") : new IHD("dialog.purchaseinvalid.message", transactionId);
		
		dialogs.PN(new IHD("shop.title"), message, DialogImage.I, DialogType.I);
	}

	private void TrackPurchase(string transactionId, ARD product)
	{
		// Revenue is reported with the store price PN.VD and the currency code LN.
		ACD.HD(transactionId, product.FD, product.SN, product.PN.VD, product.LN, "Google Play");
		ACD.YD();

		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary["fb_content_id"] = product.FD;
		dictionary["fb_currency"] = product.LN;
		// The Facebook event is sent only when that SDK is initialized; otherwise it is skipped.
		if (Facebook.Unity.FB.IsInitialized)
		{
			Facebook.Unity.FB.LogAppEvent("fb_mobile_purchase", (float)product.PN.VD, dictionary);
		}
	}

	private void ShowDeliveredProduct(ARD product, string rewardId)
	{
		dialogs.GN(product, rewardId, gameData, playerState);
	}

	/// <summary>
	/// Entry point for failures the store reports before any transaction exists, so no transaction
	/// is passed on.
	/// </summary>
	public void PD(string productId, string errorId, string errorDetails, bool showDialog = true)
	{
		FailPurchase(null, productId, errorId, errorDetails, showDialog);
	}

	private void UpdateProductWorth(IEnumerable<ARD> products)
	{
		foreach (ARD item in products)
		{
			// A product needs to pass TRD.I, have a store price and name a reference product CD.
			if (!TRD.I(item) || item.PN == null || string.IsNullOrEmpty(item.CD))
			{
				continue;
			}
			ARD referenceProduct = gameData.FD.RD[item.CD];
			if (referenceProduct == null || referenceProduct.PN == null)
			{
				Debug.LogWarning("No reference product found for " + item.FD);
				continue;
			}
			// Worth is the item's price times the reference's KD (or LD when item.KD is not
			// positive) per unit of reference price. For example, a reference KD of 1000 at price
			// 2.0 gives a ratio of 500, so an item priced 5.0 gets 2500.
			double ratio = ((item.KD > 0) ? ((double)referenceProduct.KD / referenceProduct.PN.VD) : ((double)referenceProduct.LD / referenceProduct.PN.VD));
			double value = (double)item.PN.VD * ratio;
			item.GD = RoundValue((int)value);
		}
	}

	private int RoundValue(int value)
	{
		// Keeps the top three digits and rounds down to a multiple of 5 at that scale. For
		// example, 2537 has 4 digits, so magnitude is 10 and 2537/10/5*5*10 = 2500; 47 has
		// magnitude 1 and gives 45.
		int digits = Mathf.FloorToInt(Mathf.Log10(value) + 1f);
		int magnitude = (int)Mathf.Pow(10f, Mathf.Max(digits - 3, 0));
		return value / magnitude / 5 * 5 * magnitude;
	}

	private void SetGameData(GUD value)
	{
		gameData = value;
	}

	private void SetInventory(USD value)
	{
		inventory = value;
	}

	private void SetDialogs(FZD value)
	{
		dialogs = value;
	}

	private void SetValidator(UPD value)
	{
		validator = value;
	}

	private void SetPlayerState(PSD value)
	{
		playerState = value;
	}
}
}
