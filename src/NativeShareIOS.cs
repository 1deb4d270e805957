/*
 * Captures a screenshot and opens the native share sheet through BrivafenNative.social.
 */
using UnityEngine;
using com.syrilin.fboxnative;

public class NativeShareIOS
{
	public static void TakeSnapshot()
	{
		BrivafenNative.social.TakeScreenshotForSharing("JumpingFish-Screenshot");
	}
	
	public static void ShowShareView(string message, string url)
	{
		BrivafenNative.social.ShowShareViewWithScreenshot (message, url);
	}
}
