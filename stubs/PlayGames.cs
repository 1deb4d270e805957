// Stand-in for the Prime31 Play Game Services plugin: sign-in, leaderboards and achievements kept here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;
		public static event Action<string, string> unlockAchievementFailedEvent;
		public static event Action<string, bool> unlockAchievementSucceededEvent;

		internal static void SignedIn(string player)
		{
			if (authenticationSucceededEvent != null)
				authenticationSucceededEvent(player);
		}

		internal static void Unlocked(string id)
		{
			if (unlockAchievementSucceededEvent != null)
				unlockAchievementSucceededEvent(id, true);
		}
	}

	public static class PlayGameServices
	{
		public static bool signedIn;
		static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
		public static readonly List<string> unlocked = new List<string>();
		static readonly List<string> revealed = new List<string>();

		public static bool isSignedIn() { return signedIn; }

		public static void authenticate()
		{
			signedIn = true;
			Debug.Log("[Play Games] signed in");
			GPGManager.SignedIn("player");
		}

		public static void submitScore(string leaderboardId, long score, string tag)
		{
			long best;
			if (!bestScores.TryGetValue(leaderboardId, out best) || score > best)
				bestScores[leaderboardId] = score;
			Debug.Log("[Play Games] score " + score + " submitted to " + leaderboardId);
		}

		public static void showLeaderboard(string leaderboardId)
		{
			long best;
			bestScores.TryGetValue(leaderboardId, out best);
			Debug.Log("[Play Games] leaderboard " + leaderboardId + ": best " + best);
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			if (!unlocked.Contains(achievementId))
				unlocked.Add(achievementId);
			Debug.Log("[Play Games] achievement unlocked: " + achievementId);
			GPGManager.Unlocked(achievementId);
		}

		public static void revealAchievement(string achievementId)
		{
			if (!revealed.Contains(achievementId))
				revealed.Add(achievementId);
		}

		public static void showAchievements()
		{
			Debug.Log("[Play Games] achievements: " + (unlocked.Count == 0 ? "none unlocked" : string.Join(", ", unlocked)));
		}
	}
}
