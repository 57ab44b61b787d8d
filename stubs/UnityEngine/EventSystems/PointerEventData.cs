// Stand-in of UnityEngine.EventSystems.BaseEventData and PointerEventData: the data a pointer
// handler receives. The host or a test fills in what the touch would have given.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		protected EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public Camera pressEventCamera { get; set; }
	}
}
