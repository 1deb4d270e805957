/*
 * Pins down single rules of play, water, input, purchases, ads, achievements, alerts and saved
 * progress. Most tests start a round with InRound, call one method directly and check the globals
 * it changes. Random branches are forced with SeedWhere, which finds the first seed whose next
 * Random.value passes a predicate and leaves Random seeded so that value comes next.
 */
using System;
using com.syrilin.fboxnative;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches that play, menus and services rest on.</summary>
public class RuleTests
{
	static void InRound()
	{
		Play.Fresh();
		Play.Frames(2);
	}

	/// <summary>Seeds Random so that its next value passes the test.</summary>
	static void SeedWhere(Func<float, bool> test)
	{
		// Tries seeds 1, 2, 3 and on with no upper bound, so a predicate no value can meet never
		// returns; seeding again with the winner makes the caller's next draw the one that passed.
		for (int seed = 1; ; seed++)
		{
			UnityEngine.Random.InitState(seed);
			if (test(UnityEngine.Random.value))
			{
				UnityEngine.Random.InitState(seed);
				return;
			}
		}
	}

	[Fact]
	public void MineSpacingShrinksOverTheFirstMinesAndClumpsFollowEachOther()
	{
		InRound();
		int wide = 0;
		for (int i = 0; i < 100; i++)
		{
			// With no mines spawned the gap is 3 to 10 and no clump starts; after 5 mines the gap
			// stays in range, but of 100 draws at least one and at most 25 exceed 4.
			GameHandler.instance.obstaclesSpawned = 0;
			Mine.clumpNum = -1;
			Assert.InRange(Mine.Create(0f), 3f, 10f);
			Assert.Equal(-1, Mine.clumpNum);

			GameHandler.instance.obstaclesSpawned = 5;
			Mine.clumpNum = -1;
			float next = Mine.Create(0f);
			Assert.InRange(next, 3f, 10f);
			if (next > 4f)
				wide++;
		}
		Assert.InRange(wide, 1, 25);

		// A clump with no mines placed yet gives three gaps of exactly 2 after position 10, then a
		// gap of 4 to 6 once it ends.
		Mine.clumpNum = 8;
		Mine.minesInAClump = 0;
		Assert.Equal(2f, Mine.Create(10f) - 10f);
		Assert.Equal(2f, Mine.Create(10f) - 10f);
		Assert.Equal(2f, Mine.Create(10f) - 10f);
		Assert.InRange(Mine.Create(10f) - 10f, 4f, 6f);
		Play.NoErrors();
	}

	[Fact]
	public void ThemesSkipBlueToPurpleMinesAreSometimesNightAndCachedColoursLastOneRound()
	{
		InRound();
		int nights = 0;
		for (int i = 0; i < 40; i++)
		{
			// Each reload picks a new theme: the mine hue must stay outside 200.5 to 299.5
			// degrees, and between 1 and 12 of 40 rounds are night.
			Application.LoadLevel("GameScene");
			Play.Frames(1);
			float hue = new HSBColor(GameHandler.instance.obstacleColor).h * 360f;
			Assert.False(hue > 200.5f && hue < 299.5f, "obstacle hue " + hue);
			if (GameHandler.instance.night)
				nights++;
		}
		Assert.InRange(nights, 1, 12);

		Color water = GameHandler.instance.waterColor, line = GameHandler.instance.waterLineColor;
		// Cached colours carry the water and water-line colours into exactly one reload; the
		// reload after that picks new ones.
		GameHandler.useCachedColors = true;
		Application.LoadLevel("GameScene");
		Play.Frames(1);
		Assert.Equal(water, GameHandler.instance.waterColor);
		Assert.Equal(line, GameHandler.instance.waterLineColor);
		Application.LoadLevel("GameScene");
		Play.Frames(1);
		Assert.NotEqual(water, GameHandler.instance.waterColor);
		Play.NoErrors();
	}

