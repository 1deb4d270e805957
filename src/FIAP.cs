/*
 * Wraps the BrivafenNative in-app purchase plugin in a persistent singleton that caches loaded
 * product prices and relays store results to static callbacks. LoadProducts creates the object if
 * needed and subscribes its handlers to the plugin once, and the plugin's load event then fills
 * the price cache. PurchaseProduct, RestorePurchases and IsInitialized all treat a non-empty cache
 * as proof that loading finished. Purchase and restore calls made before then fail at once through
 * the same failure callbacks the plugin uses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.syrilin.fboxnative;

public class FIAP : MonoBehaviour {
	
	/* Static Methods */
	public static void Create() {
		
		// A second call finds instance already set by Awake, so at most one object is created this
		// way.
		if (instance == null) {
			GameObject go = new GameObject("FGame - IAP");
			FIAP.instance = go.AddComponent<FIAP>();
			DontDestroyOnLoad(go);
		}
		
	}
	
	/* Singleton */
	public static FIAP instance;
	
	private void Awake() {
		instance = this;
	}
	
	/* Public Methods */
	public string GetProductPrice(string productId) {
		
		// Unknown or not-yet-loaded ids give "?", so callers can tell a missing price from a real
		// one.
		return products.ContainsKey(productId) ? products[productId] : "?";
		
	}
	
	public List<FIAPProduct> GetProducts() {
		
		List<FIAPProduct> l = new List<FIAPProduct>();
		foreach(var productId in products.Keys) {
			l.Add(new FIAPProduct(productId, products[productId]));
		}
		return l;
		
	}
	
	/// <summary>
	/// Maps product id to its price string, and every load result replaces it as a whole.
	/// </summary>
	public Dictionary<string, string> products = new Dictionary<string, string>();
	
	public static System.Action<string> onProductPurchased;
	public void OnProductsLoaded(List<IAPProduct> products) {
		
		// The cache is rebuilt rather than merged, and an empty or null list leaves it empty, so
		// IsInitialized stays false and LoadProducts will ask the plugin again.
		this.products = new Dictionary<string, string>();
		
		if (products != null) {
			for (int i = 0; i < products.Count; i++) {
				// A repeated productId in one result would make Dictionary.Add throw.
				this.products.Add(products[i].productId, products[i].price);
			}
		}
		
		if (onProductsLoaded != null)
			onProductsLoaded(GetProducts());
		
	}
	
	private void OnProductPurchased(string result) {
		
		if (onProductPurchased != null)
			onProductPurchased(result);
		
	}

	public static System.Action<string> onProductPurchaseFailed;
	private void OnProductPurchaseFailed(string result) {
		
		if (onProductPurchaseFailed != null)
			onProductPurchaseFailed(result);
		
	}

	public static System.Action onRestorePurchasesSuccess;
	private void OnRestorePurchasesSuccess() {
		
		if (onRestorePurchasesSuccess != null)
			onRestorePurchasesSuccess();
		
	}
	
	public static System.Action onRestorePurchasesFailed;
	private void OnRestorePurchasesFailed() {
		
		if (onRestorePurchasesFailed != null)
			onRestorePurchasesFailed();
		
	}
	
	private bool inited;
	public static System.Action<List<FIAPProduct>> onProductsLoaded;
	public static void LoadProducts(string[] productIds) {
		
		if (instance == null)
			FIAP.Create();
		
		// Once any product is cached, further calls do nothing, so a reload needs the cache to be
		// empty.
		if (instance.products.Count > 0)
			return;
		
		// Without this flag, every retry after an empty load would attach the handlers again and
		// each plugin event would fire them more than once.
		if (!instance.inited) {
			instance.inited = true;
			
			BrivafenNative.iap.onProductsLoaded += instance.OnProductsLoaded;
			BrivafenNative.iap.onPurchaseSuccess += instance.OnProductPurchased;
			BrivafenNative.iap.onPurchaseFailed += instance.OnProductPurchaseFailed;
			BrivafenNative.iap.onRestoreSuccess += instance.OnRestorePurchasesSuccess;
			BrivafenNative.iap.onRestoreFailed += instance.OnRestorePurchasesFailed;
			
			BrivafenNative.iap.androidPublicKey = Globals.androidStoreKey;
		}
		
		BrivafenNative.iap.LoadProducts(productIds, productIds);
		
	}
	
	public static void PurchaseProduct(string productId) {
		
		//Ensure we're created
		if (instance == null || instance.products.Count < 1 || !instance.products.ContainsKey(productId)) {
			if (onProductPurchaseFailed != null)
				onProductPurchaseFailed(productId);
			return;
		}
		
		BrivafenNative.iap.PurchaseProduct(productId);
		
	}
	
	public static void RestorePurchases() {
		
		//Ensure we're created
		if (instance == null || instance.products.Count < 1) {
			if (onRestorePurchasesFailed != null)
				onRestorePurchasesFailed();
			return;
		}
		BrivafenNative.iap.RestorePurchases();
		
	}
	
	public static bool IsInitialized() {
		
		// Has the same meaning as the guards above: true only after at least one product price has
		// been cached.
		if (instance != null && instance.products.Count > 0)
			return true;
		return false;
	}
}

/* Ref */
public struct FIAPProduct {
	
	public string name;
	public string price;
	
	/// <summary>
	/// Holds a product id in name alongside its price string, as built by GetProducts.
	/// </summary>
	public FIAPProduct(string _name, string _price) {
		name = _name;
		price = _price;
	}
	
}
