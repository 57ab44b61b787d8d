/*
 * Turns a UI icon into a draggable stack in a grid inventory. Counts and per-cell parameters live
 * in InventaryControll, keyed by the grid's nameInventary and the cell number; grids marked
 * notSave keep them in an ItemFind object instead. A Set overload runs first: it gathers the cells
 * of the main and box grids, snaps the icon to the nearest one, records it and refreshes the
 * labels. A press buffers the cell's data, a drag follows the pointer and clears the origin
 * record, and a release places, swaps, merges or returns the icon, then writes the buffer wherever
 * it landed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Reference;
using TutorialGame;
using UI;
using UI.MainWindows.Ui_Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class InventaryItem : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{

    /// <summary>
    /// Cached in Set; every method that moves the icon uses it, so a Set overload must run before
    /// any pointer event arrives.
    /// </summary>
    private RectTransform myTransform;
    /// <summary>
    /// Cell the icon is over or snapped to; recomputed on every drag event and used by OnPointerUp
    /// as the drop target.
    /// </summary>
    private Transform parentCell;
    /// <summary>
    /// Cell the icon sat in when pressed; refused drops return here, and a swapped occupant is sent
    /// here.
    /// </summary>
    private Transform startParent;
    /// <summary>
    /// Item found in the target cell during the last drag event; busy selects the occupied-cell
    /// branch of OnPointerUp and is cleared after each drop.
    /// </summary>
    private Transform itemBusy;
    private bool busy;
    
    /// <summary>
    /// Index of the current cell, parsed from the cell object's name and re-read whenever the icon
    /// changes parent.
    /// </summary>
    public int cellNum;
    [HideInInspector]
    public int numArray;

    private Inventary inventary;
    [HideInInspector]
    public InventoryArray inventaryArray;

    /// <summary>
    /// Design-time flag that CheckInLocked turns into locked, but only in the Game and TestBase
    /// modes.
    /// </summary>
    public bool lockedInLevel;
    [SerializeField] private GameObject lockedImg;

    /// <summary>
    /// When set, the pointer handlers, ChangeCell and StartParent return at once, so the icon can
    /// neither move nor be swapped.
    /// </summary>
    [HideInInspector]
    public bool locked;
    public string nameItem;
    /// <summary>
    /// Slot restriction of the cell the drag started from; a swap is allowed only when this is
    /// empty or equals the displaced item's name.
    /// </summary>
    private string nameCell;
    [SerializeField]
    private GameObject panelMore;
    [SerializeField]
    private Text numberItem;

    /// <summary>
    /// Count carried during a drag: copied from the origin cell on press and written to the landing
    /// cell on release.
    /// </summary>
    public int buffer;

    private ItemFind itemFind;

    /// <summary>
    /// Gun items never merge into stacks; dropping one on the same item swaps the two, and the
    /// label shows a level instead of a count.
    /// </summary>
    public bool gun;

    [SerializeField] private bool flash;
    [SerializeField] private bool battary;
    
    public bool drone;
    [SerializeField]
    private Text lvlGun;
    [SerializeField]
    private Image imgEnergy;
    public bool dontRemove;
    [SerializeField]
    private string nameCheck;
    public bool use;

    /// <summary>
    /// Cell transforms of the main grid and the box grid, appended once per Set call, so calling
    /// Set again would add every cell a second time.
    /// </summary>
    private List<Transform> cells = new List<Transform>();
    private List<Transform> cellsBox = new List<Transform>();
    /// <summary>
    /// Parameter list of the origin cell, carried with buffer so the parameters follow the item to
    /// its new cell.
    /// </summary>
    private List<float> bufferParam = new List<float>();
    /// <summary>
    /// True only once OnDrag has run since the last press, which lets OnPointerUp tell a real drag
    /// from a plain click.
    /// </summary>
    private bool drag;

    private CallReference callReference;

    /// <summary>
    /// First placement in a saved grid. The count is set to 1 only when the nearest cell stores 0,
    /// so a count already on record is kept.
    /// </summary>
    public void Set(InventoryArray _cells, InventoryArray _cellsBox, int _numArray, Inventary invent)
    {
        myTransform = GetComponent<RectTransform>();
        numArray = _numArray;
        inventary = invent;
        for (int i = 0; i < _cells.cells.Count; i++)
        {
            cells.Add(_cells.cells[i].cell);
        }
        for (int i = 0; i < _cellsBox.cells.Count; i++)
        {
            cellsBox.Add(_cellsBox.cells[i].cell);
        }
        // Picks the grid that GetDist ranks nearer, then the nearest active cell within it.
        if (GetDist(cells) < GetDist(cellsBox))
        {
            
            parentCell = GetClosest(cells);
        }
        else
        {
            parentCell = GetClosest(cellsBox);
        }

        // The hierarchy is item, then cell, then grid, so the icon must already be a child of a
        // cell when this runs.
        inventaryArray = transform.parent.transform.parent.GetComponent<InventoryArray>();
        // int.Parse throws FormatException unless the cell object's name is a plain integer, and
        // cells[cellNum] elsewhere assumes that name equals the cell's list index.
        cellNum = int.Parse(parentCell.name ,CultureInfo.InvariantCulture);
        if (InventaryControll.GetCellValue(inventaryArray.nameInventary, cellNum) == 0)
        {
            InventaryControll.SetCell(inventaryArray.nameInventary, cellNum, gameObject.name, 1);
        }
        // UpdateValue reads the record just written, so it must come after SetCell.
        UpdateValue();
        CheckInLocked();
        CheckForInventary(nameCheck, gameObject.name);
        ImageInstall();
    }
    
    
    /// <summary>
    /// Same as the first overload, but it always overwrites the cell with the given count; for
    /// example, value 4 stores 4 even if the cell held 2.
    /// </summary>
    public void Set(InventoryArray _cells, InventoryArray _cellsBox, int _numArray, Inventary invent, int value)
    {
        
        myTransform = GetComponent<RectTransform>();
        numArray = _numArray;
        inventary = invent;
        for (int i = 0; i < _cells.cells.Count; i++)
        {
            cells.Add(_cells.cells[i].cell);
        }
        for (int i = 0; i < _cellsBox.cells.Count; i++)
        {
            cellsBox.Add(_cellsBox.cells[i].cell);
        }
        if (GetDist(cells) < GetDist(cellsBox))
        {
            
            parentCell = GetClosest(cells);
        }
        else
        {
            parentCell = GetClosest(cellsBox);
        }

        inventaryArray = transform.parent.transform.parent.GetComponent<InventoryArray>();
        cellNum = int.Parse(parentCell.name,CultureInfo.InvariantCulture);

        InventaryControll.SetCell(inventaryArray.nameInventary, cellNum, gameObject.name, value);
        UpdateValue();
        CheckInLocked();
        CheckForInventary(nameCheck, gameObject.name);
        ImageInstall();
    }
   
    /// <summary>
    /// Overload for grids backed by an ItemFind. Nothing is written to InventaryControll, and the
    /// labels come from the ItemFind count.
    /// </summary>
    public void Set(InventoryArray _cells, InventoryArray _cellsBox, int _numArray, Inventary invent, ItemFind _itemFind)
    {
       
        myTransform = GetComponent<RectTransform>();
        numArray = _numArray;
        inventary = invent;
        for (int i = 0; i < _cells.cells.Count; i++)
        {
            cells.Add(_cells.cells[i].cell);
        }
        for (int i = 0; i < _cellsBox.cells.Count; i++)
        {
            cellsBox.Add(_cellsBox.cells[i].cell);
        }
        if (GetDist(cells) < GetDist(cellsBox))
        {
            
            parentCell = GetClosest(cells);
        }
        else
        {
            parentCell = GetClosest(cellsBox);
        }

        inventaryArray = transform.parent.transform.parent.GetComponent<InventoryArray>();
        cellNum = int.Parse(parentCell.name,CultureInfo.InvariantCulture);
        itemFind = _itemFind;
        UpdateValueOnLevel();
        CheckInLocked();
        CheckForInventary(nameCheck, gameObject.name);
        ImageInstall();
    }

    /// <summary>
    /// Only drones change sprite. The sprite is chosen from the drone type and a PlayerSave entry
    /// whose key uses the fifth stored parameter of this item's cell, so that cell must hold at
    /// least five parameters.
    /// </summary>
    public void ImageInstall()
    {
        
        if (drone)
        {
            
            GetComponent<Image>().sprite = RuntimeResources.IconDrone(FindEnemy.instance.TypeDrone(gameObject.name), PlayerSave.GetInt("Drone_texture_" + InventaryControll.GetCellParam(inventaryArray.nameInventary, cellNum)[4]).ToString());
        }
    }
    
    /// <summary>
    /// Same lookup, but for an explicit inventory name and cell key rather than this item's own
    /// cell.
    /// </summary>
    public void ImageInstall(string nameInventary, string cellNum)
    {
        if (drone)
        {
            
            GetComponent<Image>().sprite = RuntimeResources.IconDrone(FindEnemy.instance.TypeDrone(gameObject.name), PlayerSave.GetInt("Drone_texture_" + InventaryControll.GetCellParam(nameInventary, cellNum)[4]).ToString());
        }
    }
    
    public virtual void OnPointerDown(PointerEventData dat)
    {
        if (locked)
        {
            return;
        }
        // Cell and grid are re-read from the hierarchy because a swap or a merge may have moved
        // the icon since Set.
        cellNum = int.Parse(transform.parent.gameObject.name ,CultureInfo.InvariantCulture);
        inventaryArray = transform.parent.transform.parent.GetComponent<InventoryArray>();
        if (!inventaryArray.notSave)
        {
            // The count and parameters must be copied now, because OnDrag clears this cell's
            // record; without the copy the drop would have nothing to write back.
            buffer = InventaryControll.GetCellValue(inventaryArray.nameInventary, cellNum);
        
            bufferParam.Clear();
            bufferParam = InventaryControll.GetCellParam(inventaryArray.nameInventary, cellNum);
        }
        else
        {
            // itemFind is taken from Inventary when the ItemFind overload of Set was not the one
            // used.
            if (itemFind == null)
            {
                itemFind = inventary.itemFind;
            }

            buffer = itemFind.numberItem;
        }
        
        
        // Restriction of the origin cell, consulted later to decide whether an occupant may be
        // swapped into it.
        nameCell = transform.parent.transform.parent.GetComponent<InventoryArray>().cells[cellNum].onlyName;
        
        startParent = transform.parent;
        parentCell = startParent;
        
        // Lifts the icon out of its cell onto the grid so it can follow the pointer.
        myTransform.SetParent(transform.parent.transform.parent);
        
        inventary.SetCurrentImg(transform, this);
        // Tells Inventary whether the pressed stack holds more than one item; for example, buffer
        // 3 gives true and buffer 1 gives false.
        inventary.CheckDivide(inventaryArray, buffer > 1);

        if (itemFind != null)
        {
            itemFind.taked = false;
        }
        
        if (Reference.Reference.instance != null && GetComponent<CallReference>() != null)
        {
            
            GetComponent<CallReference>().SetItem(inventaryArray.nameInventary, cellNum.ToString());
        }
        // Published as the item currently being handled, for other code that reads
        // InventaryControll.item.
        InventaryControll.item = this;
        
        // Cleared so a press followed straight by a release counts as a click, not a drag.
        drag = false;
    }

    public virtual void OnDrag(PointerEventData dat)
    {
        if (locked)
        {
            return;
        }
        // Tracks the pointer's screen position directly.
        myTransform.position = dat.position;
        // Uses the main grid when it is nearer. Otherwise it uses the box grid, but only while the
        // box grid's object is active, and falls back to the main grid when it is not.
        if (GetDist(cells) < GetDist(cellsBox))
        {
            parentCell = GetClosest(cells);
        }
        else if (cellsBox[0].parent.gameObject.activeSelf)
        {
            parentCell = GetClosest(cellsBox);
        }
        else
        {
            parentCell = GetClosest(cells);
        }
       
        
        // Parented above the grid, so the icon is inside no cell and GetComponentInChildren on the
        // target finds only an item already sitting there.
        myTransform.SetParent(parentCell.parent.transform.parent);
        if (parentCell.GetComponentInChildren<InventaryItem>())
        {
            itemBusy = parentCell.GetComponentInChildren<InventaryItem>().transform;
            busy = true;
        }
        else
        {
            busy = false;
        }
        if (!inventaryArray.notSave)
        {
            // The origin record is cleared on every drag event; OnPointerUp rewrites it from
            // buffer at the landing cell, including when the icon goes back to the start.
            InventaryControll.RemoveCell(inventaryArray.nameInventary, cellNum);
        }
        else
        {
            if (itemFind == null)
            {
                itemFind = inventary.itemFind;
            }
            itemFind.nameItem = string.Empty;
            itemFind.numberItem = 0;
        }

        if (callReference == null)
        {
            
            // Looked up once and cached for later drag events.
            callReference = GetComponent<CallReference>();
        }
        if (callReference != null)
        {
            callReference.click = false;
        }

        if (Reference.Reference.instance != null)
        {
            // Closes any open reference popup while an item is being dragged.
            Reference.Reference.instance.Close();
        }
        
        drag = true;
    }

    public virtual void OnPointerUp(PointerEventData dat)
    {
        if (locked)
        {
            return;
        }
        // Stays true unless a merge hands the count to the occupant through Plus, in which case
        // this item's own record is not written below.
        bool setParamOneItem = true;
        
        if (busy)
        {
            
            // Target cell has no name restriction.
            if (parentCell.parent.GetComponent<InventoryArray>().cells[int.Parse(parentCell.name,CultureInfo.InvariantCulture)].onlyName == string.Empty)
            {
                // Different items: the two swap places, provided the origin cell accepts the
                // occupant.
                if (itemBusy.GetComponent<InventaryItem>().nameItem != nameItem)
                {
                    // The origin must be unrestricted or restricted to the occupant's name, and a
                    // locked occupant blocks the swap.
                    if (nameCell == itemBusy.GetComponent<InventaryItem>().nameItem || nameCell == string.Empty)
                    {
                        if(!itemBusy.GetComponent<InventaryItem>().locked){
                            myTransform.SetParent(parentCell);
                            // ChangeCell writes the occupant's record into the start cell before
                            // this item's record is written further below.
                            itemBusy.GetComponent<InventaryItem>().ChangeCell(startParent);    
                        }
                        else{
                            myTransform.SetParent(startParent);        
                        }
                    }
                    else
                    {
                        myTransform.SetParent(startParent);
                    }
                }
                else
                {
                    InventaryItem item = itemBusy.GetComponent<InventaryItem>();
                    // Same item: a full target refuses the drop; with maxItem 5 and 5 stored, the
                    // icon returns to the start.
                    if (InventaryControll.GetCellValue(parentCell.parent.GetComponent<InventoryArray>().nameInventary, parentCell.name) >= parentCell.parent.GetComponent<InventoryArray>().cells[int.Parse(parentCell.name,CultureInfo.InvariantCulture)].maxItem)
                    {
                        myTransform.SetParent(startParent);
                        parentCell = startParent;
                    }
                    else
                    {
                        if (!gun)
                        {
                            myTransform.SetParent(parentCell);
                            // The occupant adds buffer to itself through Plus after the end of
                            // this frame.
                            item.Plus(buffer, this);
                            setParamOneItem = false;
                        }
                        else
                        {
                            myTransform.SetParent(parentCell);
                            // Guns of the same name swap instead of stacking.
                            itemBusy.GetComponent<InventaryItem>().ChangeCell(startParent);
                        }
                    }
                }
            }
            else
            {
                // Restricted target: only an item of the same name is considered, then the same
                // stacking rules apply.
                if (itemBusy.GetComponent<InventaryItem>().nameItem != nameItem)
                {
                    myTransform.SetParent(startParent);
                }
                else
                {
                    InventaryItem item = itemBusy.GetComponent<InventaryItem>();
                    
                    if (InventaryControll.GetCellValue(parentCell.parent.GetComponent<InventoryArray>().nameInventary, parentCell.name) >= parentCell.parent.GetComponent<InventoryArray>().cells[int.Parse(parentCell.name,CultureInfo.InvariantCulture)].maxItem)
                    {
                       
                        myTransform.SetParent(startParent);
                    }
                    else
                    {
                        
                        if (!gun)
                        {
                            myTransform.SetParent(parentCell);
                            item.Plus(buffer, this);
                            setParamOneItem = false;
                        }
                        else
                        {
                            
                            myTransform.SetParent(parentCell);
                            itemBusy.GetComponent<InventaryItem>().ChangeCell(startParent);
                        }
                    }
                }
            }
        }
        else
        {
            // Empty, unrestricted target: the icon simply moves in.
            if (parentCell.parent.GetComponent<InventoryArray>().cells[int.Parse(parentCell.name,CultureInfo.InvariantCulture)].onlyName == string.Empty)
            {
                
                myTransform.SetParent(parentCell);
            }
            else
            {
                if (parentCell.parent.GetComponent<InventoryArray>().cells[int.Parse(parentCell.name,CultureInfo.InvariantCulture)].onlyName != nameItem)
                {
                    myTransform.SetParent(startParent);
                }
                else
                {
                    // Empty target restricted to this item's name.
                    InventoryArray _invent = parentCell.transform.parent.GetComponent<InventoryArray>();
                     cellNum = int.Parse(parentCell.name,CultureInfo.InvariantCulture);
                    int max = _invent.cells[cellNum].maxItem;
                    if (!gun)
                    {
                        // Splits an oversized stack: with buffer 8 and max 5, a new item of 5 is
                        // created in the target and this icon returns to the start holding 3.
                        if (buffer > max)
                        {
                            myTransform.SetParent(startParent);
                            inventary.CreateItem(gameObject.name, parentCell, max);
                            buffer -= max;
                        }
                        else
                        {
                            myTransform.SetParent(parentCell);
                        }
                    }
                    else
                    {
                        myTransform.SetParent(parentCell);
                    }
                }
            }
        }
        
        // Grid and cell are read from wherever the icon actually ended, so the writes below land
        // in either the target or the start cell.
        inventaryArray = transform.parent.transform.parent.GetComponent<InventoryArray>();
        myTransform.localPosition = Vector3.zero;
        
        cellNum = int.Parse(myTransform.parent.name ,CultureInfo.InvariantCulture);

        if (setParamOneItem)
        {
            if (!inventaryArray.notSave)
            {
                
                // Parameters are written before the count, and both carry over the values buffered
                // on press.
                InventaryControll.SetParam(transform.parent.transform.parent.GetComponent<InventoryArray>().nameInventary, cellNum, bufferParam);
                InventaryControll.SetCell(transform.parent.transform.parent.GetComponent<InventoryArray>().nameInventary, cellNum, gameObject.name, buffer);
                UpdateValue();
            }
            else
            {
                if (itemFind == null)
                {
                    itemFind = inventary.itemFind;
                }
                
                // In a notSave grid, the ItemFind object itself records what now sits there.
                itemFind.nameItem = gameObject.name;
                itemFind.numberItem = buffer;
                UpdateValueOnLevel();
            }    
        }
        

        // Reset so the next drop does not reuse an occupant found during this drag.
        busy = false;

        // Recomputed from the landing cell, which may differ from the pressed stack after a merge
        // or a split.
        inventary.CheckDivide(inventaryArray, InventaryControll.GetCellValue(inventaryArray.nameInventary, cellNum) > 1);
       
        CheckForInventary(nameCheck, gameObject.name);

        // Dropping a flash while the box grid is the one named LockedFlash opens the LockedInfo
        // window.
        if (flash && inventary.cellsBox.WordName == "LockedFlash")
        {
            LockedInfo.instance.Open();
        }

        if (battary)
        {
            // Opens the drone base window when the box grid is named Battary and the drop target
            // differs from the start cell.
            if (inventary.cellsBox.WordName == "Battary" && startParent != parentCell)
            {
                BaseDronesUI.instance.Open();
            }

            // A battery landing in a grid named Battary saves the base time.
            if (transform.parent.transform.parent.GetComponent<InventoryArray>().WordName == "Battary")
            {
                BaseDronesUI.instance.SaveTime();
            }

            // A battery moved from the Battary grid back into the Base grid sets the destroy time
            // for its new cell.
            if (transform.parent.transform.parent.GetComponent<InventoryArray>().WordName == "Base" && inventary.cellsBox.WordName == "Battary" && startParent.transform.parent.GetComponent<InventoryArray>().WordName == "Battary")
            {
                BaseDronesUI.instance.SetTimeDestroy(cellNum);
            }
        }

        if (Tutorial.MiniTutorial())
        {
            // Only a real drag advances the mini tutorial; a plain click does not.
            if (drag)
            {
                MiniTutorial.instance.DragItem();
            }
        }

        inventary.CheckForFlashData();
        
        drag = false;
        
        // When the alliance bank panel is open, the dropped item's name and its stored count are
        // reported to it.
        Transform allianceBank = inventary.transform.Find("PanelAllianceBank");

        if (allianceBank != null && allianceBank.gameObject.activeSelf)
        {
            AllianceBank.instance.ClickItemBase(gameObject.name, InventaryControll.GetCellValue(inventaryArray.nameInventary, cellNum), inventary);
        }
    }

    /// <summary>
    /// Moves a displaced occupant into newParent, carrying its stored count and parameters.
    /// Exceptions are logged together with the hierarchy state and not rethrown.
    /// </summary>
    public void ChangeCell(Transform newParent)
    {
        try
        {
            if (locked)
            {
                return;
            }

            int value = 0;
            // Value and parameters are read before moving, while cellNum and inventaryArray still
            // describe the old cell; the old record is left for the dragged item to overwrite.
            if (!transform.parent.transform.parent.GetComponent<InventoryArray>().notSave)
            {
                value = InventaryControll.GetCellValue(inventaryArray.nameInventary, cellNum);
                bufferParam = InventaryControll.GetCellParam(inventaryArray.nameInventary, cellNum);
            }
            else
            {
                value = itemFind.numberItem;
            }
            myTransform.SetParent(newParent);
            myTransform.localPosition = Vector3.zero;
            // Re-snaps to the nearest cell after moving, which is expected to be newParent.
            if (GetDist(cells) < GetDist(cellsBox))
            {
            
                parentCell = GetClosest(cells);
            }
            else
            {
                parentCell = GetClosest(cellsBox);
            }
            
            cellNum = int.Parse(parentCell.name,CultureInfo.InvariantCulture);
            inventaryArray = transform.parent.transform.parent.GetComponent<InventoryArray>();
            
            if (!inventaryArray.notSave)
            {
                InventaryControll.SetParam(inventaryArray.nameInventary, cellNum, bufferParam);
                InventaryControll.SetCell(inventaryArray.nameInventary, cellNum, gameObject.name, value);
            }
            else
            {
                // Writes to Inventary's ItemFind rather than this item's own field.
                inventary.itemFind.nameItem = gameObject.name;
                inventary.itemFind.numberItem = value;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("ChangeCell Error: " + e);
            Debug.LogWarning("parent GetComponent<InventoryArray>()" + transform.parent.transform.parent.GetComponent<InventoryArray>() + ", parentCell: " + parentCell + ", inventaryArray: "+ inventaryArray);
        }
        
        
       
    }
    
    /// <summary>
    /// Sends the icon back to the cell it was pressed in with the given count; ItemPlus uses it for
    /// the remainder that does not fit.
    /// </summary>
    public void StartParent(int value)
    {
        if (locked)
        {
            return;
        }

        myTransform.SetParent(startParent);
        myTransform.localPosition = Vector3.zero;
        parentCell = startParent;
        cellNum = int.Parse(startParent.name,CultureInfo.InvariantCulture);
        inventaryArray = transform.parent.transform.parent.GetComponent<InventoryArray>();
        
        if (!inventaryArray.notSave)
        {
            InventaryControll.SetParam(inventaryArray.nameInventary, cellNum, bufferParam);
            InventaryControll.SetCell(inventaryArray.nameInventary, cellNum, gameObject.name, value);
            UpdateValue();
         }
        else
        {
            itemFind.numberItem = value;
            itemFind.nameItem = gameObject.name;
            UpdateValueOnLevel();
        }
    }
    
    public void Plus(int value, InventaryItem _it)
    {
        // The merge runs as a coroutine, so it happens after OnPointerUp has finished.
        StartCoroutine(ItemPlus(value, _it));
    }

    IEnumerator ItemPlus(int value, InventaryItem _it)
    {
        // Waits until the end of the frame, after the drop's own handling is done.
        yield return new WaitForEndOfFrame();
        
        // Capacity of this item's cell, the merge target.
        int max = inventaryArray.cells[cellNum].maxItem;
        if (!inventaryArray.notSave)
        {
            // Fits: the count is added to the target and the dragged icon is removed; for example,
            // 3 stored plus 2 with max 5 gives 5.
            if (InventaryControll.GetCellValue(inventaryArray.nameInventary, cellNum) + value <= max)
            {
                InventaryControll.SetCell(inventaryArray.nameInventary, cellNum,
                    InventaryControll.GetCellValue(inventaryArray.nameInventary, cellNum) + value);
                inventary.SetCurrentImg(transform, this);
                inventary.RemoveFromInventory(_it.gameObject);
            } 
            else if (InventaryControll.GetCellValue(inventaryArray.nameInventary, cellNum) + value > max)
            {
                // Overflow: 3 stored plus 4 with max 5 sends the dragged icon back holding 2 and
                // fills the target to 5.
                _it.StartParent(InventaryControll.GetCellValue(inventaryArray.nameInventary, cellNum) + value - max);
                InventaryControll.SetCell(inventaryArray.nameInventary, cellNum, max);
            }
            inventary.CheckDivide(inventaryArray, InventaryControll.GetCellValue(inventaryArray.nameInventary, cellNum) > 1);
            UpdateValue();
            // Saves player data after the merge.
            PlayerSave.Save(false);
        }
        else
        {
            // Same arithmetic for a notSave grid, applied to the ItemFind count.
            if (itemFind.numberItem + value <= max)
            {
                itemFind.numberItem += value;
                inventary.SetCurrentImg(transform, this);
                inventary.RemoveFromInventory(_it.gameObject);
            } 
            else if (itemFind.numberItem + value > max)
            {
                _it.StartParent(itemFind.numberItem + value - max);
                itemFind.numberItem = max;
            }
            inventary.CheckDivide(inventaryArray, itemFind.numberItem > 1);
            UpdateValueOnLevel();
        }
    }

    public void UpdateValue()
    {
        if (!gun)
        {
            // Only non-gun items re-read their cell number from the parent's name here.
            cellNum = int.Parse(transform.parent.gameObject.name,CultureInfo.InvariantCulture);
            int value = InventaryControll.GetCellValue(inventaryArray.nameInventary, cellNum);
            // The count badge shows only for stacks above 1, so a single item shows no number.
            panelMore.SetActive(value > 1);
            if (value > 1)
            {
                numberItem.text = value.ToString();
            }
        }
        else
        {
            // Guns show the stored value as a level label.
            if (lvlGun != null)
            {
                lvlGun.gameObject.SetActive(true);
                lvlGun.text = InventaryControll.GetCellValue(inventaryArray.nameInventary, cellNum) + " " +
                              LocalizationManager.GetWord("Lvl");
            }

            panelMore.SetActive(false);
            if (flash || battary)
            {
                // Flash and battery replace the level text with the value plus a unit; for
                // example, a battery storing 80 shows "80%".
                lvlGun.text = InventaryControll.GetCellValue(inventaryArray.nameInventary, cellNum) + FullText();
            }
        }

        // Drones hide both the count and the level, and fill the energy bar with the ratio of the
        // stored value to the Improvement energy step chosen by the fourth parameter; this is
        // skipped when the cell has no parameters.
        if (drone)
        {
            panelMore.SetActive(false);
            if (lvlGun)
            {
                lvlGun.gameObject.SetActive(false);
            }
            if (InventaryControll.GetCellParam(inventaryArray.nameInventary, cellNum).Count != 0)
            {
                imgEnergy.fillAmount = InventaryControll.GetCellValue(inventaryArray.nameInventary, cellNum) /
                                       Improvement.GetValue("Drone", "Energy",
                                           (int) InventaryControll.GetCellParam(inventaryArray.nameInventary,
                                               cellNum)[3], "step");    
            }
        }
    }

    /// <summary>
    /// Label-only update that never touches the store; the default empty value shows just the
    /// localized level word.
    /// </summary>
    public void OnlyUpdateInfo(string value = "")
    {

        if (lvlGun != null)
        {
            lvlGun.gameObject.SetActive(true);
            lvlGun.text = value + " " +  LocalizationManager.GetWord("Lvl");
            panelMore.SetActive(false);
        }

        if (drone)
        {
            panelMore.SetActive(false);
         
        }
    }

    /// <summary>
    /// Sets the level label from an external value and always hides the count badge.
    /// </summary>
    public void UpdateInfo(string value)
    {

        if (lvlGun != null)
        {
            lvlGun.gameObject.SetActive(true);
            lvlGun.text = value + " " + LocalizationManager.GetWord("Lvl");
            panelMore.SetActive(false);
        }
        panelMore.SetActive(false);
    }
    
    /// <summary>
    /// Display-only mode: shrinks the icon to 0.8 and disables this component, so it stops
    /// receiving pointer and drag events.
    /// </summary>
    public void OnlyUpdateGatcha(string value, bool openLevel)
    {
        if (openLevel)
        {
            lvlGun.gameObject.SetActive(true);
            lvlGun.text  = value;
        }
        panelMore.SetActive(false);
        transform.localScale = new Vector3(0.8f,0.8f,0.8f);
        enabled = false;
    }
    
    /// <summary>
    /// Level version of UpdateValue, drawing the count from itemFind, which must already be
    /// assigned.
    /// </summary>
    public void UpdateValueOnLevel()
    {
        
        panelMore.SetActive(itemFind.numberItem > 1);
        if (itemFind.numberItem > 1)
        {
            numberItem.text = itemFind.numberItem.ToString();
        }
        if (flash || battary)
        {
            panelMore.SetActive(false);
            lvlGun.text = itemFind.numberItem + FullText();
        }
    }
    
    /// <summary>
    /// Shows a given count, then disables both this component and CallReference, so the icon must
    /// carry a CallReference.
    /// </summary>
    public void UpdateInfoLevel(int value)
    {
     
        panelMore.SetActive(value > 1);
        if (value > 1)
        {
            numberItem.text = value.ToString();
        }

        if (flash || battary)
        {
            panelMore.SetActive(false);
            lvlGun.text = value + FullText();
        }

        GetComponent<CallReference>().enabled = false;
        enabled = false;
    }

    /// <summary>
    /// Battery is checked last, so it wins if both flags are set; with neither flag the result is
    /// empty.
    /// </summary>
    private string FullText()
    {
        string text = string.Empty;
        if (flash)
        {
            text = "K";
        }
        if (battary)
        {
            text = "%";
        }
        return text;
    }

    /// <summary>
    /// Only ever sets locked and never clears it.
    /// </summary>
    private void CheckInLocked()
    {
        if (lockedInLevel)
        {
            if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
            {
                lockedImg.SetActive(true);
                locked = true;
            }
        }
    }

    /// <summary>
    /// Reports to Inventary whether the player's inventory holds this item, but only when nameCheck
    /// is set and equals nameItem.
    /// </summary>
    private void CheckForInventary(string _nameCheck, string _Item)
    {
        
        if (_nameCheck == string.Empty)
        {
            return;
        }

        if (_nameCheck == nameItem)
        {
            inventary.SetGunDrone(InventaryControll.CheckForInventary("InventaryPlayer_", _Item));
        }
    }

    /// <summary>
    /// Returns the nearest active cell by world distance, or null when the list is empty or has no
    /// active cell.
    /// </summary>
    public Transform GetClosest(List<Transform> joing)
    {
        Transform closest = null;
        float closestDistance = float.PositiveInfinity;
        float curDistance = 0;
        Vector3 p = transform.position;
        for (var i = 0; i < joing.Count; i++)
        {
            
            if (joing[i].gameObject.activeSelf)
            {
                if (joing[i] != null)
                {
                    curDistance = Vector3.Distance(joing[i].transform.position, p);    
                }
                if (curDistance < closestDistance)
                {
                    closest = joing[i].transform;
                    closestDistance = curDistance;
                }
            }
        }
        return closest;
    }

    
    /// <summary>
    /// Used by Set, OnDrag and ChangeCell to decide which of the two grids the icon belongs to.
    /// </summary>
    public float GetDist(List<Transform> joing)
    {
        float closestDistance = float.PositiveInfinity;
        float curDistance = 0;
        Vector3 p = transform.position;
        for (var i = 0; i < joing.Count; i++)
        {
            if (joing[i].gameObject.activeSelf)
            {
                if (joing[i] != null)
                {
                    curDistance = Vector3.Distance(joing[joing.Count == 1 ? 0 :3].transform.position, p);    
                }
                if (curDistance < closestDistance)
                {
                    closestDistance = curDistance;
                }
            }
        }
        return curDistance;
    }
}
