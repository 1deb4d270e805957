/*
 * Plays whole rounds through the Play helper: Play.Fresh resets, Play.Frames advances time,
 * Play.Do feeds taps and keys, Play.LoseRound ends a round, and each test closes with
 * Play.NoErrors. Globals are set between these calls to steer a case, and game-over checks wait a
 * fixed number of frames for the sign and buttons to settle.
 */
using UnityEngine;
using Xunit;

/// <summary>Start, a round from setup to loss, the game over screen, gifts and replay.</summary>
public class PlayingTests
{
	/// <summary>
	/// Yields the Sfx of every object in Engine.objects that has one, so a test can look for a
	/// named clip that is playing.
	/// </summary>
	static System.Collections.Generic.IEnumerable<Sfx> Sounds()
	{
		foreach (GameObject go in Engine.objects)
			if (go.GetComponent<Sfx>() != null)
				yield return go.GetComponent<Sfx>();
	}

	[Fact]
	public void StartSignsInPromotesStartsAdsAndOpensTheGameScene()
	{
		Play.Fresh();
		Assert.True(Prime31.PlayGameServices.isSignedIn());
		Assert.True(Play.Printed("[Promotion] self-promotion for jumpingfish"));
		Assert.NotNull(GameObject.Find("AndroidBackButton"));
		Assert.True(Globals.allowRecording);
		Assert.True(HeyzapAds.started);
		// The scene is checked only after one frame, so the switch to the game scene is expected
		// to happen after Fresh returns.
		Play.Frames(1);
		Assert.Equal("GameScene", Engine.sceneName);
		Play.NoErrors();
	}

	[Fact]
	public void RoundSetupBringsTheSelectedFishAdsProductsAndAmbience()
	{
		Play.Fresh();
		Play.Frames(3);
		Assert.Equal(Globals.defaultFishName, Fish.instance.name);
		Assert.True(HZBannerAd.showing);
		Assert.True(AdManager.HasCachedInterstitial());
		Assert.True(AdManager.HasCachedRewardedVideo());
		Assert.Equal("$0.99", IAPHandler.instance.GetPrice("com.telbetor.jumpingfish.iap.removeads"));
		Assert.True(GameHandler.sfxAmbience.isPlaying);
		Assert.False(GameHandler.instance.beginFlash.enabled);
		Assert.True(GameHandler.instance.highscoreLine.transform.position.x > 0);
		Play.NoErrors();
	}

	[Fact]
	public void PlayingStartsOnATapThenScoresMinesCatchesStarsAndFollowsTheFish()
	{
		Play.Fresh();
		Globals.highScore = 10;
		Play.Frames(2);
		Play.Do("tap");
		Assert.True(GameHandler.instance.started);
		Assert.Equal(1, Globals.playCount);
		Play.Frames(40);
		Assert.True(HUD.instance.srTitle == null);
		Assert.True(HUD.instance.menuButtonsObject == null);
		Assert.True(GameHandler.instance.obstaclesSpawned > 0);
		Assert.True(Camera.main.transform.position.x > 3f);

		// The first spawned mine is moved one unit behind the fish, so the next frame counts it as
		// passed and the score goes from 0 to 1.
		Mine mine = GameHandler.instance.obstacles[0];
		mine.transform.position = new Vector3(Fish.instance.transform.position.x - 1f, 5f, 0);
		Play.Frames(1);
		Assert.Equal(1, Globals.score);

		Star.Create();
		Play.Frames(1);
		// The star is found by its clone name and put on the fish's head point so the next frame
		// catches it.
		Play.Find<Star>("Star(Clone)").transform.position = new Vector3(Fish.instance.headX, Fish.instance.headY, 0);
		Play.Frames(1);
		Assert.True(Globals.stars > 0);

		GameObject marker = GameHandler.instance.highscoreLine;
		Fish.instance.transform.position = new Vector3(marker.transform.position.x + 1f, 3f, 0);
		Play.Frames(1);
		Assert.Contains(Sounds(), sfx => sfx.audioClips[0].name == "Sounds/LevelCompleted2" && sfx.isPlaying);

		Play.LoseRound();
		Play.NoErrors();
	}

	[Fact]
	public void TheFirstRoundsTutorialSlowsTimeUntilATap()
	{
		Play.Fresh();
		Play.Frames(2);
		Assert.False(HUD.instance.tutorialTextUp.gameObject.activeSelf || HUD.instance.tutorialTextDown.gameObject.activeSelf);
		Play.Do("tap");
		// Waits up to 600 frames for the tutorial to show its up or down text, stopping early if
		// the tutorial is already passed.
		for (int i = 0; i < 600 && Fish.instance.passedTutorial == false && !Fish.instance.showTutorialDownText && !Fish.instance.showTutorialUpText; i++)
			Play.Frames(1);
		Play.Frames(60);
		float x = Fish.instance.transform.position.x;
		Play.Frames(60);
		// Over 60 frames the slowed fish must move less than half a unit, while the hand sits in
		// front of the camera and within 0.5 of the tap marker, summed over x, y and z.
		Assert.True(Fish.instance.transform.position.x - x < 0.5f);
		Transform hand = HUD.instance.hand.transform;
		Assert.True(hand.position.z > Camera.main.transform.position.z);
		Vector3 gap = hand.position - HUD.instance.handTap.transform.position;
		Assert.True(Mathf.Abs(gap.x) + Mathf.Abs(gap.y) + Mathf.Abs(gap.z) < 0.5f);
		Play.Do("tap");
		Play.Frames(30);
		// After the second tap time runs normally, so 30 frames must carry the fish more than one
		// unit past the x taken before the slow stretch.
		Assert.True(Fish.instance.transform.position.x - x > 1f);
		Play.NoErrors();
	}

