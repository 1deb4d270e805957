/*
 * Builds and drives the game over overlay. Create instantiates it under the camera. Start colors
 * the seven buttons from the round's palette and slides them up from below the screen, with delays
 * that grow when a gift holder or an interstitial is pending; it then records the high score and
 * posts the score. Update shows that interstitial, bobs the buttons, blinks the options button
 * while recording, unlocks score achievements, and disables the buttons while the options menu is
 * open. Each button's release handler acts: replay reloads the game scene with a start flash, and
 * the others open share, leaderboards, achievements, a store page or a social page.
 */
using UnityEngine;
using com.syrilin.fboxnative;

public class GameOver : MonoBehaviour {

    public static void Create() {

        // Parented to the camera at local z 50, so the overlay moves with it.
        GameObject ins_go = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/GameOver"));
        ins_go.transform.parent = Camera.main.transform;
		ins_go.transform.localPosition = new Vector3(0f, 0f, 50f);
	}

	public static GameOver instance;

    public SimpleButton btnReplay;
	public SimpleButton btnShare;
	public SimpleButton btnOptions;

	public SpriteRenderer srReplayBg;
	public SpriteRenderer srReplayFg;
	public SpriteRenderer srReplayIcon;

	public SpriteRenderer srShareBg;
	public SpriteRenderer srShareFg;
	public SpriteRenderer srShareIcon;

	public SpriteRenderer srOptionsBg;
	public SpriteRenderer srOptionsFg;
	public SpriteRenderer srOptionsIcon;

    public SimpleButton btnHighscores;
    public SpriteRenderer srHighscoresBg;
    public SpriteRenderer srHighscoresFg;
    public SpriteRenderer srHighscoresIcon;

    public SimpleButton btnAchievements;
    public SpriteRenderer srAchievementsBg;
    public SpriteRenderer srAchievementsFg;
    public SpriteRenderer srAchievementsIcon;


    public SimpleButton btnFacebook;
    public SpriteRenderer srFacebookBg;
    public SpriteRenderer srFacebookFg;
    public SpriteRenderer srFacebookIcon;

    public SimpleButton btnRate;
    public SpriteRenderer srRateBg;
    public SpriteRenderer srRateFg;
    public SpriteRenderer srRateIcon;

	private float timer = 0f;

	public Color buttonColor;
	public Color buttonHighlightColor;

	void Awake() {
		instance = this;
	}

