/*
 * Shows or hides the base shield panel and starts shield timers through ServerTimer, for the local
 * player or for another player by id. SetFinish handles the purchase result. On success it shows
 * the panel, persists ShieldBase = 1, and shows a confirmation only if the last own-shield call
 * asked for a panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shield : MonoBehaviour {
	public static Shield instance;
	[SerializeField]
	GameObject panelShield;
    [SerializeField]
    Text timeText;
	void Awake () {
		instance = this;
	}
    /// <summary>
    /// Remembers the openPanel argument of the last own-shield SetShiled call. It starts true, so
    /// SetFinish shows its message if that call never happened.
    /// </summary>
    bool openPanelOk = true;
	public void _Start () {
		SetPanel (PlayerSave.GetInt ("ShieldBase") == 1 ? true : false );
	}
    public void SetTime (string _time, bool value) {
        // A false value clears the text as well as hiding the panel.
        timeText.text = value ? _time : string.Empty;
        SetPanel(value);
    }
    public void SetShiled(string time, bool openPanel = true) {
        // The current ShieldBase value is passed along with the local player id.
        ServerTimer.Set(PlayerSave.GetString("PlayerID"), time,  ServerTimer.Type.Shield,PlayerSave.GetInt("ShieldBase"), true);
        if (openPanel){
            PanelOk.Open("", true);
        }
        openPanelOk = openPanel;
    }
    public void SetShiled(string time, string id, bool ownShield = false) {
        Debug.Log("Set shield for enemy: " + id);
        // Other players' timers are always registered with 0 in place of the ShieldBase value.
        ServerTimer.Set(id, time, ServerTimer.Type.Shield, 0, ownShield);
    }
    public void SetFinish(bool end) {
		if (end) {
		    Debug.Log("Set finish shield");
            SetPanel(true);
			if (openPanelOk) {
                PanelOk.Open(LocalizationManager.GetWord("BuyShieldFinish"));
			}
			PlayerSave.SetInt ("ShieldBase", 1);
			PlayerSave.Save ();
		} else {
			// On failure the shield state and panel are left untouched.
			PanelOk.Open (LocalizationManager.GetWord("ErrorPurchase"));
		}
    }
	public void Finish () {
		SetPanel (false);
	}
	public void SetPanel (bool _open) {
		panelShield.SetActive (_open);
	}
}
