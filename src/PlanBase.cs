/*
 * Colours a floor plan of room images from each room's saved "Room_i" flag, then offers the locked
 * rooms next to already-open ones. The offered rooms are chosen by one of four hard-coded unlock
 * graphs rooted at room 0, picked by the inspector's planType. The Type_N methods apply a graph to
 * image colours and ButtonRoom numbers. CheckRoom repeats the same four graphs, keyed by scene
 * name, to tell whether a given room may be opened now. SetAttack, SetActive and RoomActive only
 * toggle visibility or the outline and leave the saved flags alone.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class PlanBase : MonoBehaviour
{
	[Serializable]
	public class RoomData
	{
		public Image img;

		public Text limitRoom;
	}

	private enum PlanBaseType
	{
		Base_0,
		Base_1,
		Base_2,
		Base_3
	}

	/// <summary>
	/// Every layout reads indices up to 9, so this array needs at least ten entries or Set throws
	/// IndexOutOfRangeException.
	/// </summary>
	public RoomData[] room;

	[SerializeField]
	private PlanBaseType planType;

	/// <summary>
	/// Shows a room image only where the matching JSON entry's text form is "1"; any other value
	/// hides it. Entries are read by position, so roomOpen must be an array with at least
	/// room.Length items.
	/// </summary>
	public void SetAttack(JsonData roomOpen)
	{
		for (int i = 0; i < room.Length; i++)
		{
			room[i].img.enabled = (roomOpen[i].ToString() == "1");
		}
	}

	/// <summary>
	/// Shows or hides one room image without touching its saved flag, colour or outline.
	/// </summary>
	public void SetActive(int _room, bool open)
	{
		room[_room].img.enabled = open;
	}

	/// <summary>
	/// Paints open rooms (flag exactly 1) white and all others closeColor, then lets the layout
	/// method repaint the offerable ones with roomOpenColor. This order matters: reversing it would
	/// overwrite the offer colour.
	/// </summary>
	public void Set(Color closeColor, Color roomOpenColor)
	{
		for (int i = 0; i < room.Length; i++)
		{
			room[i].img.color = ((PlayerSave.GetInt("Room_" + i) != 1) ? closeColor : Color.white);
		}
		// The checks are independent, but planType holds one value, so exactly one layout runs.
		if (planType == PlanBaseType.Base_0)
		{
			Type_0(roomOpenColor);
		}
		if (planType == PlanBaseType.Base_1)
		{
			Type_1(roomOpenColor);
		}
		if (planType == PlanBaseType.Base_2)
		{
			Type_2(roomOpenColor);
		}
		if (planType == PlanBaseType.Base_3)
		{
			Type_3(roomOpenColor);
		}
	}

	/// <summary>
	/// Passing -1 clears every outline; any other value outlines only that room, so at most one
	/// room is highlighted at a time.
	/// </summary>
	public void RoomActive(int value)
	{
		for (int i = 0; i < room.Length; i++)
		{
			room[i].img.gameObject.GetComponent<Outline>().enabled = false;
		}
		if (value != -1)
		{
			room[value].img.gameObject.GetComponent<Outline>().enabled = true;
		}
	}

	/// <summary>
	/// Unlock graph: 0 opens 1 and 2; 2 opens 3, 6, 7; 3 opens 4, 5; 7 opens 8; 8 opens 9. For
	/// example, with Room_0 = 1, Room_2 = 1 and all other flags 0, rooms 1, 3, 6 and 7 get
	/// colorOpen and their own numbers, while 0 and 2 stay white from Set.
	/// </summary>
	private void Type_0(Color colorOpen)
	{
		// Resets every room to number -1 with no outline, so a room offered by an earlier call
		// stops being offered once its flag or its neighbour's has changed.
		for (int i = 0; i < room.Length; i++)
		{
			room[i].img.gameObject.GetComponent<ButtonRoom>().number = -1;
			room[i].img.gameObject.GetComponent<Outline>().enabled = false;
		}
		// Only a flag of exactly 0 counts as locked here, while Set treats anything other than 1
		// as closed. A room whose flag is some other value is therefore shown closed but never
		// offered.
		if (PlayerSave.GetInt("Room_0") == 1)
		{
			if (PlayerSave.GetInt("Room_1") == 0)
			{
				room[1].img.color = colorOpen;
				room[1].img.gameObject.GetComponent<ButtonRoom>().number = 1;
			}
			if (PlayerSave.GetInt("Room_2") == 0)
			{
				room[2].img.color = colorOpen;
				room[2].img.gameObject.GetComponent<ButtonRoom>().number = 2;
			}
		}
		if (PlayerSave.GetInt("Room_2") == 1)
		{
			if (PlayerSave.GetInt("Room_3") == 0)
			{
				room[3].img.color = colorOpen;
				room[3].img.gameObject.GetComponent<ButtonRoom>().number = 3;
			}
			if (PlayerSave.GetInt("Room_6") == 0)
			{
				room[6].img.color = colorOpen;
				room[6].img.gameObject.GetComponent<ButtonRoom>().number = 6;
			}
			if (PlayerSave.GetInt("Room_7") == 0)
			{
				room[7].img.color = colorOpen;
				room[7].img.gameObject.GetComponent<ButtonRoom>().number = 7;
			}
		}
		if (PlayerSave.GetInt("Room_3") == 1)
		{
			if (PlayerSave.GetInt("Room_4") == 0)
			{
				room[4].img.color = colorOpen;
				room[4].img.gameObject.GetComponent<ButtonRoom>().number = 4;
			}
			if (PlayerSave.GetInt("Room_5") == 0)
			{
				room[5].img.color = colorOpen;
				room[5].img.gameObject.GetComponent<ButtonRoom>().number = 5;
			}
		}
		// Room 8 hangs only from 7 and room 9 only from 8, so they open in a chain.
		if (PlayerSave.GetInt("Room_7") == 1 && PlayerSave.GetInt("Room_8") == 0)
		{
			room[8].img.color = colorOpen;
			room[8].img.gameObject.GetComponent<ButtonRoom>().number = 8;
		}
		if (PlayerSave.GetInt("Room_8") == 1 && PlayerSave.GetInt("Room_9") == 0)
		{
			room[9].img.color = colorOpen;
			room[9].img.gameObject.GetComponent<ButtonRoom>().number = 9;
		}
	}

	/// <summary>
	/// Unlock graph: 0 opens 1, 2 and 5; 2 opens 3 and 4; 1 opens 6 and 7; 7 opens 8 and 9. A room
	/// reachable from two open rooms is simply set twice to the same values.
	/// </summary>
	private void Type_1(Color colorOpen)
	{
		for (int i = 0; i < room.Length; i++)
		{
			room[i].img.gameObject.GetComponent<ButtonRoom>().number = -1;
			room[i].img.gameObject.GetComponent<Outline>().enabled = false;
		}
		if (PlayerSave.GetInt("Room_0") == 1)
		{
			if (PlayerSave.GetInt("Room_1") == 0)
			{
				room[1].img.color = colorOpen;
				room[1].img.gameObject.GetComponent<ButtonRoom>().number = 1;
			}
			if (PlayerSave.GetInt("Room_2") == 0)
			{
				room[2].img.color = colorOpen;
				room[2].img.gameObject.GetComponent<ButtonRoom>().number = 2;
			}
			if (PlayerSave.GetInt("Room_5") == 0)
			{
				room[5].img.color = colorOpen;
				room[5].img.gameObject.GetComponent<ButtonRoom>().number = 5;
			}
		}
		if (PlayerSave.GetInt("Room_2") == 1)
		{
			if (PlayerSave.GetInt("Room_3") == 0)
			{
				room[3].img.color = colorOpen;
				room[3].img.gameObject.GetComponent<ButtonRoom>().number = 3;
			}
			if (PlayerSave.GetInt("Room_4") == 0)
			{
				room[4].img.color = colorOpen;
				room[4].img.gameObject.GetComponent<ButtonRoom>().number = 4;
			}
		}
		// Unlike layout 0, rooms 6 and 7 depend on room 1 rather than room 2.
		if (PlayerSave.GetInt("Room_1") == 1)
		{
			if (PlayerSave.GetInt("Room_6") == 0)
			{
				room[6].img.color = colorOpen;
				room[6].img.gameObject.GetComponent<ButtonRoom>().number = 6;
			}
			if (PlayerSave.GetInt("Room_7") == 0)
			{
				room[7].img.color = colorOpen;
				room[7].img.gameObject.GetComponent<ButtonRoom>().number = 7;
			}
		}
		if (PlayerSave.GetInt("Room_7") == 1)
		{
			if (PlayerSave.GetInt("Room_8") == 0)
			{
				room[8].img.color = colorOpen;
				room[8].img.gameObject.GetComponent<ButtonRoom>().number = 8;
			}
			if (PlayerSave.GetInt("Room_9") == 0)
			{
				room[9].img.color = colorOpen;
				room[9].img.gameObject.GetComponent<ButtonRoom>().number = 9;
			}
		}
	}

	/// <summary>
	/// Unlock graph: 0 opens 1 to 4; 2 opens 5 and 7; 5 opens 6; 7 opens 8; 8 opens 9.
	/// </summary>
	private void Type_2(Color colorOpen)
	{
		for (int i = 0; i < room.Length; i++)
		{
			room[i].img.gameObject.GetComponent<ButtonRoom>().number = -1;
			room[i].img.gameObject.GetComponent<Outline>().enabled = false;
		}
		if (PlayerSave.GetInt("Room_0") == 1)
		{
			if (PlayerSave.GetInt("Room_1") == 0)
			{
				room[1].img.color = colorOpen;
				room[1].img.gameObject.GetComponent<ButtonRoom>().number = 1;
			}
			if (PlayerSave.GetInt("Room_2") == 0)
			{
				room[2].img.color = colorOpen;
				room[2].img.gameObject.GetComponent<ButtonRoom>().number = 2;
			}
			if (PlayerSave.GetInt("Room_3") == 0)
			{
				room[3].img.color = colorOpen;
				room[3].img.gameObject.GetComponent<ButtonRoom>().number = 3;
			}
			if (PlayerSave.GetInt("Room_4") == 0)
			{
				room[4].img.color = colorOpen;
				room[4].img.gameObject.GetComponent<ButtonRoom>().number = 4;
			}
		}
		if (PlayerSave.GetInt("Room_2") == 1)
		{
			if (PlayerSave.GetInt("Room_5") == 0)
			{
				room[5].img.color = colorOpen;
				room[5].img.gameObject.GetComponent<ButtonRoom>().number = 5;
			}
			if (PlayerSave.GetInt("Room_7") == 0)
			{
				room[7].img.color = colorOpen;
				room[7].img.gameObject.GetComponent<ButtonRoom>().number = 7;
			}
		}
		if (PlayerSave.GetInt("Room_5") == 1 && PlayerSave.GetInt("Room_6") == 0)
		{
			room[6].img.color = colorOpen;
			room[6].img.gameObject.GetComponent<ButtonRoom>().number = 6;
		}
		if (PlayerSave.GetInt("Room_7") == 1 && PlayerSave.GetInt("Room_8") == 0)
		{
			room[8].img.color = colorOpen;
			room[8].img.gameObject.GetComponent<ButtonRoom>().number = 8;
		}
		if (PlayerSave.GetInt("Room_8") == 1 && PlayerSave.GetInt("Room_9") == 0)
		{
			room[9].img.color = colorOpen;
			room[9].img.gameObject.GetComponent<ButtonRoom>().number = 9;
		}
	}

	/// <summary>
	/// Unlock graph: 0 opens 1 to 4; 1 opens 9; 3 opens 5; 5 opens 6, 7 and 8. No rule offers room
	/// 0, so if its flag is not 1, nothing beyond it is ever offered.
	/// </summary>
	private void Type_3(Color colorOpen)
	{
		for (int i = 0; i < room.Length; i++)
		{
			room[i].img.gameObject.GetComponent<ButtonRoom>().number = -1;
			room[i].img.gameObject.GetComponent<Outline>().enabled = false;
		}
		if (PlayerSave.GetInt("Room_0") == 1)
		{
			if (PlayerSave.GetInt("Room_1") == 0)
			{
				room[1].img.color = colorOpen;
				room[1].img.gameObject.GetComponent<ButtonRoom>().number = 1;
			}
			if (PlayerSave.GetInt("Room_2") == 0)
			{
				room[2].img.color = colorOpen;
				room[2].img.gameObject.GetComponent<ButtonRoom>().number = 2;
			}
			if (PlayerSave.GetInt("Room_3") == 0)
			{
				room[3].img.color = colorOpen;
				room[3].img.gameObject.GetComponent<ButtonRoom>().number = 3;
			}
			if (PlayerSave.GetInt("Room_4") == 0)
			{
				room[4].img.color = colorOpen;
				room[4].img.gameObject.GetComponent<ButtonRoom>().number = 4;
			}
		}
		// Room 9 depends on room 1 here, so it can be offered before rooms 5 to 8.
		if (PlayerSave.GetInt("Room_1") == 1 && PlayerSave.GetInt("Room_9") == 0)
		{
			room[9].img.color = colorOpen;
			room[9].img.gameObject.GetComponent<ButtonRoom>().number = 9;
		}
		if (PlayerSave.GetInt("Room_3") == 1 && PlayerSave.GetInt("Room_5") == 0)
		{
			room[5].img.color = colorOpen;
			room[5].img.gameObject.GetComponent<ButtonRoom>().number = 5;
		}
		if (PlayerSave.GetInt("Room_5") == 1)
		{
			if (PlayerSave.GetInt("Room_6") == 0)
			{
				room[6].img.color = colorOpen;
				room[6].img.gameObject.GetComponent<ButtonRoom>().number = 6;
			}
			if (PlayerSave.GetInt("Room_7") == 0)
			{
				room[7].img.color = colorOpen;
				room[7].img.gameObject.GetComponent<ButtonRoom>().number = 7;
			}
			if (PlayerSave.GetInt("Room_8") == 0)
			{
				room[8].img.color = colorOpen;
				room[8].img.gameObject.GetComponent<ButtonRoom>().number = 8;
			}
		}
	}

	/// <summary>
	/// Returns true only when roomOpen is locked (flag 0) and one of its graph neighbours is open.
	/// Each scene branch mirrors Type_0 to Type_3 rule for rule, so a change to a layout must be
	/// made in both places. An unrecognised scene name, or a roomOpen of 0 or outside 1 to 9,
	/// yields false.
	/// </summary>
	public bool CheckRoom(string nameScene, int roomOpen)
	{
		// Starts false and is only ever set to true, so several matching rules still give a single
		// true.
		bool result = false;
		if (nameScene == "Scene_0")
		{
			if (PlayerSave.GetInt("Room_0") == 1)
			{
				if (PlayerSave.GetInt("Room_1") == 0 && roomOpen == 1)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_2") == 0 && roomOpen == 2)
				{
					result = true;
				}
			}
			if (PlayerSave.GetInt("Room_2") == 1)
			{
				if (PlayerSave.GetInt("Room_3") == 0 && roomOpen == 3)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_6") == 0 && roomOpen == 6)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_7") == 0 && roomOpen == 7)
				{
					result = true;
				}
			}
			if (PlayerSave.GetInt("Room_3") == 1)
			{
				if (PlayerSave.GetInt("Room_4") == 0 && roomOpen == 4)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_5") == 0 && roomOpen == 5)
				{
					result = true;
				}
			}
			if (PlayerSave.GetInt("Room_7") == 1 && PlayerSave.GetInt("Room_8") == 0 && roomOpen == 8)
			{
				result = true;
			}
			if (PlayerSave.GetInt("Room_8") == 1 && PlayerSave.GetInt("Room_9") == 0 && roomOpen == 9)
			{
				result = true;
			}
		}
		// Same graph as Type_1.
		if (nameScene == "Scene_1")
		{
			if (PlayerSave.GetInt("Room_0") == 1)
			{
				if (PlayerSave.GetInt("Room_1") == 0 && roomOpen == 1)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_2") == 0 && roomOpen == 2)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_5") == 0 && roomOpen == 5)
				{
					result = true;
				}
			}
			if (PlayerSave.GetInt("Room_2") == 1)
			{
				if (PlayerSave.GetInt("Room_3") == 0 && roomOpen == 3)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_4") == 0 && roomOpen == 4)
				{
					result = true;
				}
			}
			if (PlayerSave.GetInt("Room_1") == 1)
			{
				if (PlayerSave.GetInt("Room_6") == 0 && roomOpen == 6)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_7") == 0 && roomOpen == 7)
				{
					result = true;
				}
			}
			if (PlayerSave.GetInt("Room_7") == 1)
			{
				if (PlayerSave.GetInt("Room_8") == 0 && roomOpen == 8)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_9") == 0 && roomOpen == 9)
				{
					result = true;
				}
			}
		}
		// Same graph as Type_2. For example, with Room_0 = 1, Room_2 = 1 and Room_5 = 0, both
		// roomOpen 5 and roomOpen 7 (if its flag is 0) return true, while 6 returns false until
		// Room_5 becomes 1.
		if (nameScene == "Scene_2")
		{
			if (PlayerSave.GetInt("Room_0") == 1)
			{
				if (PlayerSave.GetInt("Room_1") == 0 && roomOpen == 1)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_2") == 0 && roomOpen == 2)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_3") == 0 && roomOpen == 3)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_4") == 0 && roomOpen == 4)
				{
					result = true;
				}
			}
			if (PlayerSave.GetInt("Room_2") == 1)
			{
				if (PlayerSave.GetInt("Room_5") == 0 && roomOpen == 5)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_7") == 0 && roomOpen == 7)
				{
					result = true;
				}
			}
			if (PlayerSave.GetInt("Room_5") == 1 && PlayerSave.GetInt("Room_6") == 0 && roomOpen == 6)
			{
				result = true;
			}
			if (PlayerSave.GetInt("Room_7") == 1 && PlayerSave.GetInt("Room_8") == 0 && roomOpen == 8)
			{
				result = true;
			}
			if (PlayerSave.GetInt("Room_8") == 1 && PlayerSave.GetInt("Room_9") == 0 && roomOpen == 9)
			{
				result = true;
			}
		}
		// Same graph as Type_3.
		if (nameScene == "Scene_3")
		{
			if (PlayerSave.GetInt("Room_0") == 1)
			{
				if (PlayerSave.GetInt("Room_1") == 0 && roomOpen == 1)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_2") == 0 && roomOpen == 2)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_3") == 0 && roomOpen == 3)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_4") == 0 && roomOpen == 4)
				{
					result = true;
				}
			}
			if (PlayerSave.GetInt("Room_1") == 1 && PlayerSave.GetInt("Room_9") == 0 && roomOpen == 9)
			{
				result = true;
			}
			if (PlayerSave.GetInt("Room_3") == 1 && PlayerSave.GetInt("Room_5") == 0 && roomOpen == 5)
			{
				result = true;
			}
			// Rooms 6, 7 and 8 all hang from room 5, which itself needs room 3, so none of them
			// can pass before room 3 is open.
			if (PlayerSave.GetInt("Room_5") == 1)
			{
				if (PlayerSave.GetInt("Room_6") == 0 && roomOpen == 6)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_7") == 0 && roomOpen == 7)
				{
					result = true;
				}
				if (PlayerSave.GetInt("Room_8") == 0 && roomOpen == 8)
				{
					result = true;
				}
			}
		}
		return result;
	}
}
