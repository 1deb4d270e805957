/*
 * Exercises the native plugin from a scene. On start it signs in to the social service, requests
 * the IAP products and logs each purchase and restore result. Each mouse click opens a native
 * alert, and its positive button leads to a second alert for trying out sharing. Choosing the
 * snapshot there arms a frame countdown that Update turns into a screenshot.
 */
using UnityEngine;
using com.syrilin.fboxnative;

public class Test : MonoBehaviour {

	void Start () {	
		Debug.Log ("\n\nAuthenticate...\n\n");
		BrivafenNative.social.androidHighscoresID = "YOUR_LEADERBOARD_ID";
		BrivafenNative.social.Authenticate();
		
		BrivafenNative.iap.androidPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		BrivafenNative.iap.LoadProducts(new string[]{}, new string[]{"com.syrilin.test.iaps.iap1", "android.test.purchased"});
		BrivafenNative.iap.onPurchaseSuccess += OnPurchaseSuccess;
		BrivafenNative.iap.onPurchaseFailed += OnPurchaseFailed;
		BrivafenNative.iap.onRestoreFailed += OnRestoreFailed;
		BrivafenNative.iap.onRestoreSuccess += OnRestoreSuccess;
	}
	
	private void OnRestoreSuccess(){
		Debug.Log("\n\nSuccessfully restored purchases\n\n");
	}
	private void OnRestoreFailed(){
		Debug.Log("\n\nFailed to restore purchases\n\n");
	}
	
	private void OnPurchaseSuccess(string id){
		Debug.Log("\n\nPurchase success: " + id + "\n\n");
	}
	private void OnPurchaseFailed(string id){
		Debug.Log("\n\nPurchase failed: " + id + "\n\n");
	}
		

	/// <summary>
	/// Frames left before the sharing screenshot; zero means none is pending. TestShare sets it to
	/// 30, so the capture runs on the 30th Update call after that.
	/// </summary>
	private int framesUntilScreenshot;

	// Update is called once per frame
	void Update(){
		if (framesUntilScreenshot > 0) {
			framesUntilScreenshot --;
			// Fires only on the frame the count reaches zero, so each arming takes one snapshot.
			if(framesUntilScreenshot <= 0){
				BrivafenNative.social.TakeScreenshotForSharing("BrivafenNativeTestImage");
			}
		}
		if (Input.GetMouseButtonDown (0)) {
			// Only the positive (Share) button leads on; the other two buttons just close the
			// alert. The message is empty, so the dialog shows only the title and buttons.
			BrivafenNative.alert.Show("Test", string.Empty, "Share", "Google Play Services", "Google IAP", (BrivafenNativeAlertButton r) => {
				if(r == BrivafenNativeAlertButton.Positive){
					TestShare();
				}
			});
		}
	}
	
	private void TestShare(){
		BrivafenNative.alert.Show("Share Test", string.Empty, "Take Snapshot", "Share With Text", "Share With Text And Image", (BrivafenNativeAlertButton r) => {
			if(r == BrivafenNativeAlertButton.Positive){
				framesUntilScreenshot = 30;
			}else if(r == BrivafenNativeAlertButton.Neutral){
				BrivafenNative.social.ShowShareView("Share message #Test", "www.google.com");
			}else if(r == BrivafenNativeAlertButton.Negative){
				BrivafenNative.social.ShowShareViewWithScreenshot("Share message #Test", "www.google.com");
			}
		});
	}
}
