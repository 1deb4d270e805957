using System;
using System.IO;
using UnityEngine;

namespace com.syrilin.fboxnative
{
	public class BrivafenNativeSocial : MonoBehaviour
	{
		public static BrivafenNativeSocial instance;

		public string androidHighscoresID = string.Empty;

		public static void Create(GameObject parent){
			GameObject go = new GameObject("BrivafenNativeSocial");
			go.transform.parent = parent.transform;
			#if UNITY_ANDROID && !UNITY_EDITOR
			instance = go.AddComponent<BrivafenNativeSocialAndroid>();
			#elif UNITY_IOS
			instance = go.AddComponent<BrivafenNativeSocialIOS>();
			#endif
		}

		protected virtual void Start(){
		}

		public virtual void OpenFacebookPage(string pageName, string pageID){}

		public virtual void TakeScreenshotForSharing(string fileName){}

		public virtual void ShowShareView(string message, string url){}
		public virtual void ShowShareViewWithScreenshot(string message, string url){}

		public virtual void Authenticate(){}
		public virtual bool IsAuthenticated(){ return false; }

		public virtual bool ShowAchievementsUI(){ return false;}
		public virtual void ResetAchievements(){}
		public virtual void ReportAchievement(string id, int progress, Action<bool> callback){}

		public virtual void PostScore(long score){}
		public virtual bool ShowHighscoresUI(){ return false;}
		
	}
	public class BrivafenNativeSocialAndroid : BrivafenNativeSocial{
		private AndroidJavaClass javaSocial = new AndroidJavaClass("com.syrilin.fboxnativeandroid.Social");
		private int imageNum{
			get{
				return PlayerPrefs.GetInt("screenshotnum_android", 0);
			}
			set{
				PlayerPrefs.SetInt("screenshotnum_android", value);
			}
		}

		protected override void Start(){
			Prime31.GPGManager.authenticationSucceededEvent += (string r) => {
				Debug.Log("\n\nAuthentication Succeeded: " + r + "\n\n");
			};
			Prime31.GPGManager.authenticationFailedEvent += (string r) => {
				Debug.Log("\n\nAuthentication Failed: " + r + "\n\n");
			};
			Prime31.GPGManager.unlockAchievementFailedEvent += OnAchievementFailed;
			Prime31.GPGManager.unlockAchievementSucceededEvent += OnAchievementSuccess;	
		}

		public override void OpenFacebookPage (string pageName, string pageID)
		{
			javaSocial.CallStatic("OpenFacebookApp", new string[]{ pageName, pageID });
		}
		public override void ShowShareView (string message, string url)
		{
			javaSocial.CallStatic("showShareintent", new string[]{ message, url });
		}
		public override void ShowShareViewWithScreenshot (string message, string url)
		{
			javaSocial.CallStatic("showShareintentWithImage", new string[]{ message, url });
		}

		public override void TakeScreenshotForSharing (string fileName){
			string myDir = Application.persistentDataPath + "/";

			string screenshotName = fileName + "-" + imageNum + ".png";
			string oldScreenshotName = fileName + "-" + (imageNum - 1) + ".png";

			if (!Directory.Exists (myDir)) {
				Directory.CreateDirectory(myDir);
			}
			
			javaSocial.CallStatic("setScreenshotFilePath", new string[]{ myDir + oldScreenshotName });
			javaSocial.CallStatic("deleteScreenShot");
			javaSocial.CallStatic("setScreenshotFilePath", new string[]{ myDir + screenshotName });

			Application.CaptureScreenshot(screenshotName);
			imageNum ++;
		}

		public override bool IsAuthenticated ()
		{
			return Prime31.PlayGameServices.isSignedIn();
		}

		public override void Authenticate ()
		{
			Prime31.PlayGameServices.authenticate();
		}

		public override bool ShowHighscoresUI ()
		{
			if (!IsAuthenticated ()) {
				Prime31.GPGManager.authenticationSucceededEvent -= ShowHighscoresOnAuthentication;
				Prime31.GPGManager.authenticationSucceededEvent += ShowHighscoresOnAuthentication;
				Prime31.PlayGameServices.authenticate();
				return true;
			}
			Prime31.PlayGameServices.showLeaderboard (androidHighscoresID);
			return true;
		}
		public override void PostScore (long score)
		{
			Prime31.PlayGameServices.submitScore (androidHighscoresID, score, string.Empty);
		}
		
		public override bool ShowAchievementsUI(){
			if (!IsAuthenticated ()) {
				Prime31.GPGManager.authenticationSucceededEvent -= ShowAchievementsOnAuthentication;
				Prime31.GPGManager.authenticationSucceededEvent += ShowAchievementsOnAuthentication;
				Prime31.PlayGameServices.authenticate();
				return true;
			}
			Prime31.PlayGameServices.showAchievements();
			return true;
		
		}

		public override void ReportAchievement(string id, int progress, Action<bool> callback){
			achievementCallback = callback;
			if (progress < 100) {
				Prime31.PlayGameServices.revealAchievement (id);
			} else {
				Prime31.PlayGameServices.unlockAchievement (id, true);
			}
		}

		//-----------EVENTS------------\\

		private void ShowHighscoresOnAuthentication(string result){		
			Prime31.GPGManager.authenticationSucceededEvent -= ShowHighscoresOnAuthentication;
			Prime31.PlayGameServices.showLeaderboard (androidHighscoresID);
		}
		private void ShowAchievementsOnAuthentication(string result){
			Prime31.GPGManager.authenticationSucceededEvent -= ShowAchievementsOnAuthentication;
			Prime31.PlayGameServices.showAchievements();
		}

		private Action<bool> achievementCallback;

		private void OnAchievementFailed(string id, string val){
			if (achievementCallback != null) {
				achievementCallback (false);
			}
		}

		private void OnAchievementSuccess(string id, bool val){
			if (achievementCallback != null) {
				achievementCallback (true);
			}
		}

	}

	public class BrivafenNativeSocialIOS : BrivafenNativeSocial
	{
	}

}
