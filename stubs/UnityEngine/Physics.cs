// Stand-in of the Unity engine: colliders, rigidbodies, character controllers, physics queries and trigger messages, NavMesh agents.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	// A shape is a capsule (segment a-b with radius r; a sphere when a == b) or an axis-aligned box (centre a, half extents b).
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public Bounds bounds
		{
			get
			{
				GetShape(out var box, out var a, out var b, out var r);
				if (box) return new Bounds(a, b * 2f);
				var lo = new Vector3(MathF.Min(a.x, b.x) - r, MathF.Min(a.y, b.y) - r, MathF.Min(a.z, b.z) - r);
				var hi = new Vector3(MathF.Max(a.x, b.x) + r, MathF.Max(a.y, b.y) + r, MathF.Max(a.z, b.z) + r);
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}
		internal bool Usable { get { return !destroyed && enabled && owner != null && owner.activeInHierarchy; } }
		internal virtual void GetShape(out bool box, out Vector3 a, out Vector3 b, out float r) { box = false; a = b = transform.position; r = 0f; }
		internal static float MaxAbs(Vector3 v) { return MathF.Max(MathF.Abs(v.x), MathF.Max(MathF.Abs(v.y), MathF.Abs(v.z))); }
		internal static Vector3 Abs(Vector3 v) { return new Vector3(MathF.Abs(v.x), MathF.Abs(v.y), MathF.Abs(v.z)); }
		internal void Capsule(Vector3 center, float radius, float height, Vector3 axis, out Vector3 a, out Vector3 b, out float r)
		{
			var s = transform.lossyScale;
			var c = transform.TransformPoint(center);
			r = radius * MathF.Max(MathF.Abs(s.x), MathF.Abs(s.z));
			var half = MathF.Max(0f, height * MathF.Abs(s.y) * 0.5f - r);
			a = c - axis * half; b = c + axis * half;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override void GetShape(out bool box, out Vector3 a, out Vector3 b, out float r)
		{
			box = false; a = b = transform.TransformPoint(center); r = radius * MaxAbs(transform.lossyScale);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override void GetShape(out bool box, out Vector3 a, out Vector3 b, out float r)
		{
			// The box stays aligned to the world axes and ignores the transform's rotation, unlike
			// Unity, whose box collider turns with its object.
			box = true; a = transform.TransformPoint(center); b = Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f; r = 0f;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		internal override void GetShape(out bool box, out Vector3 a, out Vector3 b, out float r)
		{
			box = false; Capsule(center, radius, height, transform.up, out a, out b, out r);
		}
	}

	// A mesh collider as its box.
	public class MeshCollider : Collider
	{
		public bool convex { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override void GetShape(out bool box, out Vector3 a, out Vector3 b, out float r)
		{
			// No mesh is read: the collider is a world-aligned box of the given size around the
			// transform's position, unlike Unity, which collides with the mesh itself.
			box = true; a = transform.position; b = Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f; r = 0f;
		}
	}

	public class CharacterController : Collider
	{
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }
		internal override void GetShape(out bool box, out Vector3 a, out Vector3 b, out float r)
		{
			box = false; Capsule(center, radius, height, Vector3.up, out a, out b, out r);
		}

		public CollisionFlags Move(Vector3 motion)
		{
			// The motion is applied in full, through any wall or ceiling, with only a snap onto
			// ground below, unlike Unity, which slides the capsule along every collider it meets;
			// Sides and Above are never returned here.
			transform.position = transform.position + motion;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			isGrounded = false;
			if (motion.y > 0f) return CollisionFlags.None;
			var bottom = transform.TransformPoint(center) + Vector3.down * (height * MathF.Abs(transform.lossyScale.y) * 0.5f);
			var above = 0.1f - motion.y;
			if (Physics.Cast(bottom + Vector3.up * above, Vector3.down, 0f, above - motion.y + 0.01f, Physics.AllLayers, QueryTriggerInteraction.Ignore, gameObject, out var hit))
			{
				isGrounded = true;
				transform.position = transform.position + Vector3.up * (hit.point.y - bottom.y);
				return CollisionFlags.Below;
			}
			return CollisionFlags.None;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public float angularDrag { get; set; } = 0.05f;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
			}
		}
		/// <summary>
		/// The position is ignored, so no spin is added, unlike Unity, which also applies torque
		/// about the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }

		internal void Step(float dt)
		{
			if (useGravity) velocity += Physics.gravity * dt;
			if (drag > 0f) velocity *= MathF.Max(0f, 1f - drag * dt);
			var move = velocity * dt;
			var from = transform.position;
			// Only a surface right below stops the body, and only while it moves down, unlike
			// Unity, which resolves the body's contacts with colliders in every direction.
			if (move.y < 0f && Physics.Cast(from + Vector3.up * 0.01f, Vector3.down, 0f, 0.01f - move.y, Physics.AllLayers, QueryTriggerInteraction.Ignore, gameObject, out var hit))
			{
				transform.position = new Vector3(from.x + move.x, hit.point.y, from.z + move.z);
				velocity = new Vector3(velocity.x, 0f, velocity.z);
			}
			else transform.position = from + move;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		const float Infinity = float.PositiveInfinity;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(origin, direction, out hit, Infinity); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			return Cast(origin, direction, 0f, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal, null, out hit);
		}
		public static bool Raycast(Ray ray, float maxDistance) { return Raycast(ray.origin, ray.direction, out _, maxDistance); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray.origin, ray.direction, out hit, maxDistance); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction, null, out hit);
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return RaycastAll(origin, direction, Infinity); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			return CastAll(origin, direction, 0f, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal, null).ToArray();
		}
		public static bool SphereCast(Ray ray, float radius, float maxDistance)
		{
			return Cast(ray.origin, ray.direction, radius, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal, null, out _);
		}
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			return CastAll(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction, null).ToArray();
		}
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			return CastAll(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, null).ToArray();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			var found = new List<Collider>();
			foreach (var c in Colliders())
			{
				c.GetShape(out var box, out var a, out var b, out var r);
				var closest = box ? Clamp(position, a - b, a + b) : ClosestOnSegment(position, a, b);
				if ((position - closest).magnitude <= radius + r) found.Add(c);
			}
			return found.ToArray();
		}

		internal static List<Collider> Colliders()
		{
			var list = new List<Collider>();
			foreach (var go in GameObject.live.ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go.components) if (c is Collider col && col.Usable) list.Add(col);
			return list;
		}

		internal static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q, GameObject ignore, out RaycastHit hit)
		{
			var hits = CastAll(origin, direction, radius, maxDistance, layerMask, q, ignore);
			hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		// Hits sorted nearest first; a shape the (swept) ray starts inside is not hit.
		internal static List<RaycastHit> CastAll(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q, GameObject ignore)
		{
			var hits = new List<RaycastHit>();
			if (direction.sqrMagnitude == 0f) return hits;
			var d = direction.normalized;
			foreach (var c in Colliders())
			{
				if (c.gameObject == ignore || (c.isTrigger && q == QueryTriggerInteraction.Ignore) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				c.GetShape(out var box, out var a, out var b, out var r);
				float t; Vector3 n;
				bool ok = box ? RayBox(origin, d, a, b + Vector3.one * radius, out t, out n) : RayCapsule(origin, d, a, b, r + radius, out t, out n);
				if (!ok || t > maxDistance) continue;
				hits.Add(new RaycastHit { point = origin + d * t - n * radius, normal = n, distance = t, collider = c });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits;
		}

		static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		static Vector3 Axis(int i, float s) { return new Vector3(i == 0 ? s : 0f, i == 1 ? s : 0f, i == 2 ? s : 0f); }
		static Vector3 Clamp(Vector3 p, Vector3 lo, Vector3 hi)
		{
			return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
		}
		static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			var ab = b - a;
			var len = ab.sqrMagnitude;
			return len == 0f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
		}

		static bool RayBox(Vector3 o, Vector3 d, Vector3 c, Vector3 e, out float t, out Vector3 n)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			n = Vector3.zero; t = 0f;
			for (int i = 0; i < 3; i++)
			{
				float oi = Get(o, i), di = Get(d, i), lo = Get(c, i) - Get(e, i), hi = Get(c, i) + Get(e, i);
				if (MathF.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return false; continue; }
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				if (MathF.Min(t1, t2) > tmin) { tmin = MathF.Min(t1, t2); n = Axis(i, di > 0f ? -1f : 1f); }
				tmax = MathF.Min(tmax, MathF.Max(t1, t2));
			}
			if (tmin > tmax || tmin < 0f) return false;
			t = tmin;
			return true;
		}

		static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
		{
			var oc = o - c;
			float b = Vector3.Dot(oc, d), h = b * b - (oc.sqrMagnitude - r * r);
			t = h >= 0f ? -b - MathF.Sqrt(h) : -1f;
			return t >= 0f;
		}

		// The nearest entry into the union of the two end spheres and the cylinder between them.
		static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t, out Vector3 n)
		{
			n = Vector3.zero; t = float.PositiveInfinity;
			if ((o - ClosestOnSegment(o, a, b)).magnitude < r) return false;
			if (RaySphere(o, d, a, r, out var ta)) t = ta;
			if (RaySphere(o, d, b, r, out var tb) && tb < t) t = tb;
			var ba = b - a; var oa = o - a;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
			float qa = baba - bard * bard, qb = baba * Vector3.Dot(d, oa) - baoa * bard, qc = baba * oa.sqrMagnitude - baoa * baoa - r * r * baba;
			float h = qb * qb - qa * qc;
			if (baba > 0f && qa > 1e-9f && h >= 0f)
			{
				float tc = (-qb - MathF.Sqrt(h)) / qa, y = baoa + tc * bard;
				if (tc >= 0f && y > 0f && y < baba && tc < t) t = tc;
			}
			if (float.IsPositiveInfinity(t)) return false;
			var p = o + d * t;
			n = (p - ClosestOnSegment(p, a, b)).normalized;
			return true;
		}

		static readonly Dictionary<long, (Collider a, Collider b)> pairs = new Dictionary<long, (Collider, Collider)>();

		internal static void FixedStep()
		{
			var dt = Time.fixedDeltaTime;
			foreach (var go in GameObject.live.ToArray())
				if (go.activeInHierarchy)
					foreach (var rb in go.components.OfType<Rigidbody>().ToArray())
						if (!rb.destroyed && !rb.isKinematic) rb.Step(dt);

			var colliders = Colliders();
			var boxes = colliders.Select(c => c.bounds).ToArray();
			var moves = colliders.Select(c => c is CharacterController || c.attachedRigidbody != null).ToArray();
			var current = new Dictionary<long, (Collider a, Collider b)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					// Trigger overlap is tested on bounding boxes, not on the shapes, so two
					// spheres whose boxes touch at a corner already count as entered, unlike
					// Unity.
					if (a.gameObject == b.gameObject || !(moves[i] || moves[j]) || !Overlap(boxes[i], boxes[j])) continue;
					if (a.GetInstanceID() > b.GetInstanceID()) { var s = a; a = b; b = s; }
					current[((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID()] = (a, b);
				}
			foreach (var pair in pairs.ToArray())
				if (!current.ContainsKey(pair.Key))
				{
					pairs.Remove(pair.Key);
					Message(pair.Value.a, pair.Value.b, "OnTriggerExit");
					Message(pair.Value.b, pair.Value.a, "OnTriggerExit");
				}
			// Only enter and exit are sent in this stub; unlike Unity, there is no OnTriggerStay
			// while a pair keeps overlapping and no OnCollision message for solid contacts.
			foreach (var pair in current)
				if (!pairs.ContainsKey(pair.Key))
				{
					pairs[pair.Key] = pair.Value;
					Message(pair.Value.a, pair.Value.b, "OnTriggerEnter");
					Message(pair.Value.b, pair.Value.a, "OnTriggerEnter");
				}
		}

		static bool Overlap(Bounds x, Bounds y)
		{
			Vector3 a = x.min, b = x.max, c = y.min, d = y.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}
		// Like Unity, nothing is sent with a collider that has been destroyed.
		static void Message(Collider to, Collider other, string message)
		{
			if (!to.Usable || other.destroyed) return;
			foreach (var c in to.gameObject.components.ToArray()) if (!c.destroyed) Engine.Send(c, message, other);
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public bool hit { get; set; }
		public float distance { get; set; }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			// Any position is reported as on the mesh with distance zero in this stub, unlike
			// Unity, which returns the nearest mesh point within maxDistance and false when there
			// is none.
			hit = new NavMeshHit { position = sourcePosition, hit = true, distance = 0f };
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		Vector3 target;
		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public bool isOnNavMesh { get { return isActiveAndEnabled; } }
		public bool isStopped { get; set; }
		public bool hasPath { get; private set; }
		public Vector3 velocity { get; private set; }
		public Vector3 destination { get { return target; } set { SetDestination(value); } }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0f; } }

		public bool SetDestination(Vector3 target) { this.target = target; hasPath = true; return true; }
		public void Stop() { isStopped = true; }
		public void Resume() { isStopped = false; }
		public void Warp(Vector3 newPosition) { transform.position = newPosition; hasPath = false; velocity = Vector3.zero; }

		void Update()
		{
			velocity = Vector3.zero;
			if (!isActiveAndEnabled || isStopped || !hasPath || Time.deltaTime <= 0f) return;
			var from = transform.position;
			if (Vector3.Distance(from, target) <= stoppingDistance) return;
			// The agent goes in a straight line at full speed and turns at once, unlike Unity,
			// which follows a path around obstacles and uses acceleration and angularSpeed.
			var to = Vector3.MoveTowards(from, target, speed * Time.deltaTime);
			transform.position = to;
			velocity = (to - from) / Time.deltaTime;
			var flat = new Vector3(to.x - from.x, 0f, to.z - from.z);
			if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
		}
	}
}
