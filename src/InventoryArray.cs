/*
 * Holds the cells of one inventory grid, each with an optional allowed item name and a maximum
 * stack size that its label displays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryArray : MonoBehaviour {
    public string WordName;
    public string nameInventary;
    [Serializable]
    public class Cell
    {
        public Transform cell;
        public Text numberCell;
        public string onlyName;
        public int maxItem = 5;
    }
    public List<Cell> cells = new List<Cell>();
    public bool notSave;
    public bool localization = true;
    void Start () {
        for (int i = 0; i < cells.Count; i++)
        {
            if (cells[i].numberCell != null)
            {
                cells[i].numberCell.text = cells[i].maxItem.ToString();
            }
        }
    }

    public void SetMaxCell(int cell, int max)
    {
        cells[cell].maxItem = max;
        cells[cell].numberCell.text = max.ToString();
    }
}
