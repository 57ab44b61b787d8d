/*
 * Drives the screen for picking another player's base to attack. Open loads the enemy list from
 * the cached profile into SetData and refreshes the player's own inventory readout. After a
 * connectivity check, GetDataEnemy shows one list entry at a time; Next and Back page through the
 * list for a Crypto fee, and About pays Gold to reveal base details. Attack checks energy and
 * stores the target in ProfileBase, then ValueTime fetches server time before charging energy and
 * loading the enemy's scene. These steps share _current, the per-entry about flags and the chosen
 * scene and energy cost, so SetData must run before any paging or attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using System.Globalization;
using UnityEngine.Analytics;

public class FindEnemy : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; SetTakeRevenge and other code reach the live component through it.
    /// </summary>
    public static FindEnemy instance;

    [SerializeField]
    private GameObject[] panelsOpen;

    [Space(15), SerializeField]
    private Text[] _text;
    [SerializeField]
    private Transform parentPlan;
    /// <summary>
    /// Plan preview currently shown; GetDataEnemy destroys it before instantiating the next one.
    /// </summary>
    private GameObject _planBase;
    [SerializeField]
    private RectTransform imgPlayer;

    /// <summary>
    /// Index into listEnemy of the entry on screen; it wraps at both ends when paging.
    /// </summary>
    private int _current;
    /// <summary>
    /// Energy cost, scene suffix and alliance id of the displayed entry, captured by GetDataEnemy
    /// for use by _attack, ValueTime and ProfileAlliance.
    /// </summary>
    private int energy;
    private string idAlliance;
    private string scene;

    [SerializeField]
    private Image iconAlliance;

    [SerializeField]
    private Image iconPlayer;

    [SerializeField]
    private Transform _parentPlaeyrUI;

    [SerializeField]
    private GameObject buttonBaseDrones;

    [Space(15), SerializeField]
    private Text[] _dataPlayer;

    [SerializeField]
    private Image imgDrone;

    [SerializeField]
    private GameObject dronePanel;
    [SerializeField]
    private GameObject panelEnergy;
    [SerializeField]
    private Text droneEnergy;

    private JsonData listEnemy;

    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private GameObject loadAnswer;

    [SerializeField]
    private GameObject panelAbout;
    [SerializeField]
    private GameObject panelAboutInfo;

    /// <summary>
    /// One flag per list entry, set to 1 once About was paid for that entry; every SetData rebuilds
    /// it as zeros.
    /// </summary>
    int[] openAbout;

    /// <summary>
    /// Same flags, but allocated only when empty, so they survive later SetData calls until _Start
    /// clears them.
    /// </summary>
    int[] aboutAll = new int[0];
    
    [SerializeField]
    private Text[] aboutText;

    /// <summary>
    /// When true, _attack also sends a revenge request to the server for the chosen enemy.
    /// </summary>
    [HideInInspector]
    public bool takeRevenge;

    void Awake()
    {
        instance = this;
    }
    
	public void _Start()
	{
	    // Emptying aboutAll makes the next SetData size it to the new list.
	    aboutAll = new int[0];
	}
    
    public void Open()
    {
        // Tutorial steps 2 and 5 skip the search UI and load a fixed tutorial scene instead.
        if (TutorialMainMenu.TutorialMenu() == 2)
        {
            TutorialMainMenu.instance.OpenAttack(1);
            transform.Find("FindEnemy").transform.gameObject.SetActive(false);
            StartCoroutine(_LoadMiniGame("Tutorial_1"));
        }
        else if (TutorialMainMenu.TutorialMenu() == 5)
        {
            TutorialMainMenu.instance.OpenAttack(2);
            transform.Find("FindEnemy").transform.gameObject.SetActive(false);
            StartCoroutine(_LoadMiniGame("Tutorial_2"));
        }
        else
        {
            for (int i = 0; i < panelsOpen.Length; i++)
            {
                panelsOpen[i].SetActive(false);
            }
            GetDataPlayer();
            
            _current = 0;
            // The index is reset before the list is replaced, so paging starts at the first entry.
            SetData(NetworkAsync.Profile.ProfilePlayer.allData["list_enemy"]);
            Analytics.CustomEvent("Open find players", new Dictionary<string, object>());
            // Starts with the about details hidden; GetDataEnemy reapplies the stored flag for
            // each entry.
            SetAbout(false);

            buttonBaseDrones.SetActive(ControlGame.instance.baseDrones != null);
            ControlGame.instance.PlayerUIDestroy();
            // The network check and the first entry display happen in OpenPanel.
            instance.OpenPanel();
        }
    }
    
    /// <summary>
    /// Waits one second, then rebuilds the player UI under the search panel and removes the loading
    /// image that _connect opens right after starting this coroutine.
    /// </summary>
    IEnumerator _CreateObj()
    {
        yield return new WaitForSeconds(1);
        ControlGame.instance.SetPlayerUI(_parentPlaeyrUI);
        LoadImg.Destroy();
    }
    
    public void SetTakeRevenge(bool value)
    {
        instance.takeRevenge = value;
    }

    /// <summary>
    /// Maps a _dataPlayer slot index to an inventory item name: 0–5 give Item0–Item5, 6–8 give
    /// three other items, and any other value gives an empty string.
    /// </summary>
    string IntToNameItem(int value)
    {
        string temp = string.Empty;
        if (value == 0)
            temp = "Item0";
        if (value == 1)
            temp = "Item1";
        if (value == 2)
            temp = "Item2";
        if (value == 3)
            temp = "Item3";
        if (value == 4)
            temp = "Item4";
        if (value == 5)
            temp = "Item5";
        if (value == 6)
            temp = "Item19";
        if (value == 7)
            temp = "Item21";
        if (value == 8)
            temp = "Item22";

        return temp;
    }

    public void GetDataPlayer()
    {
        // Each stat row is shown only if the player holds the matching item, and its text is the
        // total amount held.
        for (int i = 0; i < _dataPlayer.Length; i++)
        {
            _dataPlayer[i].transform.parent.transform.parent.gameObject.SetActive(InventaryControll.CheckForInventary("InventaryPlayer_", IntToNameItem(i)));
            _dataPlayer[i].text = InventaryControll.CheckAllValue("InventaryPlayer_", IntToNameItem(i)).ToString();
        }

        // Inventory cell 4 holds the drone; an empty name there hides the drone panel.
        dronePanel.SetActive(InventaryControll.GetCellName("InventaryPlayer_", 4) != string.Empty);
        if (InventaryControll.GetCellName("InventaryPlayer_", 4) != string.Empty)
        {
            // Charge as a percentage of the drone's energy step for its upgrade level, which is
            // read from the cell's fourth parameter.
            float value = InventaryControll.GetCellValue("InventaryPlayer_", 4) / Improvement.GetValue("Drone", "Energy", (int)InventaryControll.GetCellParam("InventaryPlayer_", 4)[3], "step") * 100;
            // Zero or negative shows "0%"; otherwise the value is rounded to a whole percent, so
            // 42.6 shows "43%".
            droneEnergy.text = (value <= 0 ? "0" :
                value.ToString("F0")) + "%";
            // The icon is chosen by the drone type from TypeDrone and by the texture index saved
            // under the cell's fifth parameter.
            imgDrone.sprite = RuntimeResources.IconDrone(TypeDrone(InventaryControll.GetCellName("InventaryPlayer_", 4)), PlayerSave.GetInt("Drone_texture_" + InventaryControll.GetCellParam("InventaryPlayer_", 4)[4]).ToString());
        }

        // Refreshes the weapon display only when a player UI object exists.
        if (ControlGame.playerUIobj != null)
        {
            ControlGame.playerUIobj.GetComponent<PlayerUI>().UpdateGun();
        }
    }

    public void OpenPanel()
    {
        // Connect(true) starts the check; _connect polls its result.
        CheckInternet.Connect(true);
        StartCoroutine(_connect());
    }

    IEnumerator _connect()
    {
        // Waits frame by frame until the check finishes; without a connection nothing opens.
        while (CheckInternet.load)
            yield return null;
        if (CheckInternet.connect)
        {
            for (int i = 0; i < panelsOpen.Length; i++)
            {
                panelsOpen[i].SetActive(true);
            }

            // Always starts at entry 0, or at the next entry if entry 0 is the player's own.
            GetDataEnemy(0);
            ControlGame.instance.PlayerUIDestroy();
            // The player UI is destroyed now and rebuilt by _CreateObj a second later, with the
            // loading image covering imgPlayer in between.
            StartCoroutine(_CreateObj());
            LoadImg.Open(imgPlayer);
        }
    }
    
    /// <summary>
    /// Resets to the search state without any network call: it hides the result panels, refreshes
    /// the inventory, and shows the search panel with the loading image.
    /// </summary>
    public void OpenPanelFind()
    {
        for (int i = 0; i < panelsOpen.Length; i++)
        {
            panelsOpen[i].SetActive(false);
        }
        GetDataPlayer();
        _current = 0;

        panel.SetActive(true);
        ControlGame.instance.PlayerUIDestroy();
        LoadImg.Open(imgPlayer);
    }

    public void OpenNotListAttack()
    {
        GameControllInLevel.afterListAttack = false;
    }
    
    public void SetData(JsonData list)
    {
        listEnemy = list;
        openAbout = new int[listEnemy.Count];
        if(aboutAll.Length == 0)
            aboutAll = new int[openAbout.Length];
    }

    /// <summary>
    /// Fills every field of the screen from entry value; callers pass _current, and step is the
    /// direction the own-entry skip moves, 1 forward or -1 back.
    /// </summary>
    void GetDataEnemy(int value, int step = 1)
    {
        // Skips the player's own entry by moving on the way the list is paged, without charging Crypto.
        if (listEnemy[_current]["id_player"].ToString() == PlayerSave.GetString("PlayerID") && listEnemy.Count > 1)
        {
            // With 5 entries, stepping back from 0 gives (0 - 1 + 5) % 5 = 4, and adding Count
            // keeps the result non-negative; a one-entry list shows the player's own entry instead
            // of recursing.
            _current = (_current + step + listEnemy.Count) % listEnemy.Count;
            GetDataEnemy(_current, step);
            return;
        }
        _text[0].text = listEnemy[value]["name"].ToString();
        _text[1].text = listEnemy[value]["name_alliance"].ToString();
        _text[2].text = listEnemy[value]["level"].ToString();
        // An alliance id of "-1" means no alliance, so the name and the icon frame are hidden.
        _text[1].gameObject.SetActive(listEnemy[value]["id_alliance"].ToString() != "-1");

        idAlliance = listEnemy[value]["id_alliance"].ToString();
        iconAlliance.sprite = NetworkAsync.Alliance.AllianceUI.IconAlliance(listEnemy[value]["icon_alliance"].ToString());
        iconAlliance.transform.parent.transform.parent.gameObject.SetActive(listEnemy[value]["id_alliance"].ToString() != "-1");
        
        scene = listEnemy[value]["scene"].ToString();
        // Parsed with invariant culture so the result does not depend on the device locale.
        energy = int.Parse(listEnemy[value]["energy"].ToString(), CultureInfo.InvariantCulture);

        iconPlayer.sprite = RuntimeResources.IconPlayer(listEnemy[value]["icon"].ToString());

        // Loot values are half of the enemy's stored amounts; integer division drops an odd
        // remainder.
        ProfileBase.crypto = int.Parse(listEnemy[value]["crypto"].ToString(), CultureInfo.InvariantCulture) / 2;
        // An info value of "-1" becomes 0, which shows "..." instead of a range.
        if (listEnemy[value]["info"].ToString() != "-1")
        {
            ProfileBase.info = int.Parse(listEnemy[value]["info"].ToString(), CultureInfo.InvariantCulture) / 2;
        }
        else
        {
            ProfileBase.info = 0;
        }
        // The shown range runs from 30% to 100% of that half in integer steps: crypto 1000 gives
        // 500, and 500 / 100 * 30 = 150, so "150 - 500"; 250 gives 125 and 1 * 30, so "30 - 125".
        _text[3].text = (ProfileBase.crypto / 100 * 30) + " - " + ProfileBase.crypto;
        if (ProfileBase.info != 0)
        {
            _text[4].text = (ProfileBase.info/100*30) + " - " + ProfileBase.info;
        }
        else
        {
            _text[4].text = "...";
        }
        _text[5].text = energy.ToString();

        // Only one plan preview exists at a time.
        if (_planBase != null)
        {
            Destroy(_planBase);
        }

        // The prefab named "planbase_" plus the scene is taken from the plan_base assets, parented
        // under parentPlan, and then given the entry's room data.
        _planBase = Instantiate(RuntimeResources.assets["plan_base"].LoadAsset<GameObject>
                                        ("planbase_" + scene),
            parentPlan);
        _planBase.GetComponent<PlanBase>().SetAttack(listEnemy[value]["data_room"]);
        
        // Fills one aboutText per about_base item; labels beyond that count keep their earlier
        // text.
        for (int i = 0; i < listEnemy[value]["about_base"].Count; i++)
        {
            aboutText[i].text = listEnemy[value]["about_base"][i].ToString();
        }
        // With more than one entry, either the current list's flag or the lasting aboutAll flag
        // reveals the details; a single-entry list uses only openAbout.
        if(openAbout.Length > 1)
            SetAbout(openAbout[_current] == 1 || aboutAll[_current] == 1);
        else
            SetAbout(openAbout[_current] == 1);
    }

    /// <summary>
    /// Each page turn costs 150 Crypto, charged before moving; with less than 150 the Crypto shop
    /// opens and the index stays.
    /// </summary>
    public void Next()
    {
        if (EncriptValue.GetInt("Crypto") - 150 < 0)
        {
            UIMenu.OpenShop(UIMenu.ShopPanel.Crypto);
            return;
        }
        
        EncriptValue.MinusInt("Crypto", 150);
        UIMenu.GetCrypto();
        UIMenu.instance.SetCrypto();
        
        // Moving past the last entry wraps to 0.
        _current++;
        if (_current >= listEnemy.Count)
        {
            _current = 0;
        }
        GetDataEnemy(_current);
    }

    public void Back()
    {
        if (EncriptValue.GetInt("Crypto") - 150 < 0)
        {
            UIMenu.OpenShop(UIMenu.ShopPanel.Crypto);
            return;
        }
        
        EncriptValue.MinusInt("Crypto", 150);
        UIMenu.GetCrypto();
        UIMenu.instance.SetCrypto();
        
        // Moving before 0 wraps to the last entry; the -1 step makes any own-entry skip keep going
        // backward.
        _current--;
        if (_current < 0)
        {
            _current = listEnemy.Count - 1;
        }
        GetDataEnemy(_current, -1);
    }

    public void ProfilePlayer()
    {
        NetworkAsync.Alliance.AllianceControll.instance.OpenProfilePlayer(listEnemy[_current]["id_player"].ToString());
        Analytics.CustomEvent("Open profile player from find players", new Dictionary<string, object>());
    }
    
    public void ProfileAlliance()
    {
        // No alliance, so there is nothing to open.
        if (idAlliance == "-1")
            return;
        NetworkAsync.Alliance.AllianceControll.instance.MoreAlliance(idAlliance);
        NetworkAsync.Alliance.AllianceUI.instatnce.panelAlliance.SetActive(true);
        Analytics.CustomEvent("Open profile alliance from find players", new Dictionary<string, object>());
    }

    public void About()
    {
        AudioManager.Play("Button");
        CheckInternet.Connect(true);
        StartCoroutine(_about());
    }

    /// <summary>
    /// After a successful connectivity check, revealing base details costs 3 Gold, and with less
    /// the Gold shop opens. Both flag arrays are set so the details stay open when paging back to
    /// this entry.
    /// </summary>
    IEnumerator _about()
    {
        while (CheckInternet.load)
            yield return null;
        if (CheckInternet.connect)
        {
            if (EncriptValue.GetInt("Gold") < 3)
            {
                UIMenu.OpenShop(UIMenu.ShopPanel.Gold);
                yield break;
            }
            EncriptValue.MinusInt("Gold", 3);
            UIMenu.GetGold();
            UIMenu.instance.SetGold();
            SetAbout(true);
            openAbout[_current] = 1;
            aboutAll[_current] = 1;
        }
    }

    void SetAbout(bool value)
    {
        panelAbout.SetActive(!value);
        panelAboutInfo.SetActive(value);
    }
    
    public void Attack()
    {
        CheckInternet.Connect(true);
        StartCoroutine(_attack());
    }

    IEnumerator _attack()
    {
        while (CheckInternet.load)
            yield return null;
        if (CheckInternet.connect)
        {
            // The energy cost comes from the displayed entry; too little energy opens the energy
            // panel and nothing else happens.
            if(PlayerSave.GetInt("Energy") < energy)
            {
                Energy.instance.OpenPanel();
                panelEnergy.SetActive(true);
            }
            else
            {
                if (Application.isEditor)
                {
                    Debug.Log("id enemy: " + listEnemy[_current]["id_player"].ToString());
                }

                if (takeRevenge)
                {
                    // The revenge request is created without waiting for its reply.
                    var form2 = new WWWForm();
                    form2.AddField("id", PlayerSave.GetString("PlayerID"));
                    form2.AddField("idEnemy", listEnemy[_current]["id_player"].ToString());
                    var get_id = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Attack/setTakeRevenge.php?", form2);
                }
                
                // These encrypted level values are set to 0 before each attack.
                EncriptValue.SetInt("VIPInfoEncriptPC", 0);
                EncriptValue.SetInt("InfoEncriptPC", 0);
                EncriptValue.SetInt("CryptoLevelPC", 0);
                
                EncriptValue.SetInt("ShadowLevel", 0);
                EncriptValue.SetInt("ShadowLevelVIP", 0);
                EncriptValue.SetInt("CryptoLevel", 0);
                EncriptValue.SetInt("InfoEncriptLevel", 0);
                
                // The loading overlay stays until the scene loads, or until ValueTime fails.
                loadAnswer.SetActive(true);
                Statistic.Set(Statistic.ListStat.NumberAttack, false);
                
                // Target id handed to the game scene through ProfileBase.
                ProfileBase.idEnemy = listEnemy[_current]["id_player"].ToString();
                StartCoroutine(ValueTime());
                Analytics.CustomEvent("Attack on player", new Dictionary<string, object>());
            }
        }
    }

    /// <summary>
    /// Energy is charged only after the server time arrives: the time is stored as EnergyTime, the
    /// cost is subtracted from saved Energy, the save is written, and then "Scene_" plus the scene
    /// starts in game mode.
    /// </summary>
    IEnumerator ValueTime()
    {
        WWWForm form2 = new WWWForm();
        WWW get_id = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/ServerTime/getUTC.php?");
        yield return get_id;
        // A failed request is logged and the attack is abandoned.
        if (get_id.error != null)
        {
            Debug.Log("There was an error getting the energy time from attack: " + get_id.error);
            loadAnswer.SetActive(false);
            yield break;
        }

        JsonData log = JsonMapper.ToObject(get_id.text);
        PlayerSave.SetString("EnergyTime", log["date"].ToString());

        PlayerSave.SetInt("Energy", PlayerSave.GetInt("Energy") - energy);
        UIMenu.GetEnergy();

        PlayerSave.Save(true);

        GameControllInLevel.numRestart = 0;
        MainMenu.instance.StartScene("Scene_" + scene, ControlGame.TypeGame.Game);
    }

    /// <summary>
    /// Shows the loading overlay for 1.5 seconds, sets game mode, then loads the named scene
    /// asynchronously.
    /// </summary>
    IEnumerator _LoadMiniGame(string nameScene)
    {
        loadAnswer.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        ControlGame._typeGame = ControlGame.TypeGame.Game;
        SceneManager.LoadSceneAsync(nameScene);
    }

    /// <summary>
    /// The open state is read from the parent of the first result panel.
    /// </summary>
    public bool Active()
    {
        return panelsOpen[0].transform.parent.gameObject.activeSelf;
    }

    /// <summary>
    /// Returns 0–6 for the seven drone item names, in the same order as TypeDrone, or -1 for any
    /// other name.
    /// </summary>
    public int ImgDrone(string name)
    {
        int i = -1;
        if (name == "Item10")
        {
            i = 0;
        }
        if (name == "Item27")
        {
            i = 1;
        }
        if (name == "Item28")
        {
            i = 2;
        }
        if (name == "Item29")
        {
            i = 3;
        }
        if (name == "Item30")
        {
            i = 4;
        }
        if (name == "Item31")
        {
            i = 5;
        }
        if (name == "Item32")
        {
            i = 6;
        }
        return i;
    }

    /// <summary>
    /// Drone type key used to pick the drone icon; unknown names give an empty string.
    /// </summary>
    public string TypeDrone(string name)
    {
        string i = string.Empty;
        if (name == "Item10")
        {
            i = "gun";
        }
        if (name == "Item27")
        {
            i = "bomb";
        }
        if (name == "Item28")
        {
            i = "scan";
        }
        if (name == "Item29")
        {
            i = "guard";
        }
        if (name == "Item30")
        {
            i = "hack";
        }
        if (name == "Item31")
        {
            i = "electro";
        }
        if (name == "Item32")
        {
            i = "loot";
        }

        return i;
    }
}
