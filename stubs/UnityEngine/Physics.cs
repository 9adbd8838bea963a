// Part of the stand-in for the Unity engine: plain physics with axis-aligned boxes (rotation ignored).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		static List<string> added = new List<string>();
		public int value { get; set; }
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

		// Unity's builtin layers keep their numbers; each new name gets the next free layer from 8.
		public static int NameToLayer(string layerName)
		{
			int i = Array.IndexOf(builtin, layerName);
			if (i >= 0 || layerName == null) return layerName == null ? -1 : i;
			i = added.IndexOf(layerName);
			// An unknown name gets a new layer here, up to 24 of them, while Unity returns -1 for
			// any name not set up among the project's layers.
			if (i < 0 && added.Count < 24) { added.Add(layerName); i = added.Count - 1; }
			return i < 0 ? -1 : 8 + i;
		}

		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}

		internal static void ResetAll() { added.Clear(); }
	}

	/// <summary>
	/// This stub's Rigidbody is an empty marker. It only makes colliders on its object and below
	/// count as bodies for contact messages, while Unity's Rigidbody moves under gravity and
	/// forces.
	/// </summary>
	public class Rigidbody : Component { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual void Box(out Vector3 min, out Vector3 max) { min = max = transform.position; }

		internal static void Box(Transform t, Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
		{
			Vector3 s = t.lossyScale;
			s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			Vector3 c = t.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
			Vector3 h = new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) * 0.5f;
			min = c - h; max = c + h;
		}

		internal bool HasBody()
		{
			if (this is CharacterController) return true;
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.GetComponent<Rigidbody>() != null) return true;
			return false;
		}

		// true when this collider's object is o or lies below it
		internal bool Under(Transform o)
		{
			for (Transform t = transform; t != null; t = t.parent) if (t == o) return true;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = new Vector3(0, 0, 0);
		public Vector3 size = new Vector3(1, 1, 1);
		internal override void Box(out Vector3 min, out Vector3 max) { Box(transform, center, size, out min, out max); }
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f, height = 2f;
		public Vector3 center = new Vector3(0, 0, 0);
		const float skin = 0.001f;

		internal override void Box(out Vector3 min, out Vector3 max)
		{
			Box(transform, center, new Vector3(radius * 2, height, radius * 2), out min, out max);
		}

		// Moves axis by axis, stopping each axis short of solid colliders it did not already overlap
		// (so the controller slides along walls), then sends OnControllerColliderHit for each one met.
		public void Move(Vector3 motion)
		{
			// This Move returns nothing, while Unity's Move returns CollisionFlags. The box also
			// has no step offset or slope limit like Unity's capsule controller.
			Vector3 min, max;
			Box(out min, out max);
			var solids = new List<Physics.Shape>();
			foreach (Physics.Shape s in Physics.Shapes())
				if (!s.c.isTrigger && !s.c.Under(transform) && !Physics.Ignored(gameObject.layer, s.c.gameObject.layer)
					&& !Physics.Overlap(min, max, s.min, s.max)) solids.Add(s);
			var hits = new List<ControllerColliderHit>();
			Vector3 done = Vector3.zero;
			for (int a = 0; a < 3; a++)
			{
				float d = Physics.At(motion, a);
				if (d == 0) continue;
				Vector3 step = Physics.Axis(a) * d;
				var met = new List<Physics.Shape>();
				foreach (Physics.Shape s in solids)
				{
					if (!Physics.Overlap(Physics.Min(min, min + step), Physics.Max(max, max + step), s.min, s.max)) continue;
					float stop = d > 0 ? Math.Max(0, Physics.At(s.min, a) - Physics.At(max, a) - skin)
						: Math.Min(0, Physics.At(s.max, a) - Physics.At(min, a) + skin);
					if (Math.Abs(stop) < Math.Abs(d) - 1e-6f) { d = stop; met.Clear(); }
					if (Math.Abs(stop - d) <= 1e-6f) met.Add(s);
				}
				step = Physics.Axis(a) * d;
				min += step; max += step; done += step;
				foreach (Physics.Shape s in met)
				{
					Vector3 c = (min + max) * 0.5f, p = new Vector3(Mathf.Clamp(c.x, s.min.x, s.max.x), Mathf.Clamp(c.y, s.min.y, s.max.y), Mathf.Clamp(c.z, s.min.z, s.max.z));
					Vector3 n = Physics.Axis(a, Physics.At(motion, a) > 0 ? -1f : 1f);
					hits.Add(new ControllerColliderHit { collider = s.c, point = p, normal = n, moveDirection = motion.normalized });
				}
			}
			transform.position = transform.position + done;
			foreach (ControllerColliderHit h in hits)
				gameObject.SendMessageInternal("OnControllerColliderHit", h);
		}
	}

	public class ControllerColliderHit
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public ContactPoint[] contacts { get; internal set; }
	}

	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static readonly uint[] ignore = new uint[32];
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal struct Shape { public Collider c; public Vector3 min, max; public bool body; }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) return;
			if (ignore) { Physics.ignore[layer1] |= 1u << layer2; Physics.ignore[layer2] |= 1u << layer1; }
			else { Physics.ignore[layer1] &= ~(1u << layer2); Physics.ignore[layer2] &= ~(1u << layer1); }
		}

		internal static bool Ignored(int a, int b) { return (ignore[a & 31] & (1u << (b & 31))) != 0; }

		internal static void ResetAll() { Array.Clear(ignore, 0, 32); touching.Clear(); }

		internal static float At(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		internal static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		internal static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
		internal static Vector3 Axis(int i, float s = 1) { return new Vector3(i == 0 ? s : 0, i == 1 ? s : 0, i == 2 ? s : 0); }

		internal static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
		{
			return amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y && amin.z < bmax.z && amax.z > bmin.z;
		}

		// enabled colliders of active scene objects with their boxes
		internal static List<Shape> Shapes()
		{
			var l = new List<Shape>();
			foreach (GameObject go in EngineHost.SceneObjects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					if (!c.enabled) continue;
					Shape s = new Shape { c = c, body = c.HasBody() };
					c.Box(out s.min, out s.max);
					l.Add(s);
				}
			}
			return l;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			bool any = false;
			foreach (RaycastHit h in Cast(origin, 0, direction, maxDistance, layerMask))
				if (!any || h.distance < hitInfo.distance) { hitInfo = h; any = true; }
			return any;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, 0, direction, maxDistance, layerMask).ToArray();
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, radius, direction, maxDistance, layerMask).ToArray();
		}

		// Sweeps a sphere (taken as a cube of half side radius; radius 0 is a ray) against the boxes.
		// A ray starting inside a box does not hit it; a sphere overlapping a box at the start hits it
		// at distance 0 with point zero and normal against the sweep, as in Unity.
		static List<RaycastHit> Cast(Vector3 o, float radius, Vector3 dir, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			Vector3 d = dir.normalized;
			if (d.x == 0 && d.y == 0 && d.z == 0) return hits;
			Vector3 r = new Vector3(radius, radius, radius);
			foreach (Shape s in Shapes())
			{
				if ((layerMask & (1 << s.c.gameObject.layer)) == 0) continue;
				Vector3 mn = s.min - r, mx = s.max + r;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				int axis = -1; float sign = 0;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float oi = At(o, i), di = At(d, i), lo = At(mn, i), hi = At(mx, i);
					if (Math.Abs(di) < 1e-9f) { miss = oi < lo || oi > hi; continue; }
					float t1 = (lo - oi) / di, t2 = (hi - oi) / di, sg = -1;
					if (t1 > t2) { float x = t1; t1 = t2; t2 = x; sg = 1; }
					if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
					if (t2 < tmax) tmax = t2;
				}
				if (miss || tmin > tmax || tmax < 0) continue;
				if (tmin < 0 || axis < 0)
				{
					if (radius > 0) hits.Add(new RaycastHit { collider = s.c, distance = 0, point = Vector3.zero, normal = d * -1f });
					continue;
				}
				if (tmin > maxDistance) continue;
				Vector3 n = Axis(axis, sign);
				hits.Add(new RaycastHit { collider = s.c, distance = tmin, point = o + d * tmin - n * radius, normal = n });
			}
			return hits;
		}

		// Each fixed step: overlapping pairs (one side with a Rigidbody or CharacterController, layers
		// not ignored) get OnTriggerEnter when either is a trigger, else OnCollisionEnter and then
		// OnCollisionStay while they keep overlapping.
		internal static void FixedStep()
		{
			List<Shape> l = Shapes();
			var now = new HashSet<(Collider, Collider)>();
			var events = new List<(Shape, Shape, bool)>();
			for (int i = 0; i < l.Count; i++)
				for (int j = i + 1; j < l.Count; j++)
				{
					Shape a = l[i], b = l[j];
					if (a.c.Under(b.c.transform) || b.c.Under(a.c.transform)) continue;
					if (!a.body && !b.body) continue;
					if (Ignored(a.c.gameObject.layer, b.c.gameObject.layer)) continue;
					// Overlapping pairs are only reported here and never pushed apart, whereas
					// Unity's solver separates non-trigger colliders.
					if (!Overlap(a.min, a.max, b.min, b.max)) continue;
					now.Add((a.c, b.c));
					events.Add((a, b, touching.Contains((a.c, b.c)) || touching.Contains((b.c, a.c))));
				}
			touching = now;
			foreach (var (a, b, stay) in events)
			{
				if (a.c.isTrigger || b.c.isTrigger)
				{
					// This stub sends no OnTriggerStay and no Exit message of either kind, unlike
					// Unity, which also sends OnTriggerStay, OnTriggerExit and OnCollisionExit.
					if (stay) continue;
					Send(a.c, "OnTriggerEnter", b.c);
					Send(b.c, "OnTriggerEnter", a.c);
					continue;
				}
				// the axis of least push-out gives the face of b that a went into; n points from b to a
				int axis = 0; float best = float.PositiveInfinity, sg = 1;
				for (int i = 0; i < 3; i++)
				{
					float up = At(b.max, i) - At(a.min, i), down = At(a.max, i) - At(b.min, i);
					if (up < best) { best = up; axis = i; sg = 1; }
					if (down < best) { best = down; axis = i; sg = -1; }
				}
				Vector3 n = Axis(axis, sg);
				Vector3 p = (Max(a.min, b.min) + Min(a.max, b.max)) * 0.5f;
				float face = sg > 0 ? At(b.max, axis) : At(b.min, axis);
				p = new Vector3(axis == 0 ? face : p.x, axis == 1 ? face : p.y, axis == 2 ? face : p.z);
				string msg = stay ? "OnCollisionStay" : "OnCollisionEnter";
				Send(a.c, msg, Hit(a.c, b.c, p, n));
				Send(b.c, msg, Hit(b.c, a.c, p, Axis(axis, -sg)));
			}
		}

		static Collision Hit(Collider self, Collider other, Vector3 p, Vector3 n)
		{
			return new Collision { collider = other, contacts = new[] { new ContactPoint { point = p, normal = n, thisCollider = self, otherCollider = other } } };
		}

		static void Send(Collider to, string msg, object arg)
		{
			if (to != null && to.gameObject.activeInHierarchy) to.gameObject.SendMessageInternal(msg, arg);
		}
	}
}
