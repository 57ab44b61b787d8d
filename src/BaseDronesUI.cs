/*
 * Drives the drone base screen: it builds drone icons with energy fills from the nine drone
 * inventory cells, shows the charger battery (Item26) counting down, turns elapsed battery time
 * into drone energy, sells an instant recharge for gold, and runs an options panel for one
 * selected drone. Battery timing is kept as two saved timestamps, the finish time and the last
 * time energy was credited. SaveTime makes the next SetTime write fresh timestamps, while later
 * SetTime calls read them back, shrink the battery and add energy. Open clears setTime and calls
 * ServerTimer, and GetTimeUpdate draws the countdown only once SetTime has set setTime again. The
 * option methods use the inventory name and cell stored by OpenOption, and take the drone's fifth
 * parameter as the key for its saved name, bomb timer, gun slot and module slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;


public class BaseDronesUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last enabled instance wins; other classes reach the screen through it.
    /// </summary>
    public static BaseDronesUI instance;

    /// <summary>
    /// Both this and energyBattaryText get the same rounded-up percent or the NoBattary word.
    /// </summary>
    [SerializeField] private Text percentLast;
    [SerializeField] private Text energyBattaryText;
    [SerializeField] private Image imgPercent;
    [SerializeField] private Transform parentCell;
    /// <summary>
    /// Multiplier that turns elapsed battery percent into energy shared among the stored drones in
    /// SetTime.
    /// </summary>
    [SerializeField] private float indexCharger = 5;
    public float indexTime = 36; // seconds per 1% of battery

    /// <summary>
    /// Gate for GetTimeUpdate: Open clears it and only SetTime sets it.
    /// </summary>
    private bool setTime = false;
    /// <summary>
    /// One-shot flag set by SaveTime; the next SetTime writes new timestamps instead of spending
    /// energy, then clears it.
    /// </summary>
    private bool saveTime;
    /// <summary>
    /// The Filled image of each spawned drone icon; its parent is the icon root that OpenPanel
    /// destroys on rebuild.
    /// </summary>
    private List<Image> listImage = new List<Image>();
    [SerializeField] private Text goldText;
    [SerializeField] private int goldCost = 10;
    private float timeCharge = 0;

    /// <summary>
    /// utcOpen is the local timestamp of the last energy credit in SetTime; SetTimeDestroy measures
    /// from it.
    /// </summary>
    private double utcOpen, utcSet, utcTime;

    [SerializeField] private Transform parentPanel;
    /// <summary>
    /// namePrefab is matched against drone cell names to pick which icon prefab to spawn.
    /// </summary>
    [SerializeField] private PrefabsGameObject[] prefabs;
    [Serializable] public class PrefabsGameObject
    {
        public GameObject prefab;
        public string namePrefab;
    }
    [SerializeField] private Transform buttonFast;

    [Header("For option drones")]
    [Space(20)]
    [SerializeField] private GameObject panelOption;
    [SerializeField] private Text[] featuresDrone;
    [SerializeField] private GameObject[] imgDrones;
    [SerializeField] private Text[] langFeatures;
    [SerializeField] private Text nameDrone;
    [SerializeField] private GameObject panelRename;
    [SerializeField] private InputField _input;
    [SerializeField] private Transform[] spawnDrones;
    private GameObject objRotation;
    [SerializeField] private UIRotation uiRotation;

    /// <summary>
    /// Selection stored by OpenOption; the rename, bomb, gun and module methods read it, so
    /// OpenOption must run first.
    /// </summary>
    private string nameInventary;
    private int cellNum;


    [SerializeField] private GameObject buttonTakeOff;
    private GameObject imgGun;

    [Space(15)]
    [SerializeField] private Transform parentGun;

    [SerializeField] private Slider _sliderTimer;
    [SerializeField] private Text timerBomb;

    [SerializeField] private Transform parentModul;
    private GameObject imgModul;
    [SerializeField] private GameObject buttonTakeOffModul, buttonInstallModul;

    /// <summary>
    /// One flag per drone cell, marking cells that already got an icon during OpenPanel.
    /// </summary>
    private bool[] objItem = new bool[9];

    private void Awake()
    {
        instance = this;
    }

    // Open menu drone
    public void OpenPanel()
    {
        for (int i = 0; i < listImage.Count; i++)
        {
            // Destroys the whole icon, not just its fill image, so icons don't pile up across
            // reopenings.
            Destroy(listImage[i].transform.parent.gameObject);
        }

        listImage.Clear();

        for (int i = 0; i < objItem.Length; i++)
        {
            objItem[i] = false;
        }

        // Each outer pass spawns at most one icon, the first filled cell with a matching prefab
        // and no icon yet; noExist stops further spawns in the same pass, so the busy count sets
        // how many icons appear.
        for (int a = 0; a < InventaryControll.GetBusyCell("InventaryDrone_"); a++)
        {
            bool noExist = true;
            for (int i = 0; i < 9; i++)
            {
                if (InventaryControll.GetCellName("InventaryDrone_", i) != string.Empty)
                {
                    for (int b = 0; b < prefabs.Length; b++)
                    {
                        // Spawn icon
                        if (InventaryControll.GetCellName("InventaryDrone_", i) == prefabs[b].namePrefab &&
                            !objItem[i] && noExist)
                        {
                            GameObject prefab = Instantiate(prefabs[b].prefab, parentPanel);
                            prefab.name = "drone_" + a;

                            Image img = prefab.transform.Find("Filled").gameObject.GetComponent<Image>();
                            listImage.Add(img);

                            prefab.transform.SetSiblingIndex(a);

                            // Fill is stored energy over the maximum for the level in parameter 3,
                            // e.g. 300 of 600 gives 0.5.
                            img.fillAmount = InventaryControll.GetCellValue("InventaryDrone_", i) /
                                Improvement.GetValue("Drone", "Energy", (int)InventaryControll.GetCellParam("InventaryDrone_", i)[3]);

                            Image imageDrone = prefab.transform.Find("Image").gameObject.GetComponent<Image>();
                            imageDrone.sprite = RuntimeResources.IconDrone(FindEnemy.instance.TypeDrone(prefabs[b].namePrefab),
                                PlayerSave.GetInt("Drone_texture_" + InventaryControll.GetCellParam("InventaryDrone_", i)[4], false).ToString());

                            objItem[i] = true;
                            noExist = false;
                        }
                    }
                }
            }
        }

        // Keeps the fast-charge button right after the icons.
        buttonFast.SetSiblingIndex(listImage.Count);
    }

    // FastCharge - pay gold and refill energy
    public void FastCharge()
    {
        CheckInternet.Connect(true);
        StartCoroutine(_Connection());
    }

    /// <summary>
    /// Waits for the connectivity check to finish, then needs a connection and at least goldCost
    /// gold; if gold is short the gold shop opens and nothing is charged.
    /// </summary>
    IEnumerator _Connection()
    {
        while (CheckInternet.load)
        {
            yield return null;
        }

        if (!CheckInternet.connect) yield break;

        if (EncriptValue.GetInt("Gold") < goldCost)
        {
            UIMenu.OpenShop(UIMenu.ShopPanel.Gold);
            yield break;
        }

        PlayerSave.SetInt("Energy", PlayerSave.GetInt("MaxEnergy", false), false);

        EncriptValue.MinusInt("Gold", goldCost);
        UIMenu.GetGold();
        UIMenu.instance.SetGold();

        // Energy drons
        SetDroneEnergy(600);

        // Rebuilds the icons so the fills show the new energy.
        OpenPanel();

        PlayerSave.Save(true);
    }



    // Set time
    public void SetTime(double utcTime)
    {
        // Stored here but not read anywhere in this class.
        this.utcTime = utcTime;

        if (!InventaryControll.CheckForInventary("InventaryBattary_", "Item26")) return;

        if (saveTime)
        {
            // Finish time is now plus battery percent times indexTime; with 50% and 36 s per
            // percent it is 1800 s ahead.
            PlayerSave.SetString("UtcTimeFinishBattary", (utcTime + InventaryControll.GetCellValue("InventaryBattary_", 0) * indexTime).ToString(), false);
            PlayerSave.SetString("UtcTimeLastEnergy", utcTime.ToString(), false);
            saveTime = false;
        }
        else
        {
            double time = double.Parse(PlayerSave.GetString("UtcTimeFinishBattary", false)) - utcTime;

            // Needs at least one whole percent (36 s at the default) left; otherwise the battery
            // is removed.
            if ((int)(time / indexTime) > 0)
            {
                // Set persent battary
                InventaryControll.SetCell("InventaryBattary_", 0, "Item26", (int)Mathf.Ceil((float)(time / indexTime)), true);

                // Elapsed percent since the last credit; the share per drone is that divided by
                // the drone count times indexCharger. E.g. 360 s elapsed gives 10, and with 2
                // drones and indexCharger 5 each gets 25.
                float _timeCharge = (float)(utcTime - double.Parse(PlayerSave.GetString("UtcTimeLastEnergy", false))) / indexTime;
                float add = 0;

                if (InventaryControll.GetBusyCell("InventaryBattary_") > 0)
                {
                    add = _timeCharge / InventaryControll.GetBusyCell("InventaryDrone_") * indexCharger;
                }
                // Moving the last-credit time forward keeps the same interval from being credited
                // twice.
                PlayerSave.SetString("UtcTimeLastEnergy", utcTime.ToString(), false);
                utcOpen = UtcToTime.Timestamp(DateTime.Now);

                SetDroneEnergy(add);
            }
            else
            {
                InventaryControll.RemoveCell("InventaryBattary_", 0, false);
                // Also removes the battery's icon from parentCell if one is shown.
                if (parentCell.transform.Find("Item26"))
                {
                    Destroy(parentCell.transform.Find("Item26").gameObject);
                }

                Debug.Log("Destroy battary");
            }
        }

        setTime = true;
        PlayerSave.Save(true);

    }

    public void SetTimeDestroy(int cell)
    {
        // Runs only within 100 s of the last energy credit; the base cell's value drops by elapsed
        // minutes, rounded up, e.g. 40 with 90 s elapsed is 38.5, stored as 39.
        if (utcOpen != 0 && UtcToTime.Timestamp(DateTime.Now) - utcOpen < 100)
        {

            utcSet = UtcToTime.Timestamp(DateTime.Now) - utcOpen;

            InventaryControll.SetCell("InventaryBase_", cell, "Item26", (int)Mathf.Ceil((float)(InventaryControll.GetCellValue("InventaryBase_", cell) - utcSet / 60)), true);
        }
    }

    // Energy
    private void SetDroneEnergy(float value)
    {
        // A single pass adds the value once to every stored drone, unless the cap stops it.
        if (InventaryControll.GetBusyCell("InventaryDrone_") > 0)
        {
            for (int i = 0; i < 9; i++)
            {
                if (InventaryControll.GetCellName("InventaryDrone_", i) != string.Empty)
                {
                    // Below the cap the sum is truncated to int, e.g. 10 + 2.7 stores 12; at or
                    // past the cap the drone is set to its maximum.
                    if (InventaryControll.GetCellValue("InventaryDrone_", i) + value <
                        Improvement.GetValue("Drone", "Energy", (int)InventaryControll.GetCellParam("InventaryDrone_", i)[3]))
                    {
                        InventaryControll.SetCell("InventaryDrone_", i, InventaryControll.GetCellName("InventaryDrone_", i),
                            (int)(InventaryControll.GetCellValue("InventaryDrone_", i) + value), false);
                    }
                    else InventaryControll.SetCell("InventaryDrone_", i, InventaryControll.GetCellName("InventaryDrone_", i),
                            (int)Improvement.GetValue("Drone", "Energy", (int)InventaryControll.GetCellParam("InventaryDrone_", i)[3]), false);
                }
            }
        }
    }

    /// <summary>
    /// Recomputes seconds left from the saved finish time on each call, so the display follows the
    /// clock without further server calls.
    /// </summary>
    public void GetTimeUpdate()
    {

        if (setTime)
        {
            if (InventaryControll.CheckForInventary("InventaryBattary_", "Item26"))
            {
                // Seconds left to the end charger
                float seconds = (float)(double.Parse(PlayerSave.GetString("UtcTimeFinishBattary", false)) - UtcToTime.Timestamp(DateTime.Now));

                DrawEnergy(seconds);
            }
        }
    }


    public void Open()
    {
        goldText.text = goldCost.ToString();

        if (InventaryControll.CheckForInventary("InventaryBattary_", "Item26"))
        {
            // Stops GetTimeUpdate from drawing until SetTime runs again.
            setTime = false;
            ServerTimer.GetAll(PlayerSave.GetString("PlayerID", false));
        }
        else
        {
            percentLast.text = LocalizationManager.GetWord("NoBattary");
            energyBattaryText.text = LocalizationManager.GetWord("NoBattary");
            imgPercent.fillAmount = 0;
        }
    }
    public void SaveTime()
    {
        saveTime = true;
    }

    /// <summary>
    /// x is seconds left; with 900 s and 36 s per percent the fill is 0.25 and the text "25%", and
    /// 901 s rounds up to "26%".
    /// </summary>
    private void DrawEnergy(float x)
    {
        imgPercent.fillAmount = x / indexTime / 100;
        percentLast.text = (int)Mathf.Ceil(x / indexTime) + "%";
        energyBattaryText.text = (int)Mathf.Ceil(x / indexTime) + "%";
    }

    /// <summary>
    /// Maps item ids to drone type names; any other id gives an empty string.
    /// </summary>
    public string GetNameFromItem(string item)
    {
        string name = string.Empty;
        if (item == "Item10")
        {
            name = DroneController.Type.gun.ToString();
        }
        if (item == "Item27")
        {
            name = DroneController.Type.bomb.ToString();
        }
        if (item == "Item28")
        {
            name = DroneController.Type.scan.ToString();
        }
        if (item == "Item29")
        {
            name = DroneController.Type.guard.ToString();
        }
        if (item == "Item30")
        {
            name = DroneController.Type.hack.ToString();
        }
        if (item == "Item31")
        {
            name = DroneController.Type.electro.ToString();
        }
        if (item == "Item32")
        {
            name = DroneController.Type.loot.ToString();
        }
        return name;
    }

    // Option drones --------------------------------------------------------------------------

    public void OpenOption(string nameInventary, object cellNum)
    {
        this.nameInventary = nameInventary;
        // cellNum must be a boxed int, or this cast throws.
        this.cellNum = (int)cellNum;

        panelOption.SetActive(true);

        // Features
        for (int i = 0; i < featuresDrone.Length; i++)
        {
            // langFeatures must be at least as long as featuresDrone; each parameter index i shows
            // as a level next to label BaseDrones_i.
            langFeatures[i].text = LocalizationManager.GetWord("BaseDrones_" + i);

            featuresDrone[i].text = InventaryControll.GetCellParam(nameInventary, cellNum)[i] +
                " " + LocalizationManager.GetWord("Lvl");
        }

        // Name
        nameDrone.text = PlayerSave.GetString("NameDroneCustom" + InventaryControll.GetCellParam(nameInventary, cellNum)[4], false);

        // Texture
        for (int i = 0; i < imgDrones.Length; i++)
        {
            imgDrones[i].SetActive(false);
        }
        // Only the picture for this drone type stays active.
        imgDrones[FindEnemy.instance.ImgDrone(InventaryControll.GetCellName(nameInventary, cellNum))].SetActive(true);

        // Delete
        if (objRotation != null) Destroy(objRotation);
       

        // ---------------------------------------
        // "Пушка" дрона
        if (InventaryControll.GetCellName(nameInventary, cellNum) == "Item10")
        {
            // Drops the previous gun icon and hides the take-off button, which comes back only if
            // the gun slot is filled.
            if (imgGun != null) Destroy(imgGun);

            buttonTakeOff.SetActive(false);

            // The gun slot is its own inventory keyed by the drone's parameter 4, read at cell 0.
            string nameGun = "InventaryDrone_" + InventaryControll.GetCellParam(nameInventary, cellNum)[4].ToString() + "_Gun_";
            if (InventaryControll.GetCellName(nameGun, 0) != string.Empty)
            {
                imgGun = InventaryControll.CreateItem(InventaryControll.GetCellName(nameGun, 0),
                    InventaryControll.GetCellValue(nameGun, 0), parentGun);

                imgGun.GetComponent<InventaryItem>().OnlyUpdateInfo(InventaryControll.GetCellValue(nameGun, 0).ToString());

                // The icon is created for display, with its InventaryItem component disabled.
                imgGun.GetComponent<InventaryItem>().enabled = false;

                if (imgGun.GetComponent<Reference.CallReference>() != null)
                {
                    imgGun.GetComponent<Reference.CallReference>().SetItem(InventaryControll.GetCellValue(nameGun, 0));
                }

                buttonTakeOff.SetActive(true);
            }
        }
        // ------------------------
        // Bomb Time
        if (InventaryControll.GetCellName(nameInventary, cellNum) == "Item27")
        {
            string nameBomb = InventaryControll.GetCellParam(nameInventary, cellNum)[4].ToString();
            // Loads this drone's saved bomb timer into the slider and shows it with one decimal.
            _sliderTimer.value = PlayerSave.GetFloat("BombDroneCustom" + nameBomb, false);
            timerBomb.text = _sliderTimer.value.ToString("F1");
        }

        // ---------------------------------------
        // Modul
        if (imgModul != null) Destroy(imgModul);
        // Defaults to showing Install; a filled module slot flips the buttons to Take off.
        ActiveButtonModul(true);

        string nameModul = "InventaryDrone_" + InventaryControll.GetCellParam(nameInventary, cellNum)[4].ToString() + "_Modul_";
        if (InventaryControll.GetCellName(nameModul, 0) != string.Empty)
        {
            imgModul = InventaryControll.CreateItem(InventaryControll.GetCellName(nameModul, 0),
                InventaryControll.GetCellValue(nameModul, 0), parentModul);

            imgModul.GetComponent<InventaryItem>().OnlyUpdateInfo(InventaryControll.GetCellValue(nameModul, 0).ToString());

            imgModul.GetComponent<InventaryItem>().enabled = false;

            if (imgModul.GetComponent<Reference.CallReference>() != null)
            {
                imgModul.GetComponent<Reference.CallReference>().SetItem(InventaryControll.GetCellValue(nameModul, 0));
            }
            ActiveButtonModul(false);
        }

        // The model is built a second later by _CreateObj while LoadImg shows over the rotation
        // view.
        StartCoroutine(_CreateObj());
        LoadImg.Open(uiRotation.transform);
    }

    IEnumerator _CreateObj()
    {
        yield return new WaitForSeconds(1);
        // Reads the selection after the wait, so a newer OpenOption call within that second
        // decides which model is built.
        string typeDrone = instance.GetNameFromItem(InventaryControll.GetCellName(nameInventary, cellNum));
        // Model is loaded from the model_ui asset bundle as drone_ plus the lower-case type, under
        // the spawn point for this drone type.
        objRotation = Instantiate(RuntimeResources.assets["model_ui"].LoadAsset<GameObject>
            ("drone_" + typeDrone.ToLower()), spawnDrones[FindEnemy.instance.ImgDrone(InventaryControll.GetCellName(nameInventary, cellNum))]);
        objRotation.name = "Drone_" + typeDrone;

        InstallTexture.instance.type = typeDrone;
        objRotation.GetComponent<UiDrone>().Set(nameInventary, cellNum);

        // Points the rotation control at the spawn point that holds the new model.
        uiRotation.spawn[0] = spawnDrones[FindEnemy.instance.ImgDrone(InventaryControll.GetCellName(nameInventary, cellNum))];

        LoadImg.Destroy();
    }

    public void TakeOffGun()
    {
        string nameGun = "InventaryDrone_" + InventaryControll.GetCellParam(nameInventary, cellNum)[4].ToString() + "_Gun_";
        if (InventaryControll.GetCellName(nameGun, 0) == string.Empty) return;

        if (!InventaryControll.ChecFreeCell("InventaryBase_"))
        {
            PanelOk.Open(LocalizationManager.GetWord("NotCellBank"));
            return;
        }

        if (imgGun != null) Destroy(imgGun);
        MainMenu.instance.inventary.SetSelectDefault();

        // The gun is copied into the first free base cell before its slot is cleared, as the copy
        // reads name and value from that slot.
        InventaryControll.SetCell("InventaryBase_", InventaryControll.FreeCellNumber("InventaryBase_"),
            InventaryControll.GetCellName(nameGun, 0), InventaryControll.GetCellValue(nameGun, 0), true);
        InventaryControll.RemoveCell(nameGun, 0, false);
        buttonTakeOff.SetActive(false);

        // Refreshes the inventory view only when it is showing the base inventory.
        if (MainMenu.instance.inventary.cellsBox.nameInventary == "InventaryBase_")
        {
            MainMenu.instance.inventary._Start();
        }

        // Refreshes the shown model so the removed gun is reflected.
        if (objRotation != null) objRotation.GetComponent<UiDrone>().Set(nameInventary, cellNum);
        
    }

    public void TakeOffModul()
    {
        // Same move as TakeOffGun but for the module slot; the buttons revert to Install and the
        // model is not refreshed.
        string nameGun = "InventaryDrone_" + InventaryControll.GetCellParam(nameInventary, cellNum)[4].ToString() + "_Modul_";
        if (InventaryControll.GetCellName(nameGun, 0) == string.Empty) return;

        if (!InventaryControll.ChecFreeCell("InventaryBase_"))
        {
            PanelOk.Open(LocalizationManager.GetWord("NotCellBank"));
            return;
        }

        if (imgModul != null) Destroy(imgModul);
        MainMenu.instance.inventary.SetSelectDefault();

        InventaryControll.SetCell("InventaryBase_", InventaryControll.FreeCellNumber("InventaryBase_"),
            InventaryControll.GetCellName(nameGun, 0), InventaryControll.GetCellValue(nameGun, 0), true);
        InventaryControll.RemoveCell(nameGun, 0, false);

        ActiveButtonModul(true);

        if (MainMenu.instance.inventary.cellsBox.nameInventary == "InventaryBase_")
        {
            MainMenu.instance.inventary._Start();
        }
    }

    public void InstallModul()
    {
        // Module item ids offered in the selection list for this drone.
        string[] array = new string[] { "Item33", "Item34", "Item35", "Item36", "Item37" };
        MoreUIControl.instance.SelectOpen(array,
            InventaryControll.GetCellParam(nameInventary, cellNum)[4].ToString(),
            nameInventary, cellNum);
    }

    /// <summary>
    /// Install and Take off are always shown opposite each other.
    /// </summary>
    private void ActiveButtonModul(bool value)
    {
        buttonInstallModul.SetActive(value);
        buttonTakeOffModul.SetActive(!value);
    }
    

    // Rename
    public void OpenRename()
    {
        panelRename.SetActive(true);
        _input.text = PlayerSave.GetString("NameDroneCustom" + InventaryControll.GetCellParam(nameInventary, cellNum)[4], false);
    }

    public void Rename()
    {
        panelRename.GetComponent<AnimationMenu>().Close();
        PlayerSave.SetString("NameDroneCustom" + InventaryControll.GetCellParam(nameInventary, cellNum)[4], _input.text, false);
        // Reads the saved name back so the label shows what was stored.
        nameDrone.text = PlayerSave.GetString("NameDroneCustom" + InventaryControll.GetCellParam(nameInventary, cellNum)[4], false);
        PlayerSave.Save(true);
    }

    // Bomb Time
    public void SetTimerBomb()
    {
        string nameBomb = InventaryControll.GetCellParam(nameInventary, cellNum)[4].ToString();
        PlayerSave.SetFloat("BombDroneCustom" + nameBomb, _sliderTimer.value, false);
        // The slider value is saved per drone under BombDroneCustom plus parameter 4, then shown
        // with one decimal.
        timerBomb.text = _sliderTimer.value.ToString("F1");
    }

    public void UpdateIcon()
    {
        // Does nothing when no inventory item is selected.
        if(InventaryControll.item != null)
        {
            InventaryControll.item.ImageInstall();
        }
    }
}
