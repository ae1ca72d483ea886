// Stand-in for UnityEngine's rendering side (Sprite, Texture2D, Renderer, SpriteRenderer, MeshRenderer, TextMesh,
// ParticleSystem, ParticleEmitter, Animator, TrailRenderer) and WWWForm. Nothing is drawn: each class holds the
// values the game sets and reads back; Texture2D encodes a real blank PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture2D : Object
	{
		readonly int w, h;
		readonly TextureFormat fmt;
		readonly Color[] pixels;

		// Blank placeholder texture: 100 x 100 pixels, one world unit at Unity's default 100 pixels per unit.
		public Texture2D() : this(100, 100, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = Math.Max(1, width); h = Math.Max(1, height); fmt = format;
			pixels = new Color[w * h];
		}

		public int width { get { return w; } }
		public int height { get { return h; } }

		// Copies a screen rectangle into the texture at (destX, destY). Nothing is drawn here, so the screen reads black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int rw = (int)source.width, rh = (int)source.height;
			for (int y = 0; y < rh; y++)
				for (int x = 0; x < rw; x++)
				{
					int px = destX + x, py = destY + y;
					if (px >= 0 && py >= 0 && px < w && py < h) pixels[py * w + px] = Color.black;
				}
		}

		public void Apply() { }	// uploads to the GPU in Unity; there is none here

		public byte[] EncodeToPNG()
		{
			bool alpha = fmt != TextureFormat.RGB24;
			int bpp = alpha ? 4 : 3;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + w * bpp];
				for (int y = h - 1; y >= 0; y--)	// Unity's row 0 is the bottom one, PNG's the top one
				{
					for (int x = 0; x < w; x++)
					{
						Color c = pixels[y * w + x];
						int o = 1 + x * bpp;
						row[o] = ToByte(c.r); row[o + 1] = ToByte(c.g); row[o + 2] = ToByte(c.b);
						if (alpha) row[o + 3] = ToByte(c.a);
					}
					z.Write(row, 0, row.Length);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, (uint)w); BigEndian(ihdr, 4, (uint)h);
			ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
		static void BigEndian(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

		static uint[] crcTable;
		static void Chunk(Stream s, string type, byte[] data)
		{
			if (crcTable == null)
			{
				crcTable = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					crcTable[n] = c;
				}
			}
			byte[] head = new byte[8];
			BigEndian(head, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			uint crc = 0xFFFFFFFFu;
			for (int i = 4; i < 8; i++) crc = crcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
			foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			byte[] tail = new byte[4];
			BigEndian(tail, 0, crc ^ 0xFFFFFFFFu);
			s.Write(head, 0, 8); s.Write(data, 0, data.Length); s.Write(tail, 0, 4);
		}
	}

	public class Sprite : Object
	{
		Texture2D tex;
		// Blank placeholder sprite; it owns a blank texture (the game reads sprite.texture.width).
		public Sprite() { }
		public Texture2D texture { get { return tex ?? (tex = new Texture2D()); } }
	}

	public class Renderer : Component
	{
		bool isEnabled = true;
		string layer = "Default";
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public string sortingLayerName { get { return layer; } set { layer = value ?? "Default"; } }
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		Color tint = Color.white;
		// A scene's sprite renderer shows a sprite: a new one starts with a blank sprite, which the game may replace or clear.
		Sprite current = new Sprite();
		public Sprite sprite { get { return current; } set { current = value; } }
		public Color color { get { return tint; } set { tint = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		string content = "";
		Color tint = Color.white;
		public string text { get { return content; } set { content = value ?? ""; } }
		public Color color { get { return tint; } set { tint = value; } }
		public int fontSize { get; set; }
	}

	// Unity 5.x ParticleSystem: the main-module values as plain properties, and the play state. No particle is simulated.
	public class ParticleSystem : Component
	{
		float life = 5f, delay, size = 1f;
		Color colour = Color.white;
		int max = 1000;

		public float duration { get { return 5f; } }
		public float startLifetime { get { return life; } set { life = value; } }
		public float startDelay { get { return delay; } set { delay = value; } }
		public Color startColor { get { return colour; } set { colour = value; } }
		public float startSize { get { return size; } set { size = value; } }
		public int maxParticles { get { return max; } set { max = Math.Max(0, value); } }

		public void Play() { }	// starts the emission in Unity; nothing is drawn here
		public void Stop() { }
		public void Clear() { }	// removes the live particles in Unity; none are simulated here
	}

	// Legacy (Unity 4 style) particle emitter, as Unity 5 still ships it.
	public class ParticleEmitter : Component
	{
		float min = 0.1f, maxS = 0.1f;
		Vector3 velocity = Vector3.zero;
		public float minSize { get { return min; } set { min = value; } }
		public float maxSize { get { return maxS; } set { maxS = value; } }
		public Vector3 localVelocity { get { return velocity; } set { velocity = value; } }
	}

	public class Animator : Component
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) { bools[name] = value; }
	}

	// The fields of a web request; nothing is sent from this machine.
	public class WWWForm
	{
		readonly Dictionary<string, byte[]> fields = new Dictionary<string, byte[]>();

		public void AddField(string fieldName, string value) { fields[fieldName] = Encoding.UTF8.GetBytes(value ?? ""); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) { fields[fieldName] = contents ?? new byte[0]; }
	}
}
