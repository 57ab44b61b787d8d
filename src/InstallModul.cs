/*
 * Lets the player pick where an item from an inventory cell gets installed. Open clears old choice
 * panels and fills the list by item kind: cells holding Item10 for Item11 to Item14, live enemies
 * of type Enemy or EnemyBig for four enemy items, or cells holding any listed drone otherwise, and
 * sets the install type suffix. Clicking a panel reaches one of the CurrentSelect overloads, which
 * stores the target cell or enemy id. Install then writes the item and the source cell's value
 * into the target, removes it from the open inventory and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using BaseSaveSystem;

public class InstallModul : MonoBehaviour {

    public static InstallModul instance;
    [SerializeField] GameObject panel;
    [SerializeField] Transform parentCellForInstal;
    /// <summary>
    /// Cached on first use by CreatePanelModul; the other panel builders load through
    /// RuntimeResources each time.
    /// </summary>
    GameObject prefab;
    string nameItem;
    /// <summary>
    /// Inventory and cell of the chosen target, set by CurrentSelect, as opposed to
    /// nameInventaryModul and cellNumModul, which hold the cell the item is taken from.
    /// </summary>
    string nameInventary;
    string nameInventaryModul;
    int cellNum;
    int cellNumModul;
    /// <summary>
    /// Suffix set by whichever Check method filled the list: "_Gun_", "_Modul_", or the enemy type
    /// name; Install branches on it.
    /// </summary>
    string nameTypeInstal;
    /// <summary>
    /// Item names treated as drones when looking for a module target; CheckFroModul scans for each
    /// in turn.
    /// </summary>
    [HideInInspector] public string[] listDrones = { "Item10", "Item27", "Item28", "Item29", "Item30", "Item31", "Item32" };
    string id;
    List<PanelSelectInstall> listPanels = new List<PanelSelectInstall>();

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Must run before Install, since it records the source cell and sets nameTypeInstal through
    /// the Check methods.
    /// </summary>
    public void Open(string _nameInvenatry, string nameItem, int cellNum) {
        for (int i = 0; i < listPanels.Count; i++) {
            Destroy(listPanels[i].gameObject);
        }
        listPanels.Clear();
        this.nameItem = nameItem;
        nameInventaryModul = _nameInvenatry;
        cellNumModul = cellNum;
        panel.SetActive(true);
        // Only Item11 to Item14 map to Item10 in NameToInstall, so only they reach
        // CheckAllInventaries.
        if (NameToInstall(nameItem) == "Item10") {
            CheckAllInventaries();
        } else if (nameItem == "Item24" || nameItem == "Item25") {
            CheckEnemy("Enemy");
        } else if(nameItem == "Item38" || nameItem == "Item39") {
            CheckEnemy("EnemyBig");
        } else {
            CheckFroModul();
        }
        // Cleared so that a target picked during an earlier opening is not reused. Install returns
        // early until a new one is picked.
        id = string.Empty;
        nameInventary = string.Empty;
    }

    public void Install() {
        if(nameTypeInstal != "Enemy" && nameTypeInstal != "EnemyBig") {
            if (string.IsNullOrEmpty(nameInventary)) {
                return;
            }
            // The target drone inventory is named from element 4 of the target cell's params plus
            // the suffix, e.g. element "5" with "_Gun_" gives "InventaryDrone_5_Gun_"; if its slot
            // 0 is taken the busy message is shown and nothing changes.
            string _nameInventary = "InventaryDrone_" + InventaryControll.GetCellParam(nameInventary, cellNum)[4] + nameTypeInstal;
            if (InventaryControll.GetCellName(_nameInventary, 0) != string.Empty) {
                PanelOk.Open(LocalizationManager.GetWord("ItemBusy"));
                return;
            }
            InventaryControll.SetCell("InventaryDrone_" + InventaryControll.GetCellParam(nameInventary, cellNum)[4] + nameTypeInstal, 
                                                                                        0, nameItem, InventaryControll.GetCellValue(nameInventaryModul, cellNumModul), false);
        } else {
            Debug.Log("id NULL:" + id + ";");
            if (id == string.Empty || id == null) {
                Debug.Log("return");
                return;
            }
            // Each enemy has one gun inventory named from its saved id; a non-empty name means a
            // gun is already there.
            if (BaseInventary.GetInventaryName("InventaryEnemy_" + id + "_Gun_0") != string.Empty) {
                PanelOk.Open(LocalizationManager.GetWord("ItemBusy"));
                return;
            }
            BaseInventary.SetInventary("InventaryEnemy_" + id + "_Gun_0", nameItem, InventaryControll.GetCellValue(nameInventaryModul, cellNumModul));
            BaseSaveControl.Save();
            for (int i = 0; i < ControlGame.instance.enemyController.Count; i++) {
                if (ControlGame.instance.enemyController[i] != null) {
                    ControlGame.instance.enemyController[i].SpawnRiffle();
                }
            }
        }
        // Reached only after the target was written; every early return above skips this cleanup
        // and the save, leaving the source cell as it was.
        MainMenu.instance.inventary.SetSelectDefault();
        MainMenu.instance.inventary.RemoveFromInventory();
        MainMenu.instance.inventary.SetActiveButUse(false);
        PlayerSave.Save(true);
        panel.GetComponent<AnimationMenu>().Close();
    }

    /// <summary>
    /// Lists every cell holding Item10 in the base, drone and player inventories, then in the
    /// inventory of each base object named "Server", in that order.
    /// </summary>
    void CheckAllInventaries() {
        for (int i = 0; i < InventaryControll.GetListCells("InventaryBase_", NameToInstall(nameItem)).Count; i++) {
            CreatePanel("InventaryBase_", InventaryControll.GetListCells("InventaryBase_", NameToInstall(nameItem))[i]);
        }
        for (int i = 0; i < InventaryControll.GetListCells("InventaryDrone_", NameToInstall(nameItem)).Count; i++) {
            CreatePanel("InventaryDrone_", InventaryControll.GetListCells("InventaryDrone_", NameToInstall(nameItem))[i]);
        }
        for (int i = 0; i < InventaryControll.GetListCells("InventaryPlayer_", NameToInstall(nameItem)).Count; i++) {
            CreatePanel("InventaryPlayer_", InventaryControll.GetListCells("InventaryPlayer_", NameToInstall(nameItem))[i]);
        }
        // Server inventories are keyed by the saved object's id, e.g. id "s1" gives
        // "InventaryServer_s1".
        List<string> objServers = new List<string>();
        for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++) {
            if (BaseSaveControl.instance.objsBase[i].gameObject.name == "Server") {
                objServers.Add(BaseSaveControl.instance.objsBase[i].id);
            }
        }
        for (int j = 0; j < objServers.Count; j++) {
            for (int i = 0; i < InventaryControll.GetListCells("InventaryServer_" + objServers[j], NameToInstall(nameItem)).Count; i++) {
                CreatePanel("InventaryServer_" + objServers[j], InventaryControll.GetListCells("InventaryServer_" + objServers[j], NameToInstall(nameItem))[i]);
            }
        }
        nameTypeInstal = "_Gun_";
    }

    void CreatePanel(string nameInventary, int cell) {
        GameObject obj = Instantiate(RuntimeResources.Load("UI/SelectInstall"), parentCellForInstal);
        PanelSelectInstall pan = obj.GetComponent<PanelSelectInstall>();
        pan.Set(nameInventary, cell, NameToInstall(nameItem));
        listPanels.Add(pan);
    }

    /// <summary>
    /// Same scan as CheckAllInventaries but once per drone name, so panels are grouped in
    /// listDrones order and each one records the drone it holds.
    /// </summary>
    void CheckFroModul() {
        for (int i = 0; i < listDrones.Length; i++) {
            for (int j = 0; j < InventaryControll.GetListCells("InventaryBase_", listDrones[i]).Count; j++) {
                CreatePanelModul("InventaryBase_", InventaryControll.GetListCells("InventaryBase_", listDrones[i])[j], listDrones[i]);
            }
            for (int j = 0; j < InventaryControll.GetListCells("InventaryDrone_", listDrones[i]).Count; j++) {
                CreatePanelModul("InventaryDrone_", InventaryControll.GetListCells("InventaryDrone_", listDrones[i])[j], listDrones[i]);
            }
            for (int j = 0; j < InventaryControll.GetListCells("InventaryPlayer_", listDrones[i]).Count; j++) {
                CreatePanelModul("InventaryPlayer_", InventaryControll.GetListCells("InventaryPlayer_", listDrones[i])[j], listDrones[i]);
            }
            List<string> objServers = new List<string>();
            for (int k = 0; k < BaseSaveControl.instance.objsBase.Count; k++) {
                if (BaseSaveControl.instance.objsBase[k].gameObject.name == "Server") {
                    objServers.Add(BaseSaveControl.instance.objsBase[k].id);
                }
            }
            for (int k = 0; k < objServers.Count; k++) {
                for (int j = 0; j < InventaryControll.GetListCells("InventaryServer_" + objServers[k], listDrones[i]).Count; j++) {
                    CreatePanelModul("InventaryServer_" + objServers[k], InventaryControll.GetListCells("InventaryServer_" + objServers[k], listDrones[i])[j], listDrones[i]);
                }
            }
        }
        nameTypeInstal = "_Modul_";
    }

    void CreatePanelModul(string nameInventary, int cell, string nameDrone) {
        if (prefab == null) {
            prefab = Resources.Load("UI/SelectInstall") as GameObject;
        }
        GameObject obj = Instantiate(prefab, parentCellForInstal);
        PanelSelectInstall pan = obj.GetComponent<PanelSelectInstall>();
        pan.SetModul(nameInventary, cell, nameDrone);
        listPanels.Add(pan);
    }

    /// <summary>
    /// Skips destroyed entries and compares the enemy's type name with the given string; each panel
    /// carries the enemy's saved id, later used by Install.
    /// </summary>
    void CheckEnemy(string nameInstall) {
        for (int i = 0; i < ControlGame.instance.enemyController.Count; i++) {
            if(ControlGame.instance.enemyController[i] != null && ControlGame.instance.enemyController[i]._typeEnemy.ToString() == nameInstall) {
                CreateEnemy(ControlGame.instance.enemyController[i].gameObject.GetComponent<BaseSaveSystem.ObjBase>().id, ControlGame.instance.enemyController[i]._typeEnemy);
            }
        }
        nameTypeInstal = nameInstall;
    }

    void CreateEnemy(string id, UIEnemy.Type _type) {
        GameObject obj = Instantiate(RuntimeResources.Load("UI/SelectInstall"), parentCellForInstal);
        PanelSelectInstall pan = obj.GetComponent<PanelSelectInstall>();
        pan.Set(id, _type);
        listPanels.Add(pan);
    }

    /// <summary>
    /// Only the clicked panel keeps its highlight; a non-empty nameInventary afterwards is what
    /// lets the non-enemy Install go on.
    /// </summary>
    public void CurrentSelect(PanelSelectInstall pan, string _nameInventary, int _cellNum) {
        for (int i = 0; i < listPanels.Count; i++) {
            listPanels[i].select.SetActive(false);
            if (listPanels[i] == pan) {
                listPanels[i].select.SetActive(true);
            }
        }
        nameInventary = _nameInventary;
        cellNum = _cellNum;
    }

    /// <summary>
    /// Enemy variant: stores the id that names the enemy's gun inventory.
    /// </summary>
    public void CurrentSelect(PanelSelectInstall pan, string id) {
        for (int i = 0; i < listPanels.Count; i++) {
            listPanels[i].select.SetActive(false);
            if (listPanels[i] == pan) {
                listPanels[i].select.SetActive(true);
            }
        }
        this.id = id;
    }

    /// <summary>
    /// Returns "Item10" for Item11 to Item14 and an empty string for anything else, including
    /// Item10 itself; CheckAllInventaries and CreatePanel search by this result.
    /// </summary>
    string NameToInstall(string name) {
        string sendForCheck = string.Empty;
        if ( name == "Item11" || name == "Item12" || name == "Item13" || name == "Item14" ) {
            sendForCheck = "Item10";
        }
        return sendForCheck;
    }
}
