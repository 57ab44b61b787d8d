using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The one modal message box of the game (prefab UI/PanelOk, kept across scenes): a text, a
/// Yes/OK button and a No/close button with optional callbacks and labels, or a busy spinner
/// while a server reply is awaited. A button with a callback runs only the callback; the
/// callback closes the panel when it wants to. Without callbacks the OK button closes it.
/// </summary>
public static class PanelOk
{
	static GameObject panel;
	public static string text = string.Empty;

	public static bool isOpen
	{
		get { return panel != null && panel.activeSelf; }
	}

	public static GameObject Panel()
	{
		if (panel == null)
		{
			panel = Object.Instantiate(RuntimeResources.Load("UI/PanelOk"));
			panel.name = "PanelOk";
			Object.DontDestroyOnLoad(panel);
		}
		return panel;
	}

	public static void Open(string text)
	{
		Open(text, false, null, null, string.Empty, string.Empty);
	}

	public static void Open(string text, bool waiting)
	{
		Open(text, waiting, null, null, string.Empty, string.Empty);
	}

	public static void Open(string text, UnityAction ok, UnityAction close)
	{
		Open(text, false, ok, close, string.Empty, string.Empty);
	}

	public static void Open(string text, bool waiting, UnityAction yes, UnityAction no, string yesLabel)
	{
		Open(text, waiting, yes, no, yesLabel, string.Empty);
	}

	public static void Open(string text, bool waiting, UnityAction yes, UnityAction no, string yesLabel, string noLabel)
	{
		GameObject p = Panel();
		p.SetActive(true);
		p.transform.SetAsLastSibling();
		PanelOk.text = text;
		p.transform.Find("Text").GetComponent<Text>().text = text;
		p.transform.Find("Load").gameObject.SetActive(waiting);
		SetButton(p.transform.Find("ButtonYes"), !waiting, yes ?? Close, yesLabel);
		SetButton(p.transform.Find("ButtonNo"), !waiting && no != null, no, noLabel);
	}

	static void SetButton(Transform button, bool active, UnityAction action, string label)
	{
		button.gameObject.SetActive(active);
		Button b = button.GetComponent<Button>();
		b.onClick.RemoveAllListeners();
		if (action != null)
		{
			b.onClick.AddListener(action);
		}
		if (label != string.Empty)
		{
			button.Find("Text").GetComponent<Text>().text = label;
		}
	}

	public static void Close()
	{
		if (panel != null)
		{
			panel.SetActive(false);
		}
	}
}
