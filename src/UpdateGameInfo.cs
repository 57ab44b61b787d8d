/*
 * Shows the update notes once per app version, outside the tutorial and only when PanelBeta is
 * nonzero. It pauses LoadGame's time and stores the version, so the panel stays shut until the
 * version changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateGameInfo : MonoBehaviour {
	public GameObject panel;
	[SerializeField]
	Text _text, textLabel;
	[SerializeField]
	ScrollRect scroll;
	[System.Serializable]
	public class Info {
		public string name;
		[TextArea(40, 5)]
		public string updateInfo;
	}
	[SerializeField]
	Info[] info;
	public void Set () {
		if (PlayerSave.GetInt("PanelBeta", false) == 0) {
			return;
		}
		if (Application.version != PlayerSave.GetString("AplicationVersion", false) && !EnterName.tutorial) {
			GetComponent<LoadGame>().StopTime();
			textLabel.text = LocalizationManager.GetWord("UpdateLabel") + " " + Application.version;
			panel.SetActive(true);
			_text.text = info[LangToNum()].updateInfo;
			PlayerSave.SetString("AplicationVersion", Application.version, true);
			scroll.verticalNormalizedPosition = 1;
		}
	}
	public void StartTime() {
		GetComponent<LoadGame>().StartTime();
	}
	/// <summary>
	/// Returns 1 for Russian and 0 for any other system language, so info needs at least two
	/// entries.
	/// </summary>
	int LangToNum() {
		int n = -1;
		if (Application.systemLanguage.ToString () != "English") {
			n = 0;
		}
		// Английский язык
		if (Application.systemLanguage.ToString() == "English") {
			n = 0;
		}
		// Русский язык
		if (Application.systemLanguage.ToString() == "Russian") {
			n = 1;
		}
		return n;
	}
}
