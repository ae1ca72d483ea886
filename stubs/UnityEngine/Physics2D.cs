// Stands in for the Unity engine's 2D physics: Collider2D/BoxCollider2D (an axis-aligned box for hit tests),
// Physics2D.Raycast as a point query, RaycastHit2D, Collision2D, and a cosmetic Rigidbody2D (forces, gravity).
using System;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		// Enabled, on a live active object, and containing the world point (x, y).
		internal bool Hits(Vector2 p) { return !destroyed && on && go.IsLive && go.activeInHierarchy && Contains(p); }
		internal abstract bool Contains(Vector2 p);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		// The box scaled with the object (rotation ignored); a box scaled to nothing contains nothing.
		internal override bool Contains(Vector2 p)
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			Vector3 c = t.position;
			float hx = Math.Abs(s.x * size.x) / 2f, hy = Math.Abs(s.y * size.y) / 2f;
			return hx > 0f && hy > 0f && Math.Abs(p.x - c.x) <= hx && Math.Abs(p.y - c.y) <= hy;
		}
	}

	public struct RaycastHit2D
	{
		readonly Collider2D hit;
		internal RaycastHit2D(Collider2D collider) { hit = collider; }
		public Collider2D collider { get { return hit; } }
		public Transform transform { get { return (object)hit != null ? hit.transform : null; } }
	}

	public static class Physics2D
	{
		// A point query at origin (the game only casts zero-length rays): the enabled collider of an active object
		// that contains it, lowest z (nearest the camera) first, the newest on a tie. The object held by the pointer
		// is looked past, so a dragged piece finds what lies under it.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
		{
			Collider2D best = null;
			float bestZ = 0f;
			foreach (Collider2D c in Engine.colliders)
			{
				if (!c.Hits(origin)) continue;
				if ((object)Engine.pressed != null && c.transform.IsUnder(Engine.pressed.t)) continue;
				float z = c.transform.position.z;
				if ((object)best == null || z <= bestZ) { best = c; bestZ = z; }
			}
			return new RaycastHit2D(best);
		}
	}

	public class Collision2D
	{
		public Collider2D collider { get; }   // collisions are not simulated, so none is ever reported
	}

	// Only looks: forces and gravity move the body; nothing else reads it.
	public class Rigidbody2D : Component
	{
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public Vector2 velocity { get; set; }
		internal float angularVelocity;

		// Unity's default ForceMode2D.Force acts over one fixed step of 0.02 s.
		public void AddForce(Vector2 force) { velocity += force * (0.02f / Math.Max(mass, 1e-4f)); }
		public void AddTorque(float torque) { angularVelocity += torque * 0.02f / Math.Max(mass, 1e-4f); }

		internal void Simulate(float dt)
		{
			Vector2 v = velocity;
			v.y -= 9.81f * dt;
			velocity = v * (1f / (1f + drag * dt));
			transform.position += (Vector3)(velocity * dt);
			if (angularVelocity != 0f) transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity * dt) * transform.rotation;
		}
	}
}
