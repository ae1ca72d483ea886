// Stand-in for the Google Play Games saved-games client, the small API the game class GoogleSave
// reads and writes through (not the real plug-in's). Each named save is a file on this machine,
// PlayerPrefs.Folder/cloud/<name>.sav. Every call answers at once. As on the device, saved games
// need the signed-in player (UnityEngine.Social.localUser.authenticated); otherwise the callbacks
// answer false.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames
{
	// An opened save, named.
	public class SavedGame
	{
		internal SavedGame(string name) { Name = name; }

		public string Name { get; private set; }
	}

	public static class SavedGames
	{
		private static string FolderPath { get { return Path.Combine(PlayerPrefs.Folder, "cloud"); } }

		private static string FilePath(SavedGame save) { return Path.Combine(FolderPath, save.Name + ".sav"); }

		// Opens the save of that name (a new one if it does not exist yet).
		public static void Open(string name, Action<bool, SavedGame> onOpened)
		{
			bool ok = Social.localUser.authenticated && !string.IsNullOrEmpty(name);
			onOpened(ok, ok ? new SavedGame(name) : null);
		}

		// Reads the save's bytes: empty for a save never written.
		public static void Read(SavedGame save, Action<bool, byte[]> onRead)
		{
			bool ok = Social.localUser.authenticated && save != null;
			onRead(ok, ok && File.Exists(FilePath(save)) ? File.ReadAllBytes(FilePath(save)) : new byte[0]);
		}

		// Writes the save's bytes, replacing what it held.
		public static void Commit(SavedGame save, byte[] data, Action<bool> onCommitted)
		{
			bool ok = Social.localUser.authenticated && save != null && data != null;
			if (ok) {
				Directory.CreateDirectory(FolderPath);
				File.WriteAllBytes(FilePath(save), data);
			}
			if (onCommitted != null) onCommitted(ok);
		}
	}
}
