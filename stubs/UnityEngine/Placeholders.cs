// Stands in for the Unity editor's serialized scene and prefab data: no scene file exists, so before a game
// behaviour's first Awake each public field that is still null gets a blank (shared/DESIGN.md "Scenes and
// placeholders"). Not Unity: KeepEmpty lets a scene leave a field null, as an empty inspector slot does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Placeholders
	{
		const int Entries = 24, MaxDepth = 6;
		static readonly string[] mouse = { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton", "OnMouseDrag", "OnMouseEnter", "OnMouseExit", "OnMouseOver" };
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// The named public fields of this behaviour (or scriptable object) stay null.
		public static void KeepEmpty(Object owner, params string[] fields)
		{
			if (owner.keepEmpty == null) owner.keepEmpty = new HashSet<string>();
			owner.keepEmpty.UnionWith(fields);
		}

		internal static bool IsGame(Type t) { return t.Assembly != typeof(Object).Assembly; }
		internal static bool HasMouseHandler(Type t) { return mouse.Any(m => Engine.HasMethod(t, m)); }

		// Fills the null public fields of a game behaviour or scriptable object; `depth` counts placeholders in
		// placeholders (given up past MaxDepth).
		internal static void Fill(Object owner, int depth)
		{
			if (owner.filled) return;
			owner.filled = true;
			Type type = owner.GetType();
			if (!IsGame(type)) return;
			FieldInfo[] fields;
			if (!fieldCache.TryGetValue(type, out fields))
				fieldCache[type] = fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsInitOnly).ToArray();
			foreach (FieldInfo f in fields)
			{
				if (owner.keepEmpty != null && owner.keepEmpty.Contains(f.Name)) continue;
				object v = f.GetValue(owner);
				if (v == null) { v = Make(f.FieldType, f.Name, owner, depth); if (v != null) f.SetValue(owner, v); }
				else if (v is ScriptableObject && IsGame(v.GetType())) Fill((Object)v, depth + 1);   // set by the scene, filled here
			}
		}

		static object Make(Type t, string name, Object owner, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray)
			{
				Type e = t.GetElementType();
				if (t.GetArrayRank() != 1 || !(e.IsValueType || e == typeof(string) || typeof(Object).IsAssignableFrom(e))) return null;
				if (!e.IsValueType && e != typeof(string) && depth >= MaxDepth && e != typeof(Sprite) && e != typeof(Texture2D)) return null;
				Array a = Array.CreateInstance(e, Entries);
				if (!e.IsValueType) for (int i = 0; i < Entries; i++) a.SetValue(Make(e, name + "[" + i + "]", owner, depth), i);
				return a;
			}
			if (!typeof(Object).IsAssignableFrom(t)) return null;
			if (t == typeof(Sprite)) return new Sprite { name = name };
			if (t == typeof(Texture2D)) return new Texture2D { name = name };
			if (typeof(ScriptableObject).IsAssignableFrom(t))
			{
				if (t.IsAbstract || depth >= MaxDepth) return null;
				ScriptableObject so = ScriptableObject.CreateInstance(t);
				so.name = name;
				Fill(so, depth + 1);
				return so;
			}
			if (t == typeof(Collider2D)) t = typeof(BoxCollider2D);
			if (t.IsAbstract || !(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
				|| t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;

			bool game = IsGame(t);
			bool template = name.Contains("Prefab");
			Component ownerComp = owner as Component;
			GameObject home = (object)ownerComp != null ? ownerComp.go : null;
			if (game && !template && (object)home != null)
			{
				for (Transform a = home.t; (object)a != null; a = a.parentT) { Component c = a.go.Find(t); if ((object)c != null) return c; }
				foreach (GameObject root in Engine.objects)
					if ((object)root.t.parentT == null && root.IsLive) { Component c = root.Find(t); if ((object)c != null) return c; }
			}
			if (depth >= MaxDepth) return null;

			GameObject g = new GameObject(name);
			if (template || (object)home == null) g.template = true;
			else g.t.SetParent(home.t, false);
			object result = g;
			if (t == typeof(Transform)) result = g.t;
			else if (t != typeof(GameObject))
			{
				Component c = g.AddComponent(t);
				if (game && g.Find(typeof(Renderer)) == null) g.AddComponent(typeof(SpriteRenderer));
				if (game && HasMouseHandler(t) && g.Find(typeof(Collider2D)) == null) g.AddComponent(typeof(BoxCollider2D));
				result = c;
			}
			foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour) Fill(c, depth + 1);
			return result;
		}
	}
}
