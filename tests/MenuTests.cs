/*
 * Drives the game through the Play helper and checks its results. Each test starts from
 * Play.Fresh, advances frames, sends taps or drags by command name, then checks printed log lines,
 * shared static state and the current scene, ending with Play.NoErrors. GameOverScreen,
 * FishSelection and ShowGoldFish build the starting screens, and ShowGoldFish builds on
 * FishSelection. Purchases fail unless IAP.SetPaidByTest has marked their product id as paid
 * first.
 */
using UnityEngine;
using Xunit;

/// <summary>The game over screen's buttons, the options menu, fish selection and purchases.</summary>
public class MenuTests
{
	/// <summary>
	/// Product ids handed to IAP.SetPaidByTest and IAPHandler, so the store treats the matching
	/// purchase as paid.
	/// </summary>
	const string goldFishId = "com.telbetor.jumpingfish.iap.goldfish";
	const string removeAdsId = "com.telbetor.jumpingfish.iap.removeads";

	/// <summary>
	/// Loses a round, then waits 90 frames so the game over buttons exist before any tap is sent.
	/// </summary>
	static void GameOverScreen()
	{
		Play.Fresh();
		Play.Frames(2);
		Play.LoseRound();
		Play.Frames(90);
	}

	[Fact]
	public void ShareSendsTheScoreTextAndTheScreenshotTakenAtDeath()
	{
		GameOverScreen();
		Play.Do("tap btnShare");
		Play.Frames(5);
		// The expected line is built from Globals.score and Globals.appUrl when the check runs, so
		// it matches whatever the round scored.
		Assert.True(Play.Printed("[Share] I scored " + Globals.score + " points! " + Globals.appUrl + " image "));
		Assert.True(Play.Printed("JumpingFish-Screenshot-0.png (exists)"));
		Play.NoErrors();
	}

	[Fact]
	public void LeaderboardShowsTheBestScoreAndSignsInFirstWhenNeeded()
	{
		GameOverScreen();
		// Signing out first shows that the leaderboard button signs in on its own before it shows
		// the board.
		Prime31.PlayGameServices.signedIn = false;
		Play.Do("tap btnHighscores");
		Assert.True(Prime31.PlayGameServices.isSignedIn());
		Assert.True(Play.Printed("[Play Games] leaderboard YOUR_LEADERBOARD_ID: best"));
		Play.NoErrors();
	}

	[Fact]
	public void AchievementsShowFromGameOverAndOptionsOrAnAlertWhenSignedOut()
	{
		GameOverScreen();
		Play.Do("tap btnAchievements");
		Assert.True(Play.Printed("[Play Games] achievements:"));
		Play.Do("tap btnOptions");
		Play.Frames(2);
		// Signing out between the two taps makes the second tap, from the options menu, give the
		// alert instead of the list.
		Prime31.PlayGameServices.signedIn = false;
		Play.Do("tap btnAchievements");
		Assert.True(Play.Printed("[Alert] Game Center: Unable to open Game Center."));
		Play.NoErrors();
	}

	[Fact]
	public void RateAndFacebookOpenTheStorePageAndTheFacebookPage()
	{
		GameOverScreen();
		Play.Do("tap btnRate");
		Assert.True(Play.Printed("[Application] open URL market://details?id=com.telbetor.jumpingfish"));
		Play.Do("tap btnFacebook");
		Assert.True(Play.Printed("[Facebook] page YOUR_FACEBOOK_PAGE_NAME (YOUR_FACEBOOK_PAGE_ID)"));
		Play.NoErrors();
	}

	[Fact]
	public void OptionsFreezeTheWorldUntilClosed()
	{
		Play.Fresh();
		Play.Frames(2);
		Play.Do("tap btnOptions");
		Play.Frames(2);
		Assert.True(OptionsMenu.instance != null);
		Assert.True(GameHandler.instance.paused);
		Vector3 fish = Fish.instance.transform.position;
		// Thirty frames with options open must leave the fish exactly where it was, since the
		// world is paused.
		Play.Frames(30);
		Assert.Equal(fish, Fish.instance.transform.position);
		// A tap while the menu is open must not start the round.
		Play.Do("tap");
		Assert.False(GameHandler.instance.started);
		Play.Do("tap btnClose");
		Assert.True(OptionsMenu.instance == null);
		Play.Frames(5);
		Assert.NotEqual(fish, Fish.instance.transform.position);
		Play.NoErrors();
	}

