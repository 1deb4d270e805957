using UnityEngine;

/// <summary>
/// Game-wide values and settings. The player's progress is kept in PlayerPrefs so it survives a
/// restart; score, interstitialTimer and tempMuted last only for the session.
/// </summary>
public static class Globals
{
	public static int score = 0;
	public static int interstitialTimer = 0;
	public static bool allowRecording = false;

	public const int playCountUntillInterstitial = 3;
	public const string defaultFishName = "Blue Fish";

	// Placeholders: the real ids and keys are not part of this project.
	public const string leaderboardID = "YOUR_LEADERBOARD_ID";
	public const string achievementPoints25 = "YOUR_ACHIEVEMENT_ID_25_POINTS";
	public const string achievementPoints50 = "YOUR_ACHIEVEMENT_ID_50_POINTS";
	public const string achievementPoints75 = "YOUR_ACHIEVEMENT_ID_75_POINTS";
	public const string achievementPoints100 = "YOUR_ACHIEVEMENT_ID_100_POINTS";
	public const string achievementPoints200 = "YOUR_ACHIEVEMENT_ID_200_POINTS";
	public const string androidStoreKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	public const string facebookPageName = "YOUR_FACEBOOK_PAGE_NAME";
	public const string facebookPageID = "YOUR_FACEBOOK_PAGE_ID";

	public const string androidMarketUrl = "market://details?id=com.telbetor.jumpingfish";
	public const string appUrl = "https://play.google.com/store/apps/details?id=com.telbetor.jumpingfish";

	public static int highScore
	{
		get { return PlayerPrefs.GetInt("highScore", 0); }
		set { PlayerPrefs.SetInt("highScore", value); }
	}

	public static int stars
	{
		get { return PlayerPrefs.GetInt("stars", 0); }
		set { PlayerPrefs.SetInt("stars", value); }
	}

	public static int playCount
	{
		get { return PlayerPrefs.GetInt("playCount", 0); }
		set { PlayerPrefs.SetInt("playCount", value); }
	}

	public static int deathCount
	{
		get { return PlayerPrefs.GetInt("deathCount", 0); }
		set { PlayerPrefs.SetInt("deathCount", value); }
	}

	public static int freeGiftsAvailable
	{
		get { return PlayerPrefs.GetInt("freeGiftsAvailable", 0); }
		set { PlayerPrefs.SetInt("freeGiftsAvailable", value); }
	}

	public static string selectedFishName
	{
		get { return PlayerPrefs.GetString("selectedFishName", defaultFishName); }
		set { PlayerPrefs.SetString("selectedFishName", value); }
	}

	/// <summary>
	/// Both mute flags push their combined value into SfxManager.muted, so the options toggle and
	/// the mute during an ad take effect at once.
	/// </summary>
	public static bool muted
	{
		get { return PlayerPrefs.GetInt("muted", 0) > 0; }
		set
		{
			PlayerPrefs.SetInt("muted", value ? 1 : 0);
			SfxManager.muted = value || _tempMuted;
		}
	}

	static bool _tempMuted = false;
	public static bool tempMuted
	{
		get { return _tempMuted; }
		set
		{
			_tempMuted = value;
			SfxManager.muted = muted || value;
		}
	}

	public static bool IsFishUnlocked(string fishName)
	{
		return fishName == defaultFishName || PlayerPrefs.GetInt("fishUnlocked_" + fishName, 0) > 0;
	}

	public static void UnlockFish(string fishName)
	{
		PlayerPrefs.SetInt("fishUnlocked_" + fishName, 1);
	}

	/// <summary>
	/// The fish that stars can still unlock: shown in the menu, unlockable with stars and locked.
	/// </summary>
	public static FishSelectionPortrait[] GetLockedFishes()
	{
		System.Collections.Generic.List<FishSelectionPortrait> locked = new System.Collections.Generic.List<FishSelectionPortrait>();
		foreach (GameObject go in Resources.LoadAll<GameObject>("Prefabs/Fishies"))
		{
			FishSelectionPortrait fish = go.GetComponent<FishSelectionPortrait>();
			if (!fish.hidden && fish.unlockableWithStars && !IsFishUnlocked(go.name))
				locked.Add(fish);
		}
		return locked.ToArray();
	}

	/// <summary>
	/// Called every frame while signed in, so each achievement is reported once and remembered when
	/// the report succeeds.
	/// </summary>
	public static void UnlockAchievement(string id)
	{
		if (PlayerPrefs.GetInt("achievement_" + id, 0) > 0)
			return;
		NativeGameCenter.ReportAchievementProgress(id, 100, success => {
			if (success)
				PlayerPrefs.SetInt("achievement_" + id, 1);
		});
	}

	public static void allowRecordingEvent(bool enabled)
	{
		allowRecording = enabled;
	}
}
