/*
 * Console menu panel. Open refreshes the daily quest UI, shows the panel and calls Active. Active
 * dims every button (0.4 alpha, not interactable) and sets its localized label. It then re-enables
 * buttons that have a key, except index 2, which needs an alliance ID. During the tutorial only
 * index 0 stays enabled. Start must cache the Button and "Text" child of each group before Active
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlConsoleMenu : MonoBehaviour
{
	public static ControlConsoleMenu instance;

	[SerializeField]
	private GameObject panelMenu;

	[SerializeField]
	private AlphaGroup[] groupButtons;

	private Button[] buttons;

	private Text[] nameButton;

	/// <summary>
	/// Indexed like groupButtons, so it needs at least as many entries. An empty key leaves the
	/// label blank and the button disabled.
	/// </summary>
	[SerializeField]
	private string[] nameKey;

	private void Awake()
    {
		instance = this;
	}

	private void Start()
	{
		buttons = new Button[groupButtons.Length];
		nameButton = new Text[groupButtons.Length];
		for (int i = 0; i < groupButtons.Length; i++)
		{
			buttons[i] = groupButtons[i].GetComponent<Button>();
			// Needs a direct child named "Text" with a Text component.
			nameButton[i] = groupButtons[i].transform.Find("Text").GetComponent<Text>();
		}
	}

	public void Active()
	{
		for (int i = 0; i < groupButtons.Length; i++)
		{
			buttons[i].interactable = false;
			groupButtons[i].SetAlpha(0.4f);
			nameButton[i].text = nameKey[i] != string.Empty ? LocalizationManager.GetWord(nameKey[i]) : string.Empty;
			// Index 2 is skipped here and enabled only by the alliance check below.
			if (nameKey[i] != string.Empty && i != 2 && nameKey[i] != string.Empty)
			{
				SetActive(i);
			}
		}
		if (NetworkAsync.Alliance.Alliance.AllianceID != string.Empty)
		{
			SetActive(2);
		}
		// Runs after the enabling steps, so it overrides them for every button but the first.
		if (TutorialMainMenu.instance.startTutorial)
		{
			for (int i = 0; i < groupButtons.Length; i++)
			{
				if (i != 0)
				{
					buttons[i].interactable = false;
					groupButtons[i].SetAlpha(0.4f);
				}
			}
		}
	}

	public void SetActive(int value)
	{
		buttons[value].interactable = true;
		groupButtons[value].SetAlpha(1);
	}

	public void Open()
	{
		DailyQuest.instance.SetUI();
		panelMenu.SetActive(true);
		Active();
		MainMenu.instance.DisableCamera(true);
		TutorialMainMenu.instance.OpenCC();
	}

	public void Click(int value)
	{
		AudioManager.Play("Button");
	}
}
