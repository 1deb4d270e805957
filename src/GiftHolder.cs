using UnityEngine;

/// <summary>
/// The gift on the game over screen. It is shown when a free gift is waiting, or when 100 stars can
/// buy a fish that is still locked; tapping it opens it and it goes.
/// </summary>
public class GiftHolder : MonoBehaviour
{
	public static GiftHolder instance;

	public SimpleButton btnGift;

	public static void TryCreate()
	{
		if (Globals.freeGiftsAvailable <= 0 && !CanBuyFish())
			return;

		GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/Gift"));
		go.transform.parent = GameOver.instance.transform;
		go.transform.localPosition = new Vector3(0f, 1.5f, -1f);
	}

	static bool CanBuyFish()
	{
		return Globals.stars >= 100 && Globals.GetLockedFishes().Length > 0;
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		btnGift.onReleased = OnReleasedGift;
	}

	void Update()
	{
		// Switched off while the options menu is open, as GameOver does with its own buttons.
		btnGift.enabled = OptionsMenu.instance == null;
	}

	void OnReleasedGift(SimpleButton btn)
	{
		Open();
		Destroy(gameObject);
	}

	/// <summary>
	/// 100 stars buy the first locked fish; otherwise the free gift gives 5 to 15 stars.
	/// </summary>
	void Open()
	{
		if (CanBuyFish())
		{
			string fishName = Globals.GetLockedFishes()[0].name;
			Globals.UnlockFish(fishName);
			Globals.stars -= 100;
			Debug.Log("Gift opened: " + fishName + " unlocked");
		}
		else if (Globals.freeGiftsAvailable > 0)
		{
			int stars = 5 + (int)Mathf.Clamp(Random.value * 11f, 0, 10);
			Globals.stars += stars;
			Globals.freeGiftsAvailable--;
			FreeGift.freeGiftsOpenedCount++;
			Debug.Log("Gift opened: " + stars + " stars");
		}
	}
}
