/*
 * Drives the base editor's room-purchase panel. OpenPanel instantiates the base plan from an asset
 * loaded by _Start. OpenBuyRoom prices a selected room from how many rooms are already open, and
 * CheckRoom gates the open button on inventory contents and player level. SetRoom spends crypto
 * and starts a server timer; GetTimer then updates the remaining time and gold cost, and SetFinish
 * or Finish mark the room opened through _SetRoom. Progress is shared through the PlayerSave keys
 * CheckOpenRoom, OpenRoom_id and DeltaToEndOpenRoom.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
public class BaseEditor : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so other scripts reach the editor through this field.
	/// </summary>
	public static BaseEditor instance;

	int price = 0;

	[Space(15)]
	[Header("Index")]
	[SerializeField] float indexCrypto = 0;
	[SerializeField] float indexIron = 0;
	[SerializeField] float indexPowerPoint = 0;
	[SerializeField] float indexCoil = 0;
	[SerializeField] float indexNitrogen = 0;

	[SerializeField] int[] levelOpenRoom = null;

	[SerializeField] GameObject buttonInventory = null;

	[SerializeField] GameObject imgLoad = null;

	[Space(15)]
	[SerializeField] float goldIndex = 0;
	[SerializeField] float indexTimeOpen = 0;

	/// <summary>
	/// Gold and minute totals for the selected room, computed in OpenBuyRoom; SetRoom stores their
	/// ratio as DeltaToEndOpenRoom.
	/// </summary>
	int toGold = 0;
	int toTime = 0;

	[Space(15)]
	[SerializeField] Color roomCloseColor = Color.red;
	[SerializeField] Color roomOpenColor = Color.green;

	PlanBase plan = null;

	[SerializeField] GameObject panelOpen = null;
	[SerializeField] GameObject[] card = null;
	[SerializeField] GameObject[] other = null;
	[SerializeField] Button buttonOpen = null;
	[SerializeField] Button buttonFinish = null;
	[SerializeField] GameObject locked = null;
	[SerializeField] Text lockedLevelText = null;
	[SerializeField] Text cryptoText = null;
	[SerializeField] Text goldText = null;
	[SerializeField] Text timerText = null;
	GameObject baseImg = null;
	[SerializeField] Transform parentImg = null;
	int idRoom = 0;
	[SerializeField] InventoryArray inventary = null;

	/// <summary>
	/// Prefix of the per-room inventory name; the room id is appended, e.g. RoomOpen_3.
	/// </summary>
	string nameInventary = "RoomOpen_";
	int metal = 0;
	int powerUnit = 0;
	int coil = 0;
	int nitrogen = 0;
	int goldEnd = 0;

	/// <summary>
	/// -1 means no room is selected, and CheckRoom then leaves the button state alone.
	/// </summary>
	int valueRoom = -1;

	/// <summary>
	/// Local countdown for GetTimer: secondWait counts calls since SetRoom, and minuteToEnd holds
	/// toTime from that moment.
	/// </summary>
	int secondWait = 0;
	int minuteToEnd = 0;
	[HideInInspector] public bool updateServer = false;
	[HideInInspector] public bool lockedFinish = false;

	void Awake() { instance = this; }

	public void _Start(LitJson.JsonData jd)
	{
		StartCoroutine(_s(jd));
	}

	IEnumerator _s(LitJson.JsonData jd)
	{
		// OpenPanel instantiates baseImg, so this load must finish before the panel is opened.
		yield return new WaitForSeconds(1f);
		baseImg = RuntimeResources.assets["plan_base"].LoadAsset<GameObject>("planbase_" + PlayerSave.GetInt("SceneGamePlayer") + "_f");
	}

	#region OpenPanel

	public void OpenPanel()
	{
		if (plan == null)
		{
			// The plan is created once and reused on later calls.
			GameObject instantPlan = Instantiate(baseImg, parentImg);
			plan = instantPlan.GetComponent<PlanBase>();
		}
		plan.Set(roomCloseColor, roomOpenColor);
		panelOpen.SetActive(false);
		Analytics.CustomEvent("Open editor base", new Dictionary<string, object> { });
	}

	public void OpenBuyRoom(int valueRoom, int id)
	{
		this.valueRoom = valueRoom;
		if (valueRoom != -1)
		{
			panelOpen.SetActive(true);
			StartCoroutine(_Open(valueRoom));
		}
		else panelOpen.GetComponent<AnimationMenu>().Close(panelOpen.activeSelf);
		// Every room already marked 1 in the base save raises all the costs below.
		int countRoom = 0;
		for (int i = 0; i < ControlGame.instance.baseObject.room.Length; i++)
			if (BaseSaveSystem.BaseSave.GetInt("Room_" + i) == 1) countRoom++;
		idRoom = id;
		inventary.nameInventary = nameInventary + idRoom;
		// Each cost is (countRoom * index) squared and truncated; e.g. 3 open rooms and indexIron
		// 2.5 give 7.5² = 56.25, so 56 metal. Cells 4 to 7 hold the four materials, capped at
		// their cost.
		metal = (int)Mathf.Pow(countRoom * indexIron, 2);
		inventary.SetMaxCell(4, metal);
		powerUnit = (int)Mathf.Pow(countRoom * indexPowerPoint, 2);
		inventary.SetMaxCell(5, powerUnit);
		coil = (int)Mathf.Pow(countRoom * indexCoil, 2);
		inventary.SetMaxCell(6, coil);
		nitrogen = (int)Mathf.Pow(countRoom * indexNitrogen, 2);
		inventary.SetMaxCell(7, nitrogen);

		price = (int)Mathf.Pow(countRoom * indexCrypto, 2);
		cryptoText.text = price.ToString();
		toGold = (int)Mathf.Pow(countRoom * goldIndex, 2);
		toTime = (int)Mathf.Pow(countRoom * indexTimeOpen, 2);
		CheckRoom();
		timerText.text = UtcToTime.Minute(toTime);
	}

	public void CheckRoom()
	{
		// The inventory button is hidden for the room whose opening is already under way.
		if (PlayerSave.GetInt("OpenRoom_id") == idRoom) buttonInventory.SetActive(false);
		else buttonInventory.SetActive(true);
		int openRooms = 0;
		for (int i = 0; i < ControlGame.instance.baseObject.room.Length; i++)
			if (BaseSaveSystem.BaseSave.GetInt("Room_" + i) == 1) { openRooms++; }
		// Cells 0 to 3 are card slots, and a card icon shows for a slot holding something.
		for (int i = 0; i < 4; i++)
		{
			bool onCard = true;
			card[i].SetActive(false);
			if (InventaryControll.GetCellValue(nameInventary + idRoom, i) > 0 && onCard)
			{
				card[i].SetActive(true);
				onCard = false;
			}
		}
		other[0].SetActive(InventaryControll.GetCellValue(nameInventary + idRoom, 4) >= metal);
		other[1].SetActive(InventaryControll.GetCellValue(nameInventary + idRoom, 5) >= powerUnit);
		other[2].SetActive(InventaryControll.GetCellValue(nameInventary + idRoom, 6) >= coil);
		other[3].SetActive(InventaryControll.GetCellValue(nameInventary + idRoom, 7) >= nitrogen);
		// Opening needs every card slot 0–3 non-empty and each material cell at or above its cost.
		if (InventaryControll.GetCellValue(nameInventary + idRoom, 0) > 0 && InventaryControll.GetCellValue(nameInventary + idRoom, 1) > 0 && InventaryControll.GetCellValue(nameInventary + idRoom, 2) > 0 && InventaryControll.GetCellValue(nameInventary + idRoom, 3) > 0 &&
			InventaryControll.GetCellValue(nameInventary + idRoom, 4) >= metal && InventaryControll.GetCellValue(nameInventary + idRoom, 5) >= powerUnit && InventaryControll.GetCellValue(nameInventary + idRoom, 6) >= coil && InventaryControll.GetCellValue(nameInventary + idRoom, 7) >= nitrogen)
			buttonOpen.interactable = true;
		else buttonOpen.interactable = false;
		// levelOpenRoom needs an entry at openRooms + 1, the level required for the next room.
		// SetLocked runs before ActiveButton because states 0 and 3 read locked.activeSelf.
		SetLocked(LvlManager.instance.GetLvl(), levelOpenRoom[(openRooms + 1)]);

		// State 0 when nothing is being opened, 1 when this room is the one opening, 3 when
		// another room is.
		if (valueRoom != -1)
			ActiveButton(PlayerSave.GetInt("CheckOpenRoom") == 0 ? 0: PlayerSave.GetInt("OpenRoom_id") == idRoom ? 1 : 3);
	}

	void SetLocked(int lvl, int open)
	{
		locked.SetActive(lvl < open);
		buttonOpen.gameObject.SetActive((lvl >= open));
		if (lvl < open) lockedLevelText.text = open.ToString() + " " + LocalizationManager.GetWord("Level");
	}

	IEnumerator _Open(int value)
	{
		// Waiting a frame re-applies the panel state after the same-frame calls in OpenBuyRoom.
		yield return new WaitForEndOfFrame();
		if(value != -1)
			panelOpen.SetActive(true);
		else
			panelOpen.GetComponent<AnimationMenu>().Close();
	}
	#endregion

	#region SetRoom
	public void SetRoom()
	{
		CheckInternet.Connect(true);
		StartCoroutine(_connect());
	}

	IEnumerator _connect()
	{
		// Waits for the connection check started by CheckInternet.Connect before spending
		// anything.
		while (CheckInternet.load)
			yield return null;
		// Without enough crypto the shop opens and no saved value changes.
		if (price > EncriptValue.GetInt("Crypto"))
		{
			UIMenu.OpenShop(UIMenu.ShopPanel.Crypto);
			yield break;
		}
		lockedFinish = true;
		buttonInventory.SetActive(false);
		ActiveButton(2);
		PlayerSave.SetInt("CheckOpenRoom", 1, false);
		PlayerSave.SetInt("OpenRoom_id", idRoom);
		// Minutes per gold, e.g. toTime 100 and toGold 50 give 2; goldToEnd divides the remaining
		// minutes by this.
		PlayerSave.SetFloat("DeltaToEndOpenRoom", ((float)toTime / toGold));
		ServerTimer.Set(PlayerSave.GetString("PlayerID", false), toTime, ServerTimer.Type.OpenRoom, 0, true);
		EncriptValue.MinusInt("Crypto", price);
		UIMenu.GetCrypto();
		UIMenu.instance.SetCrypto();
		// Resets the local countdown that GetTimer falls back on until the server reports.
		secondWait = 0;
		minuteToEnd = toTime;
		updateServer = false;
		// Empties the room's inventory cells, consuming the cards and materials.
		for (int i = 0; i < InventaryControll.NumberCellsInInventary(nameInventary); i++)
		{
			InventaryControll.RemoveCell(nameInventary + idRoom, i, false);
		}
		PlayerSave.Save();
	}

	public void SetFinish()
	{
		CheckInternet.Connect(true);
		StartCoroutine(_finish());
	}

	IEnumerator _finish()
	{
		while (CheckInternet.load)
			yield return null;
		// goldEnd is the latest value set by GetTimer or ActiveButton.
		if (goldEnd > EncriptValue.GetInt("Gold"))
		{
			UIMenu.OpenShop(UIMenu.ShopPanel.Gold);
			yield break;
		}
		EncriptValue.MinusInt("Gold", goldEnd);
		UIMenu.GetGold();
		UIMenu.instance.SetGold();
		Finish();
	}

	public void Finish()
	{
		PanelOk.Open(LocalizationManager.GetWord("OpenedRoom"));
		// Clearing CheckOpenRoom puts CheckRoom back into state 0 on its next run.
		PlayerSave.SetInt("CheckOpenRoom", 0, false);
		StartCoroutine(_SetRoom());
	}

	public void GetTimer(string timer, float min)
	{
		if (idRoom == PlayerSave.GetInt("OpenRoom_id")) timerText.text = timer;
		goldEnd = goldToEnd(min);
		goldText.text = goldEnd.ToString();
		// Falls back to a local countdown when the server time is negative, or during the first 60
		// calls while updateServer is false. E.g. minuteToEnd 5 and secondWait 10 show 290 seconds
		// and price 4.83 minutes.
		if (min < 0 || (secondWait < 60 && !updateServer))
		{
			float min2 = (minuteToEnd * 60 - secondWait) / 60.0f;
			if(idRoom == PlayerSave.GetInt("OpenRoom_id")) timerText.text = UtcToTime.Seconds(minuteToEnd * 60 - secondWait);
			goldEnd = goldToEnd(min2);
			goldText.text = goldEnd.ToString();
			secondWait++;
		}
	}

	int goldToEnd(float m)
	{
		int gold = 0;
		// Finished or overdue timers cost 1 gold; otherwise the cost is (m + 1) /
		// DeltaToEndOpenRoom, e.g. 9 minutes at 2 minutes per gold cost 5.
		if (m <= 0) gold = 1;
		else gold = (int)((float)(m + 1) / PlayerSave.GetFloat("DeltaToEndOpenRoom"));

		// The minimum of 1 also covers results truncated to 0.
		if (gold <= 0) gold = 1;
		return gold;
	}

	IEnumerator _SetRoom()
	{
		// Runs a frame after Finish. The room is marked open in both PlayerSave and the base save,
		// then OpenRoom_id is reset to 0.
		yield return new WaitForEndOfFrame();
		PlayerSave.SetInt("Room_" + PlayerSave.GetInt("OpenRoom_id"), 1, false);
		BaseSaveSystem.BaseSave.SetInt("Room_" + PlayerSave.GetInt("OpenRoom_id"), 1, false);
		Analytics.CustomEvent("Set open room: Room_" + PlayerSave.GetInt("OpenRoom_id"), new Dictionary<string, object> { });
		PlayerSave.SetInt("OpenRoom_id", 0, false);
		// Re-applies the plan colours after the save change.
		OpenPanel();
		BaseSaveSystem.BaseSaveControl.Save();
		PlayerSave.Save();
		ControlGame.instance.OpenRooms();
	}

    public void SetRoomDebug(string room)
    {
		// Marks a room open directly, without cost or timer, and saves both stores.
		PlayerSave.SetInt("Room_" + room, 1);
		BaseSaveSystem.BaseSave.SetInt("Room_" + room, 1);
        BaseSaveSystem.BaseSaveControl.Save();
        PlayerSave.Save();
        ControlGame.instance.OpenRooms();
    }
    #endregion

    public void RoomActive(int value)
	{
		// Without a plan yet, opening the panel creates it instead of forwarding the room.
		if (plan != null)
			plan.RoomActive(value);
		else OpenPanel();
	}

	public void ActiveButton(int value, int min = 0)
	{
		// A non-zero min refreshes the gold price before the state change.
		if (min != 0) goldEnd = goldToEnd(min);
		// States: 0 shows the open button unless locked, 1 the finish button, 2 the loading image,
		// 3 the open button shown but disabled.
		if (value == 0)
		{
			buttonOpen.gameObject.SetActive(!locked.activeSelf);
			buttonFinish.gameObject.SetActive(false);
			imgLoad.SetActive(false);
		}
		if (value == 1)
		{
			buttonOpen.gameObject.SetActive(false);
			buttonFinish.gameObject.SetActive(true);
			imgLoad.SetActive(false);
			// Reaching the finish state clears the lockedFinish flag that SetRoom set.
			lockedFinish = false;
		}
		if (value == 2)
		{
			buttonOpen.gameObject.SetActive(false);
			buttonFinish.gameObject.SetActive(false);
			imgLoad.SetActive(true);
		}
		if (value == 3)
		{
			buttonOpen.gameObject.SetActive(!locked.activeSelf);
			buttonOpen.interactable = false;
			buttonFinish.gameObject.SetActive(false);
			imgLoad.SetActive(false);
		}
	}
}
