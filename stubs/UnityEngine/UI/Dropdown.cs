// Stand-in of UnityEngine.UI.Dropdown: its options, the chosen index (clamped to the options,
// ignored while there are none, as in Unity) and the caption showing the chosen option.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text = "";

			public string text { get { return m_Text; } set { m_Text = value; } }
		}

		[SerializeField] Text m_CaptionText;
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;

		public Text captionText { get { return m_CaptionText ?? (m_CaptionText = BlankPart<Text>("Label")); } set { m_CaptionText = value; } }
		public List<OptionData> options { get { return m_Options; } }

		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0) return;
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
				if (captionText != null) captionText.text = m_Options[m_Value].text ?? "";
			}
		}
	}
}
