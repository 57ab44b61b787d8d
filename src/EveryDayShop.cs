/*
 * Runs a daily shop panel: it loads offers from the server, fills the slots, lets the player buy
 * with points and counts down to the next refresh. Open hides the slots and starts _Load, which
 * posts the player id, caches the JSON in jd, fills each slot and starts the _Time countdown. Buy
 * waits for the connection check, then _Buy posts the slot's price; on success it updates the
 * balance, grants the item through BuyItem from the cached jd and refreshes every slot's button.
 * The myPoints text is the balance that MyPoints and each slot's UpdateButton read back.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class EveryDayShop : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; Slot methods read it for prefabs and the balance, so slots only work after
	/// Awake has run.
	/// </summary>
	public static EveryDayShop instance;

	/// <summary>
	/// Both prefabs are loaded from Resources on first use by Set or SetCard, then reused.
	/// </summary>
	[HideInInspector] public GameObject prefabIcon;
	[HideInInspector] public GameObject prefabCard;

	[System.Serializable]
	public class Slot
	{
		public GameObject[] typeImgObj;
		public Image[] imgCategory;
		public Image[] typeImg;
		public Text textPrice;
		public Text textLabel;
		GameObject img;
		/// <summary>
		/// Destroys the icon spawned by the previous call, then shows only the type object for this
		/// type: index 0 for "icon", index 1 for anything else. Category strings must match
		/// exactly, including "midlle", or the tint and price are not set.
		/// </summary>
		public void Set(string type, string category, string label, string item, string count)
		{
			if(img != null) Destroy(img);
			for(int a = 0; a < typeImgObj.Length; a++) typeImgObj[a].SetActive(false);
			typeImgObj[type == "icon" ? 0 : 1].SetActive(true);
			if(category == "basic") Color(GatchaController.instance.colorCategory[0]);
			if(category == "midlle") Color(GatchaController.instance.colorCategory[1]);
			if(category == "premium") Color(GatchaController.instance.colorCategory[2]);
			textLabel.text = LocalizationManager.GetWord(label);
			if(type == "icon")
			{
				if(EveryDayShop.instance.prefabIcon == null) EveryDayShop.instance.prefabIcon = Resources.Load("UI/Gatcha/Icon") as GameObject;
				img = Instantiate(EveryDayShop.instance.prefabIcon, typeImg[0].transform);
				if(item == "icon_player") img.GetComponent<Image>().sprite = RuntimeResources.IconPlayer(count);
				else img.GetComponent<Image>().sprite = NetworkAsync.Alliance.AllianceUI.IconAlliance(count);
				// Makes the spawned icon the second child of typeImg[0], which sets its draw order
				// among the siblings.
				img.transform.SetSiblingIndex(1);
			}
			if(type == "texture")
			{
				if(GatchaController.Drone(item)) typeImg[1].sprite = RuntimeResources.IconDrone(item, count);
				else if(item == "enemy") typeImg[1].sprite = RuntimeResources.IconEnemy(count);
				else if(item == "turret") typeImg[1].sprite = RuntimeResources.IconTurret(count);
				else if(item == "enemyBig") typeImg[1].sprite = RuntimeResources.IconEnemyBig(count);
				else if(item == "turretLaser") typeImg[1].sprite = RuntimeResources.IconTurretLaser(count);
				else if(item == "player") typeImg[1].sprite = RuntimeResources.assets["player_model_icon"].LoadAsset<Sprite>(count.ToString());
			}
			if(type == "decal") typeImg[1].sprite = RuntimeResources.assets["decal_base"].LoadAsset<Sprite>(count.ToString());
			textPrice.text = Cost(category);
			UpdateButton();
		}
		/// <summary>
		/// Card entries spawn a card under typeImgObj[0] without switching the type objects; level
		/// is the server's count string.
		/// </summary>
		public void SetCard(string type, string level)
		{
			if(img != null) Destroy(img);
			if(EveryDayShop.instance.prefabCard == null) EveryDayShop.instance.prefabCard = Resources.Load("UI/Cards/Card") as GameObject;
			img = Instantiate(EveryDayShop.instance.prefabCard, typeImgObj[0].transform);
			ButtonCard tmp = img.GetComponent<ButtonCard>();
			tmp.UpdateInfo(type, int.Parse(level, CultureInfo.InvariantCulture), false);
			textLabel.text = LocalizationManager.GetWord(type);
			textPrice.text = CostCard(level);
			UpdateButton();
		}
		void Color(Color color)
		{
			for(int a = 0; a < imgCategory.Length; a++) imgCategory[a].color = color;
		}
		string Cost(string category)
		{
			string cost = string.Empty;
			if(category == "basic") cost = "10";
			if(category == "midlle") cost = "25";
			if(category == "premium") cost = "50";
			return cost;
		}
		/// <summary>
		/// Price grows with card level, e.g. level "2" gives (2+1)*10 = "30".
		/// </summary>
		string CostCard(string value)
		{
			return ((int.Parse(value, CultureInfo.InvariantCulture) + 1) * 10).ToString();
		}
		/// <summary>
		/// Reads the displayed price back, so the text set by Cost or CostCard is both the button
		/// threshold and the price sent when buying.
		/// </summary>
		public int Price()
		{
			return int.Parse(textPrice.text, CultureInfo.InvariantCulture);
		}
		public void UpdateButton()
		{
			// The button sits two levels above the price text; e.g. 20 points against a price of
			// 25 disables it.
			textPrice.transform.parent.transform.parent.gameObject.GetComponent<Button>().interactable = EveryDayShop.instance.MyPoints() >= Price();
		}
	}

	[SerializeField] Slot[] slots;

	[SerializeField] GameObject imgLoad;

	[SerializeField] Text textTime;
	[SerializeField] Text myPoints;
	/// <summary>
	/// Seconds elapsed since the last load; _Time adds one each real-time second.
	/// </summary>
	int minuteTimer;

	int utcTime;
	int utcTimeTarget;

	/// <summary>
	/// Last shop response; BuyItem reads it by slot index to grant the bought item.
	/// </summary>
	JsonData jd;

	void Awake()
	{
		instance = this;
	}
	public void Open()
	{
		Active(false);
		StartCoroutine(_Load());
	}
	IEnumerator _Load()
	{
		WWWForm form = new WWWForm();
		form.AddField("id", PlayerSave.GetString("PlayerID"));
		WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Gatcha/getShop.php?", form);
		yield return get_data;
		if(get_data.error != null) Debug.Log("There was an error getting the shop every day: " + get_data.error);
		else
		{
			jd = JsonMapper.ToObject(get_data.text);
			myPoints.text = jd["points"].ToString();
			for(int a = 0; a < jd["data"].Count; a++)
			{
				// Each data entry fills the slot with the same index; "card" entries go to
				// SetCard, all other types to Set.
				if(jd["data"][a]["type"].ToString() != "card") slots[a].Set(jd["data"][a]["type"].ToString(),
																		 	jd["data"][a]["category"].ToString(),
																		 	jd["data"][a]["lang"].ToString(),
																		 	jd["data"][a]["item"].ToString(),
																		 	jd["data"][a]["count"].ToString());
				else slots[a].SetCard(jd["data"][a]["item"].ToString(), jd["data"][a]["count"].ToString());
			}
			utcTime = int.Parse(jd["time_now"].ToString(), CultureInfo.InvariantCulture);
			utcTimeTarget = int.Parse(jd["time"].ToString(), CultureInfo.InvariantCulture);
		}
		// Runs even after a request error, so the countdown and panel then use the times from the
		// previous load.
		minuteTimer = 0;
		StartCoroutine(_Time());
		Active(true);
	}
	public void Buy(int value)
	{
		CheckInternet.Connect(true);
		PanelOk.Open(string.Empty, true);
		StartCoroutine(_Buy(slots[value].Price(), value));
	}
	IEnumerator _Buy(int value, int item)
	{
		while(CheckInternet.load) yield return null;
		if(!CheckInternet.connect) yield break;		
		WWWForm form = new WWWForm();
		form.AddField("id", PlayerSave.GetString("PlayerID"));
		form.AddField("price", value.ToString());
		WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Gatcha/buyShop.php?", form);
		yield return get_data;	
		print(get_data.text);
		if(get_data.error != null) Debug.Log("There was an error getting the shop every day: " + get_data.error);
		else
		{
			JsonData jdd = JsonMapper.ToObject(get_data.text);
			// A response with an "error" key shows a failure message and leaves the balance and
			// items unchanged.
			if(JsonToValue.Key(jdd, "error"))
			{
				PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"));
				yield break;
			}
			PanelOk.Open(LocalizationManager.GetWord("YouBuyItem"), false);
			// The server returns the new balance under the key "true".
			myPoints.text = jdd["true"].ToString();
			BuyItem(item);
			for(int a = 0; a < slots.Length; a++) slots[a].UpdateButton();
		}
	}
	void BuyItem(int value)
	{
		// Slots 0–2 are cosmetics: non-decal items set a "TextureShow" flag to 1, and decals add
		// one to a saved count and save it. Slot 3 is always the card.
		if(value == 0 || value == 1 || value == 2)
		{
			if(jd["data"][value]["type"].ToString() != "decal") PlayerSave.SetInt("TextureShow" + jd["data"][value]["item"].ToString() + jd["data"][value]["count"].ToString(), 1);
			else
			{
				BaseSaveSystem.BaseSave.SetInt("TextureDecalBase" + jd["data"][value]["count"].ToString(), (BaseSaveSystem.BaseSave.GetInt("TextureDecalBase" + jd["data"][value]["count"].ToString()) + 1));
				BaseSaveSystem.BaseSaveControl.Save(null);
			}
		}
		if(value == 3) DrawningCard.instance.TypeCreate(jd["data"][value]["item"].ToString(), int.Parse(jd["data"][value]["count"].ToString(), CultureInfo.InvariantCulture), false);
	}
	IEnumerator _Time()
	{
		while(UIMenu.instance.everyDayShop.activeSelf)
		{
			// Remaining = target − (server now + elapsed); e.g. target 1000, now 900 and 40
			// elapsed shows 60 seconds.
			textTime.text = UtcToTime.Seconds(utcTimeTarget - (utcTime + minuteTimer), false);
			yield return new WaitForSecondsRealtime(1);
			// Once the target has passed, Open reloads the shop and starts a new countdown, so
			// this one ends. The loop also stops when the panel is hidden.
			if(utcTimeTarget - (utcTime + minuteTimer) < 0)
			{
				Open();
				yield break;
			}
			minuteTimer++;
		}
	}
	void Active(bool value)
	{
		imgLoad.SetActive(!value);
		// The slot container is the grandparent of slot 0's first type object; it is shown while
		// the loader is hidden and hidden while it shows.
		slots[0].typeImgObj[0].transform.parent.transform.parent.gameObject.SetActive(value);
	}
	public int MyPoints()
	{
		return int.Parse(myPoints.text);
	}
}
