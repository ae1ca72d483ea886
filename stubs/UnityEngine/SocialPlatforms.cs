// Stand-in for Unity's social API interfaces (namespace UnityEngine.SocialPlatforms) and for the game
// services platform behind UnityEngine.Social (Google Play Games on the device). Only what the game's
// scripts use. The platform here is local: signing in always succeeds for this process, and the
// scores and achievement progress reported by the signed-in user are kept on this machine, in the
// file social.txt of PlayerPrefs.Folder (one line each: kind, id, user, value, date), so LoadScores
// gives back what was reported, best first. The "UI" calls print the stored lists through Debug.Log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		long value { get; }
		string formattedValue { get; }
		string userID { get; }
		DateTime date { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	internal class LocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }
		public string id { get { return Environment.UserName; } }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			if (callback != null) callback(true);
		}
	}

	internal class Score : IScore
	{
		public string leaderboardID { get; set; }
		public long value { get { return (long)amount; } }
		public string formattedValue { get { return amount.ToString(CultureInfo.InvariantCulture); } }
		public string userID { get; set; }
		public DateTime date { get; set; }
		public string kind;
		public double amount;
	}

	internal class LocalSocialPlatform : ISocialPlatform
	{
		private const string SCORE = "score", ACHIEVEMENT = "achievement";
		private readonly LocalUser user = new LocalUser();

		public ILocalUser localUser { get { return user; } }

		// A leaderboard keeps the user's best score.
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Report(SCORE, board, score, callback);
		}

		// Achievement progress (0..100) only moves forward.
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Report(ACHIEVEMENT, achievementID, progress, callback);
		}

		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			IScore[] scores = user.authenticated
				? Load().Where(s => s.kind == SCORE && s.leaderboardID == leaderboardID).OrderByDescending(s => s.amount).ToArray()
				: new IScore[0];
			if (callback != null) callback(scores);
		}

		public void ShowAchievementsUI() { Show(ACHIEVEMENT); }

		public void ShowLeaderboardUI() { Show(SCORE); }

		private void Report(string kind, string id, double amount, Action<bool> callback)
		{
			if (user.authenticated) {
				List<Score> all = Load();
				Score old = all.FirstOrDefault(s => s.kind == kind && s.leaderboardID == id && s.userID == user.id);
				if (old == null || amount > old.amount) {
					all.Remove(old);
					all.Add(new Score { kind = kind, leaderboardID = id, userID = user.id, amount = amount, date = DateTime.Now });
					Save(all);
				}
			}
			if (callback != null) callback(user.authenticated);
		}

		private void Show(string kind)
		{
			foreach (Score s in Load().Where(s => s.kind == kind).OrderBy(s => s.leaderboardID).ThenByDescending(s => s.amount))
				Debug.Log(kind + " " + s.leaderboardID + ": " + s.userID + " " + s.formattedValue + " " + s.date);
		}

		private static string FilePath { get { return Path.Combine(PlayerPrefs.Folder, "social.txt"); } }

		private static List<Score> Load()
		{
			List<Score> all = new List<Score>();
			if (!File.Exists(FilePath)) return all;
			foreach (string line in File.ReadAllLines(FilePath)) {
				string[] f = line.Split('\t');
				if (f.Length != 5) continue;
				all.Add(new Score {
					kind = f[0], leaderboardID = f[1], userID = f[2],
					amount = double.Parse(f[3], CultureInfo.InvariantCulture),
					date = new DateTime(long.Parse(f[4], CultureInfo.InvariantCulture))
				});
			}
			return all;
		}

		private static void Save(List<Score> all)
		{
			Directory.CreateDirectory(PlayerPrefs.Folder);
			File.WriteAllLines(FilePath, all.Select(s => string.Join("\t", s.kind, s.leaderboardID, s.userID,
				s.amount.ToString("R", CultureInfo.InvariantCulture), s.date.Ticks.ToString(CultureInfo.InvariantCulture))));
		}
	}
}

// Namespaces the game's scripts name in a `using` line without using anything from them; a type
// in each keeps the namespace present in this separate assembly.
namespace UnityEngine.iOS
{
	internal static class NamespaceMarker { }
}

namespace UnityEngine.SceneManagement
{
	internal static class NamespaceMarker { }
}
