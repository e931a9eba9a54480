// Stands in for Unity's physics queries and trigger messages: colliders as world-space boxes (AABBs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		static int ids;
		internal readonly int id = ++ids;
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Bounds bounds => WorldBounds();
		internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);
		internal bool Usable => enabled && !destroyed && go.Live;

		// The world AABB of a local box (center, size) under transform t.
		internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 e = Vector3.Scale(t.lossyScale, size) * 0.5f;
			Quaternion q = t.rotation;
			Vector3 ax = Abs(q * new Vector3(e.x, 0, 0)), ay = Abs(q * new Vector3(0, e.y, 0)), az = Abs(q * new Vector3(0, 0, e.z));
			return new Bounds(t.TransformPoint(center), (ax + ay + az) * 2);
		}
		static Vector3 Abs(Vector3 v) => new Vector3(MathF.Abs(v.x), MathF.Abs(v.y), MathF.Abs(v.z));

		internal override void CopyFrom(Component src)
		{
			var c = (Collider)src;
			enabled = c.enabled;
			isTrigger = c.isTrigger;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds WorldBounds() => Box(transform, center, size);
		internal override void CopyFrom(Component src)
		{
			base.CopyFrom(src);
			var c = (BoxCollider)src;
			center = c.center;
			size = c.size;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z)));
			return new Bounds(transform.TransformPoint(center), new Vector3(2 * r, 2 * r, 2 * r));
		}
		internal override void CopyFrom(Component src)
		{
			base.CopyFrom(src);
			var c = (SphereCollider)src;
			center = c.center;
			radius = c.radius;
		}
	}

	/// <summary>
	/// Rigidbody has no members and no simulation in this stub, unlike Unity, where it moves the
	/// object under gravity and forces.
	/// </summary>
	public class Rigidbody : Component { }

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, ~0);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) => Raycast(ray, out hitInfo, distance, ~0);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default;
			bool found = false;
			// Each collider is tested by its world AABB from bounds, so a sphere or a rotated box
			// is hit where Unity's exact shape would be missed.
			foreach (var c in Host.colliders)
			{
				if (!c.Usable || (layerMask & (1 << c.go.layer)) == 0) continue;
				if (Hit(ray, c.bounds, out float t, out Vector3 n) && t <= distance)
				{
					distance = t;
					found = true;
					hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = c };
				}
			}
			return found;
		}

		// Slab test; a ray that starts inside the box does not hit it.
		static bool Hit(Ray ray, Bounds b, out float t, out Vector3 normal)
		{
			Vector3 o = ray.origin, d = ray.direction, lo = b.min, hi = b.max;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0;
			t = 0;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float li = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, hi_ = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
				if (MathF.Abs(di) < 1e-12f)
				{
					if (oi < li || oi > hi_) return false;
					continue;
				}
				float t1 = (li - oi) / di, t2 = (hi_ - oi) / di;
				float near = MathF.Min(t1, t2), far = MathF.Max(t1, t2);
				if (near > tmin) { tmin = near; axis = i; sign = di > 0 ? -1 : 1; }
				if (far < tmax) tmax = far;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0) return false;
			t = tmin;
			normal = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
			return true;
		}

		/// <summary>
		/// The closest point of each collider's AABB is tested, and there is no layer mask, unlike
		/// Unity, which tests the real collider shape.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			var list = new List<Collider>();
			foreach (var c in Host.colliders)
			{
				if (!c.Usable) continue;
				Bounds b = c.bounds;
				Vector3 p = Vector3.Max(b.min, Vector3.Min(position, b.max));
				if ((p - position).sqrMagnitude <= radius * radius) list.Add(c);
			}
			return list.ToArray();
		}

		static Dictionary<long, (Collider a, Collider b)> touching = new Dictionary<long, (Collider, Collider)>(), next = new Dictionary<long, (Collider, Collider)>();
		static readonly List<(Collider c, Bounds b)> live = new List<(Collider, Bounds)>();

		internal static void Reset() => touching.Clear();

		// Sweep and prune on x over the enabled colliders, then Enter/Stay/Exit by comparing with last frame's pairs.
		internal static void CheckTriggers()
		{
			live.Clear();
			foreach (var c in Host.colliders) if (c.Usable) live.Add((c, c.bounds));
			live.Sort((p, q) => p.b.min.x.CompareTo(q.b.min.x));
			next.Clear();
			for (int i = 0; i < live.Count; i++)
			{
				var (a, ba) = live[i];
				float maxX = ba.max.x;
				for (int j = i + 1; j < live.Count && live[j].b.min.x <= maxX; j++)
				{
					var (b, bb) = live[j];
					// Unlike Unity, no Rigidbody is needed on either side for trigger messages to
					// be sent.
					if (!a.isTrigger && !b.isTrigger || a.go == b.go || !ba.Intersects(bb)) continue;
					var p = a.id < b.id ? (a, b) : (b, a);
					next[((long)p.Item1.id << 32) | (uint)p.Item2.id] = p;
				}
			}
			foreach (var kv in next)
			{
				bool stay = touching.ContainsKey(kv.Key);
				Send(kv.Value.a, kv.Value.b, stay ? 1 : 0);
			}
			foreach (var kv in touching) if (!next.ContainsKey(kv.Key)) Send(kv.Value.a, kv.Value.b, 2);
			(touching, next) = (next, touching);
		}

		static void Send(Collider a, Collider b, int what)
		{
			To(a, b, what);
			To(b, a, what);
		}
		static void To(Collider self, Collider other, int what)
		{
			if (self.go.destroyed) return;
			foreach (var c in self.go.comps.ToArray())
			{
				if (!(c is MonoBehaviour mb) || !Host.Ok(mb)) continue;
				var m = what == 0 ? mb.msgs.TriggerEnter : what == 1 ? mb.msgs.TriggerStay : mb.msgs.TriggerExit;
				if (m != null) Host.Try(() => m(mb, other));
			}
		}
	}
}
