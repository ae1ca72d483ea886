// Stands in for the Unity engine's Transform: the hierarchy (parent, children, Find, foreach over children) and the
// local/world position, rotation and scale. Setting parent keeps the world transform, as Unity's setter does.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lp = Vector3.zero, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position
		{
			get { return (object)parentT == null ? lp : parentT.ToWorld(lp); }
			set { lp = (object)parentT == null ? value : parentT.ToLocal(value); }
		}
		public Quaternion rotation
		{
			get { return (object)parentT == null ? lr : parentT.rotation * lr; }
			set { lr = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		/// <summary>
		/// Multiplies the scales axis by axis and leaves rotations out. Unity derives lossyScale
		/// from the world matrix, so under a rotated parent the two give different values.
		/// </summary>
		public Vector3 lossyScale { get { return (object)parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }

		internal void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p != null && p.destroyed) p = null;   // a destroyed parent counts as none
			if ((object)p == parentT) return;
			for (Transform a = p; (object)a != null; a = a.parentT) if ((object)a == this) return;   // no cycles
			bool wasOn = go.IsLive && go.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if ((object)parentT != null) parentT.children.Remove(this);
			parentT = p;
			if ((object)p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				if ((object)p != null) { Vector3 s = p.lossyScale; ls = new Vector3(Div(ws.x, s.x, ls.x), Div(ws.y, s.y, ls.y), Div(ws.z, s.z, ls.z)); }
				else ls = ws;
			}
			bool nowOn = go.IsLive && go.activeInHierarchy;
			if (wasOn != nowOn && !go.deferred) { if (nowOn) Engine.Activate(go); else Engine.Deactivate(go); }
		}

		static float Div(float a, float b, float keep) { return b == 0f ? keep : a / b; }

		// A child by name, or a path of names ("a/b") below this transform; inactive children too.
		public Transform Find(string name)
		{
			Transform cur = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in cur.children) if (c.go.objName == part) { next = c; break; }
				if ((object)next == null) return null;
				cur = next;
			}
			return cur;
		}

		/// <summary>
		/// Walks a copy of the child list taken when the loop starts. Unity's enumerator reads the
		/// live children by index, so reparenting during a loop behaves differently.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		internal bool IsUnder(Transform root)
		{
			for (Transform a = this; (object)a != null; a = a.parentT) if ((object)a == root) return true;
			return false;
		}

		internal Vector3 ToWorld(Vector3 p)
		{
			Vector3 q = lp + lr * Vector3.Scale(ls, p);
			return (object)parentT == null ? q : parentT.ToWorld(q);
		}

		internal Vector3 ToLocal(Vector3 w)
		{
			if ((object)parentT != null) w = parentT.ToLocal(w);
			Vector3 q = Quaternion.Inverse(lr) * (w - lp);
			return new Vector3(Div(q.x, ls.x, 0f), Div(q.y, ls.y, 0f), Div(q.z, ls.z, 0f));
		}
	}
}