	[Fact]
	public void MuteSilencesEverySoundAndIsKeptAcrossARestart()
	{
		Play.Fresh();
		Play.Frames(2);
		Play.Do("tap btnOptions");
		Play.Frames(2);
		Play.Do("tap btnMute");
		Play.Frames(1);
		Assert.True(Globals.muted);
		Assert.Equal(0f, GameHandler.sfxAmbience.audioSource.volume);
		// After a restart, SfxManager.muted is true only if the mute was read back from saved
		// state.
		Play.Restart();
		Play.Frames(2);
		Assert.True(SfxManager.muted);
		Play.Do("tap btnOptions");
		Play.Frames(2);
		Play.Do("tap btnMute");
		Play.Frames(1);
		Assert.False(Globals.muted);
		Assert.True(GameHandler.sfxAmbience.audioSource.volume > 0f);
		Play.NoErrors();
	}

	[Fact]
	public void RecordingStartsStopsWithTheSharingModalAndSharesTheLastVideo()
	{
		Play.Fresh();
		Play.Frames(2);
		Play.Do("tap btnOptions");
		Play.Frames(2);
		Play.Do("tap btnRecord");
		Assert.True(Everyplay.IsRecording());
		// With the stub's Time.deltaTime of 1/60, sixty frames make the one second of video
		// printed below.
		Play.Frames(60);
		Play.Do("tap btnRecord");
		Assert.False(Everyplay.IsRecording());
		Assert.True(Play.Printed("[Recording] sharing modal for the last video (1.0 s)"));
		Play.Frames(1);
		Play.Do("tap btnShareVideo");
		Assert.True(Play.Printed("[Recording] playing the last video"));
		Play.Do("tap btnVideos");
		Assert.True(Play.Printed("[Recording] showing /feed/game"));
		Play.NoErrors();
	}

	[Fact]
	public void RestoreFailsOnAnUnpaidStoreAndRestoresWhatWasBought()
	{
		Play.Fresh();
		Play.Frames(3);
		Play.Do("tap btnOptions");
		Play.Frames(2);
		Play.Do("tap btnRestorePurchases");
		// With nothing paid, the restore fails and must also clear restoringPurchases.
		Assert.True(Play.Printed("[Alert] Restore purchases: Failed to restore purchases [Close]"));
		Assert.False(IAPHandler.instance.restoringPurchases);

		IAP.SetPaidByTest(removeAdsId);
		IAPHandler.instance.Purchase(removeAdsId);
		Play.Frames(1);
		// Resetting the flag after the paid purchase means only the restore can set it again.
		AdManager.adsRemoved = false;
		Play.Do("tap btnRestorePurchases");
		Assert.True(Play.Printed("[Alert] Restore purchases: Purchases restored [Close]"));
		Assert.True(AdManager.adsRemoved);
		Play.NoErrors();
	}

	/// <summary>
	/// Thirty frames give the scene change time to finish before the scene name is checked.
	/// </summary>
	static void FishSelection()
	{
		Play.Fresh();
		Play.Frames(3);
		Play.Do("tap btnFishes");
		Play.Frames(30);
		Assert.Equal("FishSelectionScene", Engine.sceneName);
	}

	static string Shown() { return Play.Find<TextMesh>("label").text; }

	[Fact]
	public void FishSelectionBrowsesByDraggingGreysLockedFishAndPlaysAnUnlockedOne()
	{
		FishSelection();
		Assert.Equal("BLUE FISH", Shown());
		// Each drag of -200 moves one fish along the list and +400 moves two back: blue, red,
		// gold, then blue again.
		Play.Do("drag -200");
		Play.Frames(60);
		Assert.Equal("RED FISH", Shown());
		Assert.Equal("Unlocked\nwith stars", Play.Find<TextMesh>("specialLabel").text);
		Assert.Equal("Sprites/BlackWhite", Play.Find<SpriteRenderer>("Red Fish").material.shader.name);
		// A locked fish's label is shown at alpha 0.3.
		Assert.Equal(0.3f, Play.Find<TextMesh>("label").color.a);
		Play.Do("drag -200");
		Play.Frames(60);
		Assert.Equal("GOLD FISH", Shown());
		Assert.Equal("$0.99", Play.Find<TextMesh>("priceLabel").text);
		Play.Do("drag 400");
		Play.Frames(60);
		Assert.Equal("BLUE FISH", Shown());

		// Unlocking the red fish directly lets the next tap on button play it.
		Globals.UnlockFish("Red Fish");
		Play.Do("drag -200");
		Play.Frames(60);
		Play.Do("tap button");
		Play.Frames(1);
		Assert.Equal("GameScene", Engine.sceneName);
		Assert.Equal("Red Fish", Globals.selectedFishName);
		Assert.Equal("Red Fish", Fish.instance.name);
		Play.NoErrors();
	}

