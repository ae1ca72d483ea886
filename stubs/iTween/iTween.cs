// Stand-in for the iTween plug-in (global class iTween): each call adds an iTween component to the target GameObject,
// which the engine's frame loop updates on scaled Time.deltaTime. It moves (world position), scales (localScale),
// rotates (euler degrees) and fades (alpha of SpriteRenderer and TextMesh colours of the object and its children),
// lands on exact end values and sends onstart/oncomplete through SendMessage. Written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Prop { Position, Scale, Rotation, Alpha }
	enum Mode { To, From, Add, Punch, Shake }
	enum Ease { linear, spring, easeOutQuad, easeOutCubic, easeOutQuart, easeOutExpo, easeInBack, easeOutBack, easeInOutBack, easeOutBounce, easeOutElastic }
	enum Loop { none, loop, pingPong }

	static long created;

	string method;
	Prop prop;
	Mode mode;
	Hashtable args;
	bool[] mask = new bool[3];
	Vector3 start, end, amount;
	Vector3[] path;
	float time, delay, elapsed;
	Ease ease;
	Loop loop;
	long serial;
	bool begun, stopped;
	Vector3 expected, baseValue, lastOffset;

	// ---------------------------------------------------------------- public API (engine-api.md 2.1)

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		// With an odd count, the last key is dropped without a message. The plug-in's Hash logs an
		// error and returns null instead.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "MoveTo", Prop.Position, Mode.To, args); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, "MoveFrom", Prop.Position, Mode.From, args); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, "MoveAdd", Prop.Position, Mode.Add, args); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, "MoveBy", Prop.Position, Mode.Add, args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "ScaleTo", Prop.Scale, Mode.To, args); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("x", scale.x, "y", scale.y, "z", scale.z, "time", time)); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, "ScaleFrom", Prop.Scale, Mode.From, args); }
	public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, "ScaleAdd", Prop.Scale, Mode.Add, args); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "RotateTo", Prop.Rotation, Mode.To, args); }
	public static void RotateFrom(GameObject target, Hashtable args) { Launch(target, "RotateFrom", Prop.Rotation, Mode.From, args); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, "RotateAdd", Prop.Rotation, Mode.Add, args); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "FadeTo", Prop.Alpha, Mode.To, args); }
	public static void FadeFrom(GameObject target, Hashtable args) { Launch(target, "FadeFrom", Prop.Alpha, Mode.From, args); }
	public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, "PunchPosition", Prop.Position, Mode.Punch, args); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, "PunchScale", Prop.Scale, Mode.Punch, args); }
	public static void PunchScale(GameObject target, Vector3 amount, float time) { PunchScale(target, Hash("amount", amount, "time", time)); }
	public static void PunchRotation(GameObject target, Hashtable args) { Launch(target, "PunchRotation", Prop.Rotation, Mode.Punch, args); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "ShakePosition", Prop.Position, Mode.Shake, args); }

	// Called once per frame by its user: moves the alpha toward the target by the share of time this frame covers.
	public static void FadeUpdate(GameObject target, float alpha, float time)
	{
		if (target == null) return;
		float a = ReadAlpha(target.transform);
		float k = time <= 0f ? 1f : Mathf.Clamp01(Time.deltaTime / time);
		WriteAlpha(target.transform, k >= 1f ? alpha : a + (alpha - a) * k);
	}

	// Removes every tween of the object at once, without callbacks.
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.Kill();
	}

	// ---------------------------------------------------------------- set-up

	static void Launch(GameObject target, string method, Prop prop, Mode mode, Hashtable raw)
	{
		if (target == null) return;
		Hashtable a = Clean(raw);
		iTween t = target.AddComponent<iTween>();
		t.method = method; t.prop = prop; t.mode = mode; t.args = a;
		t.serial = ++created;
		// Only "time" sets the length here, and the one-second default applies when it is absent.
		// The plug-in's "speed" argument has no effect.
		t.time = a["time"] is float ? (float)a["time"] : 1f;
		t.delay = a["delay"] is float ? (float)a["delay"] : 0f;
		Ease e;
		// Ease names missing from the short Ease list, such as easeInQuad, which the plug-in
		// supports, fall back to easeOutExpo here.
		t.ease = a["easetype"] is string && Enum.TryParse((string)a["easetype"], true, out e) ? e : Ease.easeOutExpo;
		Loop l;
		t.loop = a["looptype"] is string && Enum.TryParse((string)a["looptype"], true, out l) ? l : Loop.none;

		Vector3 values = Vector3.zero;
		if (prop == Prop.Alpha)
		{
			object v = a["alpha"] ?? a["a"] ?? a["amount"];
			t.mask[0] = v is float;
			values.x = t.mask[0] ? (float)v : 0f;
		}
		else if (a["position"] is Vector3 || (mode != Mode.To && mode != Mode.From && a["amount"] is Vector3))
		{
			values = a["position"] is Vector3 ? (Vector3)a["position"] : (Vector3)a["amount"];
			t.mask[0] = t.mask[1] = t.mask[2] = true;
		}
		else
		{
			string[] axes = { "x", "y", "z" };
			for (int i = 0; i < 3; i++)
				if (a[axes[i]] is float) { t.mask[i] = true; values[i] = (float)a[axes[i]]; }
		}
		if (a["path"] is Vector3[] && prop == Prop.Position && mode == Mode.To) t.path = (Vector3[])a["path"];

		if (mode == Mode.From)
		{
			// The object jumps to the given values now and returns to where it was.
			t.end = t.Read();
			t.start = t.end;
			for (int i = 0; i < 3; i++) if (t.mask[i]) t.start[i] = values[i];
			t.Write(t.start);
		}
		else if (mode == Mode.To) t.end = values;
		else t.amount = values;
	}

	// Keys lower-cased; int and double numbers become float (callback parameters stay as given).
	static Hashtable Clean(Hashtable raw)
	{
		Hashtable a = new Hashtable();
		if (raw == null) return a;
		foreach (DictionaryEntry d in raw)
		{
			string k = d.Key.ToString().ToLowerInvariant();
			object v = d.Value;
			if (!k.EndsWith("params") && (v is int || v is double)) v = Convert.ToSingle(v);
			a[k] = v;
		}
		return a;
	}

	// ---------------------------------------------------------------- frame loop

	void Update()
	{
		if (stopped) return;
		// This always uses scaled time; the plug-in's "ignoretimescale" argument is not read here.
		elapsed += Time.deltaTime;
		if (!begun)
		{
			if (elapsed < delay) return;
			if (!Begin()) return;
		}
		float run = elapsed - Mathf.Max(delay, 0f);
		float t = time <= 0f ? 1f : run / time;
		if (loop == Loop.none)
		{
			if (t >= 0.9999f) { Complete(); return; }
			Apply(t);
		}
		else if (loop == Loop.loop) Apply(time <= 0f ? 1f : t % 1f);
		else { float p = time <= 0f ? 0f : t % 2f; Apply(p > 1f ? 2f - p : p); }
	}

	bool Begin()
	{
		// The newest call of a method wins: running tweens of the same method started earlier stop.
		foreach (iTween o in GetComponents<iTween>())
		{
			if (o == this || o.stopped || !o.begun || o.method != method) continue;
			if (o.serial < serial) o.Kill();
			else { Kill(); return false; }
		}
		begun = true;
		if (mode == Mode.To)
		{
			Vector3 target = end;
			start = Read();
			end = start;
			for (int i = 0; i < 3; i++)
				if (mask[i]) end[i] = prop == Prop.Rotation ? start[i] + DeltaAngle(start[i], target[i]) : target[i];
			if (path != null)
			{
				Vector3[] p = new Vector3[path.Length + 1];
				p[0] = start;
				Array.Copy(path, 0, p, 1, path.Length);
				path = p;
				end = p[p.Length - 1];
				mask[0] = mask[1] = mask[2] = true;
			}
		}
		expected = Read();
		baseValue = expected;
		lastOffset = Vector3.zero;
		Callback("onstart");
		return !stopped;
	}

	void Complete()
	{
		Apply(1f);
		Kill();
		Callback("oncomplete");
	}

	void Kill()
	{
		stopped = true;
		Destroy(this);
	}

	/// <summary>
	/// Only onstart and oncomplete are sent; the plug-in's onupdate callback is never called here.
	/// </summary>
	void Callback(string key)
	{
		string name = args[key] as string;
		if (string.IsNullOrEmpty(name)) return;
		GameObject target = args[key + "target"] as GameObject;
		if (ReferenceEquals(target, null)) target = gameObject;
		if (target == null) return;
		target.SendMessage(name, args[key + "params"], SendMessageOptions.DontRequireReceiver);
	}

	// ---------------------------------------------------------------- values

	void Apply(float p)
	{
		// What this tween last wrote, unless something else changed the value since.
		bool alone = Matches(expected);
		Vector3 cur = alone ? expected : Read();
		Vector3 v = cur;
		if (mode == Mode.To || mode == Mode.From)
		{
			if (path != null) v = OnPath(p >= 1f ? 1f : Curve(p));
			else
				for (int i = 0; i < 3; i++)
					if (mask[i]) v[i] = p >= 1f ? end[i] : start[i] + (end[i] - start[i]) * Curve(p);
		}
		else
		{
			Vector3 offset;
			if (mode == Mode.Add) offset = p >= 1f ? amount : amount * Curve(p);
			else if (mode == Mode.Punch) offset = amount * Punch(p);
			else offset = p >= 1f ? Vector3.zero : new Vector3(Jitter(amount.x, p), Jitter(amount.y, p), Jitter(amount.z, p));
			if (!alone) baseValue = cur - lastOffset;
			v = baseValue + offset;
			lastOffset = offset;
		}
		Write(v);
		expected = v;
	}

	/// <summary>
	/// This walks straight segments at even speed by distance. The plug-in moves along a
	/// Catmull-Rom curve through the points.
	/// </summary>
	Vector3 OnPath(float e)
	{
		float total = 0f;
		for (int i = 1; i < path.Length; i++) total += Vector3.Distance(path[i - 1], path[i]);
		if (e >= 1f || total <= 0f) return path[path.Length - 1];
		float d = Mathf.Max(e, 0f) * total;
		for (int i = 1; i < path.Length; i++)
		{
			float seg = Vector3.Distance(path[i - 1], path[i]);
			if (d <= seg && seg > 0f) return Vector3.LerpUnclamped(path[i - 1], path[i], d / seg);
			d -= seg;
		}
		return path[path.Length - 1];
	}

	Vector3 Read()
	{
		switch (prop)
		{
			// This always reads the world position. The plug-in's "islocal" argument, which makes
			// MoveTo use localPosition, is ignored here.
			case Prop.Position: return transform.position;
			case Prop.Scale: return transform.localScale;
			case Prop.Rotation: return transform.rotation.eulerAngles;
			default: return new Vector3(ReadAlpha(transform), 0f, 0f);
		}
	}

	void Write(Vector3 v)
	{
		switch (prop)
		{
			case Prop.Position: transform.position = v; break;
			case Prop.Scale: transform.localScale = v; break;
			case Prop.Rotation: transform.rotation = Quaternion.Euler(v); break;
			default: WriteAlpha(transform, v.x); break;
		}
	}

	bool Matches(Vector3 v)
	{
		switch (prop)
		{
			case Prop.Rotation: return transform.rotation == Quaternion.Euler(v);
			case Prop.Alpha: return Mathf.Abs(ReadAlpha(transform) - v.x) < 1e-5f;
			default: return Read() == v;
		}
	}

	// Alpha of the first coloured renderer in the object and its children (1 when there is none).
	static float ReadAlpha(Transform t) { float a = FindAlpha(t); return a >= 0f ? a : 1f; }

	static float FindAlpha(Transform t)
	{
		SpriteRenderer s = t.GetComponent<SpriteRenderer>();
		if (s != null) return s.color.a;
		TextMesh m = t.GetComponent<TextMesh>();
		if (m != null) return m.color.a;
		foreach (Transform c in t) { float a = FindAlpha(c); if (a >= 0f) return a; }
		return -1f;
	}

	static void WriteAlpha(Transform t, float alpha)
	{
		SpriteRenderer s = t.GetComponent<SpriteRenderer>();
		if (s != null) { Color c = s.color; c.a = alpha; s.color = c; }
		TextMesh m = t.GetComponent<TextMesh>();
		if (m != null) { Color c = m.color; c.a = alpha; m.color = c; }
		foreach (Transform c in t) WriteAlpha(c, alpha);
	}

	// ---------------------------------------------------------------- curves

	static float DeltaAngle(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	// Damped oscillation: 0 at both ends, first swing reaches ~0.9 of the amount.
	static float Punch(float p) { return p >= 1f ? 0f : (1f - p) * Mathf.Sin(5f * Mathf.PI * p); }

	float Jitter(float a, float p) { return a == 0f ? 0f : UnityEngine.Random.Range(-a, a) * (1f - p); }

	float Curve(float p)
	{
		const float s = 1.70158f;
		float q = 1f - p;
		switch (ease)
		{
			case Ease.linear: return p;
			case Ease.spring: return (Mathf.Sin(p * Mathf.PI * (0.2f + 2.5f * p * p * p)) * Mathf.Pow(q, 2.2f) + p) * (1f + 1.2f * q);
			case Ease.easeOutQuad: return 1f - q * q;
			case Ease.easeOutCubic: return 1f - q * q * q;
			case Ease.easeOutQuart: return 1f - q * q * q * q;
			case Ease.easeInBack: return p * p * ((s + 1f) * p - s);
			case Ease.easeOutBack: return 1f + q * q * ((s + 1f) * -q + s);
			case Ease.easeInOutBack:
				{
					float s2 = s * 1.525f, u = p * 2f;
					if (u < 1f) return 0.5f * u * u * ((s2 + 1f) * u - s2);
					u -= 2f;
					return 0.5f * (u * u * ((s2 + 1f) * u + s2) + 2f);
				}
			case Ease.easeOutBounce:
				if (p < 1f / 2.75f) return 7.5625f * p * p;
				if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
				if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
				p -= 2.625f / 2.75f; return 7.5625f * p * p + 0.984375f;
			case Ease.easeOutElastic:
				return p <= 0f ? 0f : Mathf.Pow(2f, -10f * p) * Mathf.Sin((p * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			default: return 1f - Mathf.Pow(2f, -10f * p);	// easeOutExpo
		}
	}
}
