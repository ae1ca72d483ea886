// Stands in for the Unity engine's GameObject: name, tag, active state, its list of components (is-a lookup),
// AddComponent (honouring RequireComponent, waking the component at once on a live active object) and SendMessage.
// Not Unity: CreatePrefab makes a template kept out of the scene (it and its children never run; Instantiate copies it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly Transform t;
		internal bool active = true;
		internal bool template;      // made by CreatePrefab
		internal bool deferred;      // made while a scene builds or placeholders are made: Awake waits for the batch

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			objName = name;
			t = new Transform();
			Attach(t);
			Engine.Created(this);
		}

		public static GameObject CreatePrefab(string name) { GameObject g = new GameObject(name); g.template = true; return g; }

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && ((object)t.parentT == null || t.parentT.go.activeInHierarchy); } }

		// A template, or under one: never runs, never found.
		internal bool IsPrefab { get { for (Transform p = t; (object)p != null; p = p.parentT) if (p.go.template) return true; return false; } }
		internal bool IsLive { get { return !destroyed && !IsPrefab; } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (deferred || !IsLive || was == activeInHierarchy) return;
			if (value) Engine.Activate(this); else Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in r.types)
					if (need != null && Find(need) == null) AddComponent(need);
			if (type == typeof(Transform)) return t;
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !deferred && IsLive && activeInHierarchy) Engine.Wake(mb);
			return c;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			Engine.Register(c);
		}

		internal Component Find(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T) return (T)(object)c;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> all = new List<T>();
			foreach (Component c in components) if (c is T) all.Add((T)(object)c);
			return all.ToArray();
		}

		// This object's and its children's, depth first; inactive objects only when asked.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> all = new List<T>();
			Collect(all, includeInactive);
			return all.ToArray();
		}

		void Collect<T>(List<T> all, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			all.AddRange(GetComponents<T>());
			foreach (Transform child in t.children) child.go.Collect(all, includeInactive);
		}

		// Calls the method on every MonoBehaviour of this (active) object, private methods too, most-derived first.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!IsLive || !activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && Engine.Send(mb, methodName, value)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
