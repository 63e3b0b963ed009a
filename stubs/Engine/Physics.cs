// Stand-in for Unity 3's physics (Physics queries, Collider, BoxCollider, SphereCollider, Rigidbody,
// RaycastHit, Collision, ContactPoint, ForceMode), the Camera, and the legacy particles
// (ParticleEmitter, ParticleAnimator, WorldParticleCollider). Plain: colliders are axis-aligned boxes
// and spheres (rotation ignored), bodies move by velocity and gravity with no collision response, a new
// overlap sends the enter messages; an emitting emitter reaches along its forward. The host calls
// The frame loop calls PhysicsWorld.Step once a FixedUpdate step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1 }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Rigidbody attachedRigidbody
		{
			get { for (var t = transform; t != null; t = t.parent) { var rb = t.rigidbody; if (rb) return rb; } return null; }
		}
		internal virtual float DistanceTo(Vector3 p) { return (float)Math.Sqrt(Physics.SqrDistance(bounds, p)); }
		/// <summary>Where a ray from outside enters the collider (a ray starting inside misses it).</summary>
		internal virtual bool Hit(Ray ray, out float t) { return bounds.IntersectRay(ray, out t) && t >= 0f; }
		internal virtual Vector3 NormalAt(Vector3 p)
		{
			Bounds b = bounds; Vector3 d = p - b.center, e = b.extents, n = Vector3.zero;
			int axis = 0; float best = -1f;
			for (int i = 0; i < 3; i++) { float v = e[i] > 0f ? Math.Abs(d[i]) / e[i] : 0f; if (v > best) { best = v; axis = i; } }
			n[axis] = d[axis] < 0f ? -1f : 1f;
			return n;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale, w = Vector3.Scale(size, s);
				return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(Math.Abs(w.x), Math.Abs(w.y), Math.Abs(w.z)));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal Vector3 WorldCenter { get { return transform.position + Vector3.Scale(center, transform.lossyScale); } }
		internal float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}
		public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius)); } }
		internal override float DistanceTo(Vector3 p) { return Math.Max(0f, Vector3.Distance(p, WorldCenter) - WorldRadius); }
		internal override bool Hit(Ray ray, out float t)
		{
			Vector3 m = ray.origin - WorldCenter;
			float r = WorldRadius, b = Vector3.Dot(m, ray.direction), c = m.sqrMagnitude - r * r, disc = b * b - c;
			t = -b - (float)Math.Sqrt(Math.Max(disc, 0f));
			return c > 0f && disc >= 0f && t >= 0f;
		}
		internal override Vector3 NormalAt(Vector3 p) { return (p - WorldCenter).normalized; }
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;
		[NonSerialized] Vector3 vel, force;
		[NonSerialized] bool sleeping;

		public Vector3 velocity { get { return vel; } set { vel = value; if (value != Vector3.zero) sleeping = false; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
		{
			sleeping = false;
			if (mode == ForceMode.Impulse) vel += f / mass; else force += f;
		}
		public void Sleep() { vel = force = Vector3.zero; sleeping = true; }

		internal void Integrate(float dt)
		{
			if (isKinematic || sleeping) { force = Vector3.zero; return; }
			vel += force / mass * dt;
			force = Vector3.zero;
			if (useGravity) vel.y -= 9.81f * dt;
			transform.position += vel * dt;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
		public Transform transform { get { var rb = rigidbody; return rb ? rb.transform : collider ? collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Collider collider { get; private set; }
		public Rigidbody rigidbody { get; private set; }
		public ContactPoint[] contacts { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return rigidbody ? rigidbody.transform : collider.transform; } }
		internal Collision(Collider other, Vector3 point, Vector3 normal)
		{
			collider = other; rigidbody = other.attachedRigidbody;
			contacts = new[] { new ContactPoint { point = point, normal = normal } };
		}
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);	// all but "Ignore Raycast"
		internal static HashSet<(int, int)> ignored = new HashSet<(int, int)>();

		internal static (int, int) Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x, y) : (y, x);
		}
		public static void IgnoreCollision(Collider a, Collider b) { if (a && b) ignored.Add(Key(a, b)); }

		internal static IEnumerable<Collider> Colliders(int layerMask)
		{
			return Engine.LiveComponents<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
		}
		internal static float SqrDistance(Bounds b, Vector3 p) { return (p - Vector3.Max(b.min, Vector3.Min(b.max, p))).sqrMagnitude; }
		/// <summary>Whether the segment comes within radius of the box (the box grown by radius on each side).</summary>
		internal static bool SegmentNear(Vector3 a, Vector3 b, Bounds box, float radius)
		{
			var grown = new Bounds(box.center, box.size + Vector3.one * (2f * radius));
			float len = (b - a).magnitude, t;
			if (len < 1e-6f) return grown.Contains(a);
			return grown.IntersectRay(new Ray(a, b - a), out t) && t <= len;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			var ray = new Ray(origin, direction);
			hitInfo = new RaycastHit();
			Collider nearest = null;
			float best = distance, t;
			foreach (var c in Colliders(layerMask))
				if (c.Hit(ray, out t) && (nearest ? t < best : t <= best)) { nearest = c; best = t; }
			if (!nearest) return false;
			hitInfo.collider = nearest;
			hitInfo.distance = best;
			hitInfo.point = ray.GetPoint(best);
			hitInfo.normal = nearest.NormalAt(hitInfo.point);
			return true;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { return Linecast(start, end, out hitInfo, DefaultRaycastLayers); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		}

		/// <summary>As Unity 3 documents it: the colliders whose bounding boxes touch the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Colliders(layerMask).Where(c => SqrDistance(c.bounds, position) <= radius * radius).ToArray();
		}

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
		{
			return Colliders(layerMask).Any(c => SegmentNear(start, end, c.bounds, radius));
		}
	}

	/// <summary>The physics step, run by the frame loop after each FixedUpdate step.</summary>
	internal static class PhysicsWorld
	{
		static HashSet<(int, int)> touching = new HashSet<(int, int)>();

		/// <summary>One FixedUpdate step: bodies move, new overlaps send their enter messages, then ParticleStep.</summary>
		public static void Step()
		{
			foreach (var body in Engine.LiveComponents<Rigidbody>().ToArray()) if (body) body.Integrate(Time.fixedDeltaTime);
			var cols = Physics.Colliders(-1).ToArray();
			var bounds = cols.Select(c => c.bounds).ToArray();
			var bodies = cols.Select(c => c.attachedRigidbody).ToArray();
			var now = new HashSet<(int, int)>();
			var enters = new List<(Collider, Collider)>();
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					if (!bodies[i] && !bodies[j] || bodies[i] == bodies[j] || !bounds[i].Intersects(bounds[j])) continue;
					if (!Overlap(cols[i], cols[j])) continue;
					var key = Physics.Key(cols[i], cols[j]);
					if (Physics.ignored.Contains(key)) continue;
					now.Add(key);
					if (!touching.Contains(key)) enters.Add((cols[i], cols[j]));
				}
			touching = now;
			foreach (var (a, b) in enters) Enter(a, b);
			ParticleStep();
		}

		static bool Overlap(Collider a, Collider b)
		{
			if (a is SphereCollider sa) return b.DistanceTo(sa.WorldCenter) <= sa.WorldRadius;
			if (b is SphereCollider sb) return a.DistanceTo(sb.WorldCenter) <= sb.WorldRadius;
			return true;	// two boxes: their bounds intersect
		}

		static void Enter(Collider a, Collider b)
		{
			if (!a || !b) return;
			if (a.isTrigger || b.isTrigger) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); return; }
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			if (!(ra && !ra.isKinematic) && !(rb && !rb.isKinematic)) return;	// a collision needs a moving body
			Bounds ba = a.bounds, bb = b.bounds;
			var point = (Vector3.Max(ba.min, bb.min) + Vector3.Min(ba.max, bb.max)) * 0.5f;
			var toA = (ba.center - bb.center).normalized;
			var ca = new Collision(b, point, toA);
			var cb = new Collision(a, point, -toA);
			Send(a, "OnCollisionEnter", ca);
			Send(b, "OnCollisionEnter", cb);
		}

		/// <summary>To the collider's object, and to its rigidbody's object where that is another.</summary>
		static void Send(Collider c, string message, object arg)
		{
			if (!c) return;
			var go = c.gameObject;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			var body = c.attachedRigidbody;
			if (body && body.gameObject != go) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Each emitting emitter adds a particle that lives maxEnergy seconds, and every collider
		/// (not a trigger, not in its own hierarchy, not around its start) within 0.5 of the segment along
		/// its forward, |localVelocity| * maxEnergy long, is reported to the emitter's object as
		/// OnParticleCollision(the collider's GameObject). A WorldParticleCollider's collidesWith narrows it.</summary>
		public static void ParticleStep()
		{
			foreach (var e in Engine.LiveComponents<ParticleEmitter>().ToArray())
			{
				if (!e) continue;
				if (e.particles.RemoveAll(d => d <= Time.fixedTime) > 0 && e.particles.Count == 0)
				{
					var anim = e.GetComponent<ParticleAnimator>();
					if (anim && anim.autodestruct) { Object.Destroy(e.gameObject); continue; }
				}
				if (!e.emit) continue;
				if (!e.oneShot || e.particles.Count == 0) e.particles.Add(Time.fixedTime + e.maxEnergy);
				float reach = e.localVelocity.magnitude * e.maxEnergy;
				if (reach <= 0f) continue;
				Transform t = e.transform;
				Vector3 start = t.position, end = start + t.forward * reach;
				var wpc = e.GetComponent<WorldParticleCollider>();
				foreach (var c in Physics.Colliders(wpc ? wpc.collidesWith.value : -1).ToArray())
				{
					if (!e) break;
					if (!c || c.isTrigger || c.transform.root == t.root) continue;
					Bounds b = c.bounds;
					if (!b.Contains(start) && Physics.SegmentNear(start, end, b, 0.5f))
						e.gameObject.SendMessage("OnParticleCollision", c.gameObject, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 100f;
		public float nearClipPlane = 0.3f;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main { get { return Engine.LiveComponents<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }

		// Every camera is treated as orthographic, looking along its forward; orthographicSize is half the screen's height.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Transform t = transform;
			float k = orthographicSize / (Screen.height / 2f);
			return t.position + t.right * ((p.x - Screen.width / 2f) * k) + t.up * ((p.y - Screen.height / 2f) * k) + t.forward * p.z;
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Transform t = transform;
			Vector3 d = w - t.position;
			float k = (Screen.height / 2f) / orthographicSize;
			return new Vector3(Screen.width / 2f + Vector3.Dot(d, t.right) * k, Screen.height / 2f + Vector3.Dot(d, t.up) * k, Vector3.Dot(d, t.forward));
		}
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward); }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true, oneShot;	// a one-shot emitter emits its burst (one record) only when none lives
		public float maxEnergy = 3f;
		public Vector3 localVelocity;
		[NonSerialized] internal List<float> particles = new List<float>();	// when each particle dies
		public int particleCount { get { return particles.Count(d => d > Time.fixedTime); } }
	}

	/// <summary>With autodestruct its object is destroyed once its emitter's last particle dies.</summary>
	public class ParticleAnimator : Component { public bool autodestruct; }

	/// <summary>Which layers an emitter's particles collide with (all unless set).</summary>
	public class WorldParticleCollider : Component
	{
		public LayerMask collidesWith = -1;
	}
}
