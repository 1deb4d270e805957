// Stand-in for the Heyzap ad SDK: nothing is shown, the banner and ads only print and raise their events.
using System.Collections.Generic;
using UnityEngine;

public static class HeyzapAds
{
	public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;
	public static bool started;

	public static void start(string publisherId, int flags)
	{
		started = true;
		Debug.Log("[Ads] started");
	}
}

public static class HZBannerAd
{
	public const string POSITION_BOTTOM = "bottom";
	public static bool showing;

	public static void show(string position)
	{
		showing = true;
		Debug.Log("[Ads] banner shown at " + position);
	}

	public static void hide()
	{
		if (showing)
			Debug.Log("[Ads] banner hidden");
		showing = false;
	}
}

public static class HZInterstitialAd
{
	public delegate void AdDisplayListener(string adState, string adTag);
	static AdDisplayListener listener;
	static readonly HashSet<string> fetched = new HashSet<string>();

	public static void setDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
	public static bool isAvailable(string tag) { return fetched.Contains(tag); }

	public static void fetch(string tag)
	{
		fetched.Add(tag);
		Raise("available", tag);
	}

	/// <summary>An available ad raises "show" now and "hide" on the next frame, when the player closes it.</summary>
	public static void show(string tag)
	{
		if (!fetched.Remove(tag))
		{
			Raise("failed", tag);
			return;
		}
		Debug.Log("[Ads] interstitial shown");
		Raise("show", tag);
		Engine.NextFrame(() => Raise("hide", tag));
	}

	static void Raise(string state, string tag)
	{
		if (listener != null)
			listener(state, tag);
	}
}

public static class HZIncentivizedAd
{
	public delegate void AdDisplayListener(string adState, string adTag);
	static AdDisplayListener listener;
	static readonly HashSet<string> fetched = new HashSet<string>();

	public static void setDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
	public static bool isAvailable(string tag) { return fetched.Contains(tag); }

	public static void fetch(string tag)
	{
		fetched.Add(tag);
		Raise("available", tag);
	}

	/// <summary>An available video raises "show" now, then on the next frame its completed result and "hide".</summary>
	public static void show(string tag)
	{
		if (!fetched.Remove(tag))
		{
			Raise("failed", tag);
			return;
		}
		Debug.Log("[Ads] rewarded video shown");
		Raise("show", tag);
		Engine.NextFrame(() =>
		{
			Raise("incentivized_result_complete", tag);
			Raise("hide", tag);
		});
	}

	static void Raise(string state, string tag)
	{
		if (listener != null)
			listener(state, tag);
	}
}
