/*
 * Find panel whose buttons move the follow camera to places in the base. Start caches each group's
 * Button and child "Text" label, which Active needs, so Start must run before Open. Open shows the
 * panel, and Active greys out all buttons and enables those whose target exists. Button indices
 * are fixed: 0 console, 1 laboratory, 3 nearest server, 4 drone base, 5 always enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuFind : MonoBehaviour {

    public static MenuFind instance;
    public GameObject panelFind;
    [SerializeField] AlphaGroup[] groupButtons;
    Button[] buttons;
    Text[] nameButton;
    /// <summary>
    /// Localization key per button, matched by index; needs at least as many entries as
    /// groupButtons, and an empty key leaves the label blank.
    /// </summary>
    [SerializeField] string[] nameKey;


	void Awake () {
        instance = this;
	}
	
	void Start () {
        buttons = new Button[groupButtons.Length];
        nameButton = new Text[groupButtons.Length];
        for (int i = 0; i < groupButtons.Length; i++) {
            buttons[i] = groupButtons[i].GetComponent<Button>();
            nameButton[i] = groupButtons[i].transform.Find("Text").GetComponent<Text>();
        }
	}

    public static void Open() {
        instance.panelFind.SetActive(true);
        instance.Active();
    }

    public void Active() {
        for (int i = 0; i < groupButtons.Length; i++) {
            buttons[i].interactable = false;
            groupButtons[i].SetAlpha(0.4f);
            nameButton[i].text = (nameKey[i] != string.Empty) ? LocalizationManager.GetWord(nameKey[i]) : string.Empty;
        }
        if (ControlGame.instance.controlConsole != null) {
            SetActive(0);
        }
        if (ControlGame.instance.laboratory != null) {
            SetActive(1);
        }
        if (ControlGame.instance.server.Count > 0) {
            SetActive(3);
        }
        if (ControlGame.instance.baseDrones != null) {
            SetActive(4);
        }
        // Button 5 is enabled unconditionally, but Click gives it no camera move; button 2 is
        // never enabled here.
        SetActive(5);
        // While the tutorial runs and its flag is still 0, every button is disabled again,
        // overriding the checks above.
        if (TutorialMainMenu.instance.startTutorial && PlayerSave.GetInt("TutorialMenuBuyEnemy", false) == 0) {
            for (int j = 0; j < groupButtons.Length; j++) {
                buttons[j].interactable = false;
                groupButtons[j].SetAlpha(0.4f);
            }
        }
        if (TutorialMainMenu.instance.editorStart) {
            TutorialMainMenu.instance.OpenFindPanel();
        }
    }

    public void SetActive(int value) {
        buttons[value].interactable = true;
        groupButtons[value].SetAlpha(1f);
    }

    public void Click(int value) {
        AudioManager.Play("Button");
        if (value == 0) {
            FallowCamera.instance.SetMoveCamera(ControlGame.instance.controlConsole.transform.position);
        }
        if (value == 1) {
            FallowCamera.instance.SetMoveCamera(ControlGame.instance.laboratory.transform.position);
        }
        if (value == 3) {
            Transform closest = GetClosest(ControlGame.instance.server);
            if (closest != null) FallowCamera.instance.SetMoveCamera(closest.position);
        }
        if (value == 4) {
            FallowCamera.instance.SetMoveCamera(ControlGame.instance.baseDrones.transform.position);
        }
    }

    /// <summary>
    /// Linear scan for the server nearest the main camera, skipping destroyed entries; returns null
    /// for an empty list or when all are null, which Click checks before moving.
    /// </summary>
    public Transform GetClosest(List<ServerEnemy> joing) {
        Transform bestTarget = null;
        float closestDistanceSqr = Mathf.Infinity;
        float distance = 0;
        Vector3 currentPosition = Camera.main.transform.position;
        for (int i = 0; i < joing.Count; i++) {
            if(joing[i] != null) {
                distance= Vector3.Distance(joing[i].transform.position, currentPosition);
            }
            if (joing[i] != null && distance < closestDistanceSqr) {
                bestTarget = joing[i].transform;
                closestDistanceSqr = distance;
            }
        }
        return bestTarget;
    }
}
