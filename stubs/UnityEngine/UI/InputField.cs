// Stand-in of UnityEngine.UI.InputField: the text, its label and placeholder, and the
// onValidateInput hook, which each character set through `text` or typed (StandIn.Keyboard.Type,
// used by tests or the host) passes, as in Unity.
using System;
using UnityEngine.UI;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		[SerializeField] Text m_TextComponent;
		[SerializeField] Graphic m_Placeholder;
		[SerializeField] string m_Text = "";
		[NonSerialized] public OnValidateInput onValidateInput;

		public Text textComponent { get { return m_TextComponent ?? (m_TextComponent = BlankPart<Text>("Text")); } set { m_TextComponent = value; } }
		public Graphic placeholder { get { return m_Placeholder ?? (m_Placeholder = BlankPart<Text>("Placeholder")); } set { m_Placeholder = value; } }

		public string text
		{
			get { return m_Text; }
			set
			{
				m_Text = "";
				Add(value ?? "");
			}
		}

		internal void Append(string typed)
		{
			if (IsActive() && interactable) Add(typed);
		}

		void Add(string typed)
		{
			foreach (char typedChar in typed)
			{
				char c = onValidateInput != null ? onValidateInput(m_Text, m_Text.Length, typedChar) : typedChar;
				if (c != '\0') m_Text += c;
			}
			UpdateLabel();
		}

		void UpdateLabel()
		{
			if (textComponent != null) textComponent.text = m_Text;
			if (placeholder != null) placeholder.enabled = m_Text.Length == 0;
		}
	}
}

namespace StandIn
{
	/// <summary>The stand-in keyboard (not Unity API): types characters into an input field that
	/// is active and interactable, as a player would.</summary>
	public static class Keyboard
	{
		public static void Type(InputField field, string typed) { field.Append(typed); }
	}
}
