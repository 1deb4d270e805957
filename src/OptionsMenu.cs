/*
 * Shows the options overlay: a prefab loaded by Create, attached to the main camera, pausing the
 * game and tinting every button from the water line and background colors. Each SimpleButton gets
 * three callbacks; press highlights its background, cancel restores it and release restores it and
 * runs the action (close, mute, achievements, record, replay, video feed, restore purchases).
 * Update keeps the live parts in sync every frame: fish animation, the recording blink, the
 * restore-purchases spinner and lock, and icon sprites read from Globals.muted and the recording
 * state. The static instance and hasVideo let other code see that the menu is open and that a
 * recording exists.
 */
using UnityEngine;
using RenneLin;
using RenneLin.Geometry;
using com.syrilin.fboxnative;

public class OptionsMenu : MonoBehaviour
{
	public static OptionsMenu instance;
	
	public SpriteRenderer bg;
	public SpriteRenderer srFish;
	public SpriteRenderer srFishEye;
	public SpriteRenderer srTitle;
	
	public SimpleButton btnClose;
	public SpriteRenderer srCloseBg, srCloseX;
	
	public SimpleButton btnMute;
	public SpriteRenderer srMuteBg, srMuteIcon;
	public Sprite spriteMuted, spriteUnmuted;
	public TextMesh muteLabel;
	
	public SimpleButton btnRecord;
	public SpriteRenderer srRecordBg, srRecordIcon;
	public Sprite spriteRecordStart, spriteRecordStop;
	public TextMesh recordLabel;
	
	public SimpleButton btnShareVideo;
	public SpriteRenderer srShareVideoBg, srShareVideoIcon;
	public TextMesh shareLabel;
	
	public SimpleButton btnVideos;
	public SpriteRenderer srVideosBg, srVideosIcon;
	public TextMesh videosLabel;
	
	public SimpleButton btnRestorePurchases;
	public SpriteRenderer srRestorePurchasesBg, srRestorePurchasesIcon;
	public TextMesh restorePurchasesLabel;
	
	public SimpleButton btnAchievements;
	public SpriteRenderer srAchievementsBg, srAchievementsIcon;
	public TextMesh AchievementsLabel;
	
	
	public TextMesh optionsLabel;
	
	float timer;
	
	Color buttonColor;
	Color buttonHighlightColor;
	
	float recordingIndicationTimer = 0f;
	
	/// <summary>
	/// Static, so a finished recording stays available to the next menu instance.
	/// </summary>
	public static bool hasVideo = false;
	
	/// <summary>
	/// Only instantiates the prefab; instance is set in the new object's Awake, before Start pauses
	/// the game.
	/// </summary>
	public static void Create()
	{
		Instantiate(Resources.Load<GameObject>("Prefabs/Options"));
	}
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		GameHandler.instance.paused = true;
		
		buttonColor = GameHandler.instance.waterLineColor;
		
		optionsLabel.color = buttonColor;
		
		HSBColor buttonHsb = new HSBColor(buttonColor);
		buttonHsb.b = 0.6f;
		// The highlight keeps the hue and saturation of the button color but fixes brightness at
		// 0.6.
		buttonHighlightColor = buttonHsb.ToColor();
		
		// Parented to the camera at z 10, so the overlay follows the view and draws in front of
		// the scene.
		transform.parent = Camera.main.transform;
		transform.localPosition = new Vector3(0f, 0f, 10f);
		
		
		Color colorBG = Camera.main.backgroundColor;
		colorBG.a = 0.95f;
		bg.color = colorBG;
		bg.enabled = true;
		srFish.color = srTitle.color = GameHandler.instance.waterLineColor;
		srFishEye.color = Camera.main.backgroundColor;
		
		
		
		
		// The top-left corner of the orthographic view in camera-local space; the close button
		// sits 0.7 units in from it on both axes.
		Vector3 topLeft = new Vector3(-Camera.main.orthographicSize * Camera.main.aspect, Camera.main.orthographicSize, 0f);
		btnClose.transform.localPosition = new Vector3(topLeft.x + 0.7f, topLeft.y - 0.7f, 0f);
		srCloseBg.color = GameHandler.instance.waterLineColor;
		srCloseX.color = Camera.main.backgroundColor;
		btnClose.onPressed = this.OnClosePressed;
		btnClose.onReleased = this.OnCloseReleased;
		btnClose.onCancelled = this.OnCloseCancelled;
		btnMute.onPressed = this.OnMutePressed;
		btnMute.onReleased = this.OnMuteReleased;
		btnMute.onCancelled = this.OnMuteCancelled;
		btnAchievements.onPressed = this.OnAchievementsPressed;
		btnAchievements.onReleased = this.OnAchievementsReleased;
		btnAchievements.onCancelled = this.OnAchievementsCancelled;
		