	[Fact]
	public void ClosingFishSelectionGoesBackWithTheSameColours()
	{
		FishSelection();
		// The cached water colour is read before leaving, so the round must come back with the
		// same colour.
		Color water = GameHandler.cachedWaterColor;
		Play.Do("tap btnClose");
		Play.Frames(1);
		Assert.Equal("GameScene", Engine.sceneName);
		Assert.Equal(water, GameHandler.instance.waterColor);
		Play.NoErrors();
	}

	static void ShowGoldFish()
	{
		FishSelection();
		Play.Do("drag -400");
		Play.Frames(60);
		Assert.Equal("GOLD FISH", Shown());
	}

	[Fact]
	public void BuyingTheGoldFishUnpaidLeavesItLocked()
	{
		ShowGoldFish();
		Play.Do("tap button");
		Play.Frames(2);
		Assert.True(Play.Printed("[Store] purchase of " + goldFishId + ": not paid"));
		Assert.False(Globals.IsFishUnlocked("Gold Fish"));
		Assert.False(IAPHandler.instance.purchasingProduct);
		// An unpaid purchase leaves stars at 0, while the paid one below gives 1000.
		Assert.Equal(0, Globals.stars);
		Play.NoErrors();
	}

	[Fact]
	public void BuyingTheGoldFishPaidUnlocksItWithAThousandStars()
	{
		ShowGoldFish();
		IAP.SetPaidByTest(goldFishId);
		Play.Do("tap button");
		Play.Frames(2);
		Assert.True(Globals.IsFishUnlocked("Gold Fish"));
		Assert.Equal(1000, Globals.stars);
		Play.NoErrors();
	}

	[Fact]
	public void TheUnlockButtonUnlocksTheFishShown()
	{
		FishSelection();
		Play.Do("drag -200");
		Play.Frames(60);
		Play.Do("tap btnCheatUnlock");
		Assert.True(Globals.IsFishUnlocked("Red Fish"));
		Play.NoErrors();
	}

	[Fact]
	public void HowToPlayOpensTheTutorialSceneAndGoesBackToARound()
	{
		Play.Fresh();
		Play.Frames(3);
		Play.Do("tap btnHowTo");
		Assert.Equal("TutorialScene", Engine.sceneName);
		Play.Frames(30);
		Play.Do("tap btnClose");
		Assert.Equal("GameScene", Engine.sceneName);
		// Coming back from the tutorial shows the round's begin flash.
		Assert.True(GameHandler.instance.beginFlash.enabled);
		Play.NoErrors();
	}

	[Fact]
	public void RemoveAdsUnpaidChangesNothing()
	{
		Play.Fresh();
		Play.Frames(3);
		Play.Do("tap btnRemoveAds");
		Play.Frames(2);
		Assert.False(AdManager.adsRemoved);
		Assert.True(HZBannerAd.showing);
		// A button still found by name shows the remove ads button stays in place.
		Assert.NotNull(Commands.Find("btnRemoveAds"));
		Play.NoErrors();
	}

	[Fact]
	public void RemoveAdsPaidHidesTheBannerAndPutsRateInItsPlace()
	{
		Play.Fresh();
		Play.Frames(3);
		IAP.SetPaidByTest(removeAdsId);
		Play.Do("tap btnRemoveAds");
		Play.Frames(2);
		Assert.True(AdManager.adsRemoved);
		Assert.False(HZBannerAd.showing);
		Assert.Null(Commands.Find("btnRemoveAds"));
		Play.Do("tap btnRate");
		Assert.True(Play.Printed("[Application] open URL market://details?id=com.telbetor.jumpingfish"));
		Play.NoErrors();
	}
}
