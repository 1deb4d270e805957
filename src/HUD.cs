/*
 * Drives the on-screen game interface: the score, high-score and star counters, the floating title
 * and game-over banner, the tutorial hand and the five menu buttons. Start colors everything from
 * the game's water-line and camera background colors, lays the buttons out from the camera size
 * and wires each button's press, release and cancel callbacks. Update then polls global state
 * every frame. It pops counters when Globals.score or Globals.stars change, bobs the title and
 * buttons, blinks the hand and locks the buttons while the options menu or a purchase is open.
 * ShowTitle, HideTitle and HideMainMenuButtons are public entry points that share titleTimer,
 * titleTween and menuButtonsObject with Update.
 */
using com.syrilin.fboxnative;
using UnityEngine;

public class HUD : MonoBehaviour
{
	/// <summary>
	/// Set in Start, so it is null until this component's Start has run; a later HUD's Start
	/// replaces it.
	/// </summary>
	public static HUD instance;

	public TextMesh scoreNumLabel;
	public TextMesh scoreTextLabel;
	public TextMesh topNumLabel;
	public TextMesh topTextLabel;
	public TextMesh starsNumLabel;
	public SpriteRenderer star;
	/// <summary>
	/// Tween that moves the HUD back to y 0 after HideTitle; ShowTitle and HideTitle destroy the
	/// previous one first so two tweens never fight over the position.
	/// </summary>
	private GoTween titleTween;
	public GameObject menuButtonsObject;
	public GameObject handObject;
	public SpriteRenderer hand;
	public SpriteRenderer handShadow;
	public SpriteRenderer handTap;
	public TextMesh handText;
	public TextMesh tutorialTextUp;
	public TextMesh tutorialTextDown;
	/// <summary>
	/// Phase of the menu buttons' idle bob; it only decreases, at 4 per second, and only while the
	/// game has not started.
	/// </summary>
	private float buttonsBounceTimer;

	public SimpleButton btnOptions;
	public SpriteRenderer srOptionsBg;
	public SpriteRenderer srOptionsFg;
	public SpriteRenderer srOptionsIcon;
	
	public SimpleButton btnFishes;
	public SpriteRenderer srFishesBg;
	public SpriteRenderer srFishesFg;
	public SpriteRenderer srFishesIcon;

	public SimpleButton btnRemoveAds;
	public SpriteRenderer srRemoveAdsBg;
	public SpriteRenderer srRemoveAdsFg;
	public SpriteRenderer srRemoveAdsIcon;

	public SimpleButton btnHowTo;
	public SpriteRenderer srHowToBg;
	public SpriteRenderer srHowToFg;
	public SpriteRenderer srHowToIcon;

	public SimpleButton btnRate;
	public SpriteRenderer srRateBg;
	public SpriteRenderer srRateFg;
	public SpriteRenderer srRateIcon;

	/// <summary>
	/// Normal foreground color of every button, copied from the water-line color in Start;
	/// buttonHighlightColor keeps its hue with brightness forced to 0.6.
	/// </summary>
	private Color buttonColor;
	private Color buttonHighlightColor;
	private float recordingIndicationTimer;
	private int lastStarsCount;
	private GoTween starsLabelTween;
	private int lastScore;
	private GoTween lastScoreTween;
	public SpriteRenderer srTitle;
	/// <summary>
	/// Phase of the title or game-over banner bob; any negative value, as set by HideTitle, stops
	/// the bob, and ShowTitle restarts it at 0.
	/// </summary>
	private float titleTimer;
	public SpriteRenderer srGameOver;

	public Sprite spriteNewFish;
	/// <summary>
	/// Starts at 1, above the 0.5 s threshold, so the hand blinks on the first frame a hand object
	/// exists.
	/// </summary>
	private float tapTimer = 1;

