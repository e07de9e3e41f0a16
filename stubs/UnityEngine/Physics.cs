// Stand-in for UnityEngine's physics (Unity engine, not in the repo): colliders with world bounds from their transform,
// Rigidbody velocities/forces integrated each fixed step (no collision response), trigger enter/stay/exit from overlapping
// colliders (any pair where one is a trigger), and raycasts against collider bounds (exact for spheres). Solid contact only for
// a moving sphere: it is pushed out of solid colliders (bounds; mesh triangles) and loses its speed into them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	public class Collider : Component
	{
		bool _enabled = true;
		public bool enabled { get => _enabled; set => _enabled = value; }
		internal override bool IsEnabled => _enabled;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody => go != null ? GetComponentInParent<Rigidbody>() : null;
		internal virtual Bounds LocalBounds() => new Bounds(Vector3.zero, Vector3.one);
		public Bounds bounds => transform != null ? Renderer.TransformBounds(transform, LocalBounds()) : default;
		internal bool Live => _enabled && !destroyed && go != null && go.IsLive && go.activeInHierarchy;
		// World sphere for sphere colliders (radius scaled by the largest scale axis), else null.
		internal virtual bool Sphere(out Vector3 c, out float r) { c = default; r = 0; return false; }
		public Vector3 ClosestPoint(Vector3 p)
		{
			if (Sphere(out var c, out var r)) { var d = p - c; return d.magnitude <= r ? p : c + d.normalized * r; }
			return bounds.ClosestPoint(p);
		}
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			if (!Live) return false;
			float dist; Vector3 normal;
			if (Sphere(out var c, out var r))
			{
				var oc = ray.origin - c; float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
				if (disc < 0) return false;
				// A ray that starts inside the sphere hits its far side here. Unity's raycasts do
				// not report colliders that the ray starts inside.
				dist = -b - Mathf.Sqrt(disc); if (dist < 0) dist = -b + Mathf.Sqrt(disc);
				if (dist < 0) return false;
				normal = (ray.GetPoint(dist) - c).normalized;
			}
			else if (!bounds.IntersectRay(ray, out dist, out normal)) return false;
			if (dist > maxDistance) return false;
			hit = new RaycastHit { point = ray.GetPoint(dist), normal = normal, distance = dist, collider = this };
			return true;
		}
		internal static bool Overlap(Collider a, Collider b)
		{
			bool sa = a.Sphere(out var ca, out var ra), sb = b.Sphere(out var cb, out var rb);
			if (sa && sb) return (ca - cb).sqrMagnitude <= (ra + rb) * (ra + rb);
			if (sa) return b.bounds.SqrDistance(ca) <= ra * ra;
			if (sb) return a.bounds.SqrDistance(cb) <= rb * rb;
			return a.bounds.Intersects(b.bounds);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds LocalBounds() => new Bounds(center, size);
	}
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Bounds LocalBounds() => new Bounds(center, Vector3.one * radius * 2f);
		internal override bool Sphere(out Vector3 c, out float r)
		{
			var s = transform.lossyScale; c = transform.TransformPoint(center);
			r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); return true;
		}
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1; // 0 X, 1 Y, 2 Z
		internal override Bounds LocalBounds() { var s = Vector3.one * radius * 2f; s[direction] = Math.Max(height, radius * 2f); return new Bounds(center, s); }
	}
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		internal override Bounds LocalBounds() => sharedMesh != null ? sharedMesh.bounds : base.LocalBounds();
	}

	public class Rigidbody : Component
	{
		internal Vector3 pendingAccel, pendingDeltaV;
		bool sleeping;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public bool detectCollisions { get; set; } = true;
		public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
		// Forces act at the next fixed step, as in Unity.
		public void AddForce(Vector3 f, ForceMode mode)
		{
			sleeping = false; float m = mass > 0 ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: pendingAccel += f / m; break;
				case ForceMode.Acceleration: pendingAccel += f; break;
				case ForceMode.Impulse: pendingDeltaV += f / m; break;
				default: pendingDeltaV += f; break;
			}
		}
		internal void Integrate(float dt)
		{
			var t = transform;
			if (isKinematic || sleeping || t == null) { pendingAccel = pendingDeltaV = Vector3.zero; return; }
			var v = velocity + (pendingAccel + (useGravity ? Physics.gravity : Vector3.zero)) * dt + pendingDeltaV;
			pendingAccel = pendingDeltaV = Vector3.zero;
			v *= Math.Max(0f, 1f - drag * dt);
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			velocity = v;
			if (v != Vector3.zero) t.position += v * dt;
			var w = angularVelocity * Math.Max(0f, 1f - angularDrag * dt);
			// Any one rotation flag stops all spin here, while Unity freezes only the flagged
			// axes.
			if ((constraints & RigidbodyConstraints.FreezeRotation) != 0) w = Vector3.zero;
			angularVelocity = w;
			if (w.sqrMagnitude > 1e-12f) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
		}
	}

	public static partial class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		public static bool queriesHitTriggers { get; set; } = true;
		static readonly Dictionary<(int, int), (Collider a, Collider b)> touching = new();
		static readonly HashSet<(int, int)> ignored = new();

		static List<Collider> LiveColliders() => HostLoop.liveObjects.Where(g => g.IsLive && g.activeInHierarchy)
			.SelectMany(g => g.components).OfType<Collider>().Where(c => c.Live).ToList();
		static (int, int) Key(Collider a, Collider b) => a.instanceId < b.instanceId ? (a.instanceId, b.instanceId) : (b.instanceId, a.instanceId);

		internal static void Step(float dt)
		{
			foreach (var rb in HostLoop.liveObjects.Where(g => g.IsLive && g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>().ToList())
				if (!rb.destroyed) rb.Integrate(dt);
			var all = LiveColliders();
			Collide(all);
			var now = new Dictionary<(int, int), (Collider, Collider)>();
			// Trigger messages go between any live colliders here, even two with no Rigidbody.
			// Unity needs a Rigidbody on at least one side before it reports a trigger.
			foreach (var t in all.Where(c => c.isTrigger))
				foreach (var o in all)
				{
					if (o == t || o.gameObject == t.gameObject || (o.isTrigger && o.instanceId < t.instanceId)) continue;
					var k = Key(t, o);
					if (ignored.Contains(k) || now.ContainsKey(k)) continue;
					var rb = t.attachedRigidbody; if (rb != null && rb == o.attachedRigidbody) continue;
					if (Collider.Overlap(t, o)) now[k] = (t, o);
				}
			foreach (var kv in touching.ToList())
				if (!now.ContainsKey(kv.Key))
				{
					touching.Remove(kv.Key);
					if (kv.Value.a.Live && kv.Value.b.Live) Send("OnTriggerExit", kv.Value.a, kv.Value.b);
				}
			foreach (var kv in now)
			{
				bool stay = touching.ContainsKey(kv.Key);
				touching[kv.Key] = kv.Value;
				Send(stay ? "OnTriggerStay" : "OnTriggerEnter", kv.Value.Item1, kv.Value.Item2);
			}
		}
		internal static void Reset() { touching.Clear(); ignored.Clear(); }
		static void Collide(List<Collider> all)
		{
			foreach (var s in all.OfType<SphereCollider>())
			{
				var rb = s.attachedRigidbody;
				if (s.isTrigger || rb == null || rb.isKinematic || !rb.detectCollisions) continue;
				foreach (var o in all)
				{
					if (o.isTrigger || o == s || o.attachedRigidbody == rb || ignored.Contains(Key(s, o))) continue;
					s.Sphere(out var c, out var r);
					var d = c - (o is MeshCollider m && m.sharedMesh != null && m.sharedMesh.vertexCount > 0 ? ClosestOnMesh(m, c) : o.ClosestPoint(c));
					float dist = d.magnitude;
					if (dist >= r) continue;
					var n = dist > 1e-5f ? d / dist : Vector3.up;
					// A centre inside a box leaves by the nearest face, as far as that face is deep.
					if (dist <= 1e-5f && !(o is MeshCollider)) { n = NearestFace(o.bounds, c, out float depth); dist = -depth; }
					rb.transform.position += n * (r - dist);
					float vn = Vector3.Dot(rb.velocity, n);
					if (vn < 0) rb.velocity -= n * vn;
				}
			}
		}
		static Vector3 NearestFace(Bounds b, Vector3 c, out float depth)
		{
			var faces = new[] { (Vector3.left, c.x - b.min.x), (Vector3.right, b.max.x - c.x), (Vector3.back, c.z - b.min.z),
				(Vector3.forward, b.max.z - c.z), (Vector3.up, b.max.y - c.y), (Vector3.down, c.y - b.min.y) };
			var face = faces.OrderBy(f => f.Item2).First();
			depth = face.Item2;
			return face.Item1;
		}
		static Vector3 ClosestOnMesh(MeshCollider m, Vector3 p)
		{
			Vector3[] v = m.sharedMesh.vertices; int[] t = m.sharedMesh.triangles; var tr = m.transform;
			Vector3 best = tr.TransformPoint(v[0]); float bd = float.MaxValue;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				var q = ClosestOnTriangle(p, tr.TransformPoint(v[t[i]]), tr.TransformPoint(v[t[i + 1]]), tr.TransformPoint(v[t[i + 2]]));
				float d = (q - p).sqrMagnitude; if (d < bd) { bd = d; best = q; }
			}
			return best;
		}
		// Closest point of triangle abc to p, by the Voronoi region p falls in.
		static Vector3 ClosestOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 ab = b - a, ac = c - a, ap = p - a;
			float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
			if (d1 <= 0 && d2 <= 0) return a;
			Vector3 bp = p - b; float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
			if (d3 >= 0 && d4 <= d3) return b;
			float vc = d1 * d4 - d3 * d2;
			if (vc <= 0 && d1 >= 0 && d3 <= 0) return a + ab * (d1 / (d1 - d3));
			Vector3 cp = p - c; float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
			if (d6 >= 0 && d5 <= d6) return c;
			float vb = d5 * d2 - d1 * d6;
			if (vb <= 0 && d2 >= 0 && d6 <= 0) return a + ac * (d2 / (d2 - d6));
			float va = d3 * d6 - d5 * d4;
			if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0) return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
			float den = 1f / (va + vb + vc);
			return a + ab * (vb * den) + ac * (vc * den);
		}
		// Each side hears about the other collider: its own object, and its rigidbody's object when that is another one.
		static void Send(string msg, Collider a, Collider b)
		{
			Tell(a, msg, b); if (a.Live && b.Live) Tell(b, msg, a);
		}
		static void Tell(Collider self, string msg, Collider other)
		{
			if (!self.Live) return;
			self.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
			var rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject && self.Live) rb.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
		}

		static bool Hits(Collider c, int mask, QueryTriggerInteraction q) =>
			(mask & (1 << c.gameObject.layer)) != 0 && (!c.isTrigger || q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers));
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in LiveColliders())
				if (Hits(c, layerMask, q) && c.Raycast(ray, out var h, maxDistance)) hits.Add(h);
			return hits.ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			hit = default; bool found = false;
			foreach (var h in RaycastAll(ray, maxDistance, layerMask, q)) if (!found || h.distance < hit.distance) { hit = h; found = true; }
			return found;
		}
	}
}
