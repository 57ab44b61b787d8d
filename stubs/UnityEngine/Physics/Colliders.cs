// Stand-in of Unity's colliders (Collider, BoxCollider, SphereCollider, CapsuleCollider,
// MeshCollider, CharacterController). Each one is only its world bounds: the axis-aligned box
// around its shape, placed and scaled by the transform; Physics answers queries from these boxes.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public Rigidbody attachedRigidbody { get { return owner?.GetComponentInParent<Rigidbody>(); } }
		public Bounds bounds { get { return Physics.WorldBox(transform, Center, HalfSize(transform.lossyScale)); } }

		internal abstract Vector3 Center { get; }
		/// <summary>Half the size of the shape in world units, before the transform's rotation.</summary>
		internal abstract Vector3 HalfSize(Vector3 scale);

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }

		/// <summary>A capsule standing along the local Y axis (Unity's default direction).</summary>
		internal static Vector3 Capsule(float radius, float height, Vector3 scale)
		{
			scale = Abs(scale);
			float r = radius * Mathf.Max(scale.x, scale.z);
			return new Vector3(r, Mathf.Max(height * 0.5f * scale.y, r), r);
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Size = Vector3.one;
		[SerializeField] Vector3 m_Center;

		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		internal override Vector3 Center { get { return m_Center; } }
		internal override Vector3 HalfSize(Vector3 scale) { return Abs(Vector3.Scale(m_Size, scale)) * 0.5f; }
	}

	public class SphereCollider : Collider
	{
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] Vector3 m_Center;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		internal override Vector3 Center { get { return m_Center; } }

		internal override Vector3 HalfSize(Vector3 scale)
		{
			scale = Abs(scale);
			return Vector3.one * (m_Radius * Mathf.Max(scale.x, Mathf.Max(scale.y, scale.z)));
		}
	}

	public class CapsuleCollider : Collider
	{
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] float m_Height = 2f;
		[SerializeField] Vector3 m_Center;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		internal override Vector3 Center { get { return m_Center; } }
		internal override Vector3 HalfSize(Vector3 scale) { return Capsule(m_Radius, m_Height, scale); }
	}

	/// <summary>The mesh is not known here: it is taken as the unit cube of the transform.</summary>
	public class MeshCollider : Collider
	{
		internal override Vector3 Center { get { return Vector3.zero; } }
		internal override Vector3 HalfSize(Vector3 scale) { return Abs(scale) * 0.5f; }
	}

	/// <summary>Moves its transform as asked, axis by axis, stopping at the bounds of the solid
	/// (non-trigger) colliders in the way; it passes into triggers and out of what it already
	/// overlaps, and always stands on the ground.</summary>
	public class CharacterController : Collider
	{
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] float m_Height = 2f;
		[SerializeField] Vector3 m_Center;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public bool isGrounded { get { return true; } }
		internal override Vector3 Center { get { return m_Center; } }
		internal override Vector3 HalfSize(Vector3 scale) { return Capsule(m_Radius, m_Height, scale); }

		public void Move(Vector3 motion)
		{
			if (!enabled || !owner.activeInHierarchy)
			{
				Debug.LogError("CharacterController.Move called on inactive controller");
				return;
			}
			// The upright capsule's box, which turning about Y does not widen.
			Bounds own = new Bounds(transform.TransformPoint(m_Center), HalfSize(transform.lossyScale) * 2f);
			List<Bounds> solid = new List<Bounds>();
			foreach (Collider c in Physics.Colliders(~0))
				if (!c.isTrigger && !c.transform.IsChildOf(transform) && !Inside(own, c.bounds, 0)) solid.Add(c.bounds);
			for (int axis = 0; axis < 3; axis++)
			{
				float d = motion[axis];
				foreach (Bounds b in solid)
					if (Inside(own, b, axis + 1) && (b.center[axis] - own.center[axis]) * d > 0)
						d = d > 0 ? Mathf.Min(d, Mathf.Max(0f, b.min[axis] - own.max[axis])) : Mathf.Max(d, Mathf.Min(0f, b.max[axis] - own.min[axis]));
				motion[axis] = d;
				Vector3 step = Vector3.zero;
				step[axis] = d;
				own.center += step;
			}
			transform.position += motion;
		}

		/// <summary>Whether the boxes overlap by more than a hair on every axis but the one given
		/// (1 to 3; 0 for all).</summary>
		static bool Inside(Bounds a, Bounds b, int skip)
		{
			for (int i = 0; i < 3; i++)
				if (i != skip - 1 && (a.max[i] <= b.min[i] + 0.001f || b.max[i] <= a.min[i] + 0.001f)) return false;
			return true;
		}
	}
}
