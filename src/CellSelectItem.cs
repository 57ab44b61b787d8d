/*
 * Shows one inventory cell as a selectable entry: Set draws its item with the cell's count, and
 * Click passes the cell's inventory, index and item name to the shared selection UI.
 */
using UnityEngine;
using BaseSaveSystem;

public class CellSelectItem : MonoBehaviour {

    string nameInventary;
    string nameItem;
    int numCell;
    public GameObject select;

    public void Set(string nameInventary, int numCell, string nameItem, Inventary inventary) {
        this.nameInventary = nameInventary;
        this.numCell = numCell;
        this.nameItem = nameItem;
        // The icon's item and reference components are switched off only after its count text is
        // set, so it just displays.
        GameObject obj = InventaryControll.CreateItem(nameItem, transform);
        obj.GetComponent<InventaryItem>().OnlyUpdateInfo(InventaryControll.GetCellValue(nameInventary, numCell).ToString());
        obj.GetComponent<InventaryItem>().enabled = false;
        obj.GetComponent<Reference.CallReference>().enabled = false;
    }
    
    public void Click() {
        AudioManager.Play("Button");
        MoreUIControl.instance.CurrentItemSelect(this, nameInventary, numCell, nameItem);
    }
}
