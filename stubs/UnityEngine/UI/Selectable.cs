// Stand-in of UnityEngine.UI's Selectable, Button, Toggle and Slider. A click is
// onClick.Invoke(), done by the host or a test; setting a toggle or slider raises its
// onValueChanged when the value changes, as in Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		/// <summary>The part a scene's prefab always wires (a label, a caption): on blank scene
		/// content it is a blank child; on objects the code made it stays unset.</summary>
		internal T BlankPart<T>(string childName) where T : Component
		{
			return gameObject != null && gameObject.placeholder ? transform.Find(childName).GetComponent<T>() : null;
		}
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public float value { get { return m_Value; } set { Set(value); } }

		void Set(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == v) return;
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}
	}
}