		btnRecord.onPressed = this.OnRecordPressed;
		btnRecord.onReleased = this.OnRecordReleased;
		btnRecord.onCancelled = this.OnRecordCancelled;
		
		btnShareVideo.onPressed = this.OnSharePressed;
		btnShareVideo.onReleased = this.OnShareReleased;
		btnShareVideo.onCancelled = this.OnShareCancelled;
		
		btnVideos.onPressed = this.OnVideosPressed;
		btnVideos.onReleased = this.OnVideosReleased;
		btnVideos.onCancelled = this.OnVideosCancelled;
		
		btnRestorePurchases.onPressed = this.OnRestorePurchasesPressed;
		btnRestorePurchases.onReleased = this.OnRestorePurchasesReleased;
		btnRestorePurchases.onCancelled = this.OnRestorePurchasesCancelled;
		
		srMuteBg.color = muteLabel.color = srAchievementsBg.color = AchievementsLabel.color = srRestorePurchasesBg.color = restorePurchasesLabel.color = videosLabel.color = srVideosBg.color = srShareVideoBg.color = shareLabel.color = srRecordBg.color = recordLabel.color = buttonColor;
		srMuteIcon.color = srAchievementsIcon.color = srRestorePurchasesIcon.color = srVideosIcon.color = srShareVideoIcon.color = srRecordIcon.color = Camera.main.backgroundColor;
		
		HandleSprites();
		
		// The share button starts hidden and is shown by Update once hasVideo is set.
		btnShareVideo.gameObject.SetActive(false);
		shareLabel.gameObject.SetActive(false);
		
