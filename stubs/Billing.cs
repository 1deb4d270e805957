// Stand-in for the Prime31 billing plugin and Google Play billing: an unpaid store; only a test can pay.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAPProduct
{
	public string productId;
	public string title;
	public string price;
}

public class GooglePurchase
{
	public string productId;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;

	internal static void RaiseSupported()
	{
		if (billingSupportedEvent != null)
			billingSupportedEvent();
	}

	internal static void RaiseNotSupported(string error)
	{
		if (billingNotSupportedEvent != null)
			billingNotSupportedEvent(error);
	}
}

public static class GoogleIAB
{
	public static void consumeProduct(string sku)
	{
		IAP.androidPurchasedItems.RemoveAll(p => p.productId == sku);
	}
}

public static class IAP
{
	/// <summary>What the player owns.</summary>
	public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();
	static readonly HashSet<string> paid = new HashSet<string>();

	/// <summary>For tests only: the next purchase of this sku is paid for.</summary>
	public static void SetPaidByTest(string sku) { paid.Add(sku); }

	public static void init(string androidPublicKey)
	{
		Engine.NextFrame(GoogleIABManager.RaiseSupported);
	}

	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
	{
		List<IAPProduct> products = new List<IAPProduct>();
		foreach (string sku in androidSkus ?? new string[0])
			products.Add(new IAPProduct { productId = sku, title = sku, price = "$0.99" });
		Engine.NextFrame(() => completionHandler(products));
	}

	public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
	{
		Debug.Log("[Store] purchase of " + productId + (paid.Contains(productId) ? ": paid" : ": not paid"));
		Engine.NextFrame(() =>
		{
			if (!paid.Remove(productId))
			{
				completionHandler(false, "Purchase not paid");
				return;
			}
			androidPurchasedItems.Add(new GooglePurchase { productId = productId });
			completionHandler(true, string.Empty);
		});
	}

	/// <summary>Reports nothing: on Android the caller reads androidPurchasedItems.</summary>
	public static void restoreCompletedTransactions(Action<string> completionHandler)
	{
	}
}
