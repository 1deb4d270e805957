/*
 * Sets up and runs one round of the game scene. Awake resets the mine pool and the score, spawns
 * the selected fish, and picks the round's night flag and its obstacle, water and line colors.
 * These colors are either fresh or reused from static caches that outlive a scene reload. Update
 * holds obstacle spawning at the camera's right edge until play starts and the tutorial is passed,
 * then spawns mines and stars as the camera advances, moves the high score marker, and fades the
 * start flash and the screen shake. OnLevelStart begins the round, and OnLevelFailed may grant a
 * free gift before opening the game over screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameHandler: MonoBehaviour {

    public static GameHandler instance;

	[HideInInspector]
	public float nextObstacleSpawnX = 0;
	private float startCamEdgeX = 0;
	[HideInInspector]
	public bool started = false;
	public bool waterFullColor = false;
	public bool night = false;
	public static bool useCachedColors = false;
	public static bool cachedNight;
	public static bool hmFish = false;
	public static bool useBeginFlash = false;
	public static Color beginFlashColor = Color.red;
	[HideInInspector]
	public int obstaclesSpawned = 0;
	[HideInInspector]
	public int obstaclesPassed = 0;

    public List<Mine> obstacles = new List<Mine>();
	public Color obstacleColor = Color.black;
	public Color waterColor = Color.black;
	public Color waterLineColor = Color.black;
	public static Color cachedWaterLineColor;
	public static Color cachedWaterColor;
	public static Color cachedObstacleColor;
	public SpriteRenderer bgFade;

	/// <summary>
	/// World X just past the right screen edge: camera X plus half the view width plus 4. For
	/// example, a camera at x 10 with size 5 and aspect 1.5 gives 10 + 7.5 + 4 = 21.5.
	/// </summary>
	private float cameraBoundsX { get { return Camera.main.transform.position.x + Camera.main.orthographicSize * Camera.main.aspect + 4; } }

	void Awake () {

		instance = this;

        Mine.pool.Clear();

		SfxManager.muted = Globals.muted;

		Application.targetFrameRate = 60;

		// The ambience sound is static and kept across scene loads, so this null check creates and
		// starts it only on the first load.
		if(sfxAmbience == null) {
			
			sfxAmbience = Sfx.Create("Sounds/Ambience");
			DontDestroyOnLoad(sfxAmbience.gameObject);

			sfxAmbience.Play(0.1f, true);
		}

		Globals.score = 0;

        string fishName = Globals.selectedFishName;
		hmFish = false;

		GameObject fishPrefab = Resources.Load<GameObject>("Prefabs/Fishies/" + fishName);
        GameObject fish = Instantiate(fishPrefab, new Vector3(0f, 3f, 0f), Quaternion.identity) as GameObject;
        fish.name = fishPrefab.name;
        fish.GetComponent<Fish>().Init();

        Mine.clumpNum = -1;
        Mine.minesInAClump = 0;

		// Draws and discards up to about a thousand further random values before any color is
		// picked.
		for(int i = (int)(RandomFloat() * 1000f); i >= 0; i--) {
			RandomFloat();
		}

        // About one round in ten is night, unless the cached flag is reused; either way the result
        // is cached again for the next load.
        night = useCachedColors ? cachedNight : RandomFloat() < 0.1f;
        cachedNight = night;

		// Hue in degrees from 0 to 360. Hues in (200, 250] move down by 50 and hues in (250, 300)
		// move up by 50, so 230 becomes 180 and 270 becomes 320, and no hue ends strictly between
		// 200 and 300.
		float obstacleHue = (36000f * RandomFloat() % 360); 
		if(obstacleHue > 200 && obstacleHue <= 250) {
			obstacleHue -= 50;
		} else if (obstacleHue >= 250 && obstacleHue < 300) {
			obstacleHue += 50;
		}
		obstacleHue = obstacleHue / 360f;
		
		obstacleColor = useCachedColors ? cachedObstacleColor : (new HSBColor(obstacleHue, 1f, 1f, 1f)).ToColor();
		cachedObstacleColor = obstacleColor;

        float waterHue = (36000f * RandomFloat() % 360) / 360f;
		
		waterColor = useCachedColors ? cachedWaterColor : (new HSBColor(waterHue, 1f, 1f, 1f)).ToColor();
		cachedWaterColor = waterColor;
		
		// With cached colors the hue is read back from the cached water color, so the line color
		// and background tint below match it.
		if(useCachedColors) { 
			waterHue = (new HSBColor(cachedWaterColor).h);
		}

        waterLineColor = useCachedColors ? cachedWaterLineColor : (new HSBColor(waterHue, 1f, night ? 1f : 0.3f, 1f)).ToColor();
        cachedWaterLineColor = waterLineColor;

        waterFullColor = true;
		// The cache is used by one load only and must be requested again for the next reload to
		// reuse these colors.
		useCachedColors = false;

		if(hmFish) {
			waterLineColor = new Color32(128, 255, 255, 255);
			waterColor = new Color32(100, 255, 180, 255);
			obstacleColor = new Color32(255, 0, 255, 255);
		}

        bgFade.color = (new HSBColor(waterHue, 1f, 1f, 0.2f)).ToColor();
		bgFade.enabled = !night;

		// At night the hue is the mean of the obstacle and water hues at low brightness. In
		// daytime the 20% tint is blended 84% toward white and made opaque.
		if(night) {
			Camera.main.backgroundColor = new HSBColor((obstacleHue + waterHue) / 2f, 0.3f, 0.07f, 1f).ToColor();
		} else {
			Color cc = Color.Lerp(bgFade.color, Color.white, 0.84f);
			cc.a = 1f;
			Camera.main.backgroundColor = cc;
		}

		if(hmFish) {
			Camera.main.backgroundColor = Color.black;
			bgFade.color = new Color32(255, 0, 255, 128);
			bgFade.enabled = true;
		}

		// The high score marker's sprites get the water line color at 30% alpha.
		Color lineColor = waterLineColor;
		lineColor.a = 0.3f;
        SpriteRenderer[] highscoreSr = highscoreLine.GetComponentsInChildren<SpriteRenderer>();
        for(int i = 0; i < highscoreSr.Length; i++) {
            highscoreSr[i].color = lineColor;
        }
        highscoreLine.transform.position += new Vector3(100f, 0f, 0f);

		// Red is the unset value here, so the flash then takes this round's background color. A
		// replay press stores its own color in this static before reloading.
		if(beginFlashColor == Color.red) {
			beginFlashColor = new Color(Camera.main.backgroundColor.r, Camera.main.backgroundColor.g, Camera.main.backgroundColor.b, 1f);
		}

		beginFlash.color = beginFlashColor;
		if(!useBeginFlash) {
            beginFlash.enabled = false;
        } else {
			beginFlash.enabled = true;
		}
		// Like the color cache, the flash request lasts for one load only.
		useBeginFlash = false;
	}
	
	void Start() {

		IAPHandler.instance.LoadProducts();

		AdManager.LoadRewardedVideo();
        AdManager.CacheInterstitial();

        if(!AdManager.adsRemoved) {
			AdManager.ShowBannerAd();
        } else {
			AdManager.HideBannerAd();
		}

		// Read once per scene load; Update uses it to raise star spawning.
		isGoldfishUnlocked = Globals.IsFishUnlocked("Gold Fish");
	}

	public static Sfx sfxAmbience;

	[HideInInspector]
	public float beginFlashTimer = 0.5f;

	void Update() {

		// The flash starts at full alpha and fades linearly over 0.5 seconds, so with 0.25 s left
		// its alpha is 0.5.
		if(beginFlashTimer > 0f && beginFlash.enabled) {
			beginFlashTimer -= Time.smoothDeltaTime;
			
			float a = Mathf.Clamp(beginFlashTimer, 0f, 0.5f) / 0.5f;
			
			Color c = beginFlash.color;
			c.a = Mathf.Clamp(a, 0f, 1f);
			beginFlash.color = c;
			
			if(beginFlashTimer <= 0f) {
                beginFlash.enabled = false;
            }
            
        }

		// Until play starts and the tutorial is passed, the spawn point and the marker follow the
		// camera edge, so the first mine appears just off-screen when play begins.
		if(!started || (Fish.instance != null && !Fish.instance.passedTutorial)) {
			nextObstacleSpawnX = startCamEdgeX = cameraBoundsX;
			highscoreLine.transform.position = new Vector3(cameraBoundsX + 2, 0f, highscoreLine.transform.position.z);
		} else {

			float starDensity = 1f;
			float starAmt = 1f;
			
			if(isGoldfishUnlocked) {
				starAmt = 1.5f;
				starDensity = 3.5f;
			}

	        // The timer fills at starDensity per second, and each fill gives a 0.3 × starAmt
	        // chance of a star. Normally that is about once a second at 30%; with the goldfish
	        // unlocked it is about 3.5 times a second at 45%.
	        starSpawnTimer += Time.smoothDeltaTime * starDensity;
			
			if(starSpawnTimer > 1f) {
				starSpawnTimer = 0f;

				if(Random.value < 0.3f * starAmt) {
					Star.Create ();
	            }

			}

			// Mine.Create returns the X for the next mine, so one mine spawns each time the camera
			// edge passes that point.
			if(cameraBoundsX > nextObstacleSpawnX) {

	            nextObstacleSpawnX = Mine.Create(nextObstacleSpawnX);
	            
	            obstaclesSpawned++;
			}
		}

		// The marker follows the next spawn point until obstaclesSpawned - 1 reaches the high
		// score, then stays where it was last placed. For example, a high score of 3 keeps it
		// moving while up to 3 mines have spawned and freezes it once the 4th spawns.
		if(Globals.highScore <= 0 || Globals.highScore > obstaclesSpawned - 1) {
			highscoreLine.transform.position = new Vector3(nextObstacleSpawnX, 0f, highscoreLine.transform.position.z);
        }

        // The camera is offset from the position saved by ShakeScreen along (1,1,1) by a random
        // amount, scaled by the strength and by the fraction of time left, so the shake shrinks
        // toward zero.
        if(screenShakeTimer > 0f) {
            screenShakeTimer -= Time.smoothDeltaTime;

            float prc = screenShakeTimer / screenShakeTimerMax;

            Camera.main.transform.position = screenShakeCamPos + Vector3.one * Random.value * prc * screenShakeStrength;
        }

	}

    private float screenShakeTimer = 0f;
    private float screenShakeTimerMax = 0f;
    private float screenShakeStrength = 0f;
    private Vector3 screenShakeCamPos = Vector3.zero;

	[HideInInspector]
	public bool levelCompleted = false;

	public SpriteRenderer beginFlash;
	public bool paused = false;


	public void OnLevelStart() {

		instance.started = true;

		HUD.instance.HideTitle();
		HUD.instance.HideMainMenuButtons();

		Globals.playCount++;
		Globals.interstitialTimer++;
	}

	public void OnLevelFailed() {

		// With no gifts available and none opened, each failure has a 30% chance to add one.
		// Otherwise the chance is 3%, and at most one gift is granted per two-hour block.
		if(Globals.freeGiftsAvailable <= 0 && FreeGift.freeGiftsOpenedCount <= 0) {

			if(Random.value < 0.3f) {
	            Globals.freeGiftsAvailable++;
	        }
		} else {

			System.DateTime now = System.DateTime.Now;
			
			// The code is the three-digit day of year followed by the two-digit two-hour block, so
			// day 45 at 14:30 gives "04507". It is saved only when a gift is granted, which stops
			// further grants in that block.
			int hours = now.Hour / 2;
			string cooldownCode = now.DayOfYear.ToString("000") + hours.ToString("00");
			
			if(PlayerPrefs.GetString("fgcdtcd", "0") != cooldownCode && Random.value <= 0.03f) {

				Debug.Log ("Gife free gift..");

				PlayerPrefs.SetString("fgcdtcd", cooldownCode);
				Globals.freeGiftsAvailable++;
			}
		}

        GameOver.Create();
		HUD.instance.ShowTitle();
	}

	public float RandomFloat() {
		return Random.value;
	}

    /// <summary>
    /// Saves the current camera position as the shake center; Update offsets the camera around it
    /// while the timer runs.
    /// </summary>
    public void ShakeScreen(float time, float strength) {
        screenShakeStrength = strength;
        screenShakeTimer = screenShakeTimerMax = time;
        screenShakeCamPos = Camera.main.transform.position;
    }

    public GameObject highscoreLine;

    private bool isGoldfishUnlocked = false;

    private float starSpawnTimer = 0f;

    public Sprite particleSprite;

	void OnDestroy() {
		// Destroys every running tween when this handler is destroyed. Walking from the end keeps
		// the index valid even if a destroy removes its entry.
		for(int i = Go._tweens.Count - 1; i >= 0; i--) {
			Go._tweens[i].destroy();
		}
	}
}
