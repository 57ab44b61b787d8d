// Stand-in of UnityEngine.Physics, RaycastHit and Collision. Queries answer from the colliders
// that exist (every enabled Collider on an active object) by their world bounds, honouring the
// layer mask; like Unity's default, they also hit triggers, and a ray that starts inside a
// collider does not hit it. Once a frame StandInStep finds the overlapping pairs and sends the
// trigger and collision messages; there are no dynamics.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }

		/// <summary>As in Unity: the transform of the hit collider's rigidbody, if it has one.</summary>
		public Transform transform
		{
			get
			{
				if (collider == null) return null;
				Rigidbody body = collider.attachedRigidbody;
				return body != null ? body.transform : collider.transform;
			}
		}
	}

	public class Collision
	{
		internal Collision(Collider other) { collider = other; }

		public Collider collider { get; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		class Contact
		{
			public Collider a, b;
			public bool trigger, entered;
		}

		static Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Cast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Cast(new Ray(origin, direction), out _, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(ray, out hitInfo, maxDistance, layerMask); }
		public static bool Linecast(Vector3 start, Vector3 end) { return Linecast(start, end, out _, DefaultRaycastLayers); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { return Cast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask); }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders(layerMask))
				if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
			return found.ToArray();
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
		{
			Bounds box = Box(center, orientation, halfExtents);
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders(layerMask))
				if (c.bounds.Intersects(box)) found.Add(c);
			return found.ToArray();
		}

		static bool Cast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			if (ray.direction == Vector3.zero) return false;
			foreach (Collider c in Colliders(layerMask))
			{
				if (!c.bounds.IntersectRay(ray, out float d) || d < 0f || d > maxDistance || (hit && d >= hitInfo.distance)) continue;
				hit = true;
				hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
			}
			return hit;
		}

		internal static List<Collider> Colliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Engine.LiveObjects(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
			}
			return list;
		}

		/// <summary>The axis-aligned box around a box of the given half size, placed and turned by
		/// the transform (Collider.bounds, Renderer.bounds).</summary>
		internal static Bounds WorldBox(Transform t, Vector3 localCenter, Vector3 halfSize)
		{
			return Box(t.TransformPoint(localCenter), t.rotation, halfSize);
		}

		static Bounds Box(Vector3 center, Quaternion rotation, Vector3 half)
		{
			Vector3 x = Collider.Abs(rotation * new Vector3(half.x, 0f, 0f));
			Vector3 y = Collider.Abs(rotation * new Vector3(0f, half.y, 0f));
			Vector3 z = Collider.Abs(rotation * new Vector3(0f, 0f, half.z));
			return new Bounds(center, (x + y + z) * 2f);
		}

		/// <summary>Called by the frame loop after FixedUpdate. A pair touches when the bounds of
		/// two colliders of different bodies overlap. With a trigger in it, both sides get
		/// OnTriggerEnter once, OnTriggerStay on the later frames and OnTriggerExit when they part
		/// or one is disabled, deactivated or destroyed. Without one, both get OnCollisionEnter
		/// once, when one side is a non-kinematic Rigidbody (as in Unity; a CharacterController
		/// sends none), unless an earlier message of the step disabled one of the two colliders
		/// (a trap that went off on one of the hero's capsules). Messages also go to the object of
		/// a collider's Rigidbody on a parent.</summary>
		internal static void StandInStep()
		{
			List<Collider> all = Colliders(~0);
			Bounds[] bounds = new Bounds[all.Count];
			Rigidbody[] bodies = new Rigidbody[all.Count];
			for (int i = 0; i < all.Count; i++)
			{
				bounds[i] = all[i].bounds;
				bodies[i] = all[i].attachedRigidbody;
			}
			Dictionary<(int, int), Contact> now = new Dictionary<(int, int), Contact>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || (bodies[i] != null && bodies[i] == bodies[j]) || !bounds[i].Intersects(bounds[j])) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !Dynamic(bodies[i]) && !Dynamic(bodies[j])) continue;
					(int, int) key = a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());
					now[key] = contacts.TryGetValue(key, out Contact old) ? old : new Contact { a = a, b = b, trigger = trigger };
				}
			Dictionary<(int, int), Contact> before = contacts;
			contacts = now;
			foreach (KeyValuePair<(int, int), Contact> pair in before)
				if (pair.Value.trigger && !now.ContainsKey(pair.Key)) Both(pair.Value, "OnTriggerExit");
			foreach (Contact c in now.Values)
			{
				if (c.trigger) Both(c, c.entered ? "OnTriggerStay" : "OnTriggerEnter");
				else if (!c.entered && c.a.enabled && c.b.enabled) Both(c, "OnCollisionEnter");
				c.entered = true;
			}
		}

		static bool Dynamic(Rigidbody body) { return body != null && !body.isKinematic; }

		static void Both(Contact c, string message)
		{
			Send(c.a, c.b, message);
			Send(c.b, c.a, message);
		}

		static void Send(Collider self, Collider other, string message)
		{
			GameObject go = self.gameObject;
			if (go == null) return;
			object arg = message == "OnCollisionEnter" ? new Collision(other) : other;
			Engine.Message(go, message, arg);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != go) Engine.Message(body.gameObject, message, arg);
		}
	}
}
