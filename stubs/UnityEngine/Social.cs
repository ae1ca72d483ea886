// Stand-in for UnityEngine.Social: the static front of the active social platform (on the device,
// Google Play Games). Here the active platform is the local one in SocialPlatforms.cs, which keeps
// sign-in for the process and the reported scores and achievements on this machine.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		private static readonly ISocialPlatform active = new LocalSocialPlatform();

		public static ISocialPlatform Active { get { return active; } }

		public static ILocalUser localUser { get { return active.localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback) { active.ReportScore(score, board, callback); }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { active.ReportProgress(achievementID, progress, callback); }

		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { active.LoadScores(leaderboardID, callback); }

		public static void ShowAchievementsUI() { active.ShowAchievementsUI(); }

		public static void ShowLeaderboardUI() { active.ShowLeaderboardUI(); }
	}
}
