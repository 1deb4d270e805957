using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.syrilin.fboxnative
{
	public class BrivafenNativeIAP : MonoBehaviour
	{	
		public static BrivafenNativeIAP instance;
		
		public string androidPublicKey = string.Empty;
		
		#region events 
		public Action<List<IAPProduct>> onProductsLoaded;
		public Action<string> onPurchaseFailed;
		public Action<string> onPurchaseSuccess;
		public Action onRestoreFailed;
		public Action onRestoreSuccess;
		#endregion
		
		#region internal variables 
		protected bool allowPurchases = false;
		private bool inited = false;
		
		// Hold IDs until purchases allowed
		private string[] iapIosIds = null;
		private string[] iapAndroidSkus = null;
		
		public List<IAPProduct> products = new List<IAPProduct>();
		private string currentProductPurchaseID = string.Empty;
		
		public bool inRestoringPurchasesProcess = false;
		public bool inPurchasingProcess = false;
		#endregion
		
		public static void Create(GameObject parent){
			GameObject go = new GameObject("BrivafenNativeIAP");
			go.transform.parent = parent.transform;
			#if UNITY_ANDROID && !UNITY_EDITOR
			instance = go.AddComponent<BrivafenNativeIAPAndroid>();
			#elif UNITY_IOS
			instance = go.AddComponent<BrivafenNativeIAPiOS>();
			#endif
		}

		protected virtual void Start(){
			#region Events
			GoogleIABManager.billingSupportedEvent += () => {
				allowPurchases = true;
				Debug.Log("Billing is supported");
				if(iapIosIds != null || iapAndroidSkus != null){ // Load any products which we tried to load before allowing purchases.
					Debug.Log ("Loading iap products");
					IAP.requestProductData(iapIosIds, iapAndroidSkus, OnProductsReceived);
				}
			};
			
			GoogleIABManager.billingNotSupportedEvent += e => {
				allowPurchases = false;
				Debug.Log("Billing not supported: " + e);
			};
			#endregion
		
		}
		
		private void Init(){	
			if(inited || androidPublicKey == string.Empty){
				return;
			}
			inited = true;
			allowPurchases = false;
			IAP.init(androidPublicKey);
		}
		
		public virtual void ClearPurchases(){
		}
		
		#region for superclasses to override
		public virtual void LoadProducts(string[] iosProductIdentifiers, string[] androidSkus){
			Init();
			if(allowPurchases){
				Debug.Log ("Loading iap products");
				IAP.requestProductData(iosProductIdentifiers, androidSkus, OnProductsReceived);
			}else{
				Debug.Log ("Could not load iap products: Purchases not yet allowed");
				iapIosIds = iosProductIdentifiers;
				iapAndroidSkus = androidSkus;
			}
		}
		
		public virtual void PurchaseProduct(string id){
			inPurchasingProcess = true;
			#if UNITY_ANDROID && !UNITY_EDITOR
				if(IAP.androidPurchasedItems != null){
					for(int i = 0; i < IAP.androidPurchasedItems.Count; i++){ // Check if owns item already.
						if(IAP.androidPurchasedItems[i].productId == id){
							Debug.Log ("Already owns item: " + id);
							currentProductPurchaseID = id;
							OnPurchaseEvent(true, id);
							return;
						}
					}
				}
			#endif
			currentProductPurchaseID = id;
			IAP.purchaseNonconsumableProduct(id, OnPurchaseEvent);
		}
		
		public virtual void RestorePurchases(){
			inRestoringPurchasesProcess = true;
			IAP.restoreCompletedTransactions(OnPurchaseRestored);
			#if UNITY_ANDROID && !UNITY_EDITOR
				if(IAP.androidPurchasedItems != null && IAP.androidPurchasedItems.Count > 0){
					for(int i = 0; i < IAP.androidPurchasedItems.Count; i ++){
						OnPurchaseRestored(IAP.androidPurchasedItems[i].productId);
					}
					OnRestorePurchasesSuccess();
				}else{
					OnRestorePurchasesFailed("Failed to restore purchases");
				}
			#endif
		}
		#endregion
		#region text me
		
		protected virtual void OnProductsReceived(List<IAPProduct> products){
			this.products = products;
			if(products != null){
				for(int i=0; i < products.Count; i++){
					Debug.Log("IAP: " + products[i].title + ", " + products[i].price + ", " + products[i].productId);
				}
			}
			if(onProductsLoaded != null){
				onProductsLoaded(products);
			}
		}
		
		private void OnPurchaseRestored(string id){
			Debug.Log("Purchase restored: " + id);
			currentProductPurchaseID = id;
			OnPurchaseEvent(true, id);
		}
	
		private void OnRestorePurchasesSuccess(){
			inRestoringPurchasesProcess = false;
			if(onRestoreSuccess != null){
				onRestoreSuccess();
			}
		}
		private void OnRestorePurchasesFailed(string error){	
			inRestoringPurchasesProcess = false;
			if(onRestoreFailed != null){
				onRestoreFailed();
			}
		}
		
		private void OnPurchaseEvent(bool success, string error){
			inPurchasingProcess = false;
			if(success){
				if(onPurchaseSuccess != null){
					onPurchaseSuccess(currentProductPurchaseID);
				}
			}else{
				if(onPurchaseFailed != null){
					onPurchaseFailed(currentProductPurchaseID);
				}
			}
		}
		#endregion
	}
	public class BrivafenNativeIAPAndroid : BrivafenNativeIAP{
		public override void ClearPurchases(){
			#if UNITY_ANDROID && !UNITY_EDITOR
			if(BrivafenNativeIAP.instance.products == null){ return; }
			for(int i = 0; i < BrivafenNativeIAP.instance.products.Count; i ++){
				GoogleIAB.consumeProduct(BrivafenNativeIAP.instance.products[i].productId);
			}
			#endif
		}
	}
	
	public class BrivafenNativeIAPiOS : BrivafenNativeIAP{
	}
}
