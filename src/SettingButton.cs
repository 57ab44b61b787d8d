/*
 * Lets a settings screen put every assigned button into setting mode, reset their positions to
 * defaults, or save and show a localized confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;

public class SettingButton : MonoBehaviour {
    
    public static SettingButton instance;
    [SerializeField] private ButtonPosition[] button;

    private void Awake ()
    {
        // Each new instance overwrites this static reference when it wakes, so the last one to
        // wake is the one kept.
        instance = this;
    }

    public void OpenSetting()
    {
        for (int i = 0; i < button.Length; i++)
            button[i].setting = true;
    }

    public void Default()
    {
        for (int i = 0; i < button.Length; i++)
            button[i].GetPositionDefault();
    }

    public void Save ()
    {
        PlayerSave.Save(true);
        PanelOk.Open(LocalizationManager.GetWord("SetinngSave"));
    }
}
