// Stand-in of Unity's colliders (Collider, BoxCollider, SphereCollider, CapsuleCollider,
// MeshCollider, CharacterController). Each one is only its world bounds: the axis-aligned box
// around its shape, placed and scaled by the transform; Physics answers queries from these boxes.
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

	/// <summary>Moves its transform as asked, without collision, and always stands on the ground.</summary>
	public class CharacterController : Collider
	{
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] float m_Height = 2f;
		[SerializeField] Vector3 m_Center;

		public bool isGrounded { get { return true; } }
		internal override Vector3 Center { get { return m_Center; } }
		internal override Vector3 HalfSize(Vector3 scale) { return Capsule(m_Radius, m_Height, scale); }

		public void Move(Vector3 motion)
		{
			if (enabled && owner.activeInHierarchy) transform.position += motion;
			else Debug.LogError("CharacterController.Move called on inactive controller");
		}
	}
}
