// Stands in for the Unity player's host side (not Unity API): it drives the frames on simulated time, plays the
// pointer and keys, and reports what the screen shows. Run is the console loop of the start command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Player
	{
		const float Settle = 0.5f;
		const int DragFrames = 10, DragRest = 6;

		public static bool HasQuit { get { return Engine.quit; } }

		public static void Step() { Engine.Step(null); }

		// Runs the frames of `seconds` at 30 frames a second (game time goes faster when Time.timeScale is raised).
		public static void Wait(float seconds)
		{
			for (int n = (int)Math.Ceiling(seconds / Engine.FrameTime - 1e-3); n > 0 && !HasQuit; n--) Step();
		}

		// "A/B/C" matches an object named C under B under A (a leading "/" anchors A at a root); a plain name matches
		// that name. Live objects only: the active ones first, then those with an enabled collider, then the one
		// nearest the camera centre.
		// Clones that share a path are told apart by "#k", their order of creation among the active ones ("slot(Clone)#14").
		public static GameObject Find(string nameOrPath)
		{
			int hash = nameOrPath.LastIndexOf('#'), k;
			if (hash > 0 && int.TryParse(nameOrPath.Substring(hash + 1), out k))
			{
				string path = nameOrPath.Substring(0, hash);
				List<GameObject> same = Alike("/" + path.TrimStart('/'));
				if (same.Count == 0) same = Alike(path);
				if (k < 0 || k >= same.Count) throw new ArgumentException("no object named \"" + nameOrPath + "\"");
				return same[k];
			}
			string[] names = nameOrPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (names.Length == 0) throw new ArgumentException("no object named \"" + nameOrPath + "\"");
			bool rooted = nameOrPath.StartsWith("/");
			Camera cam = Camera.main;
			Vector3 centre = (object)cam != null ? cam.transform.position : Vector3.zero;
			GameObject best = null;
			(int, int, float) bestRank = default;
			foreach (GameObject g in Engine.objects)
			{
				if (!g.IsLive || !Matches(g, names, rooted)) continue;
				Vector3 p = g.t.position;
				(int, int, float) rank = (g.activeInHierarchy ? 0 : 1, g.components.OfType<Collider2D>().Any(c => c.on) ? 0 : 1,
					(p.x - centre.x) * (p.x - centre.x) + (p.y - centre.y) * (p.y - centre.y));
				if ((object)best == null || rank.CompareTo(bestRank) < 0) { best = g; bestRank = rank; }
			}
			if ((object)best == null) throw new ArgumentException("no object named \"" + nameOrPath + "\"");
			return best;
		}

		static List<GameObject> Alike(string nameOrPath)
		{
			string[] names = nameOrPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			return Engine.objects.Where(g => g.IsLive && g.activeInHierarchy && Matches(g, names, nameOrPath.StartsWith("/"))).ToList();
		}

		// A segment above the last may carry "#k": the k-th of the active siblings sharing its name, as PathOf writes it.
		static bool Matches(GameObject g, string[] names, bool rooted)
		{
			Transform t = g.t;
			for (int i = names.Length - 1; i >= 0; i--, t = t.parentT)
			{
				if ((object)t == null) return false;
				string name = names[i];
				int hash = i < names.Length - 1 ? name.LastIndexOf('#') : -1, k;
				if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k))
				{
					if (t.go.objName != name.Substring(0, hash) || Twins(t.go).IndexOf(t.go) != k) return false;
				}
				else if (t.go.objName != name) return false;
			}
			return !rooted || (object)t == null;
		}

		// The live active objects of g's name under g's parent (or among the roots), in order.
		static List<GameObject> Twins(GameObject g)
		{
			IEnumerable<GameObject> near = (object)g.t.parentT != null ? g.t.parentT.children.Select(c => c.go)
				: Engine.objects.Where(o => (object)o.t.parentT == null);
			return near.Where(o => o.IsLive && o.activeInHierarchy && o.objName == g.objName).ToList();
		}

		// OnMouseDown in one frame; OnMouseUpAsButton then OnMouseUp in the next.
		public static void Click(string nameOrPath)
		{
			GameObject g = Pressable(nameOrPath);
			Press(g, ScreenPoint(g.t.position));
			Release(g);
		}

		// Onto an object: as a player watching the piece, not the finger, the piece that the game holds off the pointer
		// (a weapon or a mould lifted above the finger) is brought onto the target.
		public static void Drag(string nameOrPath, string targetNameOrPath) { DragTo(nameOrPath, Find(targetNameOrPath).t.position, true); }
		// To a world point: the pointer goes there.
		public static void Drag(string nameOrPath, float x, float y) { DragTo(nameOrPath, new Vector3(x, y, 0f), false); }

		// OnMouseDown, then OnMouseDrag each frame while the pointer moves to the target and rests there, then the release.
		static void DragTo(string nameOrPath, Vector3 target, bool aimPiece)
		{
			GameObject g = Pressable(nameOrPath);
			Vector3 from = ScreenPoint(g.t.position);
			Vector3 lift = Vector3.zero;
			Press(g, from);
			// The pointer moves there, then rests on it a few frames before the release, as a finger does (the game
			// looks for the slot under a held piece only every few frames).
			for (int k = 1; k <= DragFrames + DragRest; k++)
			{
				Vector3 p = Vector3.Lerp(from, ScreenPoint(target - lift), Math.Min(k, DragFrames) / (float)DragFrames);
				Dictionary<Transform, Vector3> before = aimPiece ? Subtree(g.t).ToDictionary(t => t, t => t.position) : null;
				Engine.Step(() => { Input.mousePosition = p; Send(g, "OnMouseDrag"); });
				if (aimPiece) lift = Lift(before, p) ?? lift;
			}
			Release(g);
		}

		static IEnumerable<Transform> Subtree(Transform t)
		{
			yield return t;
			foreach (Transform c in t.children.ToArray())
				foreach (Transform d in Subtree(c)) yield return d;
		}

		// The offset of the piece that followed the pointer this frame: one that moved and now stands at the
		// pointer's x, within a unit above or below it.
		static Vector3? Lift(Dictionary<Transform, Vector3> before, Vector3 screen)
		{
			Camera cam = Camera.main;
			if ((object)cam == null) return null;
			Vector3 w = cam.ScreenToWorldPoint(screen);
			foreach (KeyValuePair<Transform, Vector3> e in before)
			{
				if (!e.Key.go.IsLive) continue;
				Vector3 now = e.Key.position;
				if (now != e.Value && Math.Abs(now.x - w.x) < 1e-3f && Math.Abs(now.y - w.y) <= 1f)
					return new Vector3(0f, now.y - w.y, 0f);
			}
			return null;
		}

		// OnMouseDown, OnMouseDrag every frame for `seconds`, then the release.
		public static void Hold(string nameOrPath, float seconds)
		{
			GameObject g = Pressable(nameOrPath);
			Press(g, ScreenPoint(g.t.position));
			for (int n = (int)Math.Ceiling(seconds / Engine.FrameTime - 1e-3); n > 0 && !HasQuit; n--)
				Engine.Step(() => Send(g, "OnMouseDrag"));
			Release(g);
		}

		// Down in one frame, up in the next (GetKeyUp is true for exactly that frame).
		public static void Key(string key)
		{
			KeyCode code;
			if (!Enum.TryParse(key, true, out code)) throw new ArgumentException("unknown key \"" + key + "\"");
			Engine.Step(null);
			Engine.Step(() => Input.KeyUp(code));
		}

		static GameObject Pressable(string nameOrPath)
		{
			GameObject g = Find(nameOrPath);
			if (!g.activeInHierarchy) throw new ArgumentException(nameOrPath + " is not active");
			if (!g.components.OfType<Collider2D>().Any(c => c.Hits(g.t.position)))
				throw new ArgumentException(nameOrPath + " is not clickable (no enabled collider under it)");
			return g;
		}

		static Vector3 ScreenPoint(Vector3 world)
		{
			Camera cam = Camera.main;
			if ((object)cam == null) throw new InvalidOperationException("no main camera");
			Vector3 s = cam.WorldToScreenPoint(world);
			return new Vector3(s.x, s.y, 0f);
		}

		static void Press(GameObject g, Vector3 at)
		{
			Engine.Step(() => { Input.mousePosition = at; Engine.pressed = g; Send(g, "OnMouseDown"); });
		}

		static void Release(GameObject g)
		{
			Engine.Step(() =>
			{
				Camera cam = Camera.main;
				Vector3 w = (object)cam != null ? cam.ScreenToWorldPoint(Input.mousePosition) : Input.mousePosition;
				if (g.components.OfType<Collider2D>().Any(c => c.Hits(w))) Send(g, "OnMouseUpAsButton");
				Send(g, "OnMouseUp");
			});
			Engine.pressed = null;
		}

		// The message goes to every behaviour of the object, as Unity's mouse events do.
		static void Send(GameObject g, string message)
		{
			if (!g.IsLive || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Engine.Call((MonoBehaviour)c, message);
		}

		// ---------------------------------------------------------------- what the screen shows
		sealed class View
		{
			internal Vector3? camera;
			internal readonly List<KeyValuePair<string, string>> texts = new List<KeyValuePair<string, string>>();
			internal readonly List<string> clicks = new List<string>();
			internal readonly List<string> looks = new List<string>();
		}

		// Visible texts: active, renderer enabled, not transparent or scaled to nothing, within the camera's view.
		// Clickable: active, an enabled collider under the object's position, an OnMouse* handler, in view; with the name
		// of the sprite it shows, where it has one (a piece on the board shows which mineral or mould it is).
		static View Look()
		{
			View v = new View();
			Camera cam = Camera.main;
			if ((object)cam == null) return v;
			Vector3 c = cam.transform.position;
			Vector2 half = cam.HalfView;
			v.camera = c;
			foreach (GameObject g in Engine.objects)
			{
				if (!g.IsLive || !g.activeInHierarchy) continue;
				Vector3 p = g.t.position;
				if (Math.Abs(p.x - c.x) > half.x || Math.Abs(p.y - c.y) > half.y) continue;
				string path = null;   // PathOf scans the scene: once an object at most
				TextMesh tm = g.GetComponent<TextMesh>();
				if ((object)tm != null && !string.IsNullOrWhiteSpace(tm.text) && tm.color.a > 0f)
				{
					MeshRenderer r = g.GetComponent<MeshRenderer>();
					Vector3 s = g.t.lossyScale;
					if (((object)r == null || r.enabled) && s.x != 0f && s.y != 0f)
						v.texts.Add(new KeyValuePair<string, string>(path = PathOf(g), tm.text.Replace("\r\n", "\n").Replace("\n", "\\n")));
				}
				if (g.components.Any(x => x is MonoBehaviour && Placeholders.HasMouseHandler(x.GetType()))
					&& g.components.OfType<Collider2D>().Any(x => x.Hits(p)))
				{
					v.clicks.Add(path = path ?? PathOf(g));
					SpriteRenderer sr = g.GetComponent<SpriteRenderer>();
					if ((object)sr != null && sr.enabled && (object)sr.sprite != null && !string.IsNullOrEmpty(sr.sprite.name))
						v.looks.Add(path + ": " + sr.sprite.name);
				}
			}
			v.texts.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key) != 0 ? string.CompareOrdinal(a.Key, b.Key) : string.CompareOrdinal(a.Value, b.Value));
			v.clicks.Sort(string.CompareOrdinal);
			v.looks.Sort(string.CompareOrdinal);
			return v;
		}

		// Each parent that has twins carries its "#k" among them; the last name carries its "#k" among all the objects
		// of the same path.
		static string PathOf(GameObject g)
		{
			string p = g.objName;
			for (Transform t = g.t.parentT; (object)t != null; t = t.parentT)
			{
				List<GameObject> twins = Twins(t.go);
				p = t.go.objName + (twins.Count > 1 ? "#" + twins.IndexOf(t.go) : "") + "/" + p;
			}
			List<GameObject> same = Alike("/" + p);
			return same.Count > 1 ? p + "#" + same.IndexOf(g) : p;
		}

		static string Num(float f)
		{
			string s = Math.Round(f, 2).ToString("0.##", CultureInfo.InvariantCulture);
			return s == "-0" ? "0" : s;
		}

		static string CameraLine(View v) { return v.camera.HasValue ? "screen: camera at (" + Num(v.camera.Value.x) + ", " + Num(v.camera.Value.y) + ")" : "screen: no camera"; }

		// The camera position, every visible text as "path: text", the clickable objects as "click: path", and what the
		// pictured ones show as "look: path: sprite".
		public static string Show()
		{
			View v = Look();
			StringBuilder b = new StringBuilder();
			b.Append(CameraLine(v)).Append('\n');
			foreach (KeyValuePair<string, string> t in v.texts) b.Append(t.Key).Append(": ").Append(t.Value).Append('\n');
			foreach (string c in v.clicks) b.Append("click: ").Append(c).Append('\n');
			foreach (string l in v.looks) b.Append("look: ").Append(l).Append('\n');
			return b.ToString();
		}

		// "screen: ..." when the camera moved; per path, "- path: text" for a text gone and "+ path: text" for one new
		// or changed.
		static void Changes(View before, View after, TextWriter output)
		{
			if (after.camera.HasValue != before.camera.HasValue || (after.camera.HasValue && after.camera.Value != before.camera.Value))
				output.WriteLine(CameraLine(after));
			ILookup<string, string> was = before.texts.ToLookup(e => e.Key, e => e.Value), now = after.texts.ToLookup(e => e.Key, e => e.Value);
			foreach (string path in was.Select(g => g.Key).Union(now.Select(g => g.Key)).OrderBy(k => k, StringComparer.Ordinal))
			{
				List<string> gone = Minus(was[path], now[path]), added = Minus(now[path], was[path]);
				foreach (string t in gone.Skip(added.Count)) output.WriteLine("- " + path + ": " + t);
				foreach (string t in added) output.WriteLine("+ " + path + ": " + t);
			}
		}

		static List<string> Minus(IEnumerable<string> a, IEnumerable<string> b)
		{
			List<string> rest = a.ToList();
			foreach (string x in b) rest.Remove(x);
			return rest;
		}

		// ---------------------------------------------------------------- the console loop
		// One command a line: click NAME, drag NAME TARGET, drag NAME X Y, hold NAME SECONDS, wait SECONDS,
		// key escape, show, quit; "#" lines are printed back. After each command the game runs 0.5 s and what
		// changed on screen is printed. The end of input quits.
		public static void Run(TextReader input, TextWriter output)
		{
			Wait(Settle);
			Changes(new View(), Look(), output);
			output.Flush();
			string line;
			while (!HasQuit && (line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0) continue;
				if (line.StartsWith("#")) { output.WriteLine(line); output.Flush(); continue; }
				string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				string cmd = w[0].ToLowerInvariant();
				float x = 0f, y = 0f;
				if (cmd == "show") { output.Write(Show()); output.Flush(); continue; }
				if (cmd == "quit") { Application.Quit(); continue; }
				try
				{
					View before = Look();
					switch (cmd)
					{
						case "click": Need(w.Length >= 2, "click NAME"); Click(Join(w, 1, w.Length)); break;
						case "drag":
							if (w.Length >= 4 && Number(w[w.Length - 2], out x) && Number(w[w.Length - 1], out y)) Drag(Join(w, 1, w.Length - 2), x, y);
							else { Need(w.Length == 3, "drag NAME TARGET | drag NAME X Y"); Drag(w[1], w[2]); }
							break;
						case "hold": Need(w.Length >= 3 && Number(w[w.Length - 1], out x), "hold NAME SECONDS"); Hold(Join(w, 1, w.Length - 1), x); break;
						case "wait": Need(w.Length == 2 && Number(w[1], out x), "wait SECONDS"); Wait(x); break;
						case "key": Need(w.Length == 2, "key escape"); Key(w[1]); break;
						default: throw new ArgumentException("unknown command \"" + cmd + "\" (click, drag, hold, wait, key, show, quit)");
					}
					Wait(Settle);
					Changes(before, Look(), output);
				}
				catch (ArgumentException e) { output.WriteLine("error: " + e.Message); }
				catch (InvalidOperationException e) { output.WriteLine("error: " + e.Message); }
				output.Flush();
			}
			if (!HasQuit) Application.Quit();
		}

		static void Need(bool ok, string usage) { if (!ok) throw new ArgumentException("usage: " + usage); }
		static string Join(string[] w, int from, int to) { return string.Join(" ", w, from, to - from); }
		static bool Number(string s, out float f) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f); }
	}
}
