// Stand-in of Unity's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, LineRenderer,
// TrailRenderer) and the legacy Projector. Nothing is drawn: they keep their settings and
// materials, and `material` makes the renderer's own copy on first use as Unity does.
using System;

namespace UnityEngine
{
	public abstract class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		[SerializeField] Transform m_ProbeAnchor;
		bool instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>Every camera sees everything here, so a renderer is visible while it is drawn at all.</summary>
		public bool isVisible { get { return m_Enabled && owner.activeInHierarchy; } }
		public Transform probeAnchor { get { return m_ProbeAnchor; } set { m_ProbeAnchor = value; } }
		/// <summary>The mesh is not known: it is taken as the unit cube of the transform.</summary>
		public Bounds bounds { get { return Physics.WorldBox(transform, Vector3.zero, Collider.Abs(transform.lossyScale) * 0.5f); } }

		/// <summary>A renderer without a material (blank content) has Unity's default one.</summary>
		public Material sharedMaterial
		{
			get
			{
				if (m_Material == null) m_Material = new Material { name = "Default-Material" };
				return m_Material;
			}
			set
			{
				m_Material = value;
				instanced = false;
			}
		}

		public Material material
		{
			get
			{
				if (!instanced)
				{
					Material shared = sharedMaterial;
					m_Material = new Material(shared) { name = shared.name + " (Instance)" };
					instanced = true;
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				instanced = true;
			}
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		[SerializeField] Vector3[] m_Positions = { Vector3.zero, Vector3.forward };

		public int positionCount { get { return m_Positions.Length; } set { Array.Resize(ref m_Positions, Mathf.Max(0, value)); } }
		public Vector3 GetPosition(int index) { return m_Positions[index]; }

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= 0 && index < m_Positions.Length) m_Positions[index] = position;
			else Debug.LogError("LineRenderer.SetPosition index out of bounds!");
		}
	}

	public class Projector : Behaviour
	{
		[SerializeField] float m_OrthographicSize = 10f;
		[SerializeField] float m_FarClipPlane = 100f;
		[SerializeField] int m_IgnoreLayers;
		[SerializeField] Material m_Material;

		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public int ignoreLayers { get { return m_IgnoreLayers; } set { m_IgnoreLayers = value; } }
		public Material material { get { return m_Material; } set { m_Material = value; } }
	}
}
