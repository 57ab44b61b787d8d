/*
 * Runs the alliance bank screen: Open requests the bank, GetData rebuilds one panel for the local
 * player and one per other member, and a click on an inventory or bank item records the item name
 * and count. Put or Take then sets the direction and opens a count dialog stepped by NextItem, and
 * Yes checks the limits and sends the transfer. The available count is kept in EncriptValue as
 * "BankNumber" and the chosen one as "BankNumberItem".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

public class AllianceBank : MonoBehaviour {
	public static AllianceBank instance;
	[SerializeField]
	GameObject panel, otherPanel, panelPlayer, panelOtherPlayer, imgLoad, imgSelect;
	[SerializeField]
	AllianceBankPanel playerPanelBank;
	[SerializeField]
	ScrollRect scroll;
	[SerializeField]
	Transform parent;
	[SerializeField]
	GameObject butPut, butTake;
	Inventary inventary;
	[SerializeField]
	GameObject panelSureNumber;
	[SerializeField]
	Text textNumber;
	string nameItem;
	/// <summary>
	/// True after Take (bank to inventory) and false after Put; Yes picks the direction and its
	/// checks from it.
	/// </summary>
	bool server;
	/// <summary>
	/// The local player's score_take; Yes refuses a take while it is zero or less.
	/// </summary>
	float bankPoints;
	int idCell;
	string idPlayerTake;
	GameObject objPanelPlayer;
	[SerializeField]
	Button but_player, but_item;

	public Dictionary<string, GameObject> listItem = new Dictionary<string, GameObject> ();
	/// <summary>
	/// Destroyed and cleared at the start of the next non-null GetData.
	/// </summary>
	List<GameObject> objPanels = new List<GameObject> ();

	public int maxCell = 30;

	void Awake () {
		instance = this;
	}
	public void SetPanel (bool value) {
		panel.SetActive(value);
		otherPanel.SetActive(!value);
	}

	/// <summary>
	/// The inventory passed here is the one later clicks and Yes use.
	/// </summary>
	public void Open (Inventary inventary) {
		SetSelectDefault(parent);
		SetActivePanel(false);
		NetworkAsync.Alliance.Alliance.GetBank();
		this.inventary = inventary;
		SetButtonSort(0);
	}

	/// <summary>
	/// A null response only restores the panels and keeps the old member panels. Otherwise jd's
	/// keys are player ids: the local player's entry goes to playerPanelBank, and every other key
	/// gets a new panel under parent.
	/// </summary>
	public void GetData (JsonData jd) {
		if (jd == null) {
			SetActivePanel(true);
			return;
		}
		ClearObjPanels();
		SetActivePanel(true);
		// Проверка наличия ошибок
		if (JsonToValue.Key(jd,"bad_hash") == false) {
			// Если банк не пуст
			if (jd.Count != 0) {
				if (JsonToValue.JsonNull(jd, PlayerSave.GetString("PlayerID", false))) {
					playerPanelBank.Set(PlayerSave.GetString("PlayerID", false), NetworkAsync.Profile.ProfilePlayer.namePlayer);
				} else {
					// Игрок
					playerPanelBank.Set(jd, PlayerSave.GetString("PlayerID", false), NetworkAsync.Profile.ProfilePlayer.namePlayer);
					// Получение поинтов с банка
					bankPoints = float.Parse(jd[PlayerSave.GetString("PlayerID", false)]["score_take"].ToString(), CultureInfo.InvariantCulture);
				}
				if (objPanelPlayer == null) {
					objPanelPlayer = Resources.Load("UI/PanelPlayerBank") as GameObject;
				}
				List<string> keys = new List<string>(jd.Keys);
				for (int i = 0; i < jd.Count; i++) {
					if (keys[i] != PlayerSave.GetString("PlayerID", false)) {
						GameObject obj = Instantiate(objPanelPlayer, parent);
						obj.GetComponent<AllianceBankPanel>().Set(jd, keys[i], jd[keys[i]]["name"].ToString());
						objPanels.Add(obj);
					}
				}
			} else {
				// Если банк пуст
				playerPanelBank.Set(PlayerSave.GetString("PlayerID", false), NetworkAsync.Profile.ProfilePlayer.namePlayer);
			}
		} else {
			Debug.Log("Error bank alliance: " + jd["bad_hash"].ToString());
		}
		// Runs after the frame ends, once the new panels are laid out, so the list opens at the
		// top.
		StartCoroutine(_scroll());
	}

	IEnumerator _scroll () {
		yield return new WaitForEndOfFrame();
		scroll.verticalNormalizedPosition = 1;
	}

	/// <summary>
	/// Items listed by LockedInBank never get the Put button.
	/// </summary>
	public void ClickItemBase (string nameItem, int number, Inventary inventary) {
		SetPutButton(true, nameItem);
		this.inventary = inventary;
		SetSelectDefault(parent);
		EncriptValue.SetInt("BankNumber", number);
		this.nameItem = nameItem;
	}

	/// <summary>
	/// Uses inventary, so Open or ClickItemBase must have set it first.
	/// </summary>
	public void ClickItem (Transform parent, string nameItem, int number, int idCell, string idPlayerTake) {
		SetSelect(parent);
		SetPutButton(false);
		inventary.SetSelectDefault();
		EncriptValue.SetInt("BankNumber", number);
		this.nameItem = nameItem;
		this.idCell = idCell;
		this.idPlayerTake = idPlayerTake;
		inventary.SetButtons(false);
	}

	public void Sort (int value) {
		SetButtonSort(value);
	}

	public void Take () {
		if (NetworkAsync.Alliance.Alliance.Beginner == "1") {
			PanelOk.Open(LocalizationManager.GetWord("BeginnerInAlliance"));
			return;
		}
		// OneItem items move whole, so the chosen count starts at the full number; stackable items
		// start at 0 and need NextItem before Yes acts.
		if (OneItem()) {
			EncriptValue.SetInt("BankNumberItem", EncriptValue.GetInt("BankNumber"));
		} else {
			EncriptValue.SetInt("BankNumberItem", 0);
		}
		PanelSure();
		server = true;
	}

	public void Put () {
		if (playerPanelBank.CountCell() >= maxCell) {
			PanelOk.Open(LocalizationManager.GetWord("NotCellBank"));
			return;
		}
		if (OneItem()) {
			EncriptValue.SetInt("BankNumberItem", EncriptValue.GetInt("BankNumber"));
		} else {
			EncriptValue.SetInt("BankNumberItem", 0);
		}
		PanelSure();
		server = false;
	}

	public void Yes () {
		if (inventary.ChecFreeCell() == false && server == true) {
			PanelOk.Open(LocalizationManager.GetWord("NotFreeCell"));
			return;
		}
		// Zero means nothing was chosen, e.g. a stack left at 0/5.
		if (EncriptValue.GetInt("BankNumberItem") <= 0) {
			return;
		}
		if (bankPoints <= 0 && server == true) {
			PanelOk.Open(LocalizationManager.GetWord("NotScoreBank"));
			return;
		}
		int l = -1;
		// For these items the number is a level, passed on to the unlock check as the gun level
		// (number - 1); for others l stays -1, any level.
		if (nameItem == "Item11" || nameItem == "Item12" || nameItem == "Item13" || nameItem == "Item14" || nameItem == "Item24" || nameItem == "Item25") {
			l = EncriptValue.GetInt("BankNumberItem") - 1;
		}
		// E.g. Item12 with number 3 gives l = 2, and the player's level must reach
		// LevelItemUnlocked("Item12", 2).
		if (PlayerSave.GetInt("LevelPlayer", false) < BlackMarcket.instance.LevelItemUnlocked(nameItem, l)) {
			PanelOk.Open(LocalizationManager.GetWord("NeedLevel") + " " + BlackMarcket.instance.LevelItemUnlocked(nameItem, l));
			return;
		}
		panelSureNumber.GetComponent<AnimationMenu>().Close();
		SetActivePanel(false);
		SetSelectDefault(parent);
		// A put removes items from the inventory at once: one unit for OneItem items, and the
		// chosen count for others, e.g. 3 of 5.
		if (server == true) {
			NetworkAsync.Alliance.Alliance.SetItemToBase(idPlayerTake, nameItem, idCell, EncriptValue.GetInt("BankNumberItem"));
		} else {
			NetworkAsync.Alliance.Alliance.SetItemToBank(nameItem, EncriptValue.GetInt("BankNumberItem"));
			if (OneItem()) {
				inventary.RemoveFromInventory(1);
			} else {
				inventary.RemoveFromInventory(EncriptValue.GetInt("BankNumberItem"));
			}
		}
	}

	public void CreateInBase () {
		inventary.CreateItem(nameItem, EncriptValue.GetInt("BankNumberItem"), true);
		inventary._Start();
	}

	/// <summary>
	/// Steps the chosen count up (true) or down, clamped to 0..BankNumber; with 5 available, 5/5
	/// stays 5/5 on a further step up.
	/// </summary>
	public void NextItem (bool value) {
		if (OneItem()) {
			return;
		}
		if (value) {
			if (EncriptValue.GetInt("BankNumberItem") < EncriptValue.GetInt("BankNumber")) {
				EncriptValue.AddInt("BankNumberItem", 1);
			}
			textNumber.text = EncriptValue.GetInt("BankNumberItem").ToString() + "/" + EncriptValue.GetInt("BankNumber").ToString();
		} else {
			if (EncriptValue.GetInt("BankNumberItem") > 0) {
				EncriptValue.MinusInt("BankNumberItem", 1);
			}
			textNumber.text = EncriptValue.GetInt("BankNumberItem").ToString() + "/" + EncriptValue.GetInt("BankNumber").ToString();
		}
	}

	/// <summary>
	/// OneItem items always show 1/1, since their number moves as one unit.
	/// </summary>
	void PanelSure () {
		panelSureNumber.SetActive(true);
		if (OneItem()) {
			textNumber.text = 1.ToString() + "/" + 1.ToString();
		} else {
			textNumber.text = EncriptValue.GetInt("BankNumberItem").ToString() + "/" + EncriptValue.GetInt("BankNumber").ToString();
		}
	}

	void SetPutButton (bool value, string _nameItem) {
		if (LockedInBank(_nameItem) == false) {
			butPut.SetActive(value);
		} else {
			butPut.SetActive(false);
		}
		butTake.SetActive(!value);
	}
	
	void SetPutButton (bool value) {
		butPut.SetActive(value);
		butTake.SetActive(!value);
	}

	void SetSelect (Transform _p) {
		imgSelect.SetActive(true);
		imgSelect.transform.SetParent(_p);
		imgSelect.transform.localPosition = Vector2.zero;
	}

	/// <summary>
	/// Returns the highlight to parent whatever transform is passed.
	/// </summary>
	void SetSelectDefault (Transform _p) {
		imgSelect.SetActive(false);
		imgSelect.transform.SetParent(parent);
	}
	
	/// <summary>
	/// Both action buttons are hidden on every call, so a reload leaves none showing until an item
	/// is clicked again.
	/// </summary>
	void SetActivePanel (bool value) {
		panelPlayer.SetActive(value);
		panelOtherPlayer.SetActive(value);
		imgLoad.SetActive(!value);
		butTake.SetActive(false);
		butPut.SetActive(false);
	}

	void ClearObjPanels () {
		for (int i = 0; i < objPanels.Count; i++) {
			Destroy(objPanels[i]);
		}
		objPanels.Clear();
	}

	/// <summary>
	/// Disables the active mode's button: 0 for player and 1 for item; other values change nothing.
	/// </summary>
	void SetButtonSort (int value) {
		if (value == 0) {
			but_player.interactable = false;
			but_item.interactable = true;
		} else if (value == 1) {
			but_player.interactable = true;
			but_item.interactable = false;
		}
	}

	/// <summary>
	/// Items whose number is a level or amount rather than a stack count.
	/// </summary>
	public bool OneItem () {
		return nameItem == "Item20" || nameItem == "Item11" || nameItem == "Item12" || nameItem == "Item13" || nameItem == "Item14" || nameItem == "Item24" || nameItem == "Item25" || nameItem == "Item26";
	}
	public bool LockedInBank (string n) {
		return n == "Item10" || n == "Item27" || n == "Item28" || n == "Item29" || n == "Item30" || n == "Item31" || n == "Item32" || n == "Item33" || n == "Item34" || n == "Item35" || n == "Item36" || n == "Item37";
	}
}
