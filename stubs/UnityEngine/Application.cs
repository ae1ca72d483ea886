// Stands in for the Unity engine's Application (scenes by name or build index, Quit, OpenURL), Debug, PlayerPrefs
// (kept in a file of PlayerPrefs.Folder), Resources.Load and TextAsset.
// Not Unity: Application.AddScene registers a scene as a C# method; PlayerPrefs.Folder chooses where prefs are kept.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();

		public static int loadedLevel { get; internal set; }
		public static int targetFrameRate { get; set; } = -1;

		// The registration order is the build index; registering a name again replaces its build.
		public static void AddScene(string name, Action build)
		{
			int i = scenes.FindIndex(s => s.Key == name);
			if (i >= 0) scenes[i] = new KeyValuePair<string, Action>(name, build);
			else scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		// Every scene object is destroyed and the scene built again; during a frame, at the end of that frame.
		public static void LoadLevel(string name)
		{
			int i = scenes.FindIndex(s => s.Key == name);
			if (i < 0) Console.Error.WriteLine("error: Application.LoadLevel: no scene named " + name);
			else Engine.LoadLevel(i);
		}

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= scenes.Count) Console.Error.WriteLine("error: Application.LoadLevel: no scene " + index);
			else Engine.LoadLevel(index);
		}

		// OnApplicationQuit goes to every live behaviour, then the player loop ends.
		public static void Quit() { Engine.Quit(); }

		public static void OpenURL(string url) { }   // nothing leaves the machine
	}

	public static class Debug
	{
		internal static readonly bool Enabled = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_DEBUG_LOG"));
		public static void Log(object message) { Write("", message); }
		public static void LogError(object message) { Write("error: ", message); }
		static void Write(string kind, object message) { if (Enabled) Console.Error.WriteLine(kind + message); }
	}

	public static class PlayerPrefs
	{
		static string folder;
		static Dictionary<string, object> values;
		static bool dirty;

		static PlayerPrefs() { AppDomain.CurrentDomain.ProcessExit += delegate { Save(); }; }

		// From PLAYERPREFS_DIR, else a folder under the local application data; setting it reloads from there.
		public static string Folder
		{
			get
			{
				if (folder == null)
				{
					string env = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
					folder = !string.IsNullOrEmpty(env) ? env
						: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn", "PlayerPrefs");
				}
				return folder;
			}
			set { Save(); folder = value; values = null; }
		}

		static string FilePath { get { return Path.Combine(Folder, "playerprefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (KeyValuePair<string, string[]> e in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
						values[e.Key] = e.Value[0] == "int" ? int.Parse(e.Value[1], CultureInfo.InvariantCulture) : (object)e.Value[1];
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		static void Set(string key, object value) { Values[key] = value; dirty = true; }

		// Written on Save, on quit, when the folder changes and when the process ends.
		public static void Save()
		{
			if (!dirty || values == null) return;
			Directory.CreateDirectory(Folder);
			Dictionary<string, string[]> data = values.ToDictionary(e => e.Key, e => new[] {
				e.Value is int ? "int" : "string", Convert.ToString(e.Value, CultureInfo.InvariantCulture) });
			File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
			dirty = false;
		}
	}

	public class TextAsset : Object
	{
		readonly string content;
		internal TextAsset(string text) { content = text; }
		public string text { get { return content; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// TextAsset: the first file <app base dir>/Resources/<path>.* (null when absent). Sprite: a blank sprite named
		// path. The same path gives back the same asset.
		public static T Load<T>(string path) where T : Object
		{
			string key = typeof(T).Name + ":" + path;
			Object found;
			if (loaded.TryGetValue(key, out found)) return (T)found;
			if (typeof(T) == typeof(TextAsset))
			{
				string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
				string name = Path.GetFileName(path);
				string file = !Directory.Exists(dir) ? null : Directory.GetFiles(dir, name + ".*")
					.Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
				if (file != null) found = new TextAsset(File.ReadAllText(file)) { name = name };
			}
			else if (typeof(T) == typeof(Sprite)) found = new Sprite { name = path };
			if ((object)found != null) loaded[key] = found;
			return (T)found;
		}
	}
}
