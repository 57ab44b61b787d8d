/*
 * Offers to restore a cloud save. Check opens the prompt only when an id, the platform flag and a
 * timestamp are all present, and sets load while the prompt is pending. Restore requests that save
 * from the cloud. The Ok handlers clear load and restart LoadGame.Start; OkSave also writes the
 * file and records the platform id, and OkError skips the save.
 */
using UnityEngine;

public class RestoreSave : MonoBehaviour {
	public static RestoreSave instance;
	public bool load;
	public string idPlayer;
	void Awake() {
		instance = this;
	}
	public static void Check (string id, bool idPlatform, string time) {
		if (id != string.Empty && idPlatform == true && time.Length > 0) {
			instance.load = true;
			// time is a UTC timestamp string, shown in local time.
			LoadGame.instance.OpenPanel(LocalizationManager.GetWord("SaveHave") + UtcToTime.ToDate(double.Parse(time)).ToLocalTime() + System.Environment.NewLine + LocalizationManager.GetWord("LoadGame_0"), 5, string.Empty);
			instance.idPlayer = id;
		}
	}
	public void Restore () {
		PanelOk.Open(string.Empty, true);
		PlayerSaveCloud.LoadCloud(idPlayer, false);
	}
	public void RestoreAuto(string id) {
		PlayerSaveCloud.LoadCloud(id, true);
	}
	public void Continue() {
		load = false;
	}
	public void OkSave() {
		LoadGame.loadSave = true;
		PlayerSaveCloud.SaveFile();
		load = false;
		PlayerSave.SetString("idPlatform", LoadGame.device + GPGModule.GetId(), true);
		LoadGame.instance.StartCoroutine(LoadGame.instance.Start());
		PanelOk.Close();
	}
	public void OkSaveAuto() {
		LoadGame.loadSave = true;
		PlayerSaveCloud.SaveFile();
		load = false;
		LoadGame.instance.StartCoroutine(LoadGame.instance.Start());
	}
	public void OkError() {
		LoadGame.loadSave = true;
		load = false;
		LoadGame.instance.StartCoroutine(LoadGame.instance.Start());
		PanelOk.Close();
	}
}