		//disable options if platform doesn't support
		if (!Globals.allowRecording)
		{
			btnRecord.gameObject.SetActive(false);
			btnShareVideo.gameObject.SetActive(false);
			btnVideos.gameObject.SetActive(false);
			recordLabel.gameObject.SetActive(false);
			shareLabel.gameObject.SetActive(false);
			videosLabel.gameObject.SetActive(false);
		}
	}
	
	void Update()
	{
		timer += Time.smoothDeltaTime * 2f;
		srFish.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Sin(timer) * 15f);
		
		// The eye scale pulses between 0.8 and 1 at twice the sway rate.
		float f = 1f - Mathf.Abs(Mathf.Sin(timer * 2f)) * 0.2f;
		srFishEye.transform.localScale = new Vector3(f, f, 1f);
		
		if (hasVideo && !btnShareVideo.gameObject.activeSelf)
		{
			btnShareVideo.gameObject.SetActive(true);
			shareLabel.gameObject.SetActive(true);
		}
		
		if (Everyplay.IsRecording())
		{
			recordingIndicationTimer += Time.smoothDeltaTime;
			// While recording, the record button's background swaps between normal and highlight
			// every 0.3 seconds.
			if (recordingIndicationTimer >= 0.3f)
			{
				recordingIndicationTimer = 0f;
				srRecordBg.color = srRecordBg.color == buttonColor ? buttonHighlightColor : buttonColor;
			}
		}
		
		if (IAPHandler.instance != null && IAPHandler.instance.restoringPurchases)
		{
			// The restore button spins at 90 degrees per second while a restore is in progress.
			btnRestorePurchases.transform.localRotation = Quaternion.Euler(0f, 0f, btnRestorePurchases.transform.localRotation.eulerAngles.z + 90f * Time.smoothDeltaTime);
		}
		
		if (IAPHandler.instance != null && IAPHandler.instance.restoringPurchases)
		{
			// Disabling the close button while restoring also cancels a press already held on it,
			// because SimpleButton's enabled setter fires onCancelled.
			btnClose.enabled = false;
		}
		else
		{
			btnClose.enabled = true;
		}
		
		// Refreshing every frame picks up mute and recording changes made outside this menu.
		HandleSprites();
	}
	
	void HandleSprites()
	{
		srMuteIcon.sprite = Globals.muted ? spriteMuted : spriteUnmuted;
		srRecordIcon.sprite = Everyplay.IsRecording() ? spriteRecordStop : spriteRecordStart;
	}
	

	
	void OnClosePressed(SimpleButton btn)
	{
		srCloseBg.color = buttonHighlightColor;
	}
	void OnCloseReleased(SimpleButton btn)
	{
		srCloseBg.color = buttonColor;
		// Destroying the object ends the menu.
		Destroy(gameObject);
	}
	void OnCloseCancelled(SimpleButton btn)
	{
		srCloseBg.color = buttonColor;
	}
	
	
	
	void OnMutePressed(SimpleButton btn)
	{
		srMuteBg.color = buttonHighlightColor;
	}
	void OnMuteReleased(SimpleButton btn)
	{
		srMuteBg.color = buttonColor;
		
		Globals.muted = !Globals.muted;
		
		HandleSprites();
	}
	void OnMuteCancelled(SimpleButton btn)
	{
		srMuteBg.color = buttonColor;
	}
	
	
	void OnAchievementsPressed(SimpleButton btn)
	{
		srAchievementsBg.color = buttonHighlightColor;
	}
	void OnAchievementsReleased(SimpleButton btn)
	{
		srAchievementsBg.color = buttonColor;
		
		// If the player is not signed in, an alert is shown instead of the achievements screen.
		if (NativeGameCenter.IsAuthenticated())
		{
			NativeGameCenter.ShowAchievementsUI();
		}
		else
		{
			NativeAlertBox.Show(null, "Game Center", "Unable to open Game Center. Please log in and try again.", "Close", null);
		}
		
		HandleSprites();
	}
	void OnAchievementsCancelled(SimpleButton btn)
	{
		srAchievementsBg.color = buttonColor;
	}
	
	
	
	
	
	
	void OnRecordPressed(SimpleButton btn)
	{
		srRecordBg.color = buttonHighlightColor;
	}
	void OnRecordReleased(SimpleButton btn)
	{
		srRecordBg.color = buttonColor;
		
		// Stopping a recording opens the sharing dialog and marks a video as available. Starting
		// one clears that mark, hides the share controls and restarts the blink timer.
		if (Everyplay.IsRecording())
		{
			Everyplay.StopRecording();
			Everyplay.ShowSharingModal();
			hasVideo = true;
		}
		else
		{
			hasVideo = false;
			btnShareVideo.gameObject.SetActive(false);
			shareLabel.gameObject.SetActive(false);
			
			Everyplay.StartRecording();
			recordingIndicationTimer = 0f;
		}
		
		HandleSprites();
	}
	void OnRecordCancelled(SimpleButton btn)
	{
		srRecordBg.color = buttonColor;
	}
	
	void OnSharePressed(SimpleButton btn)
	{
		srShareVideoBg.color = buttonHighlightColor;
	}
	void OnShareReleased(SimpleButton btn)
	{
		srShareVideoBg.color = buttonColor;
		
		Everyplay.PlayLastRecording();
	}
	void OnShareCancelled(SimpleButton btn)
	{
		srShareVideoBg.color = buttonColor;
	}
	
	
	
	void OnVideosPressed(SimpleButton btn)
	{
		srVideosBg.color = buttonHighlightColor;
	}
	void OnVideosReleased(SimpleButton btn)
	{
		srVideosBg.color = buttonColor;
		
		Everyplay.ShowWithPath("/feed/game");
	}
	void OnVideosCancelled(SimpleButton btn)
	{
		srVideosBg.color = buttonColor;
	}
	
	
	void OnRestorePurchasesPressed(SimpleButton btn)
	{
		srRestorePurchasesBg.color = buttonHighlightColor;
	}
	void OnRestorePurchasesReleased(SimpleButton btn)
	{
		srRestorePurchasesBg.color = buttonColor;
		
		if (IAPHandler.instance != null)
		{
			IAPHandler.instance.RestorePurchases();
		}
	}
	void OnRestorePurchasesCancelled(SimpleButton btn)
	{
		srRestorePurchasesBg.color = buttonColor;
	}

}
