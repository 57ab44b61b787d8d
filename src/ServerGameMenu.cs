/*
 * Drives the server menu panel. Start caches each button group's Button and child "Text" label,
 * and Open fills the panel for one base id. Active resets every button to dimmed and disabled,
 * then enables buttons according to the saved tutorial flag. Rename edits the base name kept by
 * BaseSaveControl.
 */
using UnityEngine;
using UnityEngine.UI;
using BaseSaveSystem;

public class ServerGameMenu : MonoBehaviour {
    public static ServerGameMenu instance;
    [SerializeField]
    GameObject panelMenu;
    [SerializeField]
    CanvasGroup[] groupButtons;
    Button[] buttons;
    Text[] nameButton;
    [SerializeField]
    string[] nameKey;
    [SerializeField]
    InventoryArray inventaryArray;
	[SerializeField]
	GameObject panelRename;
	[SerializeField]
	InputField input;
	[SerializeField]
	Text nameServer;
	string id;
    void Awake () {
        instance = this;
    }
	void Start () {
        // nameKey is indexed in parallel with groupButtons, so it must have at least as many
        // entries.
        buttons = new Button[groupButtons.Length];
        nameButton = new Text[groupButtons.Length];
        for (int i = 0; i < groupButtons.Length; i++){
            buttons[i] = groupButtons[i].GetComponent<Button>();
			nameButton[i] = groupButtons [i].transform.Find ("Text").GetComponent<Text> ();
        }
    }
    public void Active(){
        for (int i = 0; i < groupButtons.Length; i++){
            buttons[i].interactable = false;
            groupButtons[i].alpha = 0.4f;
			// An empty key leaves the button blank and keeps it disabled.
			nameButton [i].text = nameKey [i] != string.Empty ? LocalizationManager.GetWord (nameKey [i]) : string.Empty;
			if (nameKey[i] != string.Empty && PlayerSave.GetInt ("TutorialM_OpenServer") == 1) {
				SetActive (i);
			}
        }
		// While the tutorial flag is 0, only the first button is usable.
		if (PlayerSave.GetInt ("TutorialM_OpenServer") == 0) {
			SetActive (0);
		}
    }
    public void SetActive(int value){
        buttons[value].interactable = true;
        groupButtons[value].alpha = 1;
    }
    public void Open(ObjBase objBase) {
        panelMenu.SetActive(true);
        // Active runs before id is set. It does not use id.
        Active();
		id = objBase.id;
        // The inventory name is keyed by the base id, so each base keeps separate storage.
        inventaryArray.nameInventary = "InventaryServer_" + id;
        inventaryArray.WordName = BaseSaveControl.GetName(id);
		nameServer.text = BaseSaveControl.GetName (id);
        MainMenu.instance.DisableCamera(true);
        MiningCrypto.instance.Open();
		TutorialMainMenu.instance.OpenServer ();
    }
    public void Click(int value) {
        AudioManager.Play("Button");
    }
	public void OpenRename(){
		// Renaming is refused until the server tutorial flag is set.
		if (PlayerSave.GetInt ("TutorialM_OpenServer") == 0) {
			return;
		}
		panelRename.SetActive (true);
		input.text = BaseSaveControl.GetName (id);
	}
	public void EndRename(){
		// The label is read back from storage after saving, so it shows whatever name
		// BaseSaveControl kept.
		BaseSaveControl.SetName (id, input.text);
		nameServer.text = BaseSaveControl.GetName (id);
	}
}
