// Stand-in for the Android in-app billing plug-in. The store answers on a later frame, never inside
// the call. Connecting and reading the products succeed; a purchase answers unpaid, as the store's
// user-cancelled failure, unless a test has set Paid itself.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BillingResult
{
	/// <summary>The plug-in's code for a purchase that the user cancelled.</summary>
	public const int UserCancelled = -1005;
	public const int ItemNotOwned = 8;

	public readonly int response;
	public readonly GooglePurchaseTemplate Purchase;

	public BillingResult(int response, GooglePurchaseTemplate purchase)
	{
		this.response = response;
		Purchase = purchase;
	}

	public bool IsSuccess { get { return response == 0; } }
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class GoogleProductTemplate
{
	public string Title;
	public string OriginalJson;
}

public class AndroidInventory
{
	public readonly List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
	public readonly List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
}

public class AndroidInAppPurchaseManager : MonoBehaviour
{
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	static AndroidInAppPurchaseManager client;

	/// <summary>False: every purchase is cancelled. Only a test's own call sets it.</summary>
	public bool Paid;

	public readonly AndroidInventory Inventory = new AndroidInventory();
	readonly List<string> skus = new List<string>();
	readonly List<Action> answers = new List<Action>();
	bool connected;

	public static AndroidInAppPurchaseManager Client
	{
		get
		{
			if (client == null)
			{
				GameObject go = new GameObject("AndroidInAppPurchaseManager");
				DontDestroyOnLoad(go);
				client = go.AddComponent<AndroidInAppPurchaseManager>();
			}
			return client;
		}
	}

	public void AddProduct(string sku)
	{
		skus.Add(sku);
	}

	public void Connect()
	{
		answers.Add(() =>
		{
			connected = true;
			if (ActionBillingSetupFinished != null) ActionBillingSetupFinished(new BillingResult(0, null));
		});
	}

	public void RetrieveProducDetails()
	{
		answers.Add(() =>
		{
			Inventory.Products.Clear();
			foreach (string sku in skus)
			{
				Inventory.Products.Add(new GoogleProductTemplate { Title = sku, OriginalJson = "{\"productId\":\"" + sku + "\"}" });
			}
			if (ActionRetrieveProducsFinished != null) ActionRetrieveProducsFinished(new BillingResult(connected ? 0 : 3, null));
		});
	}

	public void Purchase(string sku)
	{
		answers.Add(() =>
		{
			BillingResult result = new BillingResult(BillingResult.UserCancelled, null);
			if (Paid && connected)
			{
				GooglePurchaseTemplate purchase = new GooglePurchaseTemplate { SKU = sku };
				Inventory.Purchases.Add(purchase);
				result = new BillingResult(0, purchase);
			}
			Debug.Log("billing: purchase " + sku + (result.IsSuccess ? " paid" : " cancelled"));
			if (ActionProductPurchased != null) ActionProductPurchased(result);
		});
	}

	public void Consume(string sku)
	{
		answers.Add(() =>
		{
			GooglePurchaseTemplate owned = Inventory.Purchases.Find(p => p.SKU == sku);
			Inventory.Purchases.Remove(owned);
			if (ActionProductConsumed != null) ActionProductConsumed(new BillingResult(owned == null ? BillingResult.ItemNotOwned : 0, owned));
		});
	}

	void Update()
	{
		Action[] due = answers.ToArray();
		answers.Clear();
		foreach (Action answer in due) answer();
	}
}
