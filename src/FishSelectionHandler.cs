/*
 * Runs the fish selection menu. Start loads every non-hidden fish portrait prefab, sorts them by
 * menuOrder, and lays them out in a row inside a container, centred on the stored selection.
 * Update drags the row with touch and inertia, clamps it, and marks the portrait nearest screen
 * centre as selected. It then shows that fish's name, special text, lock state and, for the gold
 * fish, a store price. The portraits animate themselves from the selected flag and read the
 * container and shaders kept here. The play button either starts the game with that fish or asks
 * IAPHandler to buy the gold fish.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FishSelectionHandler : MonoBehaviour
{
	public static FishSelectionHandler instance;
	
	public SpriteRenderer flashSpriteRenderer;
	private float flashSpriteTimer = 0.5f;
	
	public SimpleButton btnClose;

	public static Color gameSceneFlashColor = Color.white;
	
	private void Awake()
	{
		instance = this;
		// Portraits read these shaders in their LateUpdate, so they must be set before any
		// portrait updates.
		defaultShader = Shader.Find("Sprites/Default");
		blackWhiteShader = Shader.Find("Sprites/BlackWhite");
	}
	
	private void Start()
	{
		localLanguage = GetComponent<LocalizationText>();
		
		flashSpriteRenderer.enabled = true;
		flashSpriteRenderer.color = Color.white;
		
		if (IAPHandler.instance != null)
			IAPHandler.instance.LoadProducts();
		
		priceLabel.text = string.Empty;
		
		//Get the fishies - pulled out to prefabs
		fishies = new List<FishSelectionPortrait>();
		GameObject[] gos = Resources.LoadAll<GameObject>("Prefabs/Fishies");
		
		// Needs at least one non-hidden prefab, because later code indexes the last fish and the
		// closest fish.
		for (int i = gos.Length - 1; i >= 0; i--)
		{
			FishSelectionPortrait fsp = gos[i].GetComponent<FishSelectionPortrait>();
			if (fsp.hidden)
				continue;
			
			FishSelectionPortrait fish = Instantiate(fsp.gameObject).GetComponent<FishSelectionPortrait>();
			fish.name = fsp.name;
			fishies.Add(fish);
		}
		// Load order does not matter, because menuOrder alone decides the left-to-right order.
		fishies = fishies.OrderBy(x => x.menuOrder).ToList();
		
		Vector3 topLeft = new Vector3(-Camera.main.orthographicSize * Camera.main.aspect, Camera.main.orthographicSize, 0f);
		btnClose.transform.localPosition = new Vector3(topLeft.x + 0.7f, topLeft.y - 0.7f, btnClose.transform.localPosition.z);
		btnClose.onReleased = OnReleaseClose;
		
		button.onReleased = OnReleasePlay;
		btnCheatUnlock.onReleased = OnReleaseCheat;
		
		float xPos = 0f;
		for (int i = 0; i < fishies.Count; i++)
		{
			FishSelectionPortrait fish = fishies[i];
			// Each fish adds its own half-width plus the gap on both sides. With widths 1 and 2
			// and a gap of 0.1, fish 0 sits at 0, fish 1 at 0.6+1.1=1.7, and xPos ends at 2.8.
			if (i > 0)
				xPos += ((fish.gameObject.GetComponent<Renderer>().bounds.size.x / 2f) + fishGap);
			
			fish.transform.parent = fishiesContainer.transform;
			fish.transform.localPosition = new Vector3(xPos, 0f, 0f);
			fish.defaultX = xPos;
			
			if (fish.name == Globals.selectedFishName)
			{
				// Shifts the row left so the stored fish sits at world x 0, where Update will pick
				// it as the closest.
				fishiesContainer.transform.position = new Vector3(-xPos, fishiesContainer.transform.position.y, fishiesContainer.transform.position.z);
			}
			
			xPos += ((fish.gameObject.GetComponent<Renderer>().bounds.size.x / 2f) + fishGap);
		}
		// Works out to the last fish's x: (2.8-0.1)-1 = 1.7 in the example, so scrolling can bring
		// the last fish to the centre and no further.
		maxScrollX = (xPos - fishGap) - (fishies[fishies.Count - 1].gameObject.GetComponent<Renderer>().bounds.size.x / 2f);
	}
	
	private float maxScrollX;
	
	/// <summary>
	/// True while a fresh touch has moved less than 0.2 world units, so a tap on a button does not
	/// scroll the row.
	/// </summary>
	private bool snapped = false;
	private bool scrolling = false;
	private Vector3 startScrollTouchPos;
	private Vector3 startContainerScrollPos;
	
	public TextMesh label;
	public TextMesh specialLabel;
	
	public SimpleButton button;
	public SpriteRenderer buttonSpriteRenderer;
	public SpriteRenderer lockedSpriteRenderer;
	public SpriteRenderer playSpriteRenderer;
	public TextMesh priceLabel;
	
	public GameObject fishiesContainer;
	
	public Shader defaultShader, blackWhiteShader;
	
	public SimpleButton btnCheatUnlock;
	
	private float velocityX = 0f;
	private float purchasingTimer = 0f;
	
	private LocalizationText localLanguage;
	private void Update()
	{
		if (flashSpriteTimer > 0)
		{
			flashSpriteTimer -= Time.smoothDeltaTime;
			// Fades the white flash from opaque to clear over 0.5 seconds, then turns the renderer
			// off.
			float alpha = flashSpriteTimer / 0.5f;
			Color c = flashSpriteRenderer.color;
			c.a = Mathf.Clamp(alpha, 0f, 1f);
			flashSpriteRenderer.color = c;
			if (flashSpriteTimer <= 0)
			{
				flashSpriteRenderer.enabled = false;
			}
		}
		
		if (IAPHandler.instance != null && IAPHandler.instance.purchasingProduct)
		{
			purchasingTimer += Time.smoothDeltaTime * 8f;
			// Bobs the play button up and down while a purchase is pending, driven by
			// purchasingTimer, which OnReleasePlay resets.
			button.transform.position += new Vector3(0f, Mathf.Sin(purchasingTimer) * Time.smoothDeltaTime * 1.4f, 0f);
		}
		
		// Coasting speed decays by a factor of about e^-3 per second, and tiny values snap to zero
		// so the row comes to rest.
		velocityX *= Mathf.Exp(-3f * Time.smoothDeltaTime);
		if (Mathf.Abs(velocityX) < 0.001f)
			velocityX = 0f;
		
		if (!scrolling)
		{
			fishiesContainer.transform.position = new Vector3(fishiesContainer.transform.position.x + velocityX, fishiesContainer.transform.position.y, fishiesContainer.transform.position.z);
		}
		if (scrolling)
		{
			// While the finger is down, velocity is damped much harder, so it reflects only the
			// latest drag motion and becomes the fling speed on release.
			velocityX *= Mathf.Exp(-32f * Time.smoothDeltaTime);
			
			Vector3 localTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3 offset = localTouchPos - startScrollTouchPos;
			
			if (snapped)
			{
				if (Mathf.Abs(offset.x) > 0.2f)
				{
					// On leaving the snap zone, the drag restarts from the current touch point so
					// the row does not jump by the 0.2 threshold.
					startScrollTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					snapped = false;
				}
				
				offset = Vector3.zero;
			}
			
			// The per-frame change in drag offset adds to velocity, which carries the row once the
			// finger lifts.
			velocityX += (offset.x - lastOffset.x) * 1f;
			lastOffset = offset;
			
			fishiesContainer.transform.position = new Vector3(startContainerScrollPos.x + offset.x, fishiesContainer.transform.position.y, fishiesContainer.transform.position.z);
			
			if (Input.GetMouseButtonUp(0))
			{
				scrolling = false;
				// Slow releases stop dead instead of drifting.
				if (Mathf.Abs(velocityX) < 0.6f)
					velocityX = 0f;
			}
			
			if (!snapped && button.isDown)
			{
				// A real drag cancels a pending button press, so lifting the finger does not
				// trigger play.
				button.OnCancelled();
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{
			// Dragging cannot start while a purchase is pending, which keeps the selected fish
			// fixed.
			if (IAPHandler.instance == null || !IAPHandler.instance.purchasingProduct)
			{
				snapped = true;
				scrolling = true;
				startScrollTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				startContainerScrollPos = fishiesContainer.transform.position;
				velocityX = 0f;
				lastOffset = Vector2.zero;
			}
		}
		// Keeps the row between the first fish centred (x 0) and the last fish centred
		// (-maxScrollX).
		if (fishiesContainer.transform.position.x > 0f)
		{
			fishiesContainer.transform.position = new Vector3(0f, fishiesContainer.transform.position.y, fishiesContainer.transform.position.z);
		}
		else if (fishiesContainer.transform.position.x < -maxScrollX)
		{
			fishiesContainer.transform.position = new Vector3(-maxScrollX, fishiesContainer.transform.position.y, fishiesContainer.transform.position.z);
		}
		
		int closestIndex = 0;
		float closestDist = 99999f;
		for (int i = 0; i < fishies.Count; i++)
		{
			fishies[i].selected = false;
			// Uses each fish's slot position rather than its animated one, so the selected fish,
			// which detaches and moves itself, is still measured by where its slot sits.
			if (Mathf.Abs(fishies[i].GetTranslatedTargetX()) < closestDist)
			{
				closestDist = Mathf.Abs(fishies[i].GetTranslatedTargetX());
				closestIndex = i;
			}
		}
		fishies[closestIndex].selected = true;
		
		label.text = fishies[closestIndex].name.ToUpper();
		
		localLanguage = fishies[closestIndex].GetComponent<LocalizationText>();
		if (localLanguage != null)
		{
			if (localLanguage.localizedFont != null)
			{
				specialLabel.font = localLanguage.localizedFont;
				specialLabel.GetComponent<Renderer>().material = localLanguage.localizedFont.material;
			}
			specialLabel.text = localLanguage.GetLocalizedText();
		}
		else
		{
			// Fish without LocalizationText use specialText, with underscores turned into line
			// breaks.
			specialLabel.text = fishies[closestIndex].specialText.Replace('_', '\n');
		}
		
		selectedFishName = fishies[closestIndex].name;
		if (Globals.IsFishUnlocked(fishies[closestIndex].name))
		{
			Color rendColor = label.color;
			rendColor.a = 1f;
			specialLabel.color = label.color = rendColor;
			
			rendColor = buttonSpriteRenderer.color;
			rendColor.a = 1f;
			buttonSpriteRenderer.color = rendColor;
			
			lockedSpriteRenderer.enabled = false;
			playSpriteRenderer.enabled = true;
			if (priceLabel.text != string.Empty)
				priceLabel.text = string.Empty;
		}
		else
		{
			// A locked fish's name is dimmed to 0.3 alpha, but its special text stays fully
			// opaque.
			Color rendColor = label.color;
			rendColor.a = 0.3f;
			label.color = rendColor;
			
			rendColor.a = 1f;
			specialLabel.color = rendColor;
			
			rendColor = buttonSpriteRenderer.color;
			rendColor.a = 0.3f;
			buttonSpriteRenderer.color = rendColor;
			
			lockedSpriteRenderer.enabled = true;
			playSpriteRenderer.enabled = false;
			
			if (selectedFishName == "Gold Fish") {
				if (IAPHandler.instance != null) {
					string price = IAPHandler.instance.GetPrice("com.telbetor.jumpingfish.iap.goldfish");
					// A "?" price keeps the lock icon and hides the price. Any other string
					// replaces the lock with the price and shows the button at full alpha, as a
					// buy button.
					if (price == "?") {
						lockedSpriteRenderer.enabled = true;
						// The text is written only when it changes, not on every frame.
						if (priceLabel.text != string.Empty)
							priceLabel.text = string.Empty;
					}
					else {
						lockedSpriteRenderer.enabled = false;
						rendColor = buttonSpriteRenderer.color;
						rendColor.a = 1f;
						buttonSpriteRenderer.color = rendColor;
						if (priceLabel.text != price)
							priceLabel.text = price;
					}
				}
			}
			else {
				if (priceLabel.text != string.Empty)
					priceLabel.text = string.Empty;
			}
		}
		
		if (IAPHandler.instance != null && IAPHandler.instance.purchasingProduct) {
			// Closing is blocked while a purchase is pending.
			btnClose.enabled = false;
		}
		else {
			btnClose.enabled = true;
		}
	}
	
	private void OnReleaseClose(SimpleButton btn)
	{
		// Returns to the game without changing Globals.selectedFishName.
		GameHandler.useBeginFlash = true;
		GameHandler.beginFlashColor = gameSceneFlashColor;
		GameHandler.useCachedColors = true;
		Application.LoadLevel("GameScene");
	}
	
	private string selectedFishName = string.Empty;
	private void OnReleasePlay(SimpleButton btn)
	{
		// Ignores presses before any fish has been selected and while a purchase is pending.
		if (selectedFishName == string.Empty || (IAPHandler.instance != null && IAPHandler.instance.purchasingProduct))
			return;
		GameHandler.hmFish = false;
		if (!Globals.IsFishUnlocked(selectedFishName))
		{
			//Ask to buy the fish if it's the gold one
			if (selectedFishName == "Gold Fish" && IAPHandler.instance != null) {
				IAPHandler.instance.Purchase("com.telbetor.jumpingfish.iap.goldfish");
			}
			purchasingTimer = 0f;
			return;
		}
		// Only an unlocked fish is stored as the selection that the game scene uses.
		Globals.selectedFishName = selectedFishName;
		GameHandler.useBeginFlash = true;
		GameHandler.beginFlashColor = gameSceneFlashColor;
		GameHandler.useCachedColors = true;
		Application.LoadLevel("GameScene");
	}
	
	private void OnReleaseCheat(SimpleButton btn)
	{
		// Unlocks whichever fish is currently centred.
		Globals.UnlockFish(selectedFishName);
	}
	
	private Vector2 lastOffset = Vector2.zero;
	
	private float fishGap = 0.1f;
	private List<FishSelectionPortrait> fishies = new List<FishSelectionPortrait>();
}