	[Fact]
	public void LostRoundsGiveAGiftThirtyPercentFirstThenThreePercentOncePerTwoHours()
	{
		InRound();
		// The first loss gives a gift only when the draw is below 0.3; once a gift has been given
		// the chance is a draw of 0.03 or less.
		SeedWhere(v => v >= 0.3f);
		GameHandler.instance.OnLevelFailed();
		Assert.Equal(0, Globals.freeGiftsAvailable);
		SeedWhere(v => v < 0.3f);
		GameHandler.instance.OnLevelFailed();
		Assert.Equal(1, Globals.freeGiftsAvailable);

		SeedWhere(v => v > 0.03f);
		GameHandler.instance.OnLevelFailed();
		Assert.Equal(1, Globals.freeGiftsAvailable);
		SeedWhere(v => v <= 0.03f);
		GameHandler.instance.OnLevelFailed();
		Assert.Equal(2, Globals.freeGiftsAvailable);
		DateTime now = DateTime.Now;
		// The last gift is stamped with the day of the year and the two-hour slot, so day 45 at
		// hour 14 gives "045" + "07" = "04507"; a second lucky draw in the same slot gives
		// nothing.
		Assert.Equal(now.DayOfYear.ToString("000") + (now.Hour / 2).ToString("00"), PlayerPrefs.GetString("fgcdtcd", "0"));
		SeedWhere(v => v <= 0.03f);
		GameHandler.instance.OnLevelFailed();
		Assert.Equal(2, Globals.freeGiftsAvailable);
		Play.NoErrors();
	}

	[Fact]
	public void BeforeTheStartTheFishBouncesAtTheSurfaceAtFourToSevenUnitsASecond()
	{
		InRound();
		float fastest = 0f;
		for (int i = 0; i < 600; i++)
		{
			Play.Frames(1);
			// Over 600 frames before any tap the largest vertical speed must fall between 4 and
			// 7.5, and the fish ends within 3 units of zero.
			fastest = Math.Max(fastest, Math.Abs(Fish.instance.velocity.y));
		}
		Assert.InRange(fastest, 4f, 7.5f);
		Assert.InRange(Fish.instance.transform.position.y, -3f, 3f);
		Play.NoErrors();
	}

	[Fact]
	public void TheWaterLineAnswersForTheNearestPointAndPushesPointsByDistance()
	{
		InRound();
		WaterLine water = WaterLine.instance;
		VPoint point = water.points[5];
		point.y = 1.25f;
		// A world x 0.1 past point 5 maps to index 5, and the line height there is the point's
		// local y plus the water's y.
		float x = point.x + water.transform.position.x + 0.1f;
		Assert.Equal(5, water.GetWaterPointIndexAtX(x));
		Assert.Equal(1.25f + water.transform.position.y, water.GetWaterLineAtX(x));
		point.velocity = Vector2.zero;
		water.points[6].velocity = Vector2.zero;
		// A push just past point 5 gives it 1.5 upward and its neighbour only 0.5, so the push
		// falls off with distance.
		water.AddForce(point.x + water.transform.position.x + 0.1f, 0.4f, 2f);
		Assert.Equal(1.5f, point.velocity.y, 3);
		Assert.Equal(0.5f, water.points[6].velocity.y, 3);
		Play.NoErrors();
	}

	[Fact]
	public void AWaterPointRepeatsItsLastMoveAndResetsToItsStart()
	{
		VPoint p = new VPoint(0f, 0f);
		p.velocity = new Vector2(1f, 0f);
		// The point keeps moving after its velocity is cleared: x goes from 0 to 0.2, then to 0.3
		// with zero velocity.
		p.Refresh(0.1f, 1f);
		Assert.Equal(0.2f, p.x, 4);
		p.velocity = Vector2.zero;
		p.Refresh(0.1f, 1f);
		Assert.Equal(0.3f, p.x, 4);
		p.velocity = new Vector2(0.0005f, 2f);
		p.Refresh(0f, 1f);
		Assert.Equal(0f, p.velocity.x);
		p.Reset(0f);
		Assert.Equal(0f, p.x);
		Assert.Equal(0f, p.velocity.y);
	}