	void Start () {

        // An interstitial is due after enough plays since the last one, if one is cached and ads
        // are not removed. Update then shows it 2 seconds later.
        if(Globals.interstitialTimer >= Globals.playCountUntillInterstitial && AdManager.HasCachedInterstitial() && !AdManager.adsRemoved) {
			interstitialDelayShow = 2f;
		}

		buttonColor = GameHandler.instance.waterLineColor;

		// The highlight keeps the line color's hue and saturation but sets brightness to 0.6.
		HSBColor buttonHsb = new HSBColor(buttonColor);
		buttonHsb.b = 0.6f;
		buttonHighlightColor = buttonHsb.ToColor();

		// Icons and backgrounds match the camera background and foregrounds take the water line
		// color, so the buttons follow the round's palette.
		srOptionsBg.color = srRateIcon.color = srRateBg.color = srFacebookIcon.color = srFacebookBg.color = srAchievementsIcon.color = srAchievementsBg.color = srHighscoresIcon.color = srHighscoresBg.color = srReplayIcon.color = srReplayBg.color = srShareIcon.color = srShareBg.color = srOptionsIcon.color = Camera.main.backgroundColor;
		srOptionsFg.color = srRateFg.color = srFacebookFg.color = srAchievementsFg.color = srHighscoresFg.color = srReplayFg.color = srShareFg.color = buttonColor;


		// A gift holder is only tried when no interstitial is about to appear.
		if(interstitialDelayShow <= 0f) {
	        GiftHolder.TryCreate();
	    }

	    float width = Camera.main.aspect * Camera.main.orthographicSize;
		// Extra delay before the buttons rise: 1 s if a gift holder exists, plus 2.5 s if an
		// interstitial is pending.
		float gameOverBtnDelay = (GiftHolder.instance == null ? 0f : 1f) + (interstitialDelayShow > 0f ? 2.5f : 0f);
		// The resting height is 2.42 above the bottom edge. With orthographic size 5 it is -2.58,
		// and replay rises 0.3 higher to -2.28.
		float btnY = -Camera.main.orthographicSize + 2.42f;
		
		// Each button starts below the screen and tweens up to its rest height with an
		// overshooting ease, on its own delay so the buttons arrive one after another.
		btnReplay.transform.localPosition = new Vector3(0f, -Camera.main.orthographicSize - 3f);
        Go.to(btnReplay.transform, 0.8f, new GoTweenConfig().vector3YProp("localPosition", btnY + 0.3f).setEaseType(GoEaseType.BackOut).setDelay(0.1f + gameOverBtnDelay));
		btnReplay.onCancelled = OnCancelledReplay;
        btnReplay.onPressed = OnPressedReplay;
		btnReplay.onReleased = OnReleasedReplay;

		btnShare.transform.localPosition = new Vector3(2.4f, -Camera.main.orthographicSize - 3f);
		Go.to(btnShare.transform, 0.8f, new GoTweenConfig().vector3YProp("localPosition", btnY).setEaseType(GoEaseType.BackOut).setDelay(0.2f + gameOverBtnDelay));
		btnShare.onCancelled = OnCancelledShare;
		btnShare.onPressed = OnPressedShare;
		btnShare.onReleased = OnReleasedShare;
	
		btnOptions.transform.localPosition = new Vector3(-2.4f, -Camera.main.orthographicSize - 3f);
		Go.to(btnOptions.transform, 0.8f, new GoTweenConfig().vector3YProp("localPosition", btnY).setEaseType(GoEaseType.BackOut).setDelay(0.0f + gameOverBtnDelay));
		btnOptions.onCancelled = OnCancelledOptions;
		btnOptions.onPressed = OnPressedOptions;
		btnOptions.onReleased = OnReleasedOptions;


        // Width is half the view width. The side buttons sit 1 unit inside the edge but no farther
        // out than 3.5, so a half-width of 3 puts them at -2 and 2.
        btnHighscores.transform.localPosition = new Vector3(Mathf.Max(-width + 1, -3.5f), -Camera.main.orthographicSize - 3f);
        Go.to(btnHighscores.transform, 0.9f, new GoTweenConfig().vector3YProp("localPosition", btnY + 1.7f).setEaseType(GoEaseType.BackOut).setDelay(0.00f + gameOverBtnDelay));
        btnHighscores.onCancelled = OnCancelledHighscores;
        btnHighscores.onPressed = OnPressedHighscores;
        btnHighscores.onReleased = OnReleasedHighscores;

        btnAchievements.transform.localPosition = new Vector3(Mathf.Min(width - 1, 3.5f), -Camera.main.orthographicSize - 3f);
        Go.to(btnAchievements.transform, 0.78f, new GoTweenConfig().vector3YProp("localPosition", btnY + 1.7f).setEaseType(GoEaseType.BackOut).setDelay(0.15f+gameOverBtnDelay));
        btnAchievements.onCancelled = OnCancelledAchievements;
        btnAchievements.onPressed = OnPressedAchievements;
        btnAchievements.onReleased = OnReleasedAchievements;

        // The rate and social buttons sit at minus and plus the half-width divided by 3.6,
        // starting one unit higher than the others.
        btnRate.transform.localPosition = new Vector3(-width / 3.6f, -Camera.main.orthographicSize - 2f);
        Go.to(btnRate.transform, 0.88f, new GoTweenConfig().vector3YProp("localPosition", btnY + 2.3f).setEaseType(GoEaseType.BackOut).setDelay(0.00f+gameOverBtnDelay));
        btnRate.onCancelled = OnCancelledRate;
        btnRate.onPressed = OnPressedRate;
        btnRate.onReleased = OnReleasedRate;

        btnFacebook.transform.localPosition = new Vector3(width / 3.6f, -Camera.main.orthographicSize - 2f);
        Go.to(btnFacebook.transform, 0.9f, new GoTweenConfig().vector3YProp("localPosition", btnY + 2.3f).setEaseType(GoEaseType.BackOut).setDelay(0.05f+gameOverBtnDelay));
        btnFacebook.onCancelled = OnCancelledFacebook;
        btnFacebook.onPressed = OnPressedFacebook;
        btnFacebook.onReleased = OnReleasedFacebook;

        // A gift holder replaces the rate and social buttons. Without one, the stars progress
        // display appears while stars are under 100 and some fish is still locked.
        if(GiftHolder.instance != null) {
            btnFacebook.gameObject.SetActive(false);
            btnRate.gameObject.SetActive(false);
        } else if (Globals.stars < 100 && Globals.GetLockedFishes().Length > 0){
			StarsToNextFishDisplay.Create();
		}

        // The high score is raised before posting, so the saved best includes this round.
        if(Globals.score > Globals.highScore) {
			Globals.highScore = Globals.score;
        }

        NativeGameCenter.leaderboardID = Globals.leaderboardID;
        NativeGameCenter.PostScore(Globals.score);
    }

