/*
 * Checks the services around play through their public entry points: ad callbacks and the mute
 * they hold, the double back press, language choice, native alert routing, the plugin test scene,
 * sounds and small scene components. Each test resets with Play.Fresh and gives platform answers
 * through Play.Do or direct messages.
 */
using System.Globalization;
using com.syrilin.fboxnative;
using UnityEngine;
using Xunit;

/// <summary>Ads, the back button, localization, alerts, the plugin test scene, sound and scene parts.</summary>
public class ServiceTests
{
	[Fact]
	public void RewardedVideoMutesWhileShownThenCallsSuccessOrFailed()
	{
		Play.Fresh();
		Play.Frames(3);
		string result = null;
		// Showing a cached video mutes sound and marks it as viewing; one frame later success runs
		// and both flags clear. A second show with nothing cached fails at once.
		AdManager.ShowRewardedVideo(() => result = "success", () => result = "failed");
		Assert.True(AdManager.isViewingRewardedVideo);
		Assert.True(SfxManager.muted);
		Play.Frames(1);
		Assert.Equal("success", result);
		Assert.False(AdManager.isViewingRewardedVideo);
		Assert.False(SfxManager.muted);

		AdManager.ShowRewardedVideo(() => result = "success again", () => result = "failed");
		Assert.Equal("failed", result);

		// The ad SDK reports that a cached video failed to show.
		AdManager.LoadRewardedVideo();
		AdManager.ShowRewardedVideo(() => result = "success", () => result = "show failed");
		// Invokes HZIncentivizedAd's non-public static Raise by reflection with "failed" and
		// "default"; the failure callback must run and both flags clear.
		typeof(HZIncentivizedAd).GetMethod("Raise", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { "failed", "default" });
		Assert.Equal("show failed", result);
		Assert.False(AdManager.isViewingRewardedVideo);
		Assert.False(SfxManager.muted);
		Play.NoErrors();
	}

	[Fact]
	public void InterstitialCallsItsSuccessAndRestoresTheSavedMute()
	{
		Play.Fresh();
		Play.Frames(3);
		bool shown = false;
		// The mute saved before the interstitial is put back afterwards whether it was on or off,
		// and a null callback is accepted.
		Globals.tempMuted = true;
		AdManager.ShowInterstitial(() => shown = true);
		Play.Frames(1);
		Assert.True(shown);
		Assert.True(Globals.tempMuted);
		Globals.tempMuted = false;
		AdManager.ShowInterstitial(null);
		Assert.False(Globals.tempMuted);
		AdManager.HideBannerAd();
		Assert.False(HZBannerAd.showing);
		AdManager.ShowBannerAd();
		Assert.True(HZBannerAd.showing);
		Play.NoErrors();
	}

