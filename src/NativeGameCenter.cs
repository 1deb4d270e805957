/*
 * Wraps BrivafenNative.social for sign-in, leaderboards, scores and achievements behind a
 * persistent singleton that every call creates on demand. Achievement reports are queued by id and
 * sent from Update one at a time. Each plugin reply removes its id from the queue and calls the
 * callback most recently registered for that id.
 */
using UnityEngine;
using System.Collections.Generic;
using com.syrilin.fboxnative;

public class NativeGameCenter : MonoBehaviour
{
	public static string leaderboardID = string.Empty;
	private static NativeGameCenter instance;
	private static void Create()
	{
		if (instance != null)
			return;
		
		GameObject go = new GameObject("JANativeGameCenter");
		go.AddComponent<NativeGameCenter>();
	}
	
	public static void Authenticate()
	{
		Create();
		
		BrivafenNative.social.androidHighscoresID = Globals.leaderboardID;
		BrivafenNative.social.Authenticate();
	}
	
	public static bool IsAuthenticated()
	{
		Create();
		
		return BrivafenNative.social.IsAuthenticated();
	}
	
	public static void ShowAchievementsUI()
	{
		Create();
		
		BrivafenNative.social.ShowAchievementsUI();
	}
	
	public static void ShowHighscoresUI()
	{
		Create();
		
		BrivafenNative.social.ShowHighscoresUI();
	}
	
	public static void ReportAchievementProgress(string id, int percent, System.Action<bool> onCompleted)
	{
		Create();
		
		// When not signed in, the report is dropped and onCompleted is never called.
		if (!IsAuthenticated())
			return;
		
		if (!instance.achievementReportEvents.ContainsKey(id))
		{
			instance.achievementReportEvents.Add(id, onCompleted);
		}
		else
		{
			instance.achievementReportEvents[id] = onCompleted;
		}
		
		// While an id waits in the queue, a newer percent for it is ignored, and only the callback
		// is replaced.
		if (!instance.achievementsToReport.ContainsKey(id))
		{
			instance.achievementsToReport.Add(id, Mathf.RoundToInt(percent));
		}
	}
	
	public static void PostScore(int score)
	{
		Create();
		
		if (!IsAuthenticated())
			return;
		
		BrivafenNative.social.PostScore(score);
	}
	
	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	private bool reportingAchievement = false;
	private Dictionary<string, int> achievementsToReport = new Dictionary<string, int>();
	private Dictionary<string, System.Action<bool>> achievementReportEvents = new Dictionary<string, System.Action<bool>>();
	private string lastAchievementReported = string.Empty;
	
	private void Update()
	{
		// Only one report is in flight. The next is sent only after ReportAchievementEvent clears
		// the flag.
		if (!reportingAchievement && achievementsToReport.Keys.Count > 0)
		{
			reportingAchievement = true;
			
			string id = string.Empty;
			foreach (string key in achievementsToReport.Keys)
			{
				id = key;
				break;
			}
			// Remembered so the reply, which carries only a success flag, can be matched to its
			// id.
			lastAchievementReported = id;
			BrivafenNative.social.ReportAchievement(id, achievementsToReport[id], ReportAchievementEvent);
		}
	}
	
	private void ReportAchievementEvent(bool success)
	{
		reportingAchievement = false;
		
		string id = lastAchievementReported;
		
		// The id is removed whether the report succeeded or failed, so a failed report is not
		// retried.
		if (achievementsToReport.ContainsKey(id))
			achievementsToReport.Remove(id);
		
		if (achievementReportEvents.ContainsKey(id) && achievementReportEvents[id] != null)
		{
			if (!success)
				achievementReportEvents[id](false);
			else
				achievementReportEvents[id](true);
		}
	}
}
