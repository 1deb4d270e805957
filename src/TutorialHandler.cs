/*
 * Runs the tutorial screen: a white flash fades out over half a second. When the close button is
 * released, flash and colour flags are set on GameHandler and the game scene loads.
 */
using UnityEngine;

public class TutorialHandler : MonoBehaviour 
{
	public SimpleButton btnClose;

	public static Color gameSceneFlashColor = Color.white;

	public SpriteRenderer flashSpriteRenderer;
	float flashSpriteTimer = 0.5f;

	void Start()
	{
		// Screen point (0, height) is the top-left corner, and the button is placed 0.7 units in
		// from it on both axes.
		Vector3 tl = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0));
		btnClose.transform.localPosition = new Vector3(tl.x + 0.7f, tl.y - 0.7f, btnClose.transform.localPosition.z);
		btnClose.onReleased = OnReleaseClose;

		flashSpriteRenderer.enabled = true;
		flashSpriteRenderer.color = Color.white;
	}


	void Update()
	{
		/// fade out the flash sprite
		if (flashSpriteTimer > 0.0f)
		{
			flashSpriteTimer -= Time.smoothDeltaTime;
			// Alpha falls from 1 to 0 as the 0.5 s timer runs out, so with 0.25 s left it is 0.5.
			float alpha = flashSpriteTimer / 0.5f;
			Color c = flashSpriteRenderer.color;
			c.a = Mathf.Clamp(alpha, 0.0f, 1.0f);
			flashSpriteRenderer.color = c;
			if (flashSpriteTimer <= 0)
				flashSpriteRenderer.enabled = false;
		}
	}


	void OnReleaseClose(SimpleButton btn)
	{
		GameHandler.useBeginFlash = true;
		GameHandler.beginFlashColor = gameSceneFlashColor;
		GameHandler.useCachedColors = true;

		Application.LoadLevel("GameScene");
	}
}
