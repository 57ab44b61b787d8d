// Stand-in of Unity's Rigidbody and SpringJoint. There are no dynamics: a body keeps its
// settings, and AddForce only changes the velocity it reports (mass 1, one fixed step).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		[SerializeField] bool m_IsKinematic;
		[SerializeField] float m_Drag;
		[SerializeField] float m_AngularDrag = 0.05f;
		Vector3 velocityValue;

		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public float drag { get { return m_Drag; } set { m_Drag = value; } }
		public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
		public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; } }

		public void AddForce(Vector3 force)
		{
			// The reported velocity changes at once in this stub, unlike Unity, where an added
			// force takes effect only at the next physics step.
			if (!m_IsKinematic) velocityValue += force * Time.fixedDeltaTime;
		}
	}

	public class SpringJoint : Component
	{
		[SerializeField] float m_Spring = 10f;
		[SerializeField] float m_Damper = 0.2f;
		[SerializeField] float m_MaxDistance;
		[SerializeField] Vector3 m_Anchor;
		[SerializeField] Rigidbody m_ConnectedBody;

		public float spring { get { return m_Spring; } set { m_Spring = value; } }
		public float damper { get { return m_Damper; } set { m_Damper = value; } }
		public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = value; } }
		public Vector3 anchor { get { return m_Anchor; } set { m_Anchor = value; } }
		public Rigidbody connectedBody { get { return m_ConnectedBody; } set { m_ConnectedBody = value; } }
	}
}
