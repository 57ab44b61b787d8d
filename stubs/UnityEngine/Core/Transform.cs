// Stand-in of UnityEngine.Transform and RectTransform: a real hierarchy with local and world
// position, rotation and scale. Every GameObject gets a RectTransform, so UI code that asks for
// one always finds it. A placeholder answers Find(name) with a blank child.
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_LocalScale;
				for (Transform p = parentValue; p != null; p = p.parentValue) s = Vector3.Scale(s, p.m_LocalScale);
				return s;
			}
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? m_LocalRotation : parentValue.rotation * m_LocalRotation; }
			set { m_LocalRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 position
		{
			get { return parentValue == null ? m_LocalPosition : parentValue.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentValue != null) t = t.parentValue;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
		public int GetSiblingIndex() { return parentValue == null ? 0 : parentValue.children.IndexOf(this); }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentValue) return;
			bool wasActive = owner.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			parentValue?.children.Remove(this);
			parentValue = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			if (p != null && p.owner.keep) owner.keep = true;
			bool nowActive = owner.activeInHierarchy;
			if (wasActive != nowActive) Engine.ActivationChanged(owner, nowActive);
		}

		public void SetSiblingIndex(int index)
		{
			if (parentValue == null) return;
			parentValue.children.Remove(this);
			parentValue.children.Insert(Mathf.Clamp(index, 0, parentValue.children.Count), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.owner.name == part) { next = c; break; }
				if (next == null)
				{
					if (!t.owner.placeholder || t.owner.destroyed) return null;
					next = Engine.Placeholder(part, t, true, t.owner.asset).transform;
				}
				t = next;
			}
			return t;
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public void LookAt(Transform target) { LookAt(target.position); }

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentValue)
				if (t == p) return true;
			return false;
		}
	}

	public sealed class RectTransform : Transform
	{
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
		public Rect rect { get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); } }

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
			set
			{
				Vector2 max = offsetMax;
				m_SizeDelta = max - value;
				anchoredPosition = value + Vector2.Scale(m_SizeDelta, m_Pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
			set
			{
				Vector2 min = offsetMin;
				m_SizeDelta = value - min;
				anchoredPosition = min + Vector2.Scale(m_SizeDelta, m_Pivot);
			}
		}

		public void GetWorldCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
		}
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(screenPoint);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
		{
			Vector2 p = rect.InverseTransformPoint(screenPoint);
			return rect.rect.Contains(p);
		}
	}
}
