using UnityEngine;
using com.syrilin.fboxnative;

namespace com.syrilin.fboxnative
{
	public class AndroidBackButton : MonoBehaviour
	{
		private float timer = 0;

		void Awake(){
			Debug.Log("Android back button inited");
		}

		void Update(){
			if(timer > 0){
				timer -= Time.unscaledDeltaTime;
			}
			if (Input.GetKeyDown (KeyCode.Escape)) {
				if(timer > 0){
					Application.Quit();
				}else{
					timer = 0.7f;
				}
			}
		}
	}

	public class BrivafenNative : MonoBehaviour{

		private static BrivafenNative _instance = null;
		public static BrivafenNative instance{
			get{
				if(_instance == null){
					BrivafenNative.Create();
				}
				return _instance;
			}
			set{
				_instance = value;
			}
		}
		public static void Create(){
			GameObject go = new GameObject("BrivafenNative");
			DontDestroyOnLoad(go);
			go.AddComponent<BrivafenNative>();
		}
		public static void InitAndroidBackButton(){
			if(androidBackButtonInited){
				return;
			}
			if(instance == null){
				BrivafenNative.Create();
			}
			androidBackButtonInited = true;
			GameObject go = new GameObject("AndroidBackButton");
			DontDestroyOnLoad(go);
			go.transform.parent = instance.transform;
			go.AddComponent<AndroidBackButton>();
		}
		
		public void Awake(){
			instance = this;
		}

		private static bool androidBackButtonInited;

		public static void ShowTelbetorSelfPromotion(string app){
			#if UNITY_ANDROID && !UNITY_EDITOR
			{
				AndroidJavaClass javaTelbetor = new AndroidJavaClass("com.syrilin.fboxnativeandroid.Telbetor");
				javaTelbetor.CallStatic("ShowSelfPromotionAd", new string[]{app});
			}
			#endif
		}

		public static SystemLanguage systemLanguage{
			get{
				return LocalizationHelper.GetNativeLanguage();
			}
		}

		public static BrivafenNativeAlert alert{
			get{
				if(BrivafenNativeAlert.instance == null){
					BrivafenNativeAlert.Create(instance.gameObject);
				}
				return BrivafenNativeAlert.instance;
			}
		}
		
		public static BrivafenNativeSocial social{
			get{
				if(BrivafenNativeSocial.instance == null){
					BrivafenNativeSocial.Create(instance.gameObject);
				}
				return BrivafenNativeSocial.instance;
			}
		}
		
		public static BrivafenNativeIAP iap{
			get{
				if(BrivafenNativeIAP.instance == null){
					BrivafenNativeIAP.Create(instance.gameObject);
				}
				return BrivafenNativeIAP.instance;
			}
		}
	}
}
