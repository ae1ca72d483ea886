// Stands in for the Unity engine's player loop: the registry of scene objects, the life cycle (Awake, OnEnable,
// Start, Update, OnDisable), messages looked up by name, Invoke, coroutines, the deferred Destroy, Instantiate's
// deep copy and scene loading. Time is simulated: one frame is 1/30 s, scaled by Time.timeScale; nothing waits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each Step advances the simulated clock by one scaled frame. It then runs the input callback,
	/// pending Starts, Update on live, active, enabled and started behaviours, rigidbody steps, due
	/// invokes, coroutines (frame and timed waits, then end-of-frame waits) and ripe destroys. A
	/// level load or quit asked for during the frame is applied only after it. The lists here are
	/// the registry that GameObject, Camera and Object read. Destroyed entries stay flagged in them
	/// until Compact sweeps them out in RunDestroys.
	/// </summary>
	internal static class Engine
	{
		internal const float FrameTime = 1f / 30f;
		const double Eps = 1e-6;
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static readonly List<GameObject> objects = new List<GameObject>();      // creation order, live and templates
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
		static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		static List<MonoBehaviour> starting = new List<MonoBehaviour>();
		static List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Delayed> invokes = new List<Delayed>();
		static readonly List<Delayed> doomed = new List<Delayed>();
		static readonly Stack<List<GameObject>> deferStack = new Stack<List<GameObject>>();
		internal static List<GameObject> pending;    // objects made in the current batch (scene build, placeholders)

		internal static double now;
		internal static int frame;
		internal static bool quit;
		internal static GameObject pressed;           // held by the pointer: point queries look past it
		static bool inFrame, loading, quitAsked, compact;
		static int levelAsked = -1;
		static long seq;

		sealed class Delayed { internal Object target; internal string name; internal double due; internal float rate; internal long seq; }

		// ---------------------------------------------------------------- registry and batches
		internal static void Created(GameObject g)
		{
			objects.Add(g);
			if (pending != null) { g.deferred = true; pending.Add(g); }
		}

		internal static void Register(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) { behaviours.Add(mb); if (HasMethod(c.GetType(), "Update")) updaters.Add(mb); }
			else if (c is Collider2D) colliders.Add((Collider2D)c);
			else if (c is Camera) cameras.Add((Camera)c);
			else if (c is Rigidbody2D) bodies.Add((Rigidbody2D)c);
		}

		static void BeginBatch() { if (pending != null) deferStack.Push(pending); pending = new List<GameObject>(); }
		static List<GameObject> EndBatch()
		{
			List<GameObject> made = pending;
			foreach (GameObject g in made) g.deferred = false;
			pending = deferStack.Count > 0 ? deferStack.Pop() : null;
			return made;
		}

		// ---------------------------------------------------------------- life cycle
		// Placeholders first, then Awake, then OnEnable; the placeholder objects made for it wake after it.
		internal static void Wake(MonoBehaviour mb)
		{
			List<GameObject> made = null;
			if (!mb.filled)
			{
				BeginBatch();
				try { Placeholders.Fill(mb, 0); } finally { made = EndBatch(); }
			}
			mb.awoken = true;
			starting.Add(mb);
			Call(mb, "Awake");
			if (!mb.destroyed && mb.on && !mb.onEnabled && mb.go.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable"); }
			if (made != null) foreach (GameObject g in made) if (g.IsLive && g.activeInHierarchy) EnableObject(g);
		}

		static void EnableObject(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (!g.IsLive || !g.activeInHierarchy) return;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (!mb.awoken) Wake(mb);
				else if (mb.on && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
			}
		}

		internal static void Activate(GameObject g)
		{
			EnableObject(g);
			foreach (Transform child in g.t.children.ToArray())
			{
				if (!g.IsLive || !g.activeInHierarchy) return;
				if (child.go.active && !child.go.deferred) Activate(child.go);
			}
		}

		// OnDisable for the subtree; its coroutines stop (its invokes go on).
		internal static void Deactivate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				StopRoutines(mb);
				if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
			}
			foreach (Transform child in g.t.children.ToArray()) if (child.go.active) Deactivate(child.go);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.awoken || mb.destroyed || !mb.go.IsLive || !mb.go.activeInHierarchy) return;
			if (mb.on && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
			else if (!mb.on && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
		}

		// ---------------------------------------------------------------- messages
		static readonly Dictionary<(Type, string, Type), (MethodInfo, Type)> methods = new Dictionary<(Type, string, Type), (MethodInfo, Type)>();
		sealed class NoArg { }
		sealed class NullArg { }

		// The first class from the most-derived up that declares the method, private ones too. With an argument a
		// one-parameter overload that takes it is preferred, else the parameterless one (preferred for a null).
		static (MethodInfo, Type) Lookup(Type type, string name, Type arg)
		{
			arg = arg ?? typeof(NoArg);
			(MethodInfo, Type) found;
			if (methods.TryGetValue((type, name, arg), out found)) return found;
			for (Type k = type; k != null && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
			{
				MethodInfo none = null, one = null;
				foreach (MethodInfo m in k.GetMethods(Declared))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) none = m;
					else if (ps.Length == 1 && arg != typeof(NoArg) && Fits(ps[0].ParameterType, arg)) one = m;
				}
				if (none != null && (one == null || arg == typeof(NullArg))) { found = (none, null); break; }
				if (one != null) { found = (one, one.GetParameters()[0].ParameterType); break; }
			}
			methods[(type, name, arg)] = found;
			return found;
		}

		static bool Fits(Type p, Type arg)
		{
			if (arg == typeof(NullArg)) return !p.IsValueType || Nullable.GetUnderlyingType(p) != null;
			return p.IsAssignableFrom(arg) || (p.IsPrimitive && arg.IsPrimitive && arg != typeof(bool) && p != typeof(bool));
		}

		internal static bool HasMethod(Type type, string name) { return Lookup(type, name, null).Item1 != null; }

		// Calls a parameterless message; false when the class has none.
		internal static bool Call(MonoBehaviour mb, string name) { object r; return Call(mb, name, out r); }
		internal static bool Call(MonoBehaviour mb, string name, out object result)
		{
			return Run(mb, name, Lookup(mb.GetType(), name, null), null, out result);
		}

		internal static bool Send(MonoBehaviour mb, string name, object value)
		{
			object r;
			return Run(mb, name, Lookup(mb.GetType(), name, value == null ? typeof(NullArg) : value.GetType()), value, out r);
		}

		static bool Run(MonoBehaviour mb, string name, (MethodInfo, Type) m, object value, out object result)
		{
			result = null;
			if (m.Item1 == null) return false;
			object[] args = Array.Empty<object>();
			if (m.Item2 != null) args = new object[] { value == null || m.Item2.IsInstanceOfType(value) ? value : Convert.ChangeType(value, m.Item2) };
			try { result = m.Item1.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Report(mb.GetType().Name + "." + name, e); }
			return true;
		}

		// Unity logs the exception and goes on.
		internal static void Report(string where, Exception e)
		{
			Console.Error.WriteLine("error: " + where + ": " + e.Message);
			if (Debug.Enabled) Console.Error.WriteLine(e.StackTrace);
		}

		// ---------------------------------------------------------------- invokes
		internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float rate)
		{
			invokes.Add(new Delayed { target = mb, name = name, due = now + delay, rate = rate, seq = seq++ });
		}

		internal static void CancelInvokes(MonoBehaviour mb) { invokes.RemoveAll(d => (object)d.target == mb); }

		static void RunInvokes()
		{
			if (invokes.Count == 0) return;
			long limit = seq;   // those added while firing wait for the next frame
			List<Delayed> due = invokes.Where(d => d.seq < limit && d.due <= now + Eps).OrderBy(d => d.due).ThenBy(d => d.seq).ToList();
			foreach (Delayed d in due)
			{
				if (!invokes.Contains(d)) continue;   // cancelled meanwhile
				MonoBehaviour mb = (MonoBehaviour)d.target;
				if (d.rate > 0f) d.due += d.rate; else invokes.Remove(d);
				if (mb.destroyed || !mb.go.IsLive) { invokes.Remove(d); continue; }
				if (!Call(mb, d.name)) Console.Error.WriteLine("error: " + mb.GetType().Name + "." + d.name + ": no such method to invoke");
			}
		}

		// ---------------------------------------------------------------- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null || mb.destroyed || !mb.go.IsLive || !mb.go.activeInHierarchy) return null;
			Coroutine c = new Coroutine { owner = mb };
			c.stack.Push(routine);
			routines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)   // done also when the body deactivated its owner
			{
				if (c.stack.Count == 0) { c.done = true; return; }
				IEnumerator e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Report(RoutineName(c, e), ex); c.done = true; return; }
				if (!more) { c.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.yieldFrame = frame;
				if (y is WaitForSeconds) { c.wait = Coroutine.Wait.Seconds; c.resumeAt = now + ((WaitForSeconds)y).seconds; }
				else if (y is WaitForEndOfFrame) c.wait = Coroutine.Wait.EndOfFrame;
				else if (y is Coroutine) { c.wait = Coroutine.Wait.Routine; c.other = (Coroutine)y; }
				else c.wait = Coroutine.Wait.Frame;
				return;
			}
		}

		static string RoutineName(Coroutine c, IEnumerator e)
		{
			string n = e.GetType().Name;   // the compiler names it "<method>d__N"
			int a = n.IndexOf('<'), b = n.IndexOf('>');
			return c.owner.GetType().Name + "." + (a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n);
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done) continue;
				MonoBehaviour o = c.owner;
				if (o.destroyed || !o.go.IsLive || !o.go.activeInHierarchy) { c.done = true; continue; }
				bool ready;
				if (endOfFrame) ready = c.wait == Coroutine.Wait.EndOfFrame;
				else ready = c.yieldFrame < frame && (c.wait == Coroutine.Wait.Frame
					|| (c.wait == Coroutine.Wait.Seconds && now + Eps >= c.resumeAt)
					|| (c.wait == Coroutine.Wait.Routine && ((object)c.other == null || c.other.done)));
				if (ready) Advance(c);
			}
			routines.RemoveAll(c => c.done);
		}

		internal static void StopRoutines(MonoBehaviour mb) { foreach (Coroutine c in routines) if ((object)c.owner == mb) c.done = true; }

		// ---------------------------------------------------------------- destroy
		internal static void Doom(Object obj, float delay)
		{
			doomed.Add(new Delayed { target = obj, due = now + delay });
		}

		static void RunDestroys()
		{
			if (doomed.Count > 0)
			{
				Predicate<Delayed> ripe = d => d.due <= now + Eps;
				List<Delayed> due = doomed.FindAll(ripe);
				doomed.RemoveAll(ripe);
				foreach (Delayed d in due) DestroyNow(d.target);
			}
			if (compact) Compact();
		}

		/// <summary>
		/// No OnDestroy message is sent, either here or when a scene unloads, unlike Unity, which
		/// sends it to the behaviours it destroys.
		/// </summary>
		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			compact = true;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if ((object)g != null)
			{
				if (!g.deferred && g.IsLive && g.activeInHierarchy) Deactivate(g);
				Kill(g);
				if ((object)g.t.parentT != null) { g.t.parentT.children.Remove(g.t); g.t.parentT = null; }
			}
			else if (c is Transform) return;   // Unity refuses to destroy a Transform alone
			else if ((object)c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) { StopRoutines(mb); if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); } }
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Kill(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour) StopRoutines((MonoBehaviour)c); }
			foreach (Transform child in g.t.children) Kill(child.go);
		}

		static void Compact()
		{
			compact = false;
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			updaters.RemoveAll(b => b.destroyed);
			starting.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(b => b.destroyed);
			cameras.RemoveAll(b => b.destroyed);
			bodies.RemoveAll(b => b.destroyed);
			invokes.RemoveAll(d => d.target.destroyed);
		}

		// ---------------------------------------------------------------- the frame
		internal static void Step(Action input)
		{
			if (quit) return;
			inFrame = true;
			frame++;
			Time.deltaTime = FrameTime * Time.timeScale;
			now += Time.deltaTime;
			try
			{
				if (input != null) input();
				RunStarts();
				// Only Update is sent each frame here. LateUpdate and FixedUpdate are never
				// called, unlike in Unity.
				foreach (MonoBehaviour mb in updaters.ToArray())
					if (!mb.destroyed && mb.started && mb.on && mb.go.IsLive && mb.go.activeInHierarchy) Call(mb, "Update");
				// Bodies move once per frame, after Update, by the scaled frame time. Unity steps
				// physics on its fixed timestep, before Update.
				foreach (Rigidbody2D b in bodies.ToArray())
					if (!b.destroyed && b.go.IsLive && b.go.activeInHierarchy) b.Simulate(Time.deltaTime);
				RunInvokes();
				RunRoutines(false);
				RunRoutines(true);
				RunDestroys();
			}
			finally { inFrame = false; Input.EndFrame(); }
			if (levelAsked >= 0) LoadLevel(levelAsked);
			if (quitAsked) Quit();
		}

		// Start for each awake, enabled, active behaviour that has not started (those made now start next frame).
		static void RunStarts()
		{
			List<MonoBehaviour> list = starting;
			starting = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in list)
			{
				if (mb.destroyed || mb.started) continue;
				if (!mb.on || !mb.go.IsLive || !mb.go.activeInHierarchy) { starting.Add(mb); continue; }
				mb.started = true;
				object r;
				if (Call(mb, "Start", out r) && r is IEnumerator) StartCoroutine(mb, (IEnumerator)r);
			}
		}

		// ---------------------------------------------------------------- scenes and quit
		internal static void LoadLevel(int index)
		{
			if (inFrame || loading) { levelAsked = index; return; }
			for (; index >= 0; index = levelAsked)
			{
				levelAsked = -1;
				loading = true;   // a load asked for meanwhile (even from OnDisable) comes after this one
				try
				{
					Unload();
					quit = quitAsked = false;
					Application.loadedLevel = index;
					Build(Application.scenes[index].Value);
				}
				finally { loading = false; }
			}
			if (quitAsked) Quit();
		}

		static void Unload()
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && (object)g.t.parentT == null && g.IsLive && g.activeInHierarchy) Deactivate(g);
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed) Kill(g);
			objects.Clear(); behaviours.Clear(); updaters.Clear(); starting.Clear(); colliders.Clear(); cameras.Clear();
			bodies.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear();
			pressed = null;
		}

		// The scene's objects wait for the end of the build: placeholders are made, then Awake and OnEnable run for
		// every active object in creation order.
		static void Build(Action build)
		{
			List<GameObject> made;
			BeginBatch();
			try
			{
				build();
				for (int i = 0; i < pending.Count; i++)
					foreach (Component c in pending[i].components.ToArray())
						if (c is MonoBehaviour) Placeholders.Fill(c, 0);
			}
			finally { made = EndBatch(); }
			foreach (GameObject g in made) if (g.IsLive && g.activeInHierarchy) EnableObject(g);
		}

		internal static void Quit()
		{
			if (inFrame || loading) { quitAsked = true; return; }
			if (quit) return;
			quitAsked = false;
			// Only OnApplicationQuit is sent here. Unity goes on to tear the scene down with
			// OnDisable and OnDestroy.
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed && mb.go.IsLive) Call(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
			quit = true;
		}

		// ---------------------------------------------------------------- Instantiate
		internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
			if (src == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.objName = original.objName + "(Clone)";
				return copy;
			}
			List<Component> sources = new List<Component>();
			GameObject root = CopyTree(src, null, map, sources);
			root.objName = src.objName + "(Clone)";
			root.t.localPosition = placed ? position : src.t.position;
			root.t.localRotation = placed ? rotation : src.t.rotation;
			foreach (Component c in sources) CopyFields(c, map[c], map);
			if (!root.deferred && root.active) Activate(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject g = new GameObject(src.objName);
			g.tag = src.tag;
			g.active = src.active;
			map[src] = g;
			map[src.t] = g.t;
			if ((object)parent != null) { g.t.parentT = parent; parent.children.Add(g.t); }
			g.t.localPosition = src.t.localPosition;
			g.t.localRotation = src.t.localRotation;
			g.t.localScale = src.t.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(d);
				map[c] = d;
				sources.Add(c);
			}
			foreach (Transform child in src.t.children) CopyTree(child.go, g.t, map, sources);
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// Every field of every class below the engine bases, references into the copied subtree remapped.
		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			// Every declared instance field is copied, private and non-serialized ones and
			// dictionaries too. Unity's Instantiate copies only serialized fields and leaves the
			// rest as the new instance's field initializers set them.
			for (Type k = src.GetType(); k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component)
				&& k != typeof(ScriptableObject) && k != typeof(Object); k = k.BaseType)
			{
				FieldInfo[] fields;
				if (!fieldCache.TryGetValue(k, out fields)) fieldCache[k] = fields = k.GetFields(Declared).Where(f => !f.IsLiteral).ToArray();
				foreach (FieldInfo f in fields) f.SetValue(dst, CopyValue(f.GetValue(src), map));
			}
			if (src is Behaviour) ((Behaviour)dst).on = ((Behaviour)src).on;
			dst.filled = src.filled;
			dst.keepEmpty = src.keepEmpty;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Object o = v as Object;
			if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array a = v as Array;
			if (a != null)
			{
				Array copy = (Array)a.Clone();
				Type et = a.GetType().GetElementType();
				if (a.Rank == 1 && !et.IsValueType && et != typeof(string))
					for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
				return copy;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) list.Add(CopyValue(x, map));
				return list;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary dict = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)v) dict[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
				return dict;
			}
			return v;   // other references (JSON nodes, delegates...) are shared
		}
	}
}
