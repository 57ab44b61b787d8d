/*
 * Holds two InventoryArray references, arrayVip and array, set in the Inspector.
 */
using UnityEngine;

public class InventaryArraySelect : MonoBehaviour {

    public InventoryArray arrayVip;
    public InventoryArray array;
}
