/*
 * Controls a drone base menu panel whose buttons are CanvasGroups. Start caches each group's
 * Button and its "Text" child; Active then dims and disables every button, labels it from the
 * localized nameKey entry, and re-enables only those with a key. Open shows the panel, runs
 * Active, opens the BaseDronesUI panels and disables the menu camera; Click routes button indices.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseDronesMenu : MonoBehaviour
{
    public static BaseDronesMenu instance;

    [SerializeField]
    private GameObject panelMenu;

    [SerializeField]
    private CanvasGroup[] groupButtons;

    private Button[] buttons;
    private Text[] nameButton;

    [SerializeField]
    private string[] nameKey;

    
    void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // nameKey is index-aligned with groupButtons and must be at least as long.
        buttons = new Button[groupButtons.Length];
        nameButton = new Text[groupButtons.Length];
        for (int A = 0; A < groupButtons.Length; A++)
        {
            buttons[A] = groupButtons[A].GetComponent<Button>();
            nameButton[A] = groupButtons[A].transform.Find("Text").GetComponent<Text>();
        }
    }

    public void Active()
    {
        for (int A = 0; A < groupButtons.Length; A++)
        {
            buttons[A].interactable = false;
            groupButtons[A].alpha = 0.4f;
            // An empty key leaves the label blank and the button disabled at alpha 0.4.
            nameButton[A].text = nameKey[A] != string.Empty ? LocalizationManager.GetWord(nameKey[A]) : string.Empty;

            if (nameKey[A] != string.Empty)
            {
                SetActive(A);
            }
        }
    }

    public void SetActive(int value)
    {
        buttons[value].interactable = true;
        groupButtons[value].alpha = 1;
    }

    public void Open()
    {
        panelMenu.SetActive(true);
        Active();
        BaseDronesUI.instance.Open();
        BaseDronesUI.instance.OpenPanel();
        MainMenu.instance.DisableCamera(true);
    }

    public void Click(int value)
    {
        // Only index 4 is handled; other values do nothing.
        switch (value)
        {
            //Drone
            case 4:
                BaseDronesUI.instance.Open();
                break;
        }
    }

    public bool PanelActive()
    {
        return panelMenu.activeSelf;
    }
}
