/*
 * Shows and edits one object placed in the base. Open takes the object's id, shows its saved name,
 * and branches on its saved prefab name to a routine that fills the improvement rows. Each row
 * shows a level and a step value from Improvement.GetValue. The routine also shows either a fixed
 * sprite or a live model that _camUI renders into a RenderTexture. The item-select panel lists
 * matching items from the base, drone, player and server inventories. CurrentItemSelect records
 * the clicked cell, and Install moves that item into an enemy gun slot or a drone module slot.
 * TakeOff sends an installed gun back to the base inventory, and the command dropdowns save
 * per-enemy settings under the current id.
 */
using UnityEngine;
using UnityEngine.UI;
using BaseSaveSystem;
using System.Collections;
using System.Collections.Generic;

public class MoreUIControl : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake; if several copies awaken, the last one is kept.
    /// </summary>
    public static MoreUIControl instance;

    [SerializeField] GameObject panel;

    EnemyController enemy;
    [SerializeField] Text nameEnemy;
    [SerializeField] RectTransform imgRaw;
    [SerializeField] Camera _camUI;
    /// <summary>
    /// Render target owned by this panel; each Open releases and destroys the previous one before
    /// allocating a new one.
    /// </summary>
    RenderTexture previewTexture;

    [SerializeField] Image imgNotRaw;

    [SerializeField] GameObject panelSelectItem;
    [SerializeField] GameObject prefabCell;
    [SerializeField] GameObject imgLoadSelect;
    [SerializeField] Transform parentSelect;

    /// <summary>
    /// nameInventary, cellNum and nameItem hold the cell picked in the select panel for Install;
    /// the two drone fields let Install reopen the drone's option view afterwards.
    /// </summary>
    string nameInventary, nameItem, nameInventaryDrone;
    int cellNum, cellNumDrone;
    [SerializeField] Inventary inventary;
    /// <summary>
    /// Cells spawned in the select panel; each SelectOpen destroys and clears them before listing
    /// again.
    /// </summary>
    List<CellSelectItem> listItem = new List<CellSelectItem>();

    [SerializeField] GameObject buttonItem, buttonTexture;

    [SerializeField] GameObject panelRename;
    [SerializeField] InputField input;
    /// <summary>
    /// Id of the object being shown; Open sets it, and so does the drone overload of SelectOpen, so
    /// later calls act on whichever id was set last.
    /// </summary>
    string id;

    int typeOpen;
    [SerializeField] Text textNameType;
    [SerializeField] Text[] improvementName;
    [SerializeField] Text[] improvementValue;

    /// <summary>
    /// Preview model under one of spawnObjUI; it is destroyed before a new one is spawned.
    /// </summary>
    GameObject objUI;
    /// <summary>
    /// Index 0 holds the enemy model, 1 the turret, 2 the laser turret and 3 the big enemy.
    /// </summary>
    [SerializeField] Transform[] spawnObjUI;

    [Space(15)]
    [Header("Inventary item")]
    [SerializeField] Transform parentInventary;
    /// <summary>
    /// Icon of the gun currently installed in the enemy's gun slot, if any.
    /// </summary>
    GameObject objInventary;
    [SerializeField] GameObject buttonTake;
    public GameObject buttonInstall, buttonInstallInPanel;
    /// <summary>
    /// Item type names the select panel lists: Enemy sets Item24/Item25, EnemyBig sets
    /// Item38/Item39, and the drone overload of SelectOpen supplies its own list.
    /// </summary>
    private string[] typeItemOpen;

    /// <summary>
    /// While change is true, Update glides changePanel toward posTarget.
    /// </summary>
    bool change;
    [SerializeField] RectTransform changePanel;
    RectTransform posTarget;
    public RectTransform defaultPos;
    [SerializeField] float speedChange;

    [Space(15)]
    [Header("Command Enemy")]
    [SerializeField] GameObject buttonCommand;
    [SerializeField] GameObject panelCommand;
    [SerializeField] Dropdown commandAlarm;
    [SerializeField] Dropdown commandSeeTarget;
    [SerializeField] Dropdown commandNotNear;
    /// <summary>
    /// Command handlers ignore calls until this is true; Open clears it and _OpenCommand sets it.
    /// </summary>
    private bool changeDropdown;

    private void Awake()
    {
        instance = this;
    }

    public void Open(ObjBase objBase)
    {
        // Drop the previous render texture first so that repeated opens do not pile up GPU
        // textures.
        if (previewTexture != null)
        {
            previewTexture.Release();
            Destroy(previewTexture);
        }
        // The texture is sized from imgRaw's rect, truncated to whole pixels, with a 16-bit depth
        // buffer; a 512.7 x 300.2 rect gives 512 x 300.
        RenderTexture renderTexture = new RenderTexture((int)imgRaw.rect.width, (int)imgRaw.rect.height, 16, RenderTextureFormat.ARGB32);
        previewTexture = renderTexture;
        _camUI.targetTexture = renderTexture;
        imgRaw.GetComponent<RawImage>().texture = renderTexture;

        textNameType.text = LocalizationManager.GetWord("UIMenu_128");

        panel.SetActive(true);

        id = objBase.id;
        nameEnemy.text = BaseSaveControl.GetName(id);

        // Remove any preview left from the previous object before the type routines run.
        if (objUI != null)
            Destroy(objUI);

        // Hidden by default; only Enemy and EnemyBig turn the command button back on.
        buttonCommand.SetActive(false);

        // The prefab name picks the routine; the names are distinct, so at most one branch runs,
        // and an unknown name leaves only the name and title filled.
        if (BaseSaveControl.GetNamePrefab(id) == "Enemy")
            Enemy();

        if (BaseSaveControl.GetNamePrefab(id) == "EnemyBig")
            EnemyBig();

        if (BaseSaveControl.GetNamePrefab(id) == "Laser")
            Laser();

        if (BaseSaveControl.GetNamePrefab(id) == "Velcro")
            Velcro();

        if (BaseSaveControl.GetNamePrefab(id) == "Pillar")
            Pillar();

        if (BaseSaveControl.GetNamePrefab(id) == "Camera")
            Camera();

        if (BaseSaveControl.GetNamePrefab(id) == "Generator")
            Generator();

        if (BaseSaveControl.GetNamePrefab(id) == "Turret")
            Turret();

        if (BaseSaveControl.GetNamePrefab(id) == "TurretLaser")
            TurretLaser();

        // Until OpenCommand's delay has passed, dropdown handlers do nothing.
        changeDropdown = false;
    }

    void Enemy()
    {
        ActiveImgRaw(true);
        // Live-preview branch: the raw image and the item and texture buttons are shown, and the
        // texture tool is set to the enemy type.
        InstallTexture.instance.type = "enemy";

        if (objUI != null)
            Destroy(objUI);

        buttonCommand.SetActive(true);

        // These gun types are what the parameterless SelectOpen will list for this enemy.
        typeItemOpen = new string[2]
        {
            "Item24",
            "Item25",
        };

        typeOpen = 0;

        // Four rows: rows 0-2 show saved levels with their Live/Lenght/Angle step values, and row
        // 3 shows the patrol mode word keyed by saved param 3.
        ImprovementsActive(4);

        string[] param = new string[3] { "Live", "Lenght", "Angle" };
        for (int i = 0; i < 4; i++)
        {
            improvementName[i].text = LocalizationManager.GetWord("BaseEnemy_" + i);
            // Row text is "level Lvl - value"; saved level 2 shows "2 <Lvl> - " followed by
            // Improvement's step value for level 2.
            if (i <= 2)
                improvementValue[i].text = BaseSaveControl.GetParam(id)[i] + " " + LocalizationManager.GetWord("Lvl") + " - " + Improvement.GetValue("Enemy", param[i], (int)BaseSaveControl.GetParam(id)[i], "step");
        }
        improvementValue[3].text = LocalizationManager.GetWord("BaseEnemyPatrol_" + BaseSaveControl.GetParam(id)[3]);

        // Start with Install visible; it is flipped to Take below if the gun slot already holds an
        // item.
        ActiveButton(true);

        if (objInventary != null)
            Destroy(objInventary);

        // The enemy's single gun slot key; a non-empty stored name means a gun is installed.
        var nameInv = "InventaryEnemy_" + id + "_Gun_0";

        if (BaseInventary.GetInventaryName(nameInv) != string.Empty)
        {
            // Build a display icon of the installed gun in parentInventary, carrying its stored
            // value.
            objInventary = InventaryControll.CreateItem(BaseInventary.GetInventaryName(nameInv), BaseInventary.GetInventaryValue(nameInv), parentInventary);
            objInventary.name = name;
            objInventary.GetComponent<InventaryItem>().OnlyUpdateInfo(BaseInventary.GetInventaryValue(nameInv).ToString());
            objInventary.GetComponent<Reference.CallReference>().value2 = BaseInventary.GetInventaryValue(nameInv).ToString();
            objInventary.GetComponent<InventaryItem>().enabled = false;
            ActiveButton(false);
        }

        TutorialMainMenu.instance.ClickEnemy();

        // The model appears one second later; LoadImg covers imgRaw until the coroutine calls
        // LoadImg.Destroy.
        StartCoroutine(_CreateEnemy());
        LoadImg.Open(imgRaw);
    }

    /// <summary>
    /// Spawns the enemy preview from the "model_ui" bundle after the delay and hands it the id so
    /// it can show that enemy's saved setup.
    /// </summary>
    IEnumerator _CreateEnemy()
    {
        yield return new WaitForSeconds(1);

        objUI = Instantiate(RuntimeResources.assets["model_ui"].LoadAsset<GameObject>("enemyui"), spawnObjUI[0]);
        objUI.name = BaseSaveControl.GetNamePrefab(id);
        objUI.GetComponent<UIEnemy>().Set(id);

        LoadImg.Destroy();
    }

    void EnemyBig()
    {
        ActiveImgRaw(true);
        InstallTexture.instance.type = "enemyBig";

        if (objUI != null)
            Destroy(objUI);

        // Same flow as Enemy, with the big enemy's gun types and preview slot and no tutorial
        // call.
        buttonCommand.SetActive(true);

        typeItemOpen = new string[2]
        {
            "Item38",
            "Item39",
        };

        typeOpen = 0;

        ImprovementsActive(4);

        string[] param = new string[3] { "Live", "Lenght", "Angle" };
        for (int i = 0; i < 4; i++)
        {
            improvementName[i].text = LocalizationManager.GetWord("BaseEnemy_" + i);
            if (i <= 2)
            {
                improvementValue[i].text = BaseSaveControl.GetParam(id)[i] + " " + LocalizationManager.GetWord("Lvl") + " - " + Improvement.GetValue("Enemy", param[i], (int)BaseSaveControl.GetParam(id)[i], "step");
                // For the big enemy the Live value is shown three times the step value; a step of
                // 10 displays 30.
                if (param[i] == "Live")
                    improvementValue[i].text = BaseSaveControl.GetParam(id)[i] + " " + LocalizationManager.GetWord("Lvl") + " - " + (Improvement.GetValue("Enemy", param[i], (int)BaseSaveControl.GetParam(id)[i], "step") * 3f);
            }
        }
        improvementValue[3].text = LocalizationManager.GetWord("BaseEnemyPatrol_" + BaseSaveControl.GetParam(id)[3]);

        ActiveButton(true);

        if (objInventary != null)
            Destroy(objInventary);

        var nameInv = "InventaryEnemy_" + id + "_Gun_0";

        if (BaseInventary.GetInventaryName(nameInv) != string.Empty)
        {
            objInventary = InventaryControll.CreateItem(BaseInventary.GetInventaryName(nameInv), BaseInventary.GetInventaryValue(nameInv), parentInventary);
            objInventary.name = name;
            objInventary.GetComponent<InventaryItem>().OnlyUpdateInfo(BaseInventary.GetInventaryValue(nameInv).ToString());
            objInventary.GetComponent<Reference.CallReference>().value2 = BaseInventary.GetInventaryValue(nameInv).ToString();
            objInventary.GetComponent<InventaryItem>().enabled = false;
            ActiveButton(false);
        }

        StartCoroutine(_CreateEnemyBig());
        LoadImg.Open(imgRaw);
    }

    /// <summary>
    /// Spawns the big-enemy preview at spawnObjUI[3] after a one-second delay.
    /// </summary>
    IEnumerator _CreateEnemyBig()
    {
        yield return new WaitForSeconds(1);

        objUI = Instantiate(RuntimeResources.assets["model_ui"].LoadAsset<GameObject>("enemybigui"), spawnObjUI[3]);
        objUI.name = BaseSaveControl.GetNamePrefab(id);
        objUI.GetComponent<UIEnemy>().Set(id);

        LoadImg.Destroy();
    }

    void Laser()
    {
        // Static-sprite branch: imgNotRaw takes the native size of otherSprite[7] and then that
        // sprite.
        imgNotRaw.GetComponent<RectTransform>().sizeDelta = new Vector2(Improvement.instance.otherSprite[7].rect.width, Improvement.instance.otherSprite[7].rect.height);
        imgNotRaw.sprite = Improvement.instance.otherSprite[7];

        ActiveImgRaw(false);

        ImprovementsActive(2);

        // Row i reads saved param i, so this name order must match the order the parameters are
        // saved in.
        string[] param = new string[2] { "Power", "Level" };
        for (int i = 0; i < param.Length; i++)
        {
            improvementName[i].text = LocalizationManager.GetWord("Laser_" + param[i]);
            // Only Power has a step value; the Level row shows the bare level.
            if (i == 0)
                improvementValue[i].text = BaseSaveControl.GetParam(id)[i] + " " + LocalizationManager.GetWord("Lvl") + " - " + Improvement.GetValue("Laser", param[i], (int)BaseSaveControl.GetParam(id)[i], "step");
            else
                improvementValue[i].text = BaseSaveControl.GetParam(id)[i] + " " + LocalizationManager.GetWord("Lvl");
        }
    }

    /// <summary>
    /// Velcro shows two rows, Radius and Power, each with its level and step value, over
    /// otherSprite[6].
    /// </summary>
    void Velcro()
    {
        imgNotRaw.GetComponent<RectTransform>().sizeDelta = new Vector2(Improvement.instance.otherSprite[6].rect.width, Improvement.instance.otherSprite[6].rect.height);
        imgNotRaw.sprite = Improvement.instance.otherSprite[6];

        ActiveImgRaw(false);

        ImprovementsActive(2);

        string[] param = new string[2] { "Radius", "Power" };
        for (int i = 0; i < param.Length; i++)
        {
            improvementName[i].text = LocalizationManager.GetWord("Velcro_" + param[i]);
            improvementValue[i].text = BaseSaveControl.GetParam(id)[i] + " " + LocalizationManager.GetWord("Lvl") + " - " + Improvement.GetValue("Velcro", param[i], (int)BaseSaveControl.GetParam(id)[i], "step");
        }
    }

    /// <summary>
    /// Pillar shows one Radius row over otherSprite[8].
    /// </summary>
    void Pillar()
    {
        imgNotRaw.GetComponent<RectTransform>().sizeDelta = new Vector2(Improvement.instance.otherSprite[8].rect.width, Improvement.instance.otherSprite[8].rect.height);
        imgNotRaw.sprite = Improvement.instance.otherSprite[8];

        ActiveImgRaw(false);

        ImprovementsActive(1);

        string[] param = new string[1] { "Radius" };
        for (int i = 0; i < param.Length; i++)
        {
            improvementName[i].text = LocalizationManager.GetWord("Pillar_" + param[i]);
            improvementValue[i].text = BaseSaveControl.GetParam(id)[i] + " " + LocalizationManager.GetWord("Lvl") + " - " + Improvement.GetValue("Pillar", param[i], (int)BaseSaveControl.GetParam(id)[i], "step");
        }
    }

    /// <summary>
    /// Camera shows Angle and Speed rows over otherSprite[5].
    /// </summary>
    void Camera()
    {
        imgNotRaw.GetComponent<RectTransform>().sizeDelta = new Vector2(Improvement.instance.otherSprite[5].rect.width, Improvement.instance.otherSprite[5].rect.height);
        imgNotRaw.sprite = Improvement.instance.otherSprite[5];

        ActiveImgRaw(false);

        ImprovementsActive(2);

        string[] param = new string[2] { "Angle", "Speed" };
        for (int i = 0; i < param.Length; i++)
        {
            improvementName[i].text = LocalizationManager.GetWord("Camera_" + param[i]);
            improvementValue[i].text = BaseSaveControl.GetParam(id)[i] + " " + LocalizationManager.GetWord("Lvl") + " - " + Improvement.GetValue("Camera", param[i], (int)BaseSaveControl.GetParam(id)[i], "step");
        }
    }

    /// <summary>
    /// Generator shows Live and Radius rows over otherSprite[4].
    /// </summary>
    void Generator()
    {
        imgNotRaw.GetComponent<RectTransform>().sizeDelta = new Vector2(Improvement.instance.otherSprite[4].rect.width, Improvement.instance.otherSprite[4].rect.height);
        imgNotRaw.sprite = Improvement.instance.otherSprite[4];

        ActiveImgRaw(false);

        ImprovementsActive(2);

        string[] param = new string[2] { "Live", "Radius" };
        for (int i = 0; i < param.Length; i++)
        {
            improvementName[i].text = LocalizationManager.GetWord("Generator_" + param[i]);
            improvementValue[i].text = BaseSaveControl.GetParam(id)[i] + " " + LocalizationManager.GetWord("Lvl") + " - " + Improvement.GetValue("Generator", param[i], (int)BaseSaveControl.GetParam(id)[i], "step");
        }
    }

    void Turret()
    {
        InstallTexture.instance.type = "turret";
        ActiveImgRaw(true);
        // ActiveImgRaw(true) turns buttonItem on, so it must be hidden after that call; turrets
        // have no gun slot.
        buttonItem.SetActive(false);

        ImprovementsActive(7);

        // Seven rows, read from saved params 0-6 in this order.
        string[] param = new string[7] { "Live", "Speed", "Lenght", "Angle", "SpeedFire", "Power", "Innacuracy" };
        for (int i = 0; i < param.Length; i++)
        {
            improvementName[i].text = LocalizationManager.GetWord("Turret_" + param[i]);
            improvementValue[i].text = BaseSaveControl.GetParam(id)[i] + " " + LocalizationManager.GetWord("Lvl") + " - " + Improvement.GetValue("Turret", param[i], (int)BaseSaveControl.GetParam(id)[i], "step");
        }

        if (objUI != null)
            Destroy(objUI);

        StartCoroutine(_CreateTurret());
        LoadImg.Open(imgRaw);
    }

    /// <summary>
    /// Spawns the rifle turret preview at spawnObjUI[1] after a one-second delay.
    /// </summary>
    IEnumerator _CreateTurret()
    {
        yield return new WaitForSeconds(1);

        objUI = Instantiate(RuntimeResources.assets["model_ui"].LoadAsset<GameObject>("turretui"), spawnObjUI[1]);
        objUI.name = BaseSaveControl.GetNamePrefab(id);
        objUI.GetComponent<TurretUI>().Set(id, TurretUI.Type.Riffle);

        LoadImg.Destroy();
    }

    void TurretLaser()
    {
        InstallTexture.instance.type = "turretLaser";
        ActiveImgRaw(true);
        // As with Turret, hide the item button only after ActiveImgRaw has shown it.
        buttonItem.SetActive(false);

        ImprovementsActive(6);

        string[] param = new string[6] { "Live", "Speed", "Lenght", "Angle", "TimeOverheat", "Power" };
        for (int i = 0; i < param.Length; i++)
        {
            improvementName[i].text = LocalizationManager.GetWord("Turret_" + param[i]);
            improvementValue[i].text = BaseSaveControl.GetParam(id)[i] + " " + LocalizationManager.GetWord("Lvl") + " - " + Improvement.GetValue("Turret", param[i], (int)BaseSaveControl.GetParam(id)[i], "step");
            // The Power row keeps the Turret_Power label but takes its value from the "PowerLaser"
            // table.
            if (param[i] == "Power")
            {
                improvementName[i].text = LocalizationManager.GetWord("Turret_" + param[i]);
                improvementValue[i].text = BaseSaveControl.GetParam(id)[i] + " " + LocalizationManager.GetWord("Lvl") + " - " + Improvement.GetValue("Turret", "PowerLaser", (int)BaseSaveControl.GetParam(id)[i], "step");
            }
        }

        if (objUI != null)
            Destroy(objUI);

        StartCoroutine(_CreateTurretLaser());
        LoadImg.Open(imgRaw);
    }

    /// <summary>
    /// Spawns the laser turret preview at spawnObjUI[2] after a one-second delay.
    /// </summary>
    IEnumerator _CreateTurretLaser()
    {
        yield return new WaitForSeconds(1);

        objUI = Instantiate(RuntimeResources.assets["model_ui"].LoadAsset<GameObject>("turretlaserui"), spawnObjUI[2]);
        objUI.name = BaseSaveControl.GetNamePrefab(id);
        objUI.GetComponent<TurretUI>().Set(id, TurretUI.Type.Laser);

        LoadImg.Destroy();
    }

    /// <summary>
    /// Lists items of the types the last Enemy or EnemyBig call stored, after clearing the previous
    /// selection and cells.
    /// </summary>
    public void SelectOpen()
    {
        nameInventary = nameItem = string.Empty;
        cellNum = 0;

        for (int i = 0; i < listItem.Count; i++)
        {
            Destroy(listItem[i].gameObject);
        }
        listItem.Clear();

        panelSelectItem.SetActive(true);

        StartCoroutine(_Open());
    }

    /// <summary>
    /// Drone variant: the caller's list replaces typeItemOpen, the drone slot is remembered for
    /// Install, and id becomes the drone id.
    /// </summary>
    public void SelectOpen(string[] nameItemList, string idDrone, string nameInve, int cellN)
    {
        nameInventary = nameItem = string.Empty;
        cellNum = 0;

        typeItemOpen = new string[nameItemList.Length];
        typeItemOpen = nameItemList;
        nameInventaryDrone = nameInve;
        cellNumDrone = cellN;
        id = idDrone;

        for (int i = 0; i < listItem.Count; i++)
        {
            Destroy(listItem[i].gameObject);
        }
        listItem.Clear();

        panelSelectItem.SetActive(true);

        StartCoroutine(_Open());
    }

    /// <summary>
    /// Hides the list and Install button and shows a loader while it gathers, for each item type,
    /// matching cells from the base, drone and player inventories, then from each server's
    /// inventory.
    /// </summary>
    System.Collections.IEnumerator _Open()
    {
        buttonInstallInPanel.SetActive(false);
        parentSelect.gameObject.SetActive(false);
        imgLoadSelect.SetActive(true);

        for (int z = 0; z < typeItemOpen.Length; z++)
        {
            for (int i = 0; i < InventaryControll.GetListCells("InventaryBase_", typeItemOpen[z]).Count; i++)
            {
                CreateItem("InventaryBase_", InventaryControll.GetListCells("InventaryBase_", typeItemOpen[z])[i], typeItemOpen[z]);
            }

            for (int i = 0; i < InventaryControll.GetListCells("InventaryDrone_", typeItemOpen[z]).Count; i++)
            {
                CreateItem("InventaryDrone_", InventaryControll.GetListCells("InventaryDrone_", typeItemOpen[z])[i], typeItemOpen[z]);
            }

            for (int i = 0; i < InventaryControll.GetListCells("InventaryPlayer_", typeItemOpen[z]).Count; i++)
            {
                CreateItem("InventaryPlayer_", InventaryControll.GetListCells("InventaryPlayer_", typeItemOpen[z])[i], typeItemOpen[z]);
            }

            // Server inventories are keyed "InventaryServer_" plus the id of each base object
            // whose GameObject is named "Server".
            var idServer = new List<string>();
            for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
            {
                if (BaseSaveControl.instance.objsBase[i].gameObject.name == "Server")
                    idServer.Add(BaseSaveControl.instance.objsBase[i].id);
            }

            for (int i = 0; i < idServer.Count; i++)
            {
                for (int u = 0; u < InventaryControll.GetListCells("InventaryServer_" + idServer[i], typeItemOpen[z]).Count; u++)
                {
                    CreateItem("InventaryServer_" + idServer[i], InventaryControll.GetListCells("InventaryServer_" + idServer[i], typeItemOpen[z])[u], typeItemOpen[z]);
                }
            }

            // One frame per item type, so two types finish after two frames.
            yield return new WaitForEndOfFrame();
        }

        imgLoadSelect.SetActive(false);
        parentSelect.gameObject.SetActive(true);


        // Install is offered only if at least one cell was created.
        buttonInstallInPanel.SetActive(listItem.Count > 0);

        TutorialMainMenu.instance.SelectGun();
    }

    /// <summary>
    /// Spawns one selectable cell for a given inventory cell and records it in listItem so the next
    /// SelectOpen destroys it.
    /// </summary>
    void CreateItem(string nameInventary, int numCell, string nameItem)
    {
        var obj = Instantiate(prefabCell, parentSelect);
        var cell = obj.GetComponent<CellSelectItem>();
        cell.Set(nameInventary, numCell, nameItem, inventary);

        listItem.Add(cell);
    }

    /// <summary>
    /// Highlights only the clicked cell, compared by reference, and stores its source inventory,
    /// cell number and item name for Install.
    /// </summary>
    public void CurrentItemSelect(CellSelectItem it, string nameInventary, int cellNum, string nameItem)
    {
        for (int i = 0; i < listItem.Count; i++)
        {
            listItem[i].select.SetActive(it == listItem[i]);
        }

        this.nameInventary = nameInventary;
        this.cellNum = cellNum;
        this.nameItem = nameItem;
    }

    public void Install()
    {
        try
        {
            // Gun branch: an enemy gun goes into "InventaryEnemy_<id>_Gun_0", taking its value
            // from the source cell.
            if (nameItem == "Item24" || nameItem == "Item25" || nameItem == "Item38" || nameItem == "Item39")
            {
                // A slot that is already filled shows ItemBusy and returns, leaving the source
                // cell and panel as they are.
                if (BaseInventary.GetInventaryName("InventaryEnemy_" + id + "_Gun_0") != string.Empty)
                {
                    PanelOk.Open(LocalizationManager.GetWord("ItemBusy"));
                    return;
                }

                BaseInventary.SetInventary("InventaryEnemy_" + id + "_Gun_0", nameItem, InventaryControll.GetCellValue(nameInventary, cellNum));
                BaseSaveControl.Save();


                // Find the base object with this id that has an EnemyController, respawn its
                // rifle, and refresh the panel with the routine matching the item family.
                for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
                {
                    if (BaseSaveControl.instance.objsBase[i].id == id && BaseSaveControl.instance.objsBase[i].GetComponent<EnemyController>() != null)
                    {
                        BaseSaveControl.instance.objsBase[i].GetComponent<EnemyController>().SpawnRiffle();
                        if (nameItem == "Item24" || nameItem == "Item25")
                            Enemy();
                        if (nameItem == "Item38" || nameItem == "Item39")
                            EnemyBig();
                    }
                }
                TutorialMainMenu.instance.InstallGun();
            }

            // Module branch: drone modules go into cell 0 of "InventaryDrone_<id>_Modul_", where
            // id is the drone id set by the drone overload of SelectOpen.
            if (nameItem == "Item33" || nameItem == "Item34" || nameItem == "Item35" || nameItem == "Item36" || nameItem == "Item37")
            {
                var nameInve = "InventaryDrone_" + id + "_Modul_";
                if (InventaryControll.GetCellName(nameInve, 0) != string.Empty)
                {
                    PanelOk.Open(LocalizationManager.GetWord("ItemBusy"));
                    return;
                }
                InventaryControll.SetCell("InventaryDrone_" + id + "_Modul_", 0, nameItem, InventaryControll.GetCellValue(nameInventary, cellNum), false);
                // Reopen the drone option view for the slot passed to SelectOpen so it shows the
                // new module.
                BaseDronesUI.instance.OpenOption(nameInventaryDrone, cellNumDrone);
            }

            if (InventaryControll.invenatry != null)
                InventaryControll.invenatry.SetSelectDefault();

            // Both branches end here: the item leaves its source cell and the player data is
            // saved.
            InventaryControll.RemoveCell(nameInventary, cellNum, false);

            PlayerSave.Save(true);

            panelSelectItem.GetComponent<AnimationMenu>().Close();


            if (InventaryControll.invenatry != null)
                InventaryControll.invenatry._Start();
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Install module or gun: " + ex);
        }

    }

    /// <summary>
    /// Moves the installed gun back into the first free base cell, then clears the enemy slot.
    /// </summary>
    public void TakeOff()
    {
        string nameInve = "InventaryEnemy_" + id + "_Gun_0";
        if (BaseInventary.GetInventaryName(nameInve) == string.Empty)
        {
            return;
        }

        // With no free base cell, show NotCellBank and leave the gun in place.
        if (!InventaryControll.ChecFreeCell("InventaryBase_"))
        {
            PanelOk.Open(LocalizationManager.GetWord("NotCellBank"));
            return;
        }

        if (objInventary != null)
            Destroy(objInventary);

        MainMenu.instance.inventary.SetSelectDefault();

        // Copy the gun's name and value into the base cell before Remove erases the enemy slot
        // entry.
        InventaryControll.SetCell("InventaryBase_", InventaryControll.FreeCellNumber("InventaryBase_"), BaseInventary.GetInventaryName(nameInve), BaseInventary.GetInventaryValue(nameInve), true);
        BaseInventary.Remove(nameInve);

        ActiveButton(true);

        BaseSaveControl.Save();

        // Refresh the preview model so it no longer shows the gun.
        if (objUI != null)
            objUI.GetComponent<UIEnemy>().Set(id);

        // Every live enemy in ControlGame respawns its rifle, not only the one with this id.
        for (int i = 0; i < ControlGame.instance.enemyController.Count; i++)
        {
            if (ControlGame.instance.enemyController[i] != null)
                ControlGame.instance.enemyController[i].SpawnRiffle();
        }
    }

    /// <summary>
    /// Install and Take are always shown in opposite states.
    /// </summary>
    void ActiveButton(bool value)
    {
        buttonInstall.SetActive(value);
        buttonTake.SetActive(!value);
    }

    public void OpenRename()
    {
        panelRename.SetActive(true);
        input.text = BaseSaveControl.GetName(id);
    }

    /// <summary>
    /// Display the name as re-read from storage after saving the input.
    /// </summary>
    public void EndRename()
    {
        BaseSaveControl.SetName(id, input.text);
        nameEnemy.text = BaseSaveControl.GetName(id);
    }

    /// <summary>
    /// Shows the label of each row whose index is below value; ImprovementsActive(2) keeps rows 0
    /// and 1 and hides the rest.
    /// </summary>
    void ImprovementsActive(int value)
    {
        for (int i = 0; i < improvementName.Length; i++)
        {
            improvementName[i].gameObject.SetActive(i < value);
        }
    }

    #region SmallMenu

    /// <summary>
    /// Starts the glide of changePanel toward rect; Update stops it once the panel arrives.
    /// </summary>
    public void TargetChange(RectTransform rect)
    {
        posTarget = rect;
        change = true;
    }

    private void Update()
    {
        if (change)
        {
            // Lerp by deltaTime*speedChange covers that share of the remaining gap each frame, so
            // the panel eases in; with speedChange 10 at 60 fps it moves about 16% per frame.
            changePanel.anchoredPosition = Vector2.Lerp(changePanel.anchoredPosition, posTarget.anchoredPosition, Time.deltaTime * speedChange);
            // Within 0.04 units the panel counts as arrived and the glide stops.
            if (Vector2.Distance(changePanel.anchoredPosition, posTarget.anchoredPosition) < 0.04f)
            {
                change = false;
            }
        }
    }

    /// <summary>
    /// Switches between the live preview (raw image plus item and texture buttons) and the static
    /// sprite.
    /// </summary>
    void ActiveImgRaw(bool value)
    {
        imgNotRaw.gameObject.SetActive(!value);
        imgRaw.gameObject.SetActive(value);
        buttonItem.SetActive(value);
        buttonTexture.SetActive(value);
    }
    #endregion

    #region Command
    public void OpenCommand()
    {
        // Load the stored choices for this id before localizing the options.
        commandAlarm.value = BaseSave.GetInt("EnemyCommandAlarm_" + id, false);
        commandSeeTarget.value = BaseSave.GetInt("EnemyCommandSee_" + id, false);
        commandNotNear.value = BaseSave.GetInt("EnemyCommandNotNear_" + id, false);

        panelCommand.SetActive(true);

        for (int i = 0; i < commandAlarm.options.Count; i++)
        {
            commandAlarm.options[i].text = LocalizationManager.GetWord("CommandAlarm_" + i);
        }
        // The caption is set by hand because the option texts change after value was assigned.
        commandAlarm.captionText.text = commandAlarm.options[commandAlarm.value].text;

        for (int i = 0; i < commandSeeTarget.options.Count; i++)
        {
            commandSeeTarget.options[i].text = LocalizationManager.GetWord("CommandSee_" + i);
        }
        commandSeeTarget.captionText.text = commandSeeTarget.options[commandSeeTarget.value].text;

        for (int i = 0; i < commandNotNear.options.Count; i++)
        {
            commandNotNear.options[i].text = LocalizationManager.GetWord("CommandAlarm_" + i);
        }
        commandNotNear.captionText.text = commandNotNear.options[commandNotNear.value].text;

        StartCoroutine(_OpenCommand());
    }

    /// <summary>
    /// Writes are enabled 0.3 s after opening, so calls made while the stored values load are not
    /// saved back.
    /// </summary>
    IEnumerator _OpenCommand()
    {
        yield return new WaitForSeconds(0.3f);

        changeDropdown = true;
    }

    /// <summary>
    /// Stores the alarm choice under a per-id key and saves the base.
    /// </summary>
    public void AlarmCommand()
    {
        if (!changeDropdown)
            return;

        BaseSave.SetInt("EnemyCommandAlarm_" + id, commandAlarm.value, false);
        BaseSaveControl.Save();
    }

    /// <summary>
    /// Stores the see-target choice under a per-id key and saves the base.
    /// </summary>
    public void SeeCommand()
    {
        if (!changeDropdown)
            return;

        BaseSave.SetInt("EnemyCommandSee_" + id, commandSeeTarget.value, false);
        BaseSaveControl.Save();
    }

    /// <summary>
    /// Stores the not-near choice under a per-id key and saves the base.
    /// </summary>
    public void NotNearCommand()
    {
        if (!changeDropdown)
            return;

        BaseSave.SetInt("EnemyCommandNotNear_" + id, commandNotNear.value, false);
        BaseSaveControl.Save();
    }
    #endregion

}