	[Fact]
	public void LosingExplodesTheFishAndShowsScoreAndBestOnTheSign()
	{
		Play.Fresh();
		Globals.highScore = 10;
		Play.Frames(2);
		Play.LoseRound();
		Play.Frames(60);
		Assert.False(Fish.instance.alive);
		// Losing returns at least one mine to the pool inactive, and the score label sits two
		// levels under the game-over sign.
		Assert.Contains(Mine.pool, m => !m.activeSelf);
		Assert.True(HUD.instance.srGameOver.enabled);
		Assert.Equal(HUD.instance.srGameOver.transform, HUD.instance.scoreNumLabel.transform.parent.parent);
		Assert.Equal(Globals.score.ToString(), HUD.instance.scoreNumLabel.text);
		Assert.Equal("10", HUD.instance.topNumLabel.text);
		Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/JumpingFish-Screenshot-0.png"));
		Play.NoErrors();
	}

	[Fact]
	public void GameOverPostsTheBestScoreUnlocksAchievementsAndFliesTheButtonsIn()
	{
		Play.Fresh();
		Play.Frames(2);
		Play.LoseRound();
		Globals.score = 80;
		Play.Frames(120);
		Assert.Equal(1, Globals.highScore);
		Assert.True(Play.Printed("[Play Games] score 1 submitted"));
		Assert.Equal(new[] { Globals.achievementPoints25, Globals.achievementPoints50, Globals.achievementPoints75 }, Prime31.PlayGameServices.unlocked.ToArray());
		Assert.Equal("0 / 100", StarsToNextFishDisplay.instance.label.text);
		// The replay button has flown in once its local y is -2.28, compared with zero decimal
		// places.
		Assert.Equal(-2.28f, GameOver.instance.btnReplay.transform.localPosition.y, 0);
		Play.NoErrors();
	}

	[Fact]
	public void TheInterstitialShowsAfterEnoughRoundsWithTheGameMuted()
	{
		Play.Fresh();
		Play.Frames(2);
		for (int round = 1; round <= 2; round++)
		{
			Play.LoseRound();
			Play.Frames(150);
			Play.Do("tap btnReplay");
			Play.Frames(2);
		}
		Play.LoseRound();
		for (int i = 0; i < 150 && !Play.Printed("[Ads] interstitial shown"); i++)
			Play.Frames(1);
		// Sound is muted while the interstitial shows; one frame later the timer is back at 0 and
		// sound is on again.
		Assert.True(SfxManager.muted);
		Play.Frames(1);
		Assert.Equal(0, Globals.interstitialTimer);
		Assert.False(SfxManager.muted);
		Play.NoErrors();
	}

	[Fact]
	public void AWaitingGiftOpensIntoStarsAndAHundredStarsBuyALockedFish()
	{
		Play.Fresh();
		Globals.highScore = 10;
		Play.Frames(2);
		Play.LoseRound();
		Globals.freeGiftsAvailable = 1;
		GiftHolder.TryCreate();
		// With the options panel open the first gift tap must not open the gift, so the count
		// stays 1 until the panel is closed.
		Play.Do("tap btnOptions");
		Play.Frames(2);
		Play.Do("tap btnGift");
		Assert.Equal(1, Globals.freeGiftsAvailable);
		Play.Do("tap btnClose");
		Play.Frames(2);
		Play.Do("tap btnGift");
		Assert.InRange(Globals.stars, 5, 15);
		Assert.Equal(0, Globals.freeGiftsAvailable);
		Assert.Equal(1, FreeGift.freeGiftsOpenedCount);
		Assert.True(GiftHolder.instance == null);

		// With 120 stars and a locked fish the gift buys Red Fish for 100 stars, leaving 20.
		Globals.stars = 120;
		GiftHolder.TryCreate();
		Play.Frames(2);
		Play.Do("tap btnGift");
		Assert.True(Globals.IsFishUnlocked("Red Fish"));
		Assert.Equal(20, Globals.stars);
		Play.NoErrors();
	}

	[Fact]
	public void ReplayStartsANewRoundWithTheBeginFlash()
	{
		Play.Fresh();
		Play.Frames(2);
		Play.LoseRound();
		Play.Frames(60);
		Play.Do("tap btnReplay");
		// Replay removes the game-over screen at once and resets the score, but the round waits
		// for a tap while the begin flash shows.
		Assert.True(GameOver.instance == null);
		Assert.False(GameHandler.instance.started);
		Assert.Equal(0, Globals.score);
		Assert.True(GameHandler.instance.beginFlash.enabled);
		Play.NoErrors();
	}
}
