// Stand-in of UnityEngine.EventSystems.UIBehaviour (the base of every UI component) and
// EventSystem (the scene's input module holder; the last enabled one is current).
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		protected override void OnEnable() { current = this; }
		protected override void OnDisable() { if (current == this) current = null; }
	}
}
