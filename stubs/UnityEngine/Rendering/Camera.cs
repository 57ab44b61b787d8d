// Stand-in of UnityEngine.Camera: nothing is drawn; the camera only maps between world and
// screen with a plain pinhole projection from its transform, 60 degrees of vertical field of
// view onto Screen.width x Screen.height.
using StandIn;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const float FieldOfView = 60f, NearClipPlane = 0.3f;
		[SerializeField] float m_FarClipPlane = 1000f;
		[SerializeField] RenderTexture m_TargetTexture;

		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

		/// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Object o in Engine.LiveObjects(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (!c.enabled) continue;
					if (c.CompareTag("MainCamera")) return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		/// <summary>Pixels per world unit at one unit in front of the camera.</summary>
		static float Focal { get { return Screen.height * 0.5f / (float)System.Math.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float f = Focal;
			return new Vector3(Screen.width * 0.5f + v.x * f / v.z, Screen.height * 0.5f + v.y * f / v.z, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float f = Focal;
			Vector3 v = new Vector3((position.x - Screen.width * 0.5f) * position.z / f, (position.y - Screen.height * 0.5f) * position.z / f, position.z);
			return transform.position + transform.rotation * v;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane));
			return new Ray(near, near - transform.position);
		}

		/// <summary>Nothing is drawn here, so a render leaves the target texture blank.</summary>
		public void Render() { }
	}
}
