// Stand-in for Unity's 2D and 3D physics: circle and box colliders in world space, rays, and rigidbodies moved by gravity and forces each fixed step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		/// <summary>
		/// Every shape gives a square of side twice its extent and zero depth, so a box's bounds
		/// span its half diagonal, whereas Unity returns the shape's own axis-aligned box.
		/// </summary>
		public Bounds bounds { get { Vector2 c = Center; float r = Extent; return new Bounds(c, new Vector3(r * 2, r * 2, 0)); } }
		internal Vector2 Center { get { return transform.TransformPoint(offset); } }
		internal virtual float Extent { get { return 0; } }
		/// <summary>Distance along the ray to the shape's edge, or -1.</summary>
		internal virtual float Intersect(Vector2 o, Vector2 d, out Vector2 normal) { normal = Vector2.zero; return -1; }
		internal virtual bool Contains(Vector2 p) { return false; }
		public bool OverlapPoint(Vector2 p) { return Contains(p); }
	}
	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
		internal override float Extent { get { return WorldRadius; } }
		internal override bool Contains(Vector2 p) { return (p - Center).sqrMagnitude <= WorldRadius * WorldRadius; }
		internal override float Intersect(Vector2 o, Vector2 d, out Vector2 normal) {
			normal = Vector2.zero;
			Vector2 c = Center; float r = WorldRadius;
			Vector2 m = o - c;
			float b = Vector2.Dot(m, d), cc = m.sqrMagnitude - r * r;
			if(cc <= 0) { normal = -d; return 0; }
			if(b > 0) return -1;
			float disc = b * b - cc;
			if(disc < 0) return -1;
			float t = -b - (float)Math.Sqrt(disc);
			normal = (o + d * t - c).normalized;
			return t;
		}
	}
	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;
		Vector2 Half { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
		internal override float Extent { get { return Half.magnitude; } }
		Vector2 ToLocal(Vector2 p) { return Quaternion.Inverse(transform.rotation) * (Vector3)(p - Center); }
		internal override bool Contains(Vector2 p) { Vector2 l = ToLocal(p), h = Half; return Math.Abs(l.x) <= h.x && Math.Abs(l.y) <= h.y; }
		internal override float Intersect(Vector2 o, Vector2 d, out Vector2 normal) {
			normal = Vector2.zero;
			Vector2 lo = ToLocal(o), ld = Quaternion.Inverse(transform.rotation) * (Vector3)d, h = Half;
			if(Math.Abs(lo.x) <= h.x && Math.Abs(lo.y) <= h.y) { normal = -d; return 0; }
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0; float sign = 0;
			for(int i = 0; i < 2; i++) {
				float oi = lo[i], di = ld[i], hi = h[i];
				if(Math.Abs(di) < 1e-8f) { if(Math.Abs(oi) > hi) return -1; continue; }
				float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
				float s = -1;
				if(t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1; }
				if(t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if(t2 < tmax) tmax = t2;
				if(tmin > tmax) return -1;
			}
			if(tmin < 0) return -1;
			Vector2 ln = axis == 0 ? new Vector2(sign, 0) : new Vector2(0, sign);
			normal = transform.rotation * (Vector3)ln;
			return tmin;
		}
	}

	public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
	[Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }
	public enum ForceMode2D { Force = 0, Impulse = 1 }
	public class Rigidbody2D : Component {
		public float mass = 1, gravityScale = 1, drag, angularDrag = 0.05f, angularVelocity, rotation;
		public Vector2 velocity;
		public bool simulated = true, isKinematic, freezeRotation;
		public RigidbodyType2D bodyType;
		public RigidbodyConstraints2D constraints;
		internal Vector2 _force;
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public void AddForce(Vector2 f) { AddForce(f, ForceMode2D.Force); }
		public void AddForce(Vector2 f, ForceMode2D mode) { if(mode == ForceMode2D.Impulse) velocity += f / mass; else _force += f; }
	}
	public class Joint2D : Behaviour {
		public Rigidbody2D connectedBody;
		public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }
	}
	public class AnchoredJoint2D : Joint2D { public Vector2 anchor, connectedAnchor; public bool autoConfigureConnectedAnchor = true; }
	public class DistanceJoint2D : AnchoredJoint2D { public float distance = 1; public bool autoConfigureDistance = true, maxDistanceOnly; }
	public class HingeJoint2D : AnchoredJoint2D { }

	public struct RaycastHit2D {
		public Vector2 point, normal, centroid;
		public float distance, fraction;
		public Collider2D collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
	}

	public static class Physics2D {
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector2 gravity = new Vector2(0, -9.81f);
		public static bool queriesHitTriggers = true;
		public static bool queriesStartInColliders = true;

		static IEnumerable<Collider2D> Colliders() {
			foreach(GameObject go in Engine.AllObjects()) {
				if(!go.activeInHierarchy) continue;
				foreach(Component c in go._components) if(c is Collider2D col && col.enabled && !col._destroyed) yield return col;
			}
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault(); }
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }
		/// <summary>Every collider on the mask that the ray meets within the distance, nearest first.</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) {
			Vector2 d = direction.normalized;
			var hits = new List<RaycastHit2D>();
			if(d == Vector2.zero) return hits.ToArray();
			foreach(Collider2D c in Colliders()) {
				if((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) continue;
				float t = c.Intersect(origin, d, out Vector2 n);
				if(t < 0 || t > distance || (t == 0 && !queriesStartInColliders)) continue;
				hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + d * t, normal = n, fraction = float.IsInfinity(distance) ? 0 : t / distance, centroid = origin + d * t });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static Collider2D OverlapPoint(Vector2 p) { return OverlapPoint(p, DefaultRaycastLayers); }
		public static Collider2D OverlapPoint(Vector2 p, int layerMask) { return Colliders().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Contains(p)); }
		public static Collider2D[] OverlapCircleAll(Vector2 p, float r) { return OverlapCircleAll(p, r, DefaultRaycastLayers); }
		public static Collider2D[] OverlapCircleAll(Vector2 p, float r, int layerMask) {
			// A collider counts when its center lies within r plus its extent, which treats a box
			// as a circle the size of its half diagonal, while Unity tests the actual shapes, so
			// results near box corners differ.
			return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (c.Contains(p) || (c.Center - p).magnitude <= r + c.Extent)).ToArray();
		}
		public static Collider2D OverlapCircle(Vector2 p, float r) { return OverlapCircleAll(p, r).FirstOrDefault(); }
		public static Collider2D OverlapCircle(Vector2 p, float r, int layerMask) { return OverlapCircleAll(p, r, layerMask).FirstOrDefault(); }
		/// <summary>
		/// Both overloads do nothing here, whereas in Unity they stop or restore collisions and
		/// contacts between the two colliders.
		/// </summary>
		public static void IgnoreCollision(Collider2D a, Collider2D b) { }
		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore) { }
		internal static bool Overlaps(Collider2D a, Collider2D b) {
			if(a is CircleCollider2D ca && b is CircleCollider2D cb) return (ca.Center - cb.Center).magnitude <= ca.WorldRadius + cb.WorldRadius;
			return b.Contains(a.Center) || a.Contains(b.Center) || (a.Center - b.Center).magnitude <= Math.Min(a.Extent, b.Extent);
		}

		/// <summary>Each jointed body hangs from its connected body along gravity: a hinge at its connected anchor's length, a distance joint at its distance.</summary>
		static void SolveJoints() {
			Vector2 down = gravity.sqrMagnitude > 0 ? gravity.normalized : Vector2.down;
			var joints = new List<Joint2D>();
			foreach(GameObject go in Engine.AllObjects())
				if(go.activeInHierarchy) foreach(Component c in go._components) if(c is Joint2D j && j.enabled && !j._destroyed && j.connectedBody != null && !j.connectedBody._destroyed) joints.Add(j);
			for(int pass = 0; pass < 6; pass++) {
				foreach(Joint2D j in joints) {
					float length;
					if(j is HingeJoint2D h) length = h.connectedAnchor.magnitude;
					else if(j is DistanceJoint2D d && j.GetComponent<HingeJoint2D>() == null) length = d.distance;
					else continue;
					Rigidbody2D body = j.GetComponent<Rigidbody2D>();
					Transform moved = body != null ? body.transform : j.transform;
					moved.position = (Vector3)(j.connectedBody.position + down * length) + new Vector3(0, 0, moved.position.z);
					if(body != null) body.velocity = Vector2.zero;
				}
			}
		}

		static readonly HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
		/// <summary>OnTriggerEnter2D/Exit2D to the scripts of both colliders when a trigger starts or stops overlapping another collider.</summary>
		static void CheckTriggers() {
			var all = Colliders().ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			foreach(Collider2D trigger in all.Where(c => c.isTrigger))
				foreach(Collider2D other in all)
					// A pair of two triggers is taken once, in the order of their ids.
					if(other.gameObject != trigger.gameObject && (!other.isTrigger || trigger._id < other._id) && Overlaps(trigger, other))
						now.Add(trigger._id < other._id ? (trigger, other) : (other, trigger));
			foreach(var pair in now) if(!_touching.Contains(pair)) Touch(pair, "OnTriggerEnter2D");
			// Pairs with a destroyed collider get no exit message here, while Unity 2D, with
			// callbacksOnDisable on by default, sends OnTriggerExit2D when a collider is destroyed
			// or disabled.
			foreach(var pair in _touching) if(!now.Contains(pair) && !pair.Item1._destroyed && !pair.Item2._destroyed) Touch(pair, "OnTriggerExit2D");
			_touching.Clear();
			_touching.UnionWith(now);
		}
		static void Touch((Collider2D a, Collider2D b) pair, string message) {
			foreach(MonoBehaviour mb in pair.a.GetComponents<MonoBehaviour>()) if(!pair.b._destroyed) Engine.Call(mb, message, pair.b, true);
			foreach(MonoBehaviour mb in pair.b.GetComponents<MonoBehaviour>()) if(!pair.a._destroyed) Engine.Call(mb, message, pair.a, true);
		}
		internal static void Reset() { _touching.Clear(); gravity = new Vector2(0, -9.81f); }

		/// <summary>
		/// Bodies move only under gravity, force and drag: no contact between non-trigger colliders
		/// is resolved and no OnCollision messages are sent, whereas Unity stops dynamic bodies at
		/// solid colliders and reports collisions.
		/// </summary>
		internal static void Simulate(float dt) {
			foreach(GameObject go in Engine.AllObjects()) {
				if(!go.activeInHierarchy) continue;
				Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
				if(rb == null || !rb.simulated || rb.isKinematic || rb.bodyType != RigidbodyType2D.Dynamic) continue;
				Vector2 v = rb.velocity + (gravity * rb.gravityScale + rb._force / rb.mass) * dt;
				rb._force = Vector2.zero;
				if(rb.drag > 0) v *= 1 / (1 + rb.drag * dt);
				if((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
				if((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
				rb.velocity = v;
				rb.transform.position += (Vector3)(v * dt);
				if((rb.constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && !rb.freezeRotation && rb.angularVelocity != 0) rb.transform.Rotate(0, 0, rb.angularVelocity * dt);
			}
			SolveJoints();
			CheckTriggers();
		}
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 o, Vector3 d) { origin = o; direction = d.normalized; }
		public Vector3 GetPoint(float t) { return origin + direction * t; }
	}
	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
	public class Collider : Behaviour {
		public bool isTrigger;
		internal virtual float Intersect(Ray r) { return -1; }
	}
	public class SphereCollider : Collider {
		public float radius = 0.5f;
		public Vector3 center;
		internal override float Intersect(Ray r) {
			Vector3 c = transform.TransformPoint(center); Vector3 s = transform.lossyScale;
			float rad = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 m = r.origin - c; float b = Vector3.Dot(m, r.direction), cc = m.sqrMagnitude - rad * rad;
			if(cc > 0 && b > 0) return -1;
			float disc = b * b - cc;
			if(disc < 0) return -1;
			// A ray starting inside the sphere gets distance 0 here, while Unity's Physics.Raycast
			// does not detect colliders that contain the ray's origin.
			return Math.Max(0, -b - (float)Math.Sqrt(disc));
		}
	}
	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one, center;
		internal override float Intersect(Ray r) {
			Vector3 o = transform.InverseTransformPoint(r.origin) - center, d = transform.InverseTransformDirection(r.direction);
			Vector3 h = size * 0.5f;
			// Because tmin starts at 0, an origin inside the box likewise gives a hit at distance
			// 0, where Unity reports no hit.
			float tmin = 0, tmax = float.PositiveInfinity;
			for(int i = 0; i < 3; i++) {
				if(Math.Abs(d[i]) < 1e-8f) { if(Math.Abs(o[i]) > h[i]) return -1; continue; }
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
				if(tmin > tmax) return -1;
			}
			return tmin * transform.lossyScale.x;
		}
	}
	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
		/// <summary>The nearest sphere or box collider on the mask that the ray meets.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) {
			hit = new RaycastHit { distance = float.PositiveInfinity };
			foreach(GameObject go in Engine.AllObjects()) {
				if(!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach(Component c in go._components) {
					if(!(c is Collider col) || !col.enabled) continue;
					float t = col.Intersect(ray);
					// The normal here is always the reversed ray direction, whereas Unity's
					// RaycastHit.normal is the surface normal at the hit point.
					if(t >= 0 && t <= maxDistance && t < hit.distance) hit = new RaycastHit { collider = col, distance = t, point = ray.GetPoint(t), normal = -ray.direction };
				}
			}
			return hit.collider != null;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { return Raycast(new Ray(origin, direction), out hit, maxDistance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(new Ray(origin, direction), out hit); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(new Ray(origin, direction), out RaycastHit h, maxDistance); }
	}
}
