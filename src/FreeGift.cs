using UnityEngine;

/// <summary>
/// Counts the free gifts opened, kept in PlayerPrefs; until the first one is opened, a lost round
/// grants a gift more often.
/// </summary>
public static class FreeGift
{
	public static int freeGiftsOpenedCount
	{
		get { return PlayerPrefs.GetInt("freeGiftsOpened", 0); }
		set { PlayerPrefs.SetInt("freeGiftsOpened", value); }
	}
}
