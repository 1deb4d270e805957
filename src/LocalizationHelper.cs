using UnityEngine;

public class LocalizationHelper {	
	public static SystemLanguage GetNativeLanguage(){
		SystemLanguage nativelang = SystemLanguage.Unknown;
		string lang = "en";
		#if UNITY_ANDROID && !UNITY_EDITOR
		try{
			AndroidJavaClass localeObj = new AndroidJavaClass("java.util.Locale");
			AndroidJavaObject localeDefault = localeObj.CallStatic<AndroidJavaObject>("getDefault");
			lang = localeDefault.Call<string>("toString");
		}
		catch{
			lang = "en";
		}
		#endif
		try{
			lang = lang.ToLower();
			string[] localeArr = null;
			if(lang.Contains("_")){
				localeArr = lang.Split('_');
			}else if(lang.Contains("-")){
				localeArr = lang.Split('-');
			}else{
				localeArr = new string[]{ lang };
			}
			if(localeArr[0] == "zh"){
				if(localeArr.Length>1){
					if(localeArr[1] == "sg" || localeArr[1] == "cn"){
						nativelang = SystemLanguage.ChineseSimplified;
					}else{
						nativelang = SystemLanguage.ChineseTraditional;
					}
				}else{
					nativelang = SystemLanguage.ChineseTraditional;
				}
			}else{
				nativelang = Application.systemLanguage;
			}
		}catch{
			return Application.systemLanguage;
		}
		return nativelang;
	}
}
