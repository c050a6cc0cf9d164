// Stand-in for Unity's physics (Unity engine): rigidbodies moved by velocity, box colliders, enter messages when boxes start to overlap, raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f;
		public bool isKinematic, useGravity = true;
		[NonSerialized] internal Vector3 pending;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force *= Time.fixedDeltaTime;
			pending += force;
		}
		/// <summary>
		/// Sets the rotation at once, while Unity applies MoveRotation during the next physics
		/// step.
		/// </summary>
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody { get { for (var t = transform; t != null; t = t.parent) foreach (var c in t.gameObject.comps) if (c is Rigidbody r) return r; return null; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				var t = transform;
				var r = t.rotation; var h = Vector3.Scale(size, t.lossyScale) * 0.5f;
				var e = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
				if (r.x != 0 || r.y != 0 || r.z != 0)
				{
					Vector3 x = r * new Vector3(h.x, 0, 0), y = r * new Vector3(0, h.y, 0), z = r * new Vector3(0, 0, h.z);
					e = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
				}
				return new Bounds(t.TransformPoint(center), e * 2);
			}
		}
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point, normal;
		public float distance;
		public Transform transform { get { var rb = collider.attachedRigidbody; return rb != null ? rb.transform : collider.transform; } }
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Opponent", "Ramp", "Shot" };
		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
		/// <summary>
		/// Layer names come from a fixed list here, while Unity reads them from the project's layer
		/// settings.
		/// </summary>
		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
	}

	public static class Physics
	{
		static HashSet<(int, int)> touching = new HashSet<(int, int)>();
		static Dictionary<Collider, Bounds> last = new Dictionary<Collider, Bounds>();
		static readonly bool[,] ignored = new bool[32, 32];

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { ignored[layer1, layer2] = ignored[layer2, layer1] = ignore; }

		internal static void Reset() { touching.Clear(); last.Clear(); }

		static List<T> Live<T>(List<T> l) where T : Component { return l.FindAll(c => !c.go.asset && c.go.activeInHierarchy); }

		static float C(Vector3 v, int k) { return k == 0 ? v.x : k == 1 ? v.y : v.z; }
		static float Mid(Bounds a, Bounds b, int k) { return (Math.Max(C(a.min, k), C(b.min, k)) + Math.Min(C(a.max, k), C(b.max, k))) / 2; }
		static float Pen(Bounds a, Bounds b, int k) { return Math.Min(C(a.max, k), C(b.max, k)) - Math.Max(C(a.min, k), C(b.min, k)); }

		internal static void Step(float dt)
		{
			foreach (var rb in Live(Engine.bodies))
			{
				// Gravity is a fixed (0, -9.81, 0) and no drag is applied, whereas Unity uses
				// Physics.gravity (this value by default) and the body's drag.
				if (!rb.isKinematic) { rb.velocity += rb.pending + (rb.useGravity ? new Vector3(0, -9.81f * dt, 0) : Vector3.zero); rb.transform.position += rb.velocity * dt; }
				rb.pending = Vector3.zero;
			}
			var cols = Live(Engine.colliders).FindAll(c => c.enabled);
			var box = cols.ConvertAll(c => c.bounds);
			var body = cols.ConvertAll(c => c.attachedRigidbody);
			var lo = box.ConvertAll(b => b.min); var hi = box.ConvertAll(b => b.max);
			var now = new HashSet<(int, int)>();
			for (int i = 0; i < cols.Count; i++)
				if ((object)body[i] != null)
					for (int j = 0; j < cols.Count; j++)
					{
						// Only enter messages are sent and overlapping bodies are never pushed
						// apart, unlike Unity, which resolves contacts between solid bodies and
						// also sends stay and exit messages.
						if (i == j || (object)body[j] != null && cols[j].id < cols[i].id || (object)body[i] == body[j] || ignored[cols[i].gameObject.layer, cols[j].gameObject.layer]) continue;
						if (lo[i].z >= hi[j].z || lo[j].z >= hi[i].z || lo[i].x >= hi[j].x || lo[j].x >= hi[i].x || lo[i].y >= hi[j].y || lo[j].y >= hi[i].y) continue;
						Bounds ba = box[i], bb = box[j];
						Collider a = cols[i], b = cols[j];
						var key = (Math.Min(a.id, b.id), Math.Max(a.id, b.id));
						now.Add(key);
						if (touching.Contains(key)) continue;
						bool trigger = a.isTrigger || b.isTrigger;
						if (!trigger && body[i].isKinematic && (body[j] == null || body[j].isKinematic)) continue;
						if (trigger) { Send(a, body[i], "OnTriggerEnter", b); Send(b, body[j], "OnTriggerEnter", a); continue; }
						bool had = last.TryGetValue(a, out var pa) & last.TryGetValue(b, out var pb);
						if (!had) { pa = ba; pb = bb; }
						int axis = -1;
						for (int k = 0; k < 3; k++) if (Pen(pa, pb, k) <= 0 && (axis < 0 || Pen(ba, bb, k) < Pen(ba, bb, axis))) axis = k;
						if (axis < 0) { pa = ba; pb = bb; axis = 0; for (int k = 1; k < 3; k++) if (Pen(ba, bb, k) < Pen(ba, bb, axis)) axis = k; }
						float s = C(pa.center, axis) >= C(pb.center, axis) ? 1 : -1;
						var n = new Vector3(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0);
						// Reports a single contact at the centre of the overlap box with an
						// axis-aligned normal, where Unity computes contacts from the real
						// collider shapes.
						var p = new Vector3(Mid(ba, bb, 0), Mid(ba, bb, 1), Mid(ba, bb, 2));
						Send(a, body[i], "OnCollisionEnter", new Collision { collider = b, contacts = new[] { new ContactPoint { point = p, normal = n } } });
						Send(b, body[j], "OnCollisionEnter", new Collision { collider = a, contacts = new[] { new ContactPoint { point = p, normal = -n } } });
					}
			touching = now;
			last = new Dictionary<Collider, Bounds>();
			for (int i = 0; i < cols.Count; i++) last[cols[i]] = box[i];
		}

		static void Send(Collider c, Rigidbody rb, string message, object arg)
		{
			var targets = new List<GameObject> { c.gameObject };
			if (rb != null && rb.gameObject != c.gameObject) targets.Add(rb.gameObject);
			foreach (var g in targets) foreach (var mb in g.GetComponents<MonoBehaviour>()) if (mb.awoken) Engine.Call(mb, message, arg);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			var d = direction.normalized;
			float best = maxDistance;
			// Tests each collider's world-aligned bounds box, unlike Unity, which tests the
			// collider's actual shape.
			foreach (var c in Live(Engine.colliders).FindAll(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
			{
				var b = c.bounds;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				int axis = 0;
				for (int k = 0; k < 3; k++)
				{
					float o = C(origin, k), dk = C(d, k), lo = C(b.min, k), hi = C(b.max, k);
					if (dk == 0) { if (o < lo || o > hi) tmin = float.PositiveInfinity; continue; }
					float t1 = (lo - o) / dk, t2 = (hi - o) / dk;
					if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
					if (t1 > tmin) { tmin = t1; axis = k; }
					tmax = Math.Min(tmax, t2);
				}
				if (tmin < 0 || tmin > tmax || tmin > best) continue;
				best = tmin;
				float s = C(d, axis) > 0 ? -1 : 1;
				hitInfo = new RaycastHit { collider = c, distance = tmin, point = origin + d * tmin, normal = new Vector3(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0) };
			}
			return hitInfo.collider != null;
		}
	}
}