	[Fact]
	public void AButtonPressesOnlyOnItselfCancelsWhenLeftOrDisabledAndReleasesOnItself()
	{
		InRound();
		GameObject go = new GameObject("testButton");
		go.AddComponent<CircleCollider2D>().radius = 0.5f;
		SimpleButton button = go.AddComponent<SimpleButton>();
		go.transform.parent = Camera.main.transform;
		go.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(100, 100, 10));
		string events = string.Empty;
		button.onPressed = b => events += "pressed ";
		button.onCancelled = b => events += "cancelled ";
		button.onReleased = b => events += "released ";
		Action<float, bool> input = (x, held) => {
			Input.mousePosition = new Vector3(x, 100, 0);
			Input.SetMouseButton(held);
			Play.Frames(1);
		};
		Play.Frames(1);
		// At x 100 the pointer is on the button, at 400 off it: press and release off give
		// nothing; press on gives pressed, dragging off gives cancelled, and the release after
		// that gives nothing; press and release on give pressed and released; press, then
		// disabling and releasing, give pressed and cancelled.
		input(400, true);
		input(400, false);
		input(100, true);
		input(400, true);
		input(100, false);
		input(100, true);
		input(100, false);
		input(100, true);
		button.enabled = false;
		input(100, false);
		Assert.Equal("pressed cancelled pressed released pressed cancelled ", events);
		Play.NoErrors();
	}

	[Fact]
	public void PurchasesAndRestoresFailAtOnceForUnknownProductsOrBeforeProductsLoad()
	{
		Play.Fresh();
		// Before products load a restore ends at once and prices read "?"; after loading, an
		// unknown id calls onPurchaseFailed with that id and leaves no purchase pending.
		IAPHandler.instance.RestorePurchases();
		Assert.False(IAPHandler.instance.restoringPurchases);
		Assert.Equal("?", IAPHandler.instance.GetPrice("com.telbetor.jumpingfish.iap.goldfish"));
		Play.Frames(3);
		string failed = null;
		IAPHandler.instance.onPurchaseFailed = id => failed = id;
		IAPHandler.instance.Purchase("com.example.unknown");
		Assert.Equal("com.example.unknown", failed);
		Assert.False(IAPHandler.instance.purchasingProduct);
		Play.NoErrors();
	}

	[Fact]
	public void APendingPurchaseBlocksOthersAndTheGoldFishBonusIsGivenOnce()
	{
		InRound();
		Play.Frames(1);
		IAP.SetPaidByTest("com.telbetor.jumpingfish.iap.goldfish");
		IAP.SetPaidByTest("com.telbetor.jumpingfish.iap.removeads");
		IAPHandler.instance.Purchase("com.telbetor.jumpingfish.iap.goldfish");
		// The second purchase is dropped while the first is pending, so only the gold fish
		// completes: 1000 stars, ads still on. Buying the gold fish again adds no stars and leaves
		// nothing pending.
		IAPHandler.instance.Purchase("com.telbetor.jumpingfish.iap.removeads");
		Assert.True(IAPHandler.instance.purchasingProduct);
		Play.Frames(1);
		Assert.Equal(1000, Globals.stars);
		Assert.False(AdManager.adsRemoved);
		IAPHandler.instance.Purchase("com.telbetor.jumpingfish.iap.goldfish");
		Assert.Equal(1000, Globals.stars);
		Assert.False(IAPHandler.instance.purchasingProduct);
		Play.NoErrors();
	}

	[Fact]
	public void RemovedAdsAreKeptAndStopBannerAndInterstitial()
	{
		InRound();
		AdManager.adsRemoved = true;
		// Setting the flag hides the banner at once; later show calls do nothing, and the flag
		// survives Play.Restart.
		Assert.False(HZBannerAd.showing);
		AdManager.ShowBannerAd();
		bool shown = false;
		AdManager.ShowInterstitial(() => shown = true);
		Play.Frames(1);
		Assert.False(HZBannerAd.showing);
		Assert.False(shown);
		Play.Restart();
		Assert.True(AdManager.adsRemoved);
		Play.Frames(2);
		Assert.False(HZBannerAd.showing);
		Play.NoErrors();
	}

	[Fact]
	public void AchievementReportsWaitForSignInAndRunOncePerQueuedId()
	{
		InRound();
		Prime31.PlayGameServices.signedIn = false;
		string result = string.Empty;
		// A report made while signed out is never sent; two reports for one id while signed in
		// unlock it once, and only the later callback runs.
		NativeGameCenter.ReportAchievementProgress("a", 100, ok => result += "a");
		Play.Frames(1);
		Assert.Empty(Prime31.PlayGameServices.unlocked);
		Prime31.PlayGameServices.signedIn = true;
		NativeGameCenter.ReportAchievementProgress("b", 100, ok => result += "b1");
		NativeGameCenter.ReportAchievementProgress("b", 100, ok => result += "b2");
		Play.Frames(2);
		Assert.Equal(new[] { "b" }, Prime31.PlayGameServices.unlocked.ToArray());
		Assert.Equal("b2", result);
		Play.NoErrors();
	}

	[Fact]
	public void AnAlertAnswerIsParsedCaseInsensitivelyAndUsedOnce()
	{
		Play.Fresh();
		int calls = 0;
		BrivafenNativeAlertButton answer = BrivafenNativeAlertButton.Positive;
		BrivafenNative.alert.Show("T", "M", "Yes", "Maybe", "No", b => { answer = b; calls++; });
		GameObject receiver = GameObject.Find("BrivafenNativeAlert");
		// The message is an alert id and an answer name joined by "<;>"; names match in any case,
		// a second answer to the same alert is ignored, and an unknown name becomes Negative.
		receiver.SendMessage("OnClick", "0<;>NEUTRAL");
		Assert.Equal(BrivafenNativeAlertButton.Neutral, answer);
		receiver.SendMessage("OnClick", "0<;>positive");
		Assert.Equal(1, calls);
		BrivafenNative.alert.Show("T", "M", "Yes", "Maybe", "No", b => answer = b);
		receiver.SendMessage("OnClick", "1<;>whatever");
		Assert.Equal(BrivafenNativeAlertButton.Negative, answer);
		Play.NoErrors();
	}

	[Fact]
	public void ProgressIsKeptAcrossARestartAndAchievementsAreReportedOnce()
	{
		InRound();
		Globals.highScore = 12;
		Globals.stars = 34;
		Globals.selectedFishName = "Red Fish";
		Globals.UnlockFish("Red Fish");
		Globals.score = 7;
		// Unlocking one achievement twice reports it once; after a restart the saved progress
		// returns, the score resets to 0, the selected fish spawns and the achievement is not
		// reported again.
		Globals.UnlockAchievement("x");
		Play.Frames(1);
		Globals.UnlockAchievement("x");
		Play.Frames(1);
		Assert.Equal(new[] { "x" }, Prime31.PlayGameServices.unlocked.ToArray());
		Play.Restart();
		Assert.Equal(12, Globals.highScore);
		Assert.Equal(34, Globals.stars);
		Assert.Equal(0, Globals.score);
		Assert.True(Globals.IsFishUnlocked("Red Fish"));
		Assert.False(Globals.IsFishUnlocked("Gold Fish"));
		Play.Frames(2);
		Assert.Equal("Red Fish", Fish.instance.name);
		Globals.UnlockAchievement("x");
		Play.Frames(1);
		Assert.Empty(Prime31.PlayGameServices.unlocked);
		Assert.Empty(Globals.GetLockedFishes());
		Play.NoErrors();
	}

	[Fact]
	public void NoGiftIsShownWithoutAWaitingGiftOrAFishToBuy()
	{
		InRound();
		Globals.stars = 99;
		Play.LoseRound();
		Globals.freeGiftsAvailable = 0;
		GiftHolder.TryCreate();
		Assert.True(GiftHolder.instance == null);
		Globals.stars = 500;
		Globals.UnlockFish("Red Fish");
		GiftHolder.TryCreate();
		Assert.True(GiftHolder.instance == null);
		Play.NoErrors();
	}
}
