/*
 * Drives an inventory screen that pairs a player cell array (cells) with a second array
 * (cellsBox), which is either saved storage or a temporary box for one found item. _Start rebuilds
 * item objects from saved cell names through InventaryControll and gives each InventaryItem its
 * index in the item list. Selecting an item (SetCurrentImg, then CheckDivide) sets inventoryItem
 * and arrayDivide, which the remove, divide, use and move actions rely on. Stack counts are
 * written through InventaryControll and PlayerSave. Item20 values that find no free base cell are
 * parked in BufferFlashData_0..9 and moved back in by CheckForFlashData once a base cell frees up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class Inventary : MonoBehaviour {

    /// <summary>
    /// Stack cap used by CheckInFreeCell. With the default 5, a base stack holding 3 leaves room
    /// for 2.
    /// </summary>
    public int maxInCell = 5;
    /// <summary>
    /// Spawned item objects. Removal destroys objects but never removes their entries, so the
    /// numArray index each item received stays valid until _Start clears the list.
    /// </summary>
    public List<GameObject> item = new List<GameObject>();

    [SerializeField]
    private Text textLabel;
    public InventoryArray cells, cellsBox;
    [HideInInspector]
    private int currentItem;
    [SerializeField]
    private Transform currentItemImg;
    [SerializeField]
    private GameObject buttonRemove, buttonDivide, buttonUse;
    [SerializeField]
    private GameObject buttonOptionDrone;
    [HideInInspector]
    public InventaryItem inventoryItem;
    /// <summary>
    /// Array that CheckDivide last checked. Divide places the split stack here, so CheckDivide must
    /// run before Divide.
    /// </summary>
    InventoryArray arrayDivide;
    [SerializeField]
    private Text nameInventary, nameInventaryPlayer;
    public ItemFind itemFind;
    [SerializeField]
    private GameObject cellDroneGun;
    [SerializeField]
    private GameObject buttonMoveToBase;
    [SpaceAttribute(20)]
    [HeaderAttribute("Move to base")]
    [SerializeField]
    private int priceMove = 5;
    [SerializeField]
    private Text _priceMoveText;
    [SerializeField]
    private Text textNotCell;

    /// <summary>
    /// Rebuilds the whole view from saved data. It is also called again by SetArrayBox and
    /// SetArrayPlayer, so it first hides the action buttons and destroys the objects from any
    /// earlier build.
    /// </summary>
    public void _Start()
    {
        currentItemImg.gameObject.SetActive(false);
        buttonRemove.SetActive(false);
        buttonDivide.SetActive(false);
        if (buttonUse != null)
        {
            buttonUse.SetActive(false);
        }
        if (buttonOptionDrone != null)
        {
            buttonOptionDrone.SetActive(false);
        }
        

        nameInventary.text = cellsBox.localization == true ? LocalizationManager.GetWord(cellsBox.WordName) : cellsBox.WordName;
        if (nameInventaryPlayer != null)
            nameInventaryPlayer.text = cells.localization == true ? LocalizationManager.GetWord(cells.WordName) : cells.WordName;


        if (buttonMoveToBase != null)
        {
            buttonMoveToBase.SetActive(false);
            _priceMoveText.text = priceMove.ToString();
            textNotCell.gameObject.SetActive(false);
            _priceMoveText.gameObject.SetActive(true);
        }

        for (int i = 0; i < item.Count; i++)
        {
            Destroy(item[i]);
        }
        item.Clear();


        // Player arrays other than Base hide their last two cells unless VIP is 1. For example, 12
        // cells show 10 without VIP.
        int _count = 0;
        if (cells.WordName != "Base")
        {
            _count = (PlayerSave.GetInt("VIP") == 1) ? cells.cells.Count : cells.cells.Count - 2;
        }
        else
        {
            _count = cells.cells.Count;
        }

        // Every cell is hidden before the first _count are re-enabled, so cells left visible by a
        // larger earlier layout disappear.
        for (int i = 0; i < cells.cells.Count; i++)
        {
            cells.cells[i].cell.gameObject.SetActive(false);
        }

        for (int i = 0; i < _count; i++)
        {
            cells.cells[i].cell.gameObject.SetActive(true);
            if (InventaryControll.GetCellName(cells.nameInventary, i) != string.Empty && InventaryControll.GetCellName(cells.nameInventary, i) != null)
            {
                string name = InventaryControll.GetCellName(cells.nameInventary, i);
                GameObject _obj = InventaryControll.CreateItem(name, cells.cells[i].cell);
                item.Add(_obj);
                // Set receives the array the item sits in first and the opposite array second. Box
                // items at the later loop pass them the other way round.
                _obj.GetComponent<InventaryItem>().Set(cells, cellsBox, item.IndexOf(_obj), this);
            }
        }


        // A saved box loads every cell. A temporary box shows only itemFind's item in cell 0, and
        // it is blocked when there is no itemFind.
        if (cellsBox.notSave == false)
        {
            for (int i = 0; i < cellsBox.cells.Count; i++)
            {
                if (InventaryControll.GetCellName(cellsBox.nameInventary, i) != string.Empty && InventaryControll.GetCellName(cellsBox.nameInventary, i) != null)
                {
                    string name = InventaryControll.GetCellName(cellsBox.nameInventary, i);
                    GameObject _obj = InventaryControll.CreateItem(name, cellsBox.cells[i].cell);
                    item.Add(_obj);
                    _obj.GetComponent<InventaryItem>().Set(cellsBox, cells, item.IndexOf(_obj), this);
                }
            }
        }
        else
        {
            if (itemFind != null)
            {
                if (itemFind.nameItem != string.Empty)
                {
                    GameObject _obj = InventaryControll.CreateItem(itemFind.nameItem, cellsBox.cells[0].cell);
                    item.Add(_obj);
                    _obj.GetComponent<InventaryItem>().Set(cellsBox, cells, item.IndexOf(_obj), this, itemFind);
                }

                BlockCellBox(false);
            }
            else
            {
                BlockCellBox(true);
            }

        }

        InventaryControll.invenatry = this;

        // Invoke looks the method up by its string name, so renaming _SetLang breaks the label
        // update.
        Invoke("_SetLang", 0.2f);
    }

    /// <summary>
    /// Hides the first box cell's container and its sibling Text object. A non-empty onlyName also
    /// keeps CheckDivide and Divide from using that cell.
    /// </summary>
    void BlockCellBox(bool value)
    {
        cellsBox.cells[0].cell.transform.parent.gameObject.SetActive(!value);
        cellsBox.cells[0].cell.transform.parent.transform.parent.transform.Find("Text").gameObject.SetActive(!value);

        cellsBox.cells[0].onlyName = value ? "22" : string.Empty;
    }

    void _SetLang()
    {
        if (textLabel != null)
        {
            textLabel.text = cellsBox.gameObject.activeSelf ? LocalizationManager.GetWord("UIMenu_165") : LocalizationManager.GetWord("BankOfAlliace");
        }
    }

    /// <summary>
    /// Puts the item into box cell 0 and remembers its source. An empty name only stores the
    /// source.
    /// </summary>
    public void SetTemporaryItem(string nameValue, ItemFind _itemFind)
    {
        if (nameValue != string.Empty)
        {
            GameObject _obj = InventaryControll.CreateItem(nameValue, cellsBox.cells[0].cell);
            item.Add(_obj);
            _obj.GetComponent<InventaryItem>().Set(cellsBox, cells, item.IndexOf(_obj), this, _itemFind);
        }
        itemFind = _itemFind;
    }

    public void SetTemporaryItem(ItemFind _itemFind)
    {
        itemFind = _itemFind;
    }

    public void CreateItem(string nameItem, Transform _parent, int value)
    {
        if (nameItem != string.Empty)
        {
            GameObject _obj = InventaryControll.CreateItem(nameItem, _parent);
            item.Add(_obj);
            _obj.GetComponent<InventaryItem>().Set(cells, cellsBox, item.IndexOf(_obj), this, value);
        }
    }

    /// <summary>
    /// If the base is full, the value goes into the first BufferFlashData slot still at 0 (the _set
    /// flag stops after one write). If all ten slots are non-zero, the value is not kept. Otherwise
    /// an Item20 goes into the first empty base slot, indexed into cellsBox, so cellsBox is
    /// expected to be the base array here.
    /// </summary>
    public void CreateItem(string nameValue, int value)
    {
        bool _set = true;

        if (ChecFreeCell() == false)
        {
            PanelOk.Open(LocalizationManager.GetWord("NotFreeCell"));

            for (int i = 0; i < 10; i++)
            {
                if (PlayerSave.GetInt("BufferFlashData_" + i) == 0 && _set == true)
                {
                    PlayerSave.SetInt("BufferFlashData_" + i, value);
                    _set = false;
                }
            }

            PlayerSave.Save();

        }
        else
        {
            if (nameValue != string.Empty)
            {
                GameObject _obj = InventaryControll.CreateItem(nameValue, cellsBox.cells[ChecNumberCell("Item20", true)].cell);
                item.Add(_obj);
                _obj.GetComponent<InventaryItem>().Set(cellsBox, cells, item.IndexOf(_obj), this, value);
            }
        }
    }

    /// <summary>
    /// With onceItem, an empty base cell is required. Without it, CheckInFreeCell must report room,
    /// and ChecNumberCell then picks the first empty cell or else the first cell with the same
    /// name.
    /// </summary>
    public void CreateItem(string nameValue, int value, bool onceItem)
    {
        if (onceItem == true)
        {
            if (ChecFreeCell() == false)
            {
                PanelOk.Open(LocalizationManager.GetWord("NotFreeCell"));
            }
            else
            {
                if (nameValue != string.Empty)
                {
                    GameObject _obj = InventaryControll.CreateItem(nameValue, cellsBox.cells[ChecNumberCell(nameValue, onceItem)].cell);
                    item.Add(_obj);
                    _obj.GetComponent<InventaryItem>().Set(cellsBox, cells, item.IndexOf(_obj), this, value);
                }
            }
        }
        else
        {
            if (CheckInFreeCell(nameValue) <= 0)
            {
                PanelOk.Open(LocalizationManager.GetWord("NotFreeCell"));
            }
            else
            {
                if (nameValue != string.Empty)
                {
                    GameObject _obj = InventaryControll.CreateItem(nameValue, cellsBox.cells[ChecNumberCell(nameValue, onceItem)].cell);
                    item.Add(_obj);
                    _obj.GetComponent<InventaryItem>().Set(cellsBox, cells, item.IndexOf(_obj), this, value);
                }

            }
        }
    }

    public void SetArrayBox(InventoryArray _array)
    {
        cellsBox = _array;
        _Start();
    }
    public void SetArrayPlayer(InventoryArray _array)
    {
        cells = _array;
        _Start();
    }

    /// <summary>
    /// Does nothing during the tutorial or mini tutorial. The saved inventory name comes from the
    /// InventoryArray on the selected item's grandparent. A normal stack loses one unit per call,
    /// so 3 becomes 2, and 1 becomes 0 and the cell is removed. A gun removes its whole cell at
    /// once.
    /// </summary>
    public void RemoveFromInventory()
    {
        if (TutorialGame.Tutorial.Check() || TutorialGame.Tutorial.MiniTutorial())
            return;

        string name = item[inventoryItem.numArray].transform.parent.transform.parent.GetComponent<InventoryArray>().nameInventary;

        if (inventoryItem.gun == false)
        {
            if (InventaryControll.GetCellValue(name, inventoryItem.cellNum) >= 1)
            {
                InventaryControll.SetCell(name, inventoryItem.cellNum, InventaryControll.GetCellValue(name, inventoryItem.cellNum) - 1);
                inventoryItem.UpdateValue();
                CheckDivide(inventoryItem.inventaryArray, InventaryControll.GetCellValue(name, inventoryItem.cellNum) > 1);
            }

            if (InventaryControll.GetCellValue(name, inventoryItem.cellNum) <= 0)
            {
                // The selection image is moved onto the cell first, so that destroying the item
                // cannot take the image with it if it sits under the item.
                currentItemImg.parent = item[inventoryItem.numArray].transform.parent;
                currentItemImg.gameObject.SetActive(false);
                InventaryControll.RemoveCell(name, inventoryItem.cellNum);
                Destroy(item[inventoryItem.numArray]);
                // A freed cell can take back a buffered Item20 value.
                CheckForFlashData();
                buttonRemove.SetActive(false);
            }
        }
        else
        {
            currentItemImg.parent = item[inventoryItem.numArray].transform.parent;
            currentItemImg.gameObject.SetActive(false);
            InventaryControll.RemoveCell(name, inventoryItem.cellNum);
            Destroy(item[inventoryItem.numArray]);
            CheckForFlashData();
            buttonRemove.SetActive(false);
        }
        PlayerSave.Save(false);


        AudioManager.Play("Button");
    }

    /// <summary>
    /// Repeats the one-unit removal value times and saves once at the end. Unlike the single
    /// removal, it only checks the main tutorial and plays no sound.
    /// </summary>
    public void RemoveFromInventory(int value)
    {
        if (TutorialGame.Tutorial.Check())
            return;

        for (int i = 0; i < value; i++)
        {
            string name = item[inventoryItem.numArray].transform.parent.transform.parent.GetComponent<InventoryArray>().nameInventary;

            if (inventoryItem.gun == false)
            {
                if (InventaryControll.GetCellValue(name, inventoryItem.cellNum) >= 1)
                {
                    InventaryControll.SetCell(name, inventoryItem.cellNum, InventaryControll.GetCellValue(name, inventoryItem.cellNum) - 1);
                    inventoryItem.UpdateValue();
                    CheckDivide(inventoryItem.inventaryArray, InventaryControll.GetCellValue(name, inventoryItem.cellNum) > 1);
                }

                if (InventaryControll.GetCellValue(name, inventoryItem.cellNum) <= 0)
                {
                    currentItemImg.parent = item[inventoryItem.numArray].transform.parent;
                    currentItemImg.gameObject.SetActive(false);
                    InventaryControll.RemoveCell(name, inventoryItem.cellNum);
                    Destroy(item[inventoryItem.numArray]);
                    CheckForFlashData();
                    buttonRemove.SetActive(false);
                }
            }
            else
            {
                currentItemImg.parent = item[inventoryItem.numArray].transform.parent;
                currentItemImg.gameObject.SetActive(false);
                InventaryControll.RemoveCell(name, inventoryItem.cellNum);
                Destroy(item[inventoryItem.numArray]);
                CheckForFlashData();
                buttonRemove.SetActive(false);
            }
        }
        PlayerSave.Save(false);
    }

    public void RemoveFromInventory(GameObject obj)
    {
        if (obj != null)
        {
            Destroy(obj);
        }
        CheckForFlashData();
    }

    /// <summary>
    /// The divide button shows only when checkValue is true, the array has an empty cell with empty
    /// onlyName and the item is not a gun. InventaryPlayer_ checks only the first Count-2 cells
    /// unless VIP is 1. The drone button is changed only while the game type is Menu.
    /// </summary>
    public void CheckDivide(InventoryArray array, bool checkValue)
    {
        bool _check = false;
        buttonDivide.SetActive(false);

        if (array.nameInventary != "InventaryPlayer_")
        {
            for (int i = 0; i < array.cells.Count; i++)
            {
                if (InventaryControll.GetCellName(array.nameInventary, i) == string.Empty && array.cells[i].onlyName == string.Empty)
                {
                    _check = true;
                }
            }
        }
        else
        {
            for (int i = 0; i < (PlayerSave.GetInt("VIP") == 1 ? array.cells.Count : array.cells.Count - 2); i++)
            {
                if (InventaryControll.GetCellName(array.nameInventary, i) == string.Empty && array.cells[i].onlyName == string.Empty)
                {
                    _check = true;
                }
            }
        }

        arrayDivide = array;

        if (_check == true)
        {
            buttonDivide.SetActive(checkValue);
        }

        if (inventoryItem.gun == true)
        {
            buttonDivide.SetActive(false);
        }

        if(buttonUse != null)
        {
            buttonUse.SetActive(inventoryItem.use);
        }
        if (buttonOptionDrone != null)
        {
            if(ControlGame._typeGame == ControlGame.TypeGame.Menu)
                buttonOptionDrone.SetActive(inventoryItem.drone);
        }

    }

    /// <summary>
    /// Searches base slots 0..11. Any empty slot gives maxInCell. Otherwise the result is maxInCell
    /// minus the count of the first slot holding nameItem, and 0 if no slot holds it.
    /// </summary>
    public int CheckInFreeCell(string nameItem)
    {
        bool _set = true;
        int _freeCell = 0;
        for (int i = 0; i < 12; i++)
        {
            if (InventaryControll.GetCellName("InventaryBase_", i) == string.Empty && _set == true)
            {
                _freeCell = maxInCell;
                _set = false;
            }
        }

        if (_freeCell == 0)
        {
            for (int i = 0; i < 12; i++)
            {

                if (InventaryControll.GetCellName("InventaryBase_", i) == nameItem && _set == true)
                {
                    _freeCell = maxInCell - InventaryControll.GetCellValue("InventaryBase_", i);
                    _set = false;
                }
            }
        }

        return _freeCell;
    }

    /// <summary>
    /// Returns the first empty base slot. If there is none and oneItem is false, it returns the
    /// first slot holding nameCell. If nothing matches it returns 0, so callers check for room
    /// first.
    /// </summary>
    public int ChecNumberCell(string nameCell, bool oneItem = false)
    {
        bool _set = true;
        int _freeCell = 0;
        for (int i = 0; i < 12; i++)
        {
            if (InventaryControll.GetCellName("InventaryBase_", i) == string.Empty && _set == true)
            {
                _freeCell = i;
                _set = false;
            }
        }

        if (_set == true && oneItem == false)
        {
            for (int i = 0; i < 12; i++)
            {

                if (InventaryControll.GetCellName("InventaryBase_", i) == nameCell && _set == true)
                {
                    _freeCell = i;
                    _set = false;
                }
            }
        }

        return _freeCell;
    }


    /// <summary>
    /// True when any of base slots 0..11 has an empty name.
    /// </summary>
    public bool ChecFreeCell()
    {
        bool _set = true;
        bool _freeCell = false;
        for (int i = 0; i < 12; i++)
        {
            if (InventaryControll.GetCellName("InventaryBase_", i) == string.Empty && _set == true)
            {
                _freeCell = true;
                _set = false;
            }
        }

        return _freeCell;
    }

    /// <summary>
    /// Splits the selected stack by integer halving into the first empty, unrestricted cell of
    /// arrayDivide. For example, 5 gives a new stack of 2 and leaves 3. CheckDivide only shows the
    /// button when such a cell exists.
    /// </summary>
    public void Divide()
    {
        if (TutorialGame.Tutorial.Check())
            return;

        bool _set = true;
        string name = item[inventoryItem.numArray].transform.parent.transform.parent.GetComponent<InventoryArray>().nameInventary;
        int _divide = InventaryControll.GetCellValue(name, inventoryItem.cellNum) / 2;

        GameObject _item = null;

        for (int i = 0; i < arrayDivide.cells.Count; i++)
        {
            if (InventaryControll.GetCellName(arrayDivide.nameInventary, i) == string.Empty && _set == true && arrayDivide.cells[i].onlyName == string.Empty)
            {
                _item = InventaryControll.CreateItem(inventoryItem.gameObject.name, arrayDivide.cells[i].cell);
                item.Add(_item);
                // The new item's opposite array is cellsBox when the split lands in cells, and
                // cells otherwise.
                _item.GetComponent<InventaryItem>().Set(arrayDivide, arrayDivide == cells ? cellsBox : cells, item.IndexOf(_item), this);
                _set = false;
            }
        }

        // Called before the count is lowered, so the remaining amount is passed as current minus
        // _divide (5 - 2 = 3 > 1 keeps divide available).
        CheckDivide(arrayDivide, InventaryControll.GetCellValue(name, inventoryItem.cellNum) - _divide > 1);

        InventaryControll.SetCell(name, inventoryItem.cellNum, InventaryControll.GetCellValue(name, inventoryItem.cellNum) - _divide);
        inventoryItem.UpdateValue();

        InventaryItem _itemInv = _item.GetComponent<InventaryItem>();
        // The new stack is saved under the array name and cell number of the new item's own cell.
        InventaryControll.SetCell(_item.transform.parent.transform.parent.GetComponent<InventoryArray>().nameInventary, _itemInv.cellNum, _item.gameObject.name, _divide);
        _itemInv.UpdateValue();

        PlayerSave.Save();

        AudioManager.Play("Button");
    }

    /// <summary>
    /// Without a free base cell, this shows the no-cell text instead. With enough Gold it deducts
    /// priceMove, syncs Gold to the profile and writes the item into the first empty base slot. Not
    /// enough Gold opens the shop.
    /// </summary>
    public void MoveToBase()
    {
        if (ChecFreeCell() == false)
        {
            StartCoroutine(NotBaseCell(false));
            return;
        }

        if (EncriptValue.GetInt("Gold") >= priceMove)
        {
            SetSelectDefault();
            EncriptValue.MinusInt("Gold", priceMove);
            NetworkAsync.Profile.ProfilePlayer.Set("Gold", EncriptValue.GetInt("Gold").ToString());

            int number = ChecNumberCell(inventoryItem.gameObject.name, true);

            // Wardrobe items take their count from itemFind and clear the wardrobe. Other sources
            // copy the count looked up by the parent cell's object name, then remove that cell.
            if (inventoryItem.transform.parent.transform.parent.GetComponent<InventoryArray>().WordName == "Wardrobe")
            {
                InventaryControll.SetCell("InventaryBase_", number, inventoryItem.gameObject.name, itemFind.numberItem);
                itemFind.SetNullWardrobe();
            }
            else
            {
                InventaryControll.SetCell("InventaryBase_", number, inventoryItem.gameObject.name,
                    InventaryControll.GetCellValue(inventoryItem.inventaryArray.nameInventary, inventoryItem.transform.parent.gameObject.name));
                InventaryControll.RemoveCell(inventoryItem.inventaryArray.nameInventary, inventoryItem.transform.parent.gameObject.name);
            }
            PlayerSave.Save();

            Destroy(inventoryItem.gameObject);

        }
        else
        {
            ShopLevel.instance.Open();
        }
    }

    /// <summary>
    /// Called with false, it hides the price and shows the warning for three seconds, then swaps
    /// them back.
    /// </summary>
    IEnumerator NotBaseCell(bool value)
    {
        _priceMoveText.gameObject.SetActive(value);
        textNotCell.gameObject.SetActive(!value);

        yield return new WaitForSeconds(3f);

        _priceMoveText.gameObject.SetActive(!value);
        textNotCell.gameObject.SetActive(value);
    }

    /// <summary>
    /// ChipSlot adds its stack count to the ChipSlot value and removes the cell. DroneGun,
    /// DroneModul and EnemyGun open InstallModul only when an instance exists.
    /// </summary>
    public void Use()
    {
        if (inventoryItem.use == true && inventoryItem.nameItem == "ChipSlot")
        {
            string name = item[inventoryItem.numArray].transform.parent.transform.parent.GetComponent<InventoryArray>().nameInventary;
            PlayerSave.SetInt("ChipSlot", (PlayerSave.GetInt("ChipSlot") + InventaryControll.GetCellValue(name, inventoryItem.cellNum)));
            currentItemImg.parent = item[inventoryItem.numArray].transform.parent;
            currentItemImg.gameObject.SetActive(false);
            InventaryControll.RemoveCell(item[inventoryItem.numArray].transform.parent.transform.parent.GetComponent<InventoryArray>().nameInventary, inventoryItem.cellNum);
            Destroy(item[inventoryItem.numArray]);
            CheckForFlashData();
            PlayerSave.Save();
            buttonUse.SetActive(false);
        }
        if(inventoryItem.use == true && inventoryItem.nameItem == "DroneGun" && InstallModul.instance != null)
        {
            InstallModul.instance.Open(item[inventoryItem.numArray].transform.parent.transform.parent.GetComponent<InventoryArray>().nameInventary, inventoryItem.gameObject.name, inventoryItem.cellNum);
        }
        if (inventoryItem.use == true && inventoryItem.nameItem == "DroneModul" && InstallModul.instance != null)
        {
            InstallModul.instance.Open(item[inventoryItem.numArray].transform.parent.transform.parent.GetComponent<InventoryArray>().nameInventary, inventoryItem.gameObject.name, inventoryItem.cellNum);
        }
        if (inventoryItem.use == true && inventoryItem.nameItem == "EnemyGun" && InstallModul.instance != null)
        {
            InstallModul.instance.Open(item[inventoryItem.numArray].transform.parent.transform.parent.GetComponent<InventoryArray>().nameInventary, inventoryItem.gameObject.name, inventoryItem.cellNum);
        }
        AudioManager.Play("Button");
    }

    public void DroneOption()
    {
        BaseDronesUI.instance.OpenOption(item[inventoryItem.numArray].transform.parent.transform.parent.GetComponent<InventoryArray>().nameInventary, inventoryItem.cellNum);
    }

    /// <summary>
    /// Runs only when the box is the base. Each non-zero buffer slot becomes an Item20 in the first
    /// empty base cell while free cells remain, and that slot is then reset to 0.
    /// </summary>
    public void CheckForFlashData()
    {
        if (cellsBox.nameInventary == "InventaryBase_")
        {
            for (int i = 0; i < 10; i++)
            {
                if (PlayerSave.GetInt("BufferFlashData_" + i) > 0 && ChecFreeCell() == true)
                {
                    CreateItem("Item20", cellsBox.cells[ChecNumberCell("Item20", true)].cell, PlayerSave.GetInt("BufferFlashData_" + i));
                    PlayerSave.SetInt("BufferFlashData_" + i, 0);
                }
            }
            PlayerSave.Save(false);
        }
    }

    /// <summary>
    /// Parks the hidden selection image under the player array's parent.
    /// </summary>
    public void SetSelectDefault()
    {
        currentItemImg.gameObject.SetActive(false);
        currentItemImg.SetParent(cells.transform.parent);
    }

    public void SetActiveButUse(bool value)
    {
        buttonUse.SetActive(value);
    }

    /// <summary>
    /// Clears the selection and itemFind, and has the level menu and player recheck first-aid and
    /// invisibility state.
    /// </summary>
    public void CloseInGame()
    {
        SetSelectDefault();
        LevelMenu.instance.CheckFirstAidKit();
        PlayerController.instance.CheckInvisible();
        itemFind = null;

        if (TutorialGame.Tutorial.Check() == true)
        {
        }
    }

    /// <summary>
    /// The remove button hides for dontRemove items. Outside the mini tutorial, move-to-base is
    /// offered only when Gold is strictly above priceMove.
    /// </summary>
    public void SetCurrentImg(Transform tr, InventaryItem _item)
    {
        buttonRemove.SetActive(!_item.dontRemove);
        if (buttonMoveToBase != null)
            if (!TutorialGame.Tutorial.MiniTutorial())
                buttonMoveToBase.SetActive(!_item.dontRemove && EncriptValue.GetInt("Gold") > priceMove);
        currentItemImg.gameObject.SetActive(true);
        currentItemImg.SetParent(tr);
        currentItemImg.localPosition = Vector3.zero;
        inventoryItem = _item;
    }

    public void SetButtons(bool value)
    {
        buttonRemove.SetActive(value);
        buttonDivide.SetActive(value);
    }

    public void SetGunDrone(bool value)
    {

    }

    /// <summary>
    /// Clears every saved non-empty player cell, including VIP-hidden ones, then saves. Displayed
    /// objects are left in place.
    /// </summary>
    public void DeleteAllInventary()
    {
        print("CEll: " + cells);
        for (int i = 0; i < cells.cells.Count; i++)
        {
            if (InventaryControll.GetCellName(cells.nameInventary, i) != string.Empty)
            {
                InventaryControll.RemoveCell(cells.nameInventary, i);
            }
        }

        PlayerSave.Save();
    }

}
