/*
 * Wraps the Heyzap banner, interstitial and incentivized ad calls in static methods that lazily
 * create one persistent AdManager object. That object holds the callbacks, flags and saved mute
 * state for each show. The display listeners registered in _init send ad events back to those
 * fields. Showing an interstitial or rewarded video saves Globals.tempMuted and forces it true,
 * and the listener restores it when the ad ends or fails. The ads-removed flag lives in
 * PlayerPrefs and stops banner and interstitial calls, but not rewarded videos.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
	/// <summary>
	/// Set once by Create and kept across scene loads; the static methods reach their per-show
	/// state through it.
	/// </summary>
	private static AdManager instance = null;
	public static bool bannerIsActive;
	public static bool isViewingRewardedVideo;
	private System.Action onInterstitialSuccess;
	private System.Action onVideoRewardedSuccess;
	private System.Action onVideoRewardedFailed;
	/// <summary>
	/// Set only by DidCompleteRewardedVideo; DidCloseRewardedVideo reads it to choose between the
	/// success and failure callbacks.
	/// </summary>
	private bool rewardedVideoAdViewed = false;
	/// <summary>
	/// Holds the value Globals.tempMuted had before an ad forced mute, so it can be put back when
	/// the ad ends or fails.
	/// </summary>
	private bool mutedSavedState;
	private bool hasReceivedIncentivicedResult;
	
	public static bool adsRemoved
	{
		get
		{
			// Any positive stored value counts as removed, and a missing key reads as 0, so it
			// defaults to false.
			return PlayerPrefs.GetInt("avr-md0404", 0) > 0;
		}
		set
		{
			PlayerPrefs.SetInt("avr-md0404", value ? 1 : 0);
			if (value)
			{
				// Setting true also hides a visible banner, but setting false does not show one
				// again.
				HideBannerAd();
			}
			Debug.Log("Ads removed: "+value);
		}
	}
	
	static void Create()
	{
		if (instance != null)
		{
			return;
		}
		
		GameObject go = new GameObject("AdManager");
		instance = go.AddComponent<AdManager>();
		// Persisting the object keeps the pending callbacks and listener state alive through scene
		// changes.
		DontDestroyOnLoad(instance.gameObject);
	}
	
	//banners
	public static void ShowBannerAd()
	{
		Create();
		if (adsRemoved)
		{
			return;
		}
		bannerIsActive = true;
		Debug.Log("bnr show");
		HZBannerAd.show(HZBannerAd.POSITION_BOTTOM);
	}
	
	public static void HideBannerAd()
	{
		Create();
		bannerIsActive = false;
		HZBannerAd.hide();
	}
	
	//interstitials
	public static bool HasCachedInterstitial()
	{
		Create();
		return HZInterstitialAd.isAvailable("default");
	}
	
	public static void CacheInterstitial()
	{
		Create();
		if (adsRemoved)
		{
			return;
		}
		// Automatic fetching is off, so this is the only interstitial fetch path; it skips the
		// fetch when one is already cached.
		if (!HZInterstitialAd.isAvailable("default"))
		{
			HZInterstitialAd.fetch("default");	
		}
	}
	
	public static void ShowInterstitial(System.Action onSuccess)
	{
		Create();
		if (adsRemoved)
		{
			return;
		}
		
		instance.onInterstitialSuccess = onSuccess;
		// Save the current mute state before forcing mute, so the hide or failed event can restore
		// it.
		instance.mutedSavedState = Globals.tempMuted;
		Globals.tempMuted = true;
		
		if (!HZInterstitialAd.isAvailable("default"))
		{
			// With nothing cached this only starts a fetch. onSuccess is not called until a later
			// show ends in a hide event.
			Globals.tempMuted = instance.mutedSavedState;
			HZInterstitialAd.fetch("default");
		}
		else
		{
			HZInterstitialAd.show("default");
		}
	}
	//rewarded video
	public static bool HasCachedRewardedVideo()
	{
		Create();
		return HZIncentivizedAd.isAvailable("default");
	}
	
	public static void LoadRewardedVideo()
	{
		Create();
		if (HasCachedRewardedVideo())
		{
			return;
		}
		HZIncentivizedAd.fetch("default");
	}
	
	public static void ShowRewardedVideo(System.Action onSuccess, System.Action onFailed)
	{
		// HasCachedRewardedVideo runs Create, so instance is set below.
		if (!HasCachedRewardedVideo())
		{
			if (onFailed != null)
			{
				onFailed();
			}
			return;
		}
		
		// Clear the per-show flags so a result from an earlier video cannot decide this one's
		// callback.
		instance.hasReceivedIncentivicedResult = false;
		instance.rewardedVideoAdViewed = false;
		isViewingRewardedVideo = true;
		instance.onVideoRewardedSuccess = onSuccess;
		instance.onVideoRewardedFailed = onFailed;
		instance.mutedSavedState = Globals.tempMuted;
		Globals.tempMuted = true;
		
		if (HasCachedRewardedVideo())
		{
			HZIncentivizedAd.show("default");
		}
		else
		{
			LoadRewardedVideo();
		}
	}
	
	public static void Init()
	{
		// Init must run before any other static method: once Create has set instance, this guard
		// skips _init and its listener registration.
		if (instance != null)
		{
			return;
		}
		
		Create();
		instance._init();
	}
	
	private void _init()
	{
		// Automatic fetching is disabled, so ads are available only after CacheInterstitial or
		// LoadRewardedVideo fetches them.
		HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);
		Debug.Log("start admanager..");
		// Only the hide and failed states act here: both restore mute, and hide also runs the
		// interstitial success callback.
		HZInterstitialAd.AdDisplayListener listenerInt = delegate(string adState, string adTag) {
			if ( adState.Equals("show") )
			{
				//did show
			}
			if ( adState.Equals("hide") )
			{
				Globals.tempMuted = mutedSavedState;
				if (onInterstitialSuccess != null)
				{
					onInterstitialSuccess();
				}
			}
			if ( adState.Equals("click") )
			{
				
			}
			if ( adState.Equals("failed") )
			{
				Globals.tempMuted = mutedSavedState;
				//did fail
			}
			if ( adState.Equals("available") )
			{
				//is available
			}
			if ( adState.Equals("fetch_failed") )
			{
				
			}
			if ( adState.Equals("audio_starting") )
			{
				
			}
			if ( adState.Equals("audio_finished") )
			{
				
			}
		};
		HZInterstitialAd.setDisplayListener( listenerInt );
		
		// A complete result marks the video viewed and fires the success callback. An incomplete
		// result or a failure closes it with viewed false, which fires the failure callback.
		HZIncentivizedAd.AdDisplayListener listenerInc = delegate(string adState, string adTag) {
			if ( adState.Equals("show") )
			{
				//did show
			}
			if ( adState.Equals("hide") )
			{
				//did hide
			}
			if ( adState.Equals("click") )
			{
				//did click
			}
			if ( adState.Equals("failed") )
			{
				//did fail
				isViewingRewardedVideo = false;
				DidCloseRewardedVideo();
			}
			if ( adState.Equals("available") )
			{
				//is available
			}
			if ( adState.Equals("fetch_failed") )
			{
				//failed to fetch
				isViewingRewardedVideo = false;
			}
			if ( adState.Equals("incentivized_result_complete") )
			{
				//did complete
				isViewingRewardedVideo = false;
				hasReceivedIncentivicedResult = true;
				// DidCompleteRewardedVideo sets the viewed flag and then calls
				// DidCloseRewardedVideo itself, so success fires from that single close.
				DidCompleteRewardedVideo();
			}
			if ( adState.Equals("incentivized_result_incomplete") )
			{
				//didn't complete
				isViewingRewardedVideo = false;
				hasReceivedIncentivicedResult = true;
				DidCloseRewardedVideo();
			}
		};
		HZIncentivizedAd.setDisplayListener( listenerInc );
	}

	/// <summary>
	/// Checks for a result at once, then every 0.3 seconds for up to three checks, about 0.9
	/// seconds in all. If no result arrives, it ends without calling DidCloseRewardedVideo.
	/// </summary>
	System.Collections.IEnumerator LateRewardedAdCloseResult()
	{
		if (hasReceivedIncentivicedResult)
		{
			isViewingRewardedVideo = false;
			DidCloseRewardedVideo();
			yield return null;
		}
		int i = 0;
		while (i < 3)
		{
			yield return new WaitForSeconds(0.3f);
			if (hasReceivedIncentivicedResult)
			{
				isViewingRewardedVideo = false;
				DidCloseRewardedVideo();
				break;
			}	
			i++;
		}
		yield return null;
	}
	
    void DidHideInterstitial()
	{
		Globals.tempMuted = mutedSavedState;
		if (onInterstitialSuccess != null)
		{
			onInterstitialSuccess();
		}
	}
	
	void DidFailToShowInterstitial()
	{
		Globals.tempMuted = mutedSavedState;
	}
	
	void DidCloseRewardedVideo()
	{
		Debug.Log("Close ad");
		Globals.tempMuted = mutedSavedState;
		isViewingRewardedVideo = false;
		
		if (rewardedVideoAdViewed == true)
		{
			if (onVideoRewardedSuccess != null)
			{
				onVideoRewardedSuccess();
			}
		}
		else
		{
			if (onVideoRewardedFailed != null)
			{
				onVideoRewardedFailed();
			}
		}
		
		// Reset after choosing the callback, so the next video starts as not viewed.
		rewardedVideoAdViewed = false;
	}
	
    void DidCompleteRewardedVideo()
	{
		Debug.Log("Ad viewed");
		rewardedVideoAdViewed = true;
		DidCloseRewardedVideo();
	}
}