	[Fact]
	public void TwoBackPressesWithinSevenTenthsOfASecondQuit()
	{
		Play.Fresh();
		Play.Frames(2);
		Play.Do("key escape");
		// A press 45 frames after the first does not quit but starts a new window, which a press
		// 20 frames later closes.
		Play.Frames(45);
		Play.Do("key escape");
		Assert.False(Application.quitRequested);
		Play.Frames(20);
		Play.Do("key escape");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void TextsFollowTheSystemLanguageWithEnglishWhenItHasNone()
	{
		CultureInfo.CurrentUICulture = new CultureInfo("zh-SG");
		Assert.Equal(SystemLanguage.ChineseSimplified, LocalizationHelper.GetNativeLanguage());
		CultureInfo.CurrentUICulture = new CultureInfo("zh-TW");
		Assert.Equal(SystemLanguage.ChineseTraditional, LocalizationHelper.GetNativeLanguage());

		Play.Fresh();
		CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
		Play.Frames(2);
		Play.LoseRound();
		// French has a share text, but the close text falls back to English; the language is read
		// on each call, so the later switch to German shows at once.
		Assert.Equal("J'ai fait XXX points !", GameOver.instance.shareLocalization.GetLocalizedText());
		Assert.Equal("Close", GameOver.instance.closeLocalization.GetLocalizedText());
		CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
		Assert.Equal(SystemLanguage.German, LocalizationHelper.GetNativeLanguage());
		Play.NoErrors();
	}

	[Fact]
	public void AnAlertsAnswerReachesTheCallbackOfThatAlert()
	{
		Play.Fresh();
		BrivafenNativeAlertButton? first = null, second = null;
		BrivafenNative.alert.Show("First", "one", "Yes", string.Empty, "No", b => first = b);
		// Each answer reaches the callback of the alert shown just before it. NativeAlertBox
		// prints its buttons as shown and passes back the chosen label: positive is Retry,
		// negative is Close.
		Play.Do("alert positive");
		BrivafenNative.alert.Show("Second", "two", "Yes", "Maybe", "No", b => second = b);
		Play.Do("alert neutral");
		Assert.Equal(BrivafenNativeAlertButton.Positive, first);
		Assert.Equal(BrivafenNativeAlertButton.Neutral, second);
		string label = null;
		NativeAlertBox.Show(l => label = l, "Title", "Message", "Close", "Retry");
		Assert.True(Play.Printed("[Alert] Title: Message [Retry] [Close]"));
		Play.Do("alert positive");
		Assert.Equal("Retry", label);
		NativeAlertBox.Show(l => label = l, "Title", "Message", "Close", "Retry", "Later");
		Play.Do("alert negative");
		Assert.Equal("Close", label);
		Play.NoErrors();
	}

	[Fact]
	public void ThePluginTestSceneAlertsSharesTakesAScreenshotAndLoadsProducts()
	{
		Play.Fresh("TestScene");
		Play.Frames(3);
		Assert.True(Play.Printed("IAP: android.test.purchased, $0.99, android.test.purchased"));
		// Each pass taps, accepts the first alert and answers the second with the next choice,
		// which leads to the share lines checked below.
		foreach (string choice in new[] { "neutral", "negative", "positive" })
		{
			Play.Do("tap");
			Play.Do("alert positive");
			Play.Do("alert " + choice);
		}
		Assert.True(Play.Printed("[Share] Share message #Test www.google.com\n"));
		Assert.True(Play.Printed("[Share] Share message #Test www.google.com image"));
		Play.Frames(31);
		Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/BrivafenNativeTestImage-0.png"));
		Play.NoErrors();
	}

	[Fact]
	public void SoundPlaysAClipOfItsSetLoopsFollowsMuteAndRemovesItselfWhenDone()
	{
		Play.Fresh();
		Play.Frames(2);
		AudioClip a = Resources.Load<AudioClip>("Sounds/A"), b = Resources.Load<AudioClip>("Sounds/B");
		Sfx sfx = Sfx.Create(a, b);
		sfx.Play(0.5f, true);
		// The clip is one of the set passed to Create, and a looping sound still plays after 60
		// frames.
		Assert.Contains(sfx.audioSource.clip, new[] { a, b });
		Play.Frames(60);
		Assert.True(sfx.isPlaying);
		SfxManager.muted = true;
		Play.Frames(1);
		// Muting silences the audio source but keeps the requested volume of 0.5 for when sound
		// returns.
		Assert.Equal(0f, sfx.audioSource.volume);
		Assert.Equal(0.5f, sfx.volume);
		SfxManager.muted = false;

		sfx.autodestruct = true;
		sfx.Play(0.5f);
		Play.Frames(10);
		// An autodestructing sound is still alive after 10 frames and gone 30 frames later.
		Assert.True(sfx != null);
		Play.Frames(30);
		Assert.True(sfx == null);
		Play.NoErrors();
	}

	[Fact]
	public void SceneParts()
	{
		Play.Fresh();
		Play.Frames(2);
		GameObject kept = new GameObject("kept");
		kept.AddComponent<DontDestroyOnLoad>();
		GameObject swing = new GameObject("swing");
		swing.AddComponent<SwingRotation>();
		GameObject parent = new GameObject("parent");
		SpriteRenderer parentSprite = parent.AddComponent<SpriteRenderer>();
		parentSprite.color = Color.red;
		GameObject child = new GameObject("child");
		child.transform.parent = parent.transform;
		child.AddComponent<SpriteRenderer>();
		child.AddComponent<ColorParentCopy>().alpha = 0.5f;
		bool faded = false;
		// The parent fades out over 0.5 with a finish callback, while the separate sprite fades in
		// with no callback.
		FadeGameObject.FromTo(parent, 1f, 0f, 0.5f, 0f, f => faded = true);
		SpriteRenderer shown = new GameObject("shown").AddComponent<SpriteRenderer>();
		FadeGameObject.FromTo(shown.gameObject, 0f, 1f, 0.5f, 0f, null);
		SimpleParticle flying = SimpleParticle.Spawn(null, Color.white, Vector3.zero, 1f, 1f, 0f, 6f, 0f, -2f);
		SimpleParticle moving = SimpleParticle.Spawn(null, Color.white, Vector3.zero, new Vector3(4f, 0, 0), 1f, 1f, 0f);

		Play.Frames(30);
		Assert.NotEqual(0f, swing.transform.rotation.eulerAngles.z);
		// The child copies its parent's colour but keeps its own alpha of 0.5.
		Assert.Equal(new Color(1, 0, 0, 0.5f), child.GetComponent<SpriteRenderer>().color);
		Assert.True(flying.transform.position.x > 1f);
		// Thirty frames carry the particle moving 4 units a second to x = 2, within one decimal.
		Assert.Equal(2f, moving.transform.position.x, 1);
		Play.Frames(31);
		Assert.True(faded);
		Assert.Equal(0f, parentSprite.color.a);
		Assert.Equal(1f, shown.color.a);
		Assert.Null(parent.GetComponent<FadeGameObject>());
		Assert.False(flying.gameObject.activeSelf);
		// A finished particle is deactivated and handed out again by the next Spawn.
		Assert.Same(flying, SimpleParticle.Spawn(null, Color.white, Vector3.zero, 1f, 1f, 0f, 0f, 0f, 0f));

		Application.LoadLevel("GameScene");
		Play.Frames(1);
		// After the reload only the object with DontDestroyOnLoad survives, and Spawn still
		// returns a live particle.
		Assert.True(kept != null);
		Assert.True(swing == null);
		Assert.NotNull(SimpleParticle.Spawn(null, Color.white, Vector3.zero, Vector3.one, 1f, 1f, 0f).gameObject);
		Play.NoErrors();
	}
}