	// Use this for initialization
	void Start ()
	{
		// Seeded with the current values so a scene that starts with an existing score or star
		// count does not pop on its first frame.
		lastStarsCount = Globals.stars;
		lastScore = Globals.score;
		instance = this;
		// Reads GameHandler.instance, so GameHandler must be set up before this Start runs.
		scoreNumLabel.color = GameHandler.instance.waterLineColor;
		scoreTextLabel.color = scoreNumLabel.color;
		scoreTextLabel.gameObject.SetActive (false);
		topTextLabel.color = topNumLabel.color = Camera.main.backgroundColor;
		// Pushes the high-score group 100 units up and 1000 along negative z, keeping it out of
		// view until ShowTitle moves it onto the game-over banner.
		topNumLabel.transform.parent.position += new Vector3 (0, 100, -1000);
		srTitle.color = srGameOver.color = scoreNumLabel.color;
		srGameOver.enabled = false;
		starsNumLabel.color = star.color = scoreNumLabel.color;
		transform.localPosition = new Vector3 (0, 0, transform.localPosition.z);

		RepositionStuff ();

		buttonColor = GameHandler.instance.waterLineColor;
		HSBColor hsbButtonHighlightColor = new HSBColor (buttonColor);
		hsbButtonHighlightColor.b = 0.6f;
		buttonHighlightColor = hsbButtonHighlightColor.ToColor ();

		// Base row 2.42 units above the bottom of the view; with orthographicSize 5 it is -2.58.
		// The hand sits 1.2 and the upper buttons 1.7 above it.
		float bottomRight_y = -Camera.main.orthographicSize + 2.42f;

		hand.color = scoreNumLabel.color;
		handShadow.color = handTap.color = Camera.main.backgroundColor;
		hand.transform.localPosition = new Vector3 (0, bottomRight_y + 1.2f, 0);
		handTap.transform.localPosition = hand.transform.localPosition + new Vector3 (-0.12f, 0.04f, 0);
		handTap.enabled = false;
		handText.color = hand.color;
		handText.transform.localPosition = hand.transform.localPosition + new Vector3 (0, -1, 0);
		tutorialTextDown.color = tutorialTextUp.color = hand.color; 

		// Registering the buttons
		btnOptions.transform.localPosition = new Vector3 (-2.4f, bottomRight_y, 0);
		// Background and icon take the camera background color while the foreground uses
		// buttonColor; every button repeats this scheme.
		srOptionsBg.color = srOptionsIcon.color = Camera.main.backgroundColor;
		srOptionsFg.color = buttonColor;
		btnOptions.onCancelled = OnCancelledOptions;
		btnOptions.onPressed = OnPressedOptions;
		btnOptions.onReleased = OnReleasedOptions;

		btnFishes.transform.localPosition = new Vector3 (2.4f, bottomRight_y, 0);
		srFishesBg.color = srFishesIcon.color = Camera.main.backgroundColor;
		srFishesFg.color = buttonColor;
		btnFishes.onCancelled = OnCancelledFishes;
		btnFishes.onPressed = OnPressedFishes;
		btnFishes.onReleased = OnReleasedFishes;
		
		// Half the visible width. Side buttons sit 1 unit in from the edge but never more than 3.5
		// from center: half width 3 puts remove-ads at -2, half width 6 clamps it to -3.5.
		float topRight_x = Camera.main.aspect * Camera.main.orthographicSize;
		btnRemoveAds.transform.localPosition = new Vector3 (Mathf.Max (-topRight_x + 1, -3.5f), bottomRight_y + 1.7f, 0);
		srRemoveAdsBg.color = srRemoveAdsIcon.color = Camera.main.backgroundColor;
		srRemoveAdsFg.color = buttonColor;
		btnRemoveAds.onCancelled = OnCancelledRemoveAds;
		btnRemoveAds.onPressed = OnPressedRemoveAds;
		btnRemoveAds.onReleased = OnReleasedRemoveAds;
		
		btnHowTo.transform.localPosition = new Vector3 (Mathf.Min (topRight_x - 1, 3.5f), bottomRight_y + 1.7f, 0);
		srHowToBg.color = srHowToIcon.color = Camera.main.backgroundColor;
		srHowToFg.color = buttonColor;
		btnHowTo.onCancelled = OnCancelledHowTo;
		btnHowTo.onPressed = OnPressedHowTo;
		btnHowTo.onReleased = OnReleasedHowTo;

		// Shares the remove-ads spot; the block below keeps just one of the two active.
		btnRate.transform.localPosition = new Vector3 (Mathf.Max (-topRight_x + 1, -3.5f), bottomRight_y + 1.7f, 0);
		srRateBg.color = srRateIcon.color = Camera.main.backgroundColor;
		srRateFg.color = buttonColor;
		btnRate.onCancelled = OnCancelledRate;
		btnRate.onPressed = OnPressedRate;
		btnRate.onReleased = OnReleasedRate;

		// With ads already removed the rate button replaces remove-ads; otherwise remove-ads is
		// shown. Update repeats the ads-removed swap every frame, so a purchase made later also
		// switches them.
		if (AdManager.adsRemoved && btnRemoveAds.gameObject.activeSelf) {
			btnRemoveAds.gameObject.SetActive (false);
			btnRate.gameObject.SetActive (true);
		} else {
			btnRemoveAds.gameObject.SetActive (true);
			btnRate.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Acts only after game over. It drops the banner in from 5 units above its resting spot after
	/// 0.15 s and restarts the bob. It reparents the score and high-score groups onto the banner,
	/// tilted 3 and -3 degrees, so they ride its tween and bob.
	/// </summary>
	public void ShowTitle ()
	{
		if (titleTween != null)
			titleTween.destroy ();
		
		if (GameOver.instance != null) {
			srGameOver.enabled = true;
			titleTimer = 0;
			Vector3 desiredPosition = srGameOver.transform.localPosition;
			srGameOver.transform.localPosition += new Vector3 (0, 5, 0);
			Go.to (srGameOver.transform, 0.5f, new GoTweenConfig ()
			       .vector3YProp ("localPosition", desiredPosition.y, false)
			       .setEaseType (GoEaseType.BackInOut)
			       .setDelay(0.15f));
			scoreTextLabel.gameObject.SetActive (true);
			topNumLabel.transform.parent.localPosition = new Vector3 (Camera.main.aspect * Camera.main.orthographicSize + 5, 4, 0);

			topNumLabel.text = Globals.highScore.ToString ();
			scoreTextLabel.color = scoreNumLabel.color = Camera.main.backgroundColor;

			scoreNumLabel.transform.parent.parent = srGameOver.transform;
			scoreNumLabel.transform.parent.localPosition = new Vector3 (-1.28f, -0.2f, -2f);
			scoreNumLabel.transform.parent.localRotation = Quaternion.Euler (0, 0, 3);
			scoreNumLabel.transform.localPosition = new Vector3 (0, 0, 0);
			scoreNumLabel.anchor = scoreTextLabel.anchor = TextAnchor.MiddleCenter;
			scoreNumLabel.alignment = scoreTextLabel.alignment = TextAlignment.Center;
			topNumLabel.transform.parent.parent = srGameOver.transform;
			topNumLabel.transform.parent.localPosition = new Vector3 (1.28f, -0.2f, -2f);
			topNumLabel.transform.parent.localRotation = Quaternion.Euler (0, 0, -3);
			topNumLabel.transform.localPosition = new Vector3 (0, 0, 0);
		}
	}

	/// <summary>
	/// Shrinks the title to a fifth over 0.4 s and destroys it when done, while it rises to y 10 in
	/// 0.2 s. The HUD itself eases to y 0, and that tween is stored so the next call can cancel it.
	/// </summary>
	public void HideTitle ()
	{
		if (titleTween != null)
			titleTween.destroy ();
		
		if (srTitle != null) {
			Go.to (srTitle.transform, 0.4f, new GoTweenConfig ().vector3Prop ("localScale", Vector3.one * 0.2f, false).setEaseType (GoEaseType.Linear)
			       .onComplete (t => {
			GameObject.Destroy (srTitle.gameObject);
			}));
			Go.to (srTitle.transform, 0.2f, new GoTweenConfig ().vector3YProp ("localPosition", 10, false).setEaseType (GoEaseType.Linear));
		}
		titleTimer = -1;

		titleTween = Go.to (transform, 0.5f, new GoTweenConfig ()
		                    .vector3YProp ("localPosition", 0, false)
		                    .setEaseType(GoEaseType.ExpoOut));
	}

	/// <summary>
	/// Unity's null check is true for a destroyed object, so once the menu's slide finishes, repeat
	/// calls return here.
	/// </summary>
	public void HideMainMenuButtons()
	{
		if (menuButtonsObject == null)
			return;

		// The hand and tap sprites move under the camera at local z -200 before the menu slides to
		// y -6 and is destroyed on completion.
		handObject.transform.parent = Camera.main.transform;
		handObject.transform.localPosition = new Vector3 (0, 0, -200);
		handTap.transform.parent = Camera.main.transform;
		handTap.transform.localPosition = new Vector3 (0, 0, -200);
		
		Go.to (menuButtonsObject.transform, 0.5f, new GoTweenConfig ()
		       .vector3YProp ("localPosition", -6, false)
		       .setEaseType (GoEaseType.ExpoOut)
		       .onComplete (t => {
					GameObject.Destroy(menuButtonsObject);
			}));
	}

	/// <summary>
	/// Returns false once the menu is destroyed; otherwise the checks stop at the first button that
	/// reports a hit.
	/// </summary>
	public bool TestOverlapButtons(Vector2 screenPosition)
	{
		if (menuButtonsObject == null)
			return false;

		return btnFishes.OverlapsPoint(screenPosition, true) ||
			btnOptions.OverlapsPoint(screenPosition, true) ||
				btnRemoveAds.OverlapsPoint(screenPosition, true) ||
				btnHowTo.OverlapsPoint(screenPosition, true) ||
				btnRate.OverlapsPoint(screenPosition, true);
	}

	// Update is called once per frame
	void Update ()
	{
		if (AdManager.adsRemoved && btnRemoveAds != null) {
			if (btnRemoveAds.gameObject.activeSelf) {
				btnRemoveAds.gameObject.SetActive (false);
				btnRate.gameObject.SetActive (true);
			}
		}

		// Spins the remove-ads button 90 degrees per second while a purchase is pending.
		if (IAPHandler.instance != null && IAPHandler.instance.purchasingProduct) {
			btnRemoveAds.transform.localRotation = Quaternion.Euler(0, 0, btnRemoveAds.transform.localRotation.eulerAngles.z + 90 * Time.smoothDeltaTime);
			if (btnFishes.enabled) {
				btnRate.enabled = false;
				btnFishes.enabled = false;
				btnHowTo.enabled = false;
				btnOptions.enabled = false;
			}
		} else if (btnFishes.enabled && OptionsMenu.instance == null) {
			btnRate.enabled = true;
			btnFishes.enabled = true;
			btnHowTo.enabled = true;
			btnOptions.enabled = true;
		}

		// A changed count snaps the label to 1.6 scale and eases it back to 1 over 0.6 s after
		// 0.05 s; destroying the old tween restarts the pop on rapid changes.
		if (lastStarsCount != Globals.stars) {
			lastStarsCount = Globals.stars;
			if (starsLabelTween != null)
				starsLabelTween.destroy ();
			starsNumLabel.transform.localScale = Vector3.one * 1.6f;
			starsLabelTween = Go.to (starsNumLabel.transform, 0.6f, new GoTweenConfig ().vector3Prop ("localScale", Vector3.one, false).setEaseType (GoEaseType.BackInOut).setDelay (0.05f));
		}
		
		if (lastScore != Globals.score) {
			lastScore = Globals.score;
			if (lastScoreTween != null)
				lastScoreTween.destroy ();
			scoreNumLabel.transform.localScale = Vector3.one * 1.6f;
			lastScoreTween = Go.to (scoreNumLabel.transform, 0.6f, new GoTweenConfig ().vector3Prop ("localScale", Vector3.one, false).setEaseType (GoEaseType.BackInOut).setDelay (0.05f));
		}

		// titleTimer advances 2 per second, so sin(titleTimer) repeats about every 3.14 s. The
		// offset is added each frame, scaled by smoothDeltaTime, so the sprite drifts along a slow
		// wave. The banner bobs only once the title is gone.
		if (titleTimer >= 0) {
			titleTimer += Time.smoothDeltaTime * 2;
			if (srTitle != null) {
				srTitle.transform.localPosition += Vector3.up * Mathf.Sin (titleTimer) * Time.smoothDeltaTime * 0.1f;
				srTitle.transform.localRotation = Quaternion.Euler (0, 0, srTitle.transform.localRotation.eulerAngles.z - Mathf.Sin (titleTimer * 2) * Time.smoothDeltaTime * 2);
			} else if (srGameOver != null) {
				srGameOver.transform.localPosition += Vector3.up * Mathf.Sin (titleTimer) * Time.smoothDeltaTime * 0.1f;
				srGameOver.transform.localRotation = Quaternion.Euler (0, 0, srGameOver.transform.localRotation.eulerAngles.z - Mathf.Sin (titleTimer * 2) * Time.smoothDeltaTime * 2);
			}
		}
		
		// While recording, the options foreground alternates between normal and highlight every
		// 0.3 s. When not recording it is reset unless the button is held, so a press highlight
		// survives.
		if (Everyplay.IsRecording ()) {
			recordingIndicationTimer += Time.smoothDeltaTime;
			if (recordingIndicationTimer >= 0.3f) {
				recordingIndicationTimer = 0;
				if (srOptionsFg != null)
					srOptionsFg.color = (srOptionsFg.color == buttonColor ? buttonHighlightColor : buttonColor);
			}
		} else if (btnOptions != null && !btnOptions.isDown)
			srOptionsFg.color = buttonColor;

		RepositionStuff ();

		// Idle bob before play starts while the options menu is closed; each button has its own
		// phase offset so they move out of step, drifting at most 0.2 units per second.
		if (!GameHandler.instance.started && OptionsMenu.instance == null && btnOptions != null) {
			buttonsBounceTimer -= Time.smoothDeltaTime * 4;
			btnOptions.transform.localPosition += new Vector3 (0, Mathf.Sin (buttonsBounceTimer - 1) * Time.smoothDeltaTime * 0.2f, 0);
			btnFishes.transform.localPosition += new Vector3 (0, Mathf.Sin (buttonsBounceTimer + 1) * Time.smoothDeltaTime * 0.2f, 0);
			btnRemoveAds.transform.localPosition += new Vector3 (0, Mathf.Sin (buttonsBounceTimer - 1.5f) * Time.smoothDeltaTime * 0.2f, 0);
			btnRate.transform.localPosition += new Vector3 (0, Mathf.Sin (buttonsBounceTimer - 1.5f) * Time.smoothDeltaTime * 0.2f, 0);
			btnHowTo.transform.localPosition += new Vector3 (0, Mathf.Sin (buttonsBounceTimer + 1.5f) * Time.smoothDeltaTime * 0.2f, 0);
		}

		// Every 0.5 s the tap mark toggles and the hand alternates between y scale 1 and 0.9. Hint
		// texts are shown on the tick that presses the hand from 1 to 0.9 and hidden on the tick
		// that releases it, so they appear only while it is pressed.
		if (handObject != null) {
			tapTimer += Time.smoothDeltaTime;
			if (tapTimer >= 0.5f) {
				tapTimer = 0;
				handTap.enabled = !handTap.enabled;
				if (handText != null)
					handText.gameObject.SetActive (!(hand.transform.localScale.y < 1));
				// Tutorial texts blink only until the fish has passed the tutorial, and each only
				// when the fish asks for that text.
				if (Fish.instance != null && !Fish.instance.passedTutorial) {
					if (tutorialTextDown != null && Fish.instance.showTutorialDownText)
						tutorialTextDown.gameObject.SetActive (!(hand.transform.localScale.y < 1));
					if (tutorialTextUp != null && Fish.instance.showTutorialUpText)
						tutorialTextUp.gameObject.SetActive (!(hand.transform.localScale.y < 1));
				}
				hand.transform.localScale = new Vector3 (1, hand.transform.localScale.y < 1 ? 1 : 0.9f, 1);
				handTap.transform.localPosition = hand.transform.localPosition + new Vector3 (-0.09f, 0.07f, 0);
			}
		}

		// Runs after the earlier enable logic, so this block decides each frame's button state:
		// all five are disabled while the options menu exists or a purchase is pending.
		if (OptionsMenu.instance != null || (IAPHandler.instance != null && IAPHandler.instance.purchasingProduct)) {
			btnRate.enabled = false;
			btnOptions.enabled = false;
			btnFishes.enabled = false;
			btnRemoveAds.enabled = false;
			btnHowTo.enabled = false;
		} else {
			btnRate.enabled = true;
			btnOptions.enabled = true;
			btnFishes.enabled = true;
			btnRemoveAds.enabled = true;
			btnHowTo.enabled = true;
		}

		if (IAPHandler.instance != null && IAPHandler.instance.purchasingProduct && btnRemoveAds != null) {
			btnRemoveAds.transform.rotation = Quaternion.Euler (0, 0, btnRemoveAds.transform.localRotation.eulerAngles.z + 90 * Time.smoothDeltaTime);
		}
	}

	/// <summary>
	/// Recomputes the view's top-left corner from the camera on each call and anchors the score,
	/// star counter and star to it.
	/// </summary>
	void RepositionStuff ()
	{
		Vector3 topLeft = new Vector3 (
		                   	-(Camera.main.aspect * Camera.main.orthographicSize),
			Camera.main.orthographicSize, 0);
		
		// During play a zero score shows nothing, and the text is also empty whenever the fish is
		// missing or displaying; at game over a zero score is shown.
		if ((Globals.score > 0 || GameOver.instance != null) && Fish.instance != null && !Fish.instance.displayFish) {
			scoreNumLabel.text = (Globals.score).ToString ();
		} else {
			scoreNumLabel.text = string.Empty;
		}

		// After game over ShowTitle has parented the score label to the banner, so it is left in
		// place and only the high-score text is refreshed.
		if (GameOver.instance == null) {
			scoreNumLabel.transform.localPosition = topLeft + new Vector3 (0.25f, -0.5f, 0);
		} else {
			topNumLabel.text = Globals.highScore.ToString ();
		}

		// Groups digits in threes with spaces; the 0 placeholder makes a zero count print as 0
		// rather than empty.
		starsNumLabel.text = Globals.stars.ToString ("### ### ##0");
		// Set 0.95 units inside the right edge, then shifted left by half its rendered width, so a
		// longer number extends leftward rather than over the star 0.54 units from that edge.
		starsNumLabel.transform.localPosition = topLeft + new Vector3 (
			-(starsNumLabel.GetComponent<Renderer> ().bounds.size.x / 2) - 0.95f + Camera.main.orthographicSize * 2 * Camera.main.aspect, -0.5f, 0f);
		star.transform.localPosition = topLeft + new Vector3
		(Camera.main.orthographicSize * 2 * Camera.main.aspect - 0.54f, -0.54f);
		star.transform.localScale = Vector3.one * 1.25f;
	}

	void OnPressedOptions (SimpleButton btn)
	{
		srOptionsFg.color = buttonHighlightColor;
	}

	/// <summary>
	/// Opening the options menu also makes Update disable every button until it closes.
	/// </summary>
	void OnReleasedOptions (SimpleButton btn)
	{
		srOptionsFg.color = buttonColor;
		OptionsMenu.Create ();
	}

	void OnCancelledFishes (SimpleButton btn)
	{
		srFishesFg.color = buttonColor;
	}

	void OnPressedFishes (SimpleButton btn)
	{
		srFishesFg.color = buttonHighlightColor;
	}

	/// <summary>
	/// Stores the background color for the selection scene, turns on a white flash and loads that
	/// scene.
	/// </summary>
	void OnReleasedFishes (SimpleButton btn)
	{
		srFishesFg.color = buttonColor;
		FishSelectionHandler.gameSceneFlashColor = Camera.main.backgroundColor;
		GameHandler.instance.beginFlash.enabled = true;
		GameHandler.instance.beginFlash.color = Color.white;
		Application.LoadLevel ("FishSelectionScene");
	}

	void OnCancelledOptions (SimpleButton btn)
	{
		srOptionsFg.color = buttonColor;
	}

	void OnCancelledRemoveAds (SimpleButton btn)
	{
		srRemoveAdsFg.color = buttonColor;
	}

	void OnPressedRemoveAds (SimpleButton btn)
	{
		srRemoveAdsFg.color = buttonHighlightColor;
	}

	/// <summary>
	/// Purchase drops the request if one is already pending; the result arrives later through
	/// IAPHandler's callbacks.
	/// </summary>
	void OnReleasedRemoveAds (SimpleButton btn)
	{
		srRemoveAdsFg.color = buttonColor;
		if (IAPHandler.instance != null) {
			IAPHandler.instance.Purchase ("com.telbetor.jumpingfish.iap.removeads");
		}
	}

	void OnCancelledHowTo (SimpleButton btn)
	{
		srHowToFg.color = buttonColor;
	}

	void OnPressedHowTo (SimpleButton btn)
	{
		srHowToFg.color = buttonHighlightColor;
	}

	void OnReleasedHowTo (SimpleButton btn)
	{
		srHowToFg.color = buttonColor;
		Application.LoadLevel ("TutorialScene");
	}

	void OnCancelledRate (SimpleButton btn)
	{
		srRateFg.color = buttonColor;
	}
	
	void OnPressedRate (SimpleButton btn)
	{
		srRateFg.color = buttonHighlightColor;
	}
	
	void OnReleasedRate (SimpleButton btn)
	{
		srRateFg.color = buttonColor;
		Application.OpenURL (Globals.androidMarketUrl);
	}
}
