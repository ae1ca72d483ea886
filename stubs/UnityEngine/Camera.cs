// Stands in for the Unity engine's Camera (orthographic; main is the live camera tagged MainCamera), Screen
// (640 x 1136), Time (simulated, see Engine) and Input (set by the Player: mouse position, released keys).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 8.75f;
		public bool orthographic { get; set; } = true;
		public Color backgroundColor { get; set; }

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.cameras)
					if (!c.destroyed && c.on && c.go.tag == "MainCamera" && c.go.IsLive && c.go.activeInHierarchy) return c;
				return null;
			}
		}

		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
		}

		// Half the width and height of what the camera shows, in world units.
		internal Vector2 HalfView { get { return new Vector2(orthographicSize * Screen.width / Screen.height, orthographicSize); } }
	}

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.now; } }
		public static float deltaTime { get; internal set; } = Engine.FrameTime;
		public static float timeScale { get; set; } = 1f;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		// A key is up for the one frame after its release.
		internal static void KeyUp(KeyCode key) { up.Add(key); }

		internal static void EndFrame() { up.Clear(); }
	}
}
