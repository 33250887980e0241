// Stand-in for the Unity engine's physics: colliders (box, sphere, capsule as its box), layers,
// raycasts, sphere checks, trigger messages and rigid bodies that drift by their velocity. No
// gravity and no collision response: the game moves its own vehicles and walkers.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;

		static Dictionary<string, int> names;

		/// <summary>The project's layer names, read from layers.txt beside the program ("index name" a line).</summary>
		static Dictionary<string, int> Names()
		{
			if (names != null) return names;
			names = new Dictionary<string, int>();
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "layers.txt")))
			{
				string l = line.Trim();
				int sp = l.IndexOf(' ');
				if (sp > 0) names[l.Substring(sp + 1)] = int.Parse(l.Substring(0, sp));
			}
			return names;
		}

		public static int NameToLayer(string name)
		{
			int i;
			return Names().TryGetValue(name, out i) ? i : -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int i = NameToLayer(n);
				if (i >= 0) mask |= 1 << i;
			}
			return mask;
		}

		public static implicit operator int(LayerMask m) { return m.value; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public Transform transform { get { return collider == null ? null : rigidbody != null ? rigidbody.transform : collider.transform; } }
	}

	/// <summary>A collider's world shape: a sphere, or an oriented box.</summary>
	internal struct Shape
	{
		public bool sphere;
		public Vector3 c, h;
		public Vector3[] ax;
		public float r;

		/// <summary>A box of the given local centre and size, posed by the transform.</summary>
		public static Shape Box(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 s = t.lossyScale;
			Quaternion q = t.rotation;
			return new Shape
			{
				c = t.TransformPoint(center),
				h = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f,
				ax = new Vector3[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward }
			};
		}

		public Bounds Aabb()
		{
			if (sphere) return new Bounds(c, Vector3.one * 2 * r);
			Vector3 e = Vector3.zero;
			for (int i = 0; i < 3; i++) e += new Vector3(Math.Abs(ax[i].x), Math.Abs(ax[i].y), Math.Abs(ax[i].z)) * h[i];
			return new Bounds(c, e * 2);
		}

		public Vector3 Closest(Vector3 p)
		{
			if (sphere)
			{
				Vector3 d = p - c;
				return d.magnitude <= r ? p : c + d.normalized * r;
			}
			Vector3 q = c, dd = p - c;
			for (int i = 0; i < 3; i++) q += ax[i] * Mathf.Clamp(Vector3.Dot(dd, ax[i]), -h[i], h[i]);
			return q;
		}

		public bool Contains(Vector3 p) { return (Closest(p) - p).sqrMagnitude < 1e-10f; }

		public bool OverlapsSphere(Vector3 p, float radius) { return (Closest(p) - p).magnitude <= radius; }

		public bool Overlaps(Shape o)
		{
			if (sphere) return o.OverlapsSphere(c, r);
			if (o.sphere) return OverlapsSphere(o.c, o.r);
			Vector3 t = o.c - c;
			for (int i = 0; i < 3; i++)
			{
				if (Separated(ax[i], t, o)) return false;
				if (Separated(o.ax[i], t, o)) return false;
				for (int j = 0; j < 3; j++)
				{
					Vector3 a = Vector3.Cross(ax[i], o.ax[j]);
					if (a.sqrMagnitude > 1e-8f && Separated(a.normalized, t, o)) return false;
				}
			}
			return true;
		}

		float Radius(Vector3 axis)
		{
			float s = 0;
			for (int i = 0; i < 3; i++) s += Math.Abs(Vector3.Dot(ax[i], axis)) * h[i];
			return s;
		}

		bool Separated(Vector3 axis, Vector3 t, Shape o) { return Math.Abs(Vector3.Dot(t, axis)) > Radius(axis) + o.Radius(axis); }

		/// <summary>The entry distance along the ray, or -1; a ray starting inside misses.</summary>
		public float Cast(Vector3 o, Vector3 d, out Vector3 normal)
		{
			normal = Vector3.up;
			if (Contains(o)) return -1;
			if (sphere)
			{
				Vector3 m = o - c;
				float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r, disc = b * b - cc;
				if (disc < 0) return -1;
				float tt = -b - (float)Math.Sqrt(disc);
				if (tt < 0) return -1;
				normal = (o + d * tt - c).normalized;
				return tt;
			}
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = 0;
			Vector3 p = o - c;
			for (int i = 0; i < 3; i++)
			{
				float e = Vector3.Dot(p, ax[i]), f = Vector3.Dot(d, ax[i]);
				if (Math.Abs(f) < 1e-9f)
				{
					if (Math.Abs(e) > h[i]) return -1;
					continue;
				}
				float t1 = (-h[i] - e) / f, t2 = (h[i] - e) / f;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return -1;
			}
			if (tmin < 0) return -1;
			normal = ax[axis] * -Mathf.Sign(Vector3.Dot(d, ax[axis]));
			return tmin;
		}
	}

	public class Collider : Component
	{
		bool on = true;
		public bool isTrigger;

		public bool enabled { get { return on; } set { on = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public Bounds bounds { get { return Shape().Aabb(); } }

		internal bool Live { get { return on && !destroyed && go.activeInHierarchy; } }

		internal virtual Shape Shape() { return Box(Vector3.zero, Vector3.one); }

		internal Shape Box(Vector3 center, Vector3 size) { return UnityEngine.Shape.Box(transform, center, size); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Shape Shape() { return Box(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override Shape Shape()
		{
			Vector3 s = transform.lossyScale;
			return new Shape { sphere = true, c = transform.TransformPoint(center), r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))) };
		}
	}

	/// <summary>Taken as its bounding box.</summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>The long axis: 0 x, 1 y, 2 z.</summary>
		public int direction = 1;

		internal override Shape Shape()
		{
			Vector3 size = Vector3.one * radius * 2;
			size[direction] = Math.Max(height, radius * 2);
			return Box(center, size);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 centerOfMass;
		public bool useGravity = true;
		public bool isKinematic;
		/// <summary>
		/// The drag field below starts at 1 here, so a body slows down unless its drag is set to 0,
		/// while in Unity a new Rigidbody's drag starts at 0.
		/// </summary>
		public float mass = 1f;
		/// <summary>The share of velocity lost each second.</summary>
		public float drag = 1f;

		public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }

		/// <summary>Pushes away from the position (pulls toward it when negative), weaker with distance.</summary>
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier)
		{
			Vector3 from = position - Vector3.up * upwardsModifier;
			Vector3 d = transform.position - from;
			float dist = d.magnitude;
			if (radius > 0 && dist > radius) return;
			float fall = radius > 0 ? 1f - dist / radius : 1f;
			AddForce(d.normalized * force * fall);
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static Dictionary<long, KeyValuePair<Collider, Collider>> touching = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		internal static void Added(Component c)
		{
			if (c is Collider) colliders.Add((Collider)c);
			if (c is Rigidbody) bodies.Add((Rigidbody)c);
		}

		internal static void Sweep()
		{
			colliders.RemoveAll(c => c.destroyed);
			bodies.RemoveAll(b => b.destroyed);
		}

		internal static void Reset() { colliders.Clear(); bodies.Clear(); touching.Clear(); }

		static bool In(Collider c, int mask) { return c.Live && (mask & (1 << c.gameObject.layer)) != 0; }

		public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }

		/// <summary>The nearest collider within the distance and mask, triggers too; one that holds the origin is skipped.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in colliders)
			{
				if (!In(c, layerMask)) continue;
				Vector3 n;
				float d = c.Shape().Cast(ray.origin, ray.direction, out n);
				if (d < 0 || d > best) continue;
				best = d;
				found = true;
				hit = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c };
			}
			return found;
		}

		public static bool CheckSphere(Vector3 position, float radius) { return CheckSphere(position, radius, DefaultRaycastLayers); }

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			foreach (Collider c in colliders) if (In(c, layerMask) && c.Shape().OverlapsSphere(position, radius)) return true;
			return false;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, DefaultRaycastLayers); }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in colliders) if (In(c, layerMask) && c.Shape().OverlapsSphere(position, radius)) found.Add(c);
			return found.ToArray();
		}

		/// <summary>Bodies move by their velocity, then trigger pairs that start or stop touching hear of it.</summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody b in bodies.ToArray())
			{
				if (b.destroyed || b.isKinematic || !b.gameObject.activeInHierarchy || b.velocity.sqrMagnitude == 0f) continue;
				b.transform.position += b.velocity * dt;
				b.velocity *= Mathf.Clamp01(1f - b.drag * dt);
			}
			List<Collider> live = colliders.FindAll(c => c.Live);
			Shape[] shapes = new Shape[live.Count];
			Bounds[] boxes = new Bounds[live.Count];
			Rigidbody[] rbs = new Rigidbody[live.Count];
			for (int i = 0; i < live.Count; i++) { shapes[i] = live[i].Shape(); boxes[i] = shapes[i].Aabb(); rbs[i] = live[i].attachedRigidbody; }
			Dictionary<long, KeyValuePair<Collider, Collider>> now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < live.Count; i++)
			{
				if (rbs[i] == null) continue;
				for (int j = 0; j < live.Count; j++)
				{
					if (j == i || (rbs[j] != null && j < i) || rbs[j] == rbs[i]) continue;
					if (!live[i].isTrigger && !live[j].isTrigger) continue;
					if (!Near(boxes[i], boxes[j]) || !shapes[i].Overlaps(shapes[j])) continue;
					Collider a = live[i], b = live[j];
					if (a.GetInstanceID() > b.GetInstanceID()) { Collider s = a; a = b; b = s; }
					now[((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID()] = new KeyValuePair<Collider, Collider>(a, b);
				}
			}
			Dictionary<long, KeyValuePair<Collider, Collider>> before = touching;
			touching = now;
			// Only OnTriggerEnter and OnTriggerExit are sent here, while Unity also sends
			// OnTriggerStay to each pair that keeps touching.
			foreach (var p in before) if (!now.ContainsKey(p.Key)) Tell(p.Value.Key, p.Value.Value, "OnTriggerExit");
			foreach (var p in now) if (!before.ContainsKey(p.Key)) Tell(p.Value.Key, p.Value.Value, "OnTriggerEnter");
		}

		static bool Near(Bounds a, Bounds b)
		{
			Vector3 d = a.center - b.center, e = a.extents + b.extents;
			return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
		}

		static void Tell(Collider a, Collider b, string message)
		{
			Tell1(a, b, message);
			Tell1(b, a, message);
		}

		/// <summary>To the collider's object and to its body's object, when active.</summary>
		static void Tell1(Collider to, Collider other, string message)
		{
			if (to.destroyed || !to.gameObject.activeInHierarchy) return;
			to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = to.attachedRigidbody;
			if (rb != null && rb.gameObject != to.gameObject) rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
