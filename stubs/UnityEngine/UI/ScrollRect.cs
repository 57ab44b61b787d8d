// Stand-in of UnityEngine.UI.ScrollRect: the scroll position, kept as a normalized position
// (a blank list starts at the top left), and onValueChanged, raised when the position changes.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public float horizontalNormalizedPosition { get { return m_NormalizedPosition.x; } set { SetPosition(new Vector2(value, m_NormalizedPosition.y)); } }
		public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { SetPosition(new Vector2(m_NormalizedPosition.x, value)); } }

		void SetPosition(Vector2 position)
		{
			if (position == m_NormalizedPosition) return;
			m_NormalizedPosition = position;
			m_OnValueChanged.Invoke(position);
		}
	}
}
