/*
 * Handles in-app purchases for the whole run: Awake keeps it alive across scene loads, registers
 * both product IDs with FIAP and subscribes to its result events. Purchase and RestorePurchases
 * set busy flags that block repeat requests until a result callback clears them. Successful
 * purchases grant their reward before forwarding to any listener set on the public actions, and
 * restore results also show a native alert.
 */
using System;
using UnityEngine;

public class IAPHandler : MonoBehaviour
{
	public static IAPHandler instance;
	public Action<string> onPurchaseSuccess;
	public Action<string> onPurchaseFailed;
	public Action onRestoreSuccess;
	public Action onRestoreFailed;
		
	[HideInInspector]
	public bool restoringPurchases = false;
	[HideInInspector]
	public bool purchasingProduct = false;
	public LocalizationText closeLocalization;
	public LocalizationText failedToRestoreLocalization;
	public LocalizationText successRestoreLocalization;
	public LocalizationText restorePurchasesLocalization;
		
	void Awake()
	{
		instance = this;
		DontDestroyOnLoad (gameObject);
		LoadProducts ();

		FIAP.onProductPurchased += OnPurchaseSuccess;
		FIAP.onProductPurchaseFailed += OnPurchaseFailed;
		FIAP.onRestorePurchasesSuccess += OnRestoreSuccess;
		FIAP.onRestorePurchasesFailed += OnRestoreFailed;
	}
		
	public void LoadProducts()
	{
		FIAP.LoadProducts(new string[] { "com.telbetor.jumpingfish.iap.goldfish", "com.telbetor.jumpingfish.iap.removeads" });
	}
		
	public void RestorePurchases()
	{
		if (restoringPurchases) return;
		restoringPurchases = true;
		FIAP.RestorePurchases();
	}
		
	public void Purchase(string id)
	{
		// A second request while one is pending is dropped; only OnPurchaseSuccess or
		// OnPurchaseFailed clear the flag, which HUD reads to lock its buttons.
		if (purchasingProduct) {
			return;
		}
		purchasingProduct = true;
		FIAP.PurchaseProduct(id);
	}
		
	public string GetPrice(string id)
	{
		return FIAP.instance.GetProductPrice(id);
	}
		
	void OnPurchaseSuccess(string id)
	{
		purchasingProduct = false;
		Debug.Log("Purchase success for id: " + id);

		// The gold fish product grants 1000 stars and the fish only while the fish is still
		// locked, so a repeated success adds nothing.
		if (id == "com.telbetor.jumpingfish.iap.goldfish") {
			if (!Globals.IsFishUnlocked ("Gold Fish")) {
				Globals.stars += 1000;
				Globals.UnlockFish ("Gold Fish");
			}
		} else if (id == "com.telbetor.jumpingfish.iap.removeads") {
			AdManager.adsRemoved = true;
		}

		if (onPurchaseSuccess != null)
			onPurchaseSuccess.Invoke(id);
	}
		
	void OnPurchaseFailed(string id)
	{
		purchasingProduct = false;
		if (onPurchaseFailed != null)
			onPurchaseFailed.Invoke(id);
	}
		
	void OnRestoreSuccess()
	{
		restoringPurchases = false;
		if (onRestoreSuccess != null)
			onRestoreSuccess.Invoke();

		NativeAlertBox.Show(null, restorePurchasesLocalization.GetLocalizedText(), successRestoreLocalization.GetLocalizedText(), closeLocalization.GetLocalizedText(), null);
	}
		
	void OnRestoreFailed()
	{
		restoringPurchases = false;
		if (onRestoreFailed != null)
			onRestoreFailed.Invoke();
		
		NativeAlertBox.Show(null, restorePurchasesLocalization.GetLocalizedText(), failedToRestoreLocalization.GetLocalizedText(), closeLocalization.GetLocalizedText(), null);
	}
}
