// Stands in for the Unity engine's UnityEngine.Object, ScriptableObject, RequireComponent and SendMessageOptions:
// destroyed objects compare equal to null, Instantiate deep-copies a GameObject subtree (see Engine.Clone),
// Destroy is deferred to the end of the frame, FindObjectOfType looks at live active scene objects.
using System;

namespace UnityEngine
{
	public class Object
	{
		internal string objName = "";
		internal bool destroyed;
		internal bool filled;                                   // placeholders already made (Placeholders.Fill)
		internal System.Collections.Generic.HashSet<string> keepEmpty; // fields the scene keeps null

		public string name
		{
			get { Component c = this as Component; return c != null && (object)c.go != null ? c.go.objName : objName; }
			set { Component c = this as Component; if (c != null && (object)c.go != null) c.go.objName = value; else objName = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original) { return Engine.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, true, position, rotation); }

		// Destroyed at the end of the frame in which `t` seconds of game time have passed; null is ignored.
		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj)) return;
			Engine.Doom(obj, t);
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject g in Engine.objects)
			{
				if (!g.IsLive || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) return g;
				foreach (Component c in g.components) if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		internal static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] types;
		public RequireComponent(params Type[] requiredComponents) { types = requiredComponents; }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
