/*
 * Stores inventory contents in PlayerSave as flat keys. Each cell's key is the inventory name
 * joined with the cell index, and it holds an item name string and an int value, plus an optional
 * float list under that key with "param" appended. Setters write without saving unless asked, and
 * RemoveCell clears all three parts, so a cell with an empty name counts as free. Queries scan
 * cells from 0 up to the count NumberCellsInInventary derives from the name's prefix. CreateItem
 * instantiates item prefabs and caches each loaded prefab in a static dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class InventaryControll : MonoBehaviour
{
	/// <summary>
	/// With save false the change stays pending until some later PlayerSave.Save call; pass true to
	/// persist at once.
	/// </summary>
	public static void SetCell(string nameInventary, object numberCell, string nameItem, int value, bool save = false)
	{
		PlayerSave.SetInt(nameInventary + numberCell, value, false);
		PlayerSave.SetString(nameInventary + numberCell, nameItem, false);
		if (save)
		{
			PlayerSave.Save(false);
		}
	}

	/// <summary>
	/// Changes only the stored value and leaves the cell's item name and params as they are.
	/// </summary>
	public static void SetCell(string nameInventary, object numberCell, int value, bool save = false)
	{
		PlayerSave.SetInt(nameInventary + numberCell, value, false);
		if (save)
		{
			PlayerSave.Save(false);
		}
	}

	public static void RemoveCell(string nameInventary, object numberCell, bool save = false)
	{
		PlayerSave.SetInt(nameInventary + numberCell, 0, false);
		PlayerSave.SetString(nameInventary + numberCell, string.Empty, false);
		// Params are dropped as well, so an item later placed in this cell does not inherit the
		// old float list.
		PlayerSave.RemoveArrayFloat(nameInventary + numberCell + "param");
		if (save)
		{
			PlayerSave.Save(false);
		}
	}

	public static int GetCellValue(string nameInventary, object numberCell)
	{
		return PlayerSave.GetInt(nameInventary + numberCell, false);
	}

	public static string GetCellName(string nameInventary, object numberCell)
	{
		return PlayerSave.GetString(nameInventary + numberCell, false);
	}

	public static List<float> GetCellParam(string nameInventary, object numberCell)
	{
		return PlayerSave.GetArrayFloat(nameInventary + numberCell + "param");
	}

	public static void SetParam(string nameInventary, object numberCell, List<float> value, bool save = false)
	{
		PlayerSave.SetArrayFloat(nameInventary + numberCell + "param", value);
		if (save)
		{
			PlayerSave.Save(false);
		}
	}

	/// <summary>
	/// Returns true if any cell holds the item with a value above zero. A cell holding the name
	/// with value 0 does not count.
	/// </summary>
	public static bool CheckForInventary(string _nameInventary, string _item)
	{
		bool result = false;
		bool flag = true;
		for (int i = 0; i < InventaryControll.NumberCellsInInventary(_nameInventary); i++)
		{
			if (InventaryControll.GetCellName(_nameInventary, i) == _item && InventaryControll.GetCellValue(_nameInventary, i) > 0 && flag)
			{
				result = true;
				flag = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Gives the lowest such index, since flag blocks later matches; returns -1 when none.
	/// </summary>
	public static int FirstCellItem(string _nameInventary, string _item)
	{
		int result = -1;
		bool flag = true;
		for (int i = 0; i < InventaryControll.NumberCellsInInventary(_nameInventary); i++)
		{
			if (InventaryControll.GetCellName(_nameInventary, i) == _item && InventaryControll.GetCellValue(_nameInventary, i) > 0 && flag)
			{
				result = i;
				flag = false;
			}
		}
		return result;
	}

	/// <summary>
	/// With lvl empty, sums the positive values of matching cells: values 3 and 5 give 8. Otherwise
	/// it counts matching cells whose value equals lvl parsed as an int, so lvl "5" gives 1. A
	/// non-numeric lvl makes int.Parse throw.
	/// </summary>
	public static int CheckAllValue(string nameInventary, string _nameItem, string lvl = "")
	{
		int num = 0;
		for (int i = 0; i < InventaryControll.NumberCellsInInventary(nameInventary); i++)
		{
			if (InventaryControll.GetCellName(nameInventary, i) == _nameItem)
			{
				if (lvl == string.Empty)
				{
					if (InventaryControll.GetCellValue(nameInventary, i) > 0)
					{
						num += InventaryControll.GetCellValue(nameInventary, i);
					}
				}
				else if (InventaryControll.GetCellValue(nameInventary, i) == int.Parse(lvl, CultureInfo.InvariantCulture))
				{
					num++;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Counts cells whose name is not empty, whatever their value.
	/// </summary>
	public static int GetBusyCell(string nameInventary)
	{
		int num = 0;
		for (int i = 0; i < InventaryControll.NumberCellsInInventary(nameInventary); i++)
		{
			if (InventaryControll.GetCellName(nameInventary, i) != string.Empty)
			{
				num++;
			}
		}
		return num;
	}

	public static int GetBusyCell(string nameInventary, string nameItem)
	{
		int num = 0;
		for (int i = 0; i < InventaryControll.NumberCellsInInventary(nameInventary); i++)
		{
			if (InventaryControll.GetCellName(nameInventary, i) == nameItem)
			{
				num++;
			}
		}
		return num;
	}

	public static bool ChecFreeCell(string nameInventary)
	{
		bool flag = true;
		bool result = false;
		for (int i = 0; i < InventaryControll.NumberCellsInInventary(nameInventary); i++)
		{
			if (InventaryControll.GetCellName(nameInventary, i) == string.Empty && flag)
			{
				result = true;
				flag = false;
			}
		}
		return result;
	}

	public static int GetNumberFreeCells(string nameInventary)
	{
		int num = 0;
		for (int i = 0; i < InventaryControll.NumberCellsInInventary(nameInventary); i++)
		{
			if (InventaryControll.GetCellName(nameInventary, i) == string.Empty)
			{
				num++;
			}
		}
		return num;
	}

	public static int FreeCellNumber(string _nameInventary)
	{
		int result = -1;
		bool flag = true;
		for (int i = 0; i < InventaryControll.NumberCellsInInventary(_nameInventary); i++)
		{
			if (InventaryControll.GetCellName(_nameInventary, i) == string.Empty && flag)
			{
				result = i;
				flag = false;
			}
		}
		return result;
	}

	public static List<int> GetListCells(string nameInventary, string nameItem)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < InventaryControll.NumberCellsInInventary(nameInventary); i++)
		{
			if (InventaryControll.GetCellName(nameInventary, i) == nameItem)
			{
				list.Add(i);
			}
		}
		return list;
	}

	/// <summary>
	/// Has no break, so it returns the highest matching index. It also ignores the value, unlike
	/// FirstCellItem.
	/// </summary>
	public static int GetCellNumber(string nameInventary, string nameItem)
	{
		int result = -1;
		for (int i = 0; i < InventaryControll.NumberCellsInInventary(nameInventary); i++)
		{
			if (InventaryControll.GetCellName(nameInventary, i) == nameItem)
			{
				result = i;
			}
		}
		return result;
	}

	/// <summary>
	/// Expects a key such as "InventaryBase_0". Everything from the last '_' onward is replaced by
	/// a single '_' to get the prefix. A name without '_' makes Substring throw. An unknown prefix
	/// yields -1, so every scan loop runs zero times.
	/// </summary>
	public static int NumberCellsInInventary(string name)
	{
		int result = -1;
		name = name.Substring(0, name.LastIndexOf('_'));
		name += "_";
		if (name == "InventaryPlayer_")
		{
			// The player inventory size depends on the VIP flag: exactly 1 selects cellVip, any
			// other value selects cell.
			result = ((PlayerSave.GetInt("VIP", false) != 1) ? ControlGame.cell : ControlGame.cellVip);
		}
		if (name == "InventaryBase_")
		{
			result = 12;
		}
		if (name == "RoomOpen_")
		{
			result = 8;
		}
		if (name == "InventaryFlash_")
		{
			result = 1;
		}
		if (name == "InventaryDrone_")
		{
			result = 9;
		}
		if (name == "InventaryBattary_")
		{
			result = 1;
		}
		if (name == "InventaryServer_")
		{
			result = 6;
		}
		return result;
	}

	public static GameObject CreateItem(string nameItem, int value, Transform _parent)
	{
		// Each prefab is loaded once per item name and reused from the static cache afterwards.
		if (!InventaryControll.prefabs.ContainsKey(nameItem))
		{
			InventaryControll.prefabs.Add(nameItem, RuntimeResources.Load("UI/ItemInventary/" + nameItem));
		}
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(InventaryControll.prefabs[nameItem], _parent);
		// Renaming to the bare item name replaces Unity's "(Clone)" suffix, so the object's name
		// matches the stored cell name.
		gameObject.name = nameItem;
		return gameObject;
	}

	public static GameObject CreateItem(string nameItem, Transform _parent)
	{
		if (!InventaryControll.prefabs.ContainsKey(nameItem))
		{
			InventaryControll.prefabs.Add(nameItem, RuntimeResources.Load("UI/ItemInventary/" + nameItem));
		}
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(InventaryControll.prefabs[nameItem], _parent);
		gameObject.name = nameItem;
		return gameObject;
	}

	public static Inventary invenatry;

	public static InventaryItem item;

	/// <summary>
	/// Shared by both CreateItem overloads and kept for the life of the process.
	/// </summary>
	public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
}