	public float lockShareButtonTimer = 0f;
	
	private float interstitialDelayShow = 0f;

	void Update () {

		// Showing the ad resets the play counter that Start compares against.
		if(interstitialDelayShow > 0f) {
			interstitialDelayShow -= Time.smoothDeltaTime;
			
			if(interstitialDelayShow <= 0f && AdManager.HasCachedInterstitial() && !AdManager.adsRemoved) {
				Globals.interstitialTimer = 0;
				AdManager.ShowInterstitial(() => { });
			}
        }

		// Share stays disabled while the lock timer runs and is re-enabled when the timer runs
		// out.
		if(lockShareButtonTimer > 0f) {
			btnShare.enabled = false;
			lockShareButtonTimer -= Time.smoothDeltaTime;

			if(lockShareButtonTimer <= 0f) {
                btnShare.enabled = true;
            }
		}


		// Counted in frames, not seconds: the share view opens on the fifth Update after a share
		// release.
		if(framesUntilShareshow > 0) {
			framesUntilShareshow--;
			if(framesUntilShareshow <= 0) {
				NativeShareIOS.ShowShareView(shareMessage, Globals.appUrl);
            }
		}

        // Checked every frame while signed in. The thresholds are cumulative, so a score of 80
        // unlocks the 25, 50 and 75 achievements.
        if (NativeGameCenter.IsAuthenticated()) {

            // unlock achievements maybe
            if (Globals.score >= 25) {
                Globals.UnlockAchievement(Globals.achievementPoints25);
            }
            if (Globals.score >= 50) {
                Globals.UnlockAchievement(Globals.achievementPoints50);
            }
            if (Globals.score >= 75) {
                Globals.UnlockAchievement(Globals.achievementPoints75);
            }
            if (Globals.score >= 100) {
                Globals.UnlockAchievement(Globals.achievementPoints100);
            }
            if (Globals.score >= 200) {
                Globals.UnlockAchievement(Globals.achievementPoints200);
            }
        }

		// While recording, the options foreground toggles between base and highlight every 0.3 s.
		// Otherwise it returns to base unless the button is held.
		if(Everyplay.IsRecording()) {
			recordingIndicationTimer += Time.smoothDeltaTime;
			
			if(recordingIndicationTimer >= 0.3f) {
				recordingIndicationTimer = 0f;
				srOptionsFg.color = srOptionsFg.color == buttonColor ? buttonHighlightColor : buttonColor;
			}
		} else if (!btnOptions.isDown) {
			srOptionsFg.color = buttonColor;
		}


		// Buttons bob only while no options menu is open. timer falls by 4 per second, and each
		// frame adds sin(timer + phase) × dt × 0.2 to Y. That sums to a swing of 0.05 around the
		// rest height, and the different phases keep the buttons out of step.
		if(OptionsMenu.instance == null) {
			timer -= Time.smoothDeltaTime * 4f;

			btnOptions.transform.localPosition += new Vector3(0f, Mathf.Sin(timer - 1f) * Time.smoothDeltaTime * 0.2f, 0f);

			btnReplay.transform.localPosition += new Vector3(0f, Mathf.Sin(timer + 0f) * Time.smoothDeltaTime * 0.2f, 0f);
			
			btnShare.transform.localPosition += new Vector3(0f, Mathf.Sin(timer + 1f) * Time.smoothDeltaTime * 0.2f, 0f);


			btnHighscores.transform.localPosition += new Vector3(0f, Mathf.Sin(timer + 1.5f) * Time.smoothDeltaTime * 0.2f, 0f);


            btnAchievements.transform.localPosition += new Vector3(0f, Mathf.Sin(timer - 1.5f) * Time.smoothDeltaTime * 0.2f, 0f);

			btnRate.transform.localPosition += new Vector3(0f, Mathf.Sin(timer - 1f) * Time.smoothDeltaTime * 0.2f, 0f);

            btnFacebook.transform.localPosition += new Vector3(0f, Mathf.Sin(timer - 0.5f) * Time.smoothDeltaTime * 0.2f, 0f);

        }

		// While the options menu is open every button is disabled. Afterwards share comes back
		// only once its lock timer has expired.
		if(OptionsMenu.instance != null) {
			btnReplay.enabled = false;
			btnOptions.enabled = false;
			btnShare.enabled = false;
			btnAchievements.enabled = false;
			btnHighscores.enabled = false;

			if(btnRate != null) {
				btnRate.enabled = false;
				btnFacebook.enabled = false;
			}
		} else {
			btnReplay.enabled = true;
			btnOptions.enabled = true;
			btnShare.enabled = lockShareButtonTimer <= 0f;
			btnAchievements.enabled = true;
			btnHighscores.enabled = true;
			
			if(btnRate != null) {
				btnRate.enabled = true;
				btnFacebook.enabled = true;
			}
		}

	}

