// Stand-in for the Java side of the native Android plugin (alerts, sharing, self-promotion, locale).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	/// <summary>The Java classes that AndroidJavaClass can reach, by their Java names.</summary>
	public static class JavaSide
	{
		public static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
		{
			{ "com.syrilin.fboxnativeandroid.AlertManager", typeof(JavaAlertManager) },
			{ "com.syrilin.fboxnativeandroid.Social", typeof(JavaSocial) },
			{ "com.syrilin.fboxnativeandroid.Telbetor", typeof(JavaSelfPromotion) },
			{ "java.util.Locale", typeof(JavaLocale) },
		};
	}

	/// <summary>Shows one alert at a time; the answer goes back by message, as the phone's plugin does.</summary>
	public static class JavaAlertManager
	{
		public static int openAlertId = -1;

		public static void Show(int id, string title, string message, string positive, string neutral, string negative)
		{
			openAlertId = id;
			string buttons = string.Empty;
			foreach (string b in new[] { positive, neutral, negative })
				if (!string.IsNullOrEmpty(b))
					buttons += " [" + b + "]";
			Debug.Log("[Alert] " + title + ": " + message + buttons);
		}

		/// <summary>Answers the open alert with positive, neutral or negative.</summary>
		public static bool Answer(string button)
		{
			GameObject receiver = GameObject.Find("BrivafenNativeAlert");
			if (openAlertId < 0 || receiver == null)
				return false;
			int id = openAlertId;
			openAlertId = -1;
			receiver.SendMessage("OnClick", id + "<;>" + button);
			return true;
		}
	}

	public static class JavaSocial
	{
		static string screenshotPath = string.Empty;

		public static void OpenFacebookApp(string pageName, string pageID) { Debug.Log("[Facebook] page " + pageName + " (" + pageID + ")"); }
		public static void showShareintent(string message, string url) { Debug.Log("[Share] " + message + " " + url); }

		public static void showShareintentWithImage(string message, string url)
		{
			Debug.Log("[Share] " + message + " " + url + " image " + screenshotPath + (File.Exists(screenshotPath) ? " (exists)" : " (missing)"));
		}

		public static void setScreenshotFilePath(string path) { screenshotPath = path; }

		public static void deleteScreenShot()
		{
			if (File.Exists(screenshotPath))
				File.Delete(screenshotPath);
		}
	}

	public static class JavaSelfPromotion
	{
		public static void ShowSelfPromotionAd(string app) { Debug.Log("[Promotion] self-promotion for " + app); }
	}

	public class JavaLocale
	{
		/// <summary>The machine's culture as "ll_CC", e.g. "fr_FR".</summary>
		public static JavaLocale getDefault() { return new JavaLocale(); }

		public override string ToString()
		{
			string name = CultureInfo.CurrentUICulture.Name;
			return name == string.Empty ? "en" : name.Replace('-', '_');
		}

		public string toString() { return ToString(); }
	}
}