	private float recordingIndicationTimer = 0f;
	private int framesUntilShareshow = 0;
	public LocalizationText shareLocalization;
	public LocalizationText gameCenterTitleLocalization;
	public LocalizationText gameCenterMessageLocalization;
	public LocalizationText closeLocalization;

	private string shareMessage = string.Empty;

	#region Button functions
	void OnPressedReplay(SimpleButton btn) {
		srReplayFg.color = buttonHighlightColor;
	}

	void OnReleasedReplay(SimpleButton btn) {
		srReplayFg.color = buttonHighlightColor;
        // Stores the current background as the next round's flash color and requests the flash, so
        // the reloaded scene's GameHandler.Awake fades from this color.
        GameHandler.beginFlashColor = new Color(Camera.main.backgroundColor.r, Camera.main.backgroundColor.g, Camera.main.backgroundColor.b, 1f);
        GameHandler.instance.beginFlash.color = GameHandler.beginFlashColor;
		GameHandler.instance.beginFlash.enabled = true;
        GameHandler.useBeginFlash = true;
		Application.LoadLevel("GameScene");
	}

	void OnCancelledReplay(SimpleButton btn) {
		srReplayFg.color = buttonColor;
	}
	
	void OnPressedShare(SimpleButton btn) {
		srShareFg.color = buttonHighlightColor;
	}

	void OnReleasedShare(SimpleButton btn) {

		srShareFg.color = buttonColor;

		// The localized text holds the placeholder XXX, which is replaced by the score.
		string shareText = shareLocalization.GetLocalizedText().Replace("XXX", Globals.score.ToString());

		// While the fish's snapshot timer runs, nothing is queued and the release ends here.
		if(Fish.instance != null && Fish.instance.timeUntilSnapShot > 0f) {
			return;
		}

		shareMessage = shareText;
		// Update opens the share view itself after five frames.
		framesUntilShareshow = 5;
	}

	void OnCancelledShare(SimpleButton btn) {
		srShareFg.color = buttonColor;
	}

	void OnPressedOptions(SimpleButton btn) {
		srOptionsFg.color = buttonHighlightColor;
	}

	void OnReleasedOptions(SimpleButton btn) {
		srOptionsFg.color = buttonColor;
        OptionsMenu.Create();
	}

	void OnCancelledOptions(SimpleButton btn) {
		srOptionsFg.color = buttonColor;
    }

    void OnPressedHighscores(SimpleButton btn) {
        srHighscoresFg.color = buttonHighlightColor;
    }
    void OnReleasedHighscores(SimpleButton btn) {
        srHighscoresFg.color = buttonColor;
        NativeGameCenter.ShowHighscoresUI();
    }
    void OnCancelledHighscores(SimpleButton btn) {
        srHighscoresFg.color = buttonColor;
    }

    void OnPressedAchievements(SimpleButton btn) {
        srAchievementsFg.color = buttonHighlightColor;
    }
    void OnReleasedAchievements(SimpleButton btn) {
        srAchievementsFg.color = buttonColor;
        NativeGameCenter.ShowAchievementsUI();
    }
    void OnCancelledAchievements(SimpleButton btn) {
        srAchievementsFg.color = buttonColor;
    }

    void OnPressedRate(SimpleButton btn) {
        srRateFg.color = buttonHighlightColor;
    }
    void OnReleasedRate(SimpleButton btn) {
        srRateFg.color = buttonColor;
        // Opens the store page whose address Globals holds.
        Application.OpenURL(Globals.androidMarketUrl);
    }
    void OnCancelledRate(SimpleButton btn) {
        srRateFg.color = buttonColor;
    }

    void OnPressedFacebook(SimpleButton btn) {
        srFacebookFg.color = buttonHighlightColor;
    }
    void OnReleasedFacebook(SimpleButton btn) {
        srFacebookFg.color = buttonColor;
        OpenFacebookPage();
    }
    void OnCancelledFacebook(SimpleButton btn) {
        srFacebookFg.color = buttonColor;
    }
    #endregion

    void OpenFacebookPage() {
        // Opens the social page through the native helper, using the page name and id from
        // Globals.
        BrivafenNative.social.OpenFacebookPage(Globals.facebookPageName, Globals.facebookPageID);
    }

    static System.Action exitCallback;
}
