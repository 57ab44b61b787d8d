/*
 * Keeps the player's card inventory in PlayerSave, where the count of each card is stored under
 * "Card_<type>_<lvl>" and its use flag under "CardUse<type><lvl>". Cards are awarded by Type or
 * TypeCreate and listed per level by OpenMyCards. The player picks one with CurrentCard, which
 * stores typeSell, lvlSell and indexCard. The sell methods and Use/Learn read those stored values.
 * Learning consumes one copy, starts a server timer and records the card in a single learning
 * slot. FinishLearn, reached by paying gold or from outside, raises the type's "<type>lvl" and
 * sets its flag to 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class DrawningCard : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so other scripts can reach this panel through it.
	/// </summary>
	public static DrawningCard instance = null;

	public GameObject panel;
	public GameObject imgNew;
	public GameObject buttonUse;
	public GameObject buttonSell;
	[SerializeField] Transform parent;
	[SerializeField] Transform parentMyPanel;
	[SerializeField] Transform parentSell;
	[SerializeField] ScrollRect scroll;
	/// <summary>
	/// Copy of the selected card shown in the sell panel, replaced on every Sell.
	/// </summary>
	GameObject cardSell;
	int lvlSell;
	int numberSell;
	string typeSell;
	[SerializeField] Text crypto;
	[SerializeField] Text currentSell;
	/// <summary>
	/// Crypto paid per card, indexed by card level. For example, if cryptoSell[2] is 10, selling 3
	/// level-2 cards shows 30.
	/// </summary>
	[SerializeField] int[] cryptoSell;
	[SerializeField] ScrollRect scrollAward;
	[SerializeField] Button buttonYes;
	[SerializeField] Button[] lvlButtons;
	[SerializeField] Text[] buttonText;
	/// <summary>
	/// Level tab last opened, reopened after a sale to rebuild the list.
	/// </summary>
	int openCurrentType = 0;
	/// <summary>
	/// Running AddOwnedCards coroutine, kept so it can be stopped before a refill.
	/// </summary>
	Coroutine fillCards;
	/// <summary>
	/// Position of the selected card in the card list, used to destroy its object after a sale or
	/// learn.
	/// </summary>
	int indexCard;
	[Space(20)]
	[Header("For learn a draw")]
	[SerializeField] GameObject panelLearn;
	[SerializeField] Transform parentLearn;
	GameObject cardLearn;
	[SerializeField] Text learnTextCrypto;
	[SerializeField] Text learnTextGold;
	[SerializeField] Text timeLearn;
	[SerializeField] Text cardDescription;
	[SerializeField] Text textLabelLearn;
	public GameObject buttonCrypto;
	public GameObject buttonGold;
	/// <summary>
	/// Gold price to finish the current learn at once, recomputed by GetTimer and SetTime.
	/// </summary>
	float goldEnd;
	/// <summary>
	/// Crypto price to start learning, computed in Use and charged in Learn.
	/// </summary>
	int cryptoLearn;
	int goldLearn;
	public static bool openPanelFinish;
	/// <summary>
	/// Ticks of the local countdown. Learn resets it to 0, and GetTimer adds one on each call that
	/// falls back to local time.
	/// </summary>
	int secondWait;
	int minuteToEnd;
	/// <summary>
	/// Cleared by Learn. While it is false, GetTimer runs the local countdown for its first 60
	/// calls.
	/// </summary>
	[HideInInspector] public bool updateServer;
	/// <summary>
	/// Held true for 2 seconds after Learn by _Lock.
	/// </summary>
	[HideInInspector] public bool lockedFinish;
	/// <summary>
	/// Order matters: Icon groups types by fixed indices up to 39. The names hold one or two
	/// underscores, and Use splits them on that.
	/// </summary>
	public string[] typeCards = new string[]
	{"Player_Live", "Player_Lenght", "Player_Hack", "Grenade_GrenadeRadius_1", "Grenade_Combat", "Grenade_GrenadeRadius_3",
		"Grenade_GrenadeRadius_4", "Grenade_GrenadeTS", "Grenade_GrenadeTL", "Drone_Live", "Drone_Speed",
		"Drone_Energy", "Generator_Live", "Generator_Radius", "ConsoleCamera_Time",
		"ConsoleCamera_MaxCamera", "Server_Size", "ControlConsole_Door", "ControlConsole_Space",
		"Teleport_MaxEnergy", "Teleport_GuardEnergy", "Enemy_Live", "Enemy_Lenght", "Enemy_Angle", "Camera_Angle",
		"Camera_Speed", "Laser_Power", "Laser_Level", "Pillar_Radius", "Velcro_Radius", "Velcro_Power",
		"Turret_Live", "Turret_Speed", "Turret_Lenght", "Turret_Angle", "Turret_SpeedFire", "Turret_Power",
		"Turret_Innacuracy", "Player_Endurance", "Turret_TimeOverheat"
	};
	/// <summary>
	/// Objects in the my-cards panel. createCard holds those in the award panel.
	/// </summary>
	[HideInInspector] public List<GameObject> card = new List<GameObject>();
	List<GameObject> createCard = new List<GameObject>();
	/// <summary>
	/// One marker per card level 0 to 9, switched on by _Sign.
	/// </summary>
	[SerializeField] GameObject[] imgNewBut = new GameObject[10];

	void Awake()
	{
		instance = this;
	}
    void Start()
    {
		imgNew.SetActive(false);
		
		// Labels count from 1 while level indices start at 0. buttonText needs at least as many
		// entries as lvlButtons.
		for(int i = 0;i < lvlButtons.Length; i++)
		{
			buttonText[i].text = (i + 1) + " " + LocalizationManager.GetWord("Lvl");
		}

    }

    /// <summary>
    /// Awards one random type at the given level. It adds one to its saved count and optionally
    /// shows the card in the award panel.
    /// </summary>
    public void Type(int lvl, bool _openAward = false)
	{
		int rand = UnityEngine.Random.Range(0, typeCards.Length);
		if(_openAward == true)
		{
			GameObject imgCard = Instantiate(RuntimeResources.Load("UI/Cards/Card"), Vector3.zero, Quaternion.identity, parent);
			imgCard.GetComponent<ButtonCard>().Set(typeCards[rand], lvl);
			createCard.Add(imgCard);
		}
		PlayerSave.SetInt("Card_" + typeCards[rand] + "_" + lvl, (PlayerSave.GetInt("Card_" + typeCards[rand] + "_" + lvl)) + 1);
		// A flag of 2 (already learned) is kept; any other value becomes 1.
		if(CheckUseCard(typeCards[rand], lvl) != 2) SetUseCard(typeCards[rand], lvl, 1);
		PlayerSave.Save();
	}

	/// <summary>
	/// Same as Type but for a given type. It first removes the cards shown from the previous award
	/// and opens the panel when showing the new one.
	/// </summary>
	public void TypeCreate(string _type, int lvl, bool _openAward = false)
	{
		for(int i = 0;i < createCard.Count; i++)
		{
			Destroy(createCard[i]);
		}
		createCard.Clear();

		if(_openAward == true)
		{
			panel.SetActive(true);
			GameObject imgCard = Instantiate(Resources.Load("UI/Cards/Card"), Vector3.zero, Quaternion.identity, parent) as GameObject;
			imgCard.GetComponent<ButtonCard>().Set(_type, lvl);
			createCard.Add(imgCard);
		}
		print("New cards");
		PlayerSave.SetInt("Card_" + _type + "_" + lvl, (PlayerSave.GetInt("Card_" + _type + "_" + lvl)) + 1);
		if(CheckUseCard(_type, lvl) != 2) SetUseCard(_type, lvl, 1);
		PlayerSave.Save(true);
	}

	/// <summary>
	/// Scans all of typeCards and returns true if the name is among them.
	/// </summary>
	public bool CheckCreate(string nameType)
	{
		bool chech = false;
		for(int i = 0;i < typeCards.Length; i++)
		{
			if(typeCards[i] == nameType) chech = true;
		}
		return chech;
	}

	public void OpenPanel()
	{
		panel.SetActive(true);
		PanelOk.Close();
		// 1 scrolls the award list to its top.
		scrollAward.verticalNormalizedPosition = 1f;
		Analytics.CustomEvent("Card open panel", new Dictionary<string, object>{});
		TutorialMainMenu.instance.OpenCard();
	}

	public void ClearCards()
	{
		for(int _c = 0;_c < createCard.Count; _c++)
		{
			Destroy(createCard[_c]);
		}
		createCard.Clear();
	}

	/// <summary>
	/// Shows owned cards of one level. It locks that level's button, destroys the old card objects
	/// and refills the list one by one. Use and sell stay hidden until a card is selected.
	/// </summary>
	public void OpenMyCards(int value)
	{
		ActiveButton(value);

		for(int i = 0;i < card.Count; i++)
		{
			Destroy(card[i]);
		}
		card.Clear();
		openCurrentType = value;
		// Stopping the old fill keeps it from adding cards of another level into the cleared list.
		if(fillCards != null) StopCoroutine(fillCards);
		fillCards = StartCoroutine(AddOwnedCards(value));
		buttonUse.SetActive(false);
		buttonSell.SetActive(false);
		SignCard();
		TutorialMainMenu.instance.OpenDrawning();
	}

	void ActiveButton(int value)
	{
		for(int i = 0;i < lvlButtons.Length; i++)
		{
			lvlButtons[i].interactable = true;
		}
		lvlButtons[value].interactable = false;
	}

	/// <summary>
	/// Adds one card per type whose count at this level is above 0, 0.1 seconds apart, passing the
	/// count to ButtonCard.
	/// </summary>
	IEnumerator AddOwnedCards(int value)
	{
		for(int i = 0;i < typeCards.Length; i++)
		{
			if(PlayerSave.GetInt("Card_" + typeCards[i] + "_" + value) > 0)
			{
				GameObject imgCard = Instantiate(RuntimeResources.Load("UI/Cards/Card"), parentMyPanel);
				imgCard.GetComponent<ButtonCard>().Set(typeCards[i], value, PlayerSave.GetInt("Card_" + typeCards[i] + "_" + value));
				card.Add(imgCard);
				yield return new WaitForSeconds(0.1f);
			}
		}
	}

	public void CloseMyCard()
	{
		for(int i = 0;i < card.Count; i++)
		{
			// Sold or learned cards were destroyed, and destroyed objects compare equal to null in
			// Unity, so they are skipped.
			if(card[i] != null) card[i].GetComponent<ButtonCard>().ViewNew();
		}
		PlayerSave.Save();
		LaboratoryMenu.instance.LearnCard();
	}

	public void SignCard()
	{
		StartCoroutine(_Sign());
	}

	/// <summary>
	/// Rebuilds the "new" markers. For each type, only the level equal to its saved
	/// "&lt;type&gt;lvl" is checked, so a type at level 10 is never marked. A flag of 1 lights
	/// imgNew unless that type is the one being learned. It also lights the level's marker when
	/// copies are owned. Each checked type waits 0.1 seconds.
	/// </summary>
	IEnumerator _Sign()
	{
		imgNew.SetActive(false);
		for(int i = 0;i < imgNewBut.Length; i++)
		{
			imgNewBut[i].SetActive(false);
		}
		for(int i = 0;i < typeCards.Length; i++)
		{
			for(int v = 0;v < 10; v++)
			{
				if(LvlFromName(typeCards[i]) == v)
				{
					if(UseCardFromName(typeCards[i], v) == true)
					{
						if(GetLearnName() != typeCards[i]) imgNew.SetActive(true);
						if(UseCardFromName(typeCards[i], v) == true && PlayerSave.GetInt("Card_" + typeCards[i] + "_" + v) > 0)
						{
							imgNewBut[v].SetActive(true);
						}
					}
					yield return new WaitForSeconds(0.1f);
				}
			}
		}
	}

	/// <summary>
	/// Deselects every listed card, selects this one and stores its type, level and list index for
	/// the sell and learn steps.
	/// </summary>
	public void CurrentCard(ButtonCard buttonCard, string _types, int _lvls)
	{
		for(int i = 0;i < card.Count; i++)
		{
			if(card[i] != null) card[i].GetComponent<ButtonCard>().SetCurrent(false);
		}
		buttonCard.SetCurrent(true);
		typeSell = _types;
		lvlSell = _lvls;
		indexCard = this.card.IndexOf(buttonCard.gameObject);
		TutorialMainMenu.instance.SelectCard();
	}

	/// <summary>
	/// Opens the sell step with the counter at 0 of the owned count, so Yes stays disabled until at
	/// least one card is chosen.
	/// </summary>
	public void Sell()
	{
		if(cardSell != null) Destroy(cardSell);
		cardSell = Instantiate(RuntimeResources.Load("UI/Cards/Card"), parentSell);
		cardSell.GetComponent<ButtonCard>().UpdateInfo(typeSell, lvlSell, false);
		currentSell.text = "0/" + PlayerSave.GetInt("Card_" + typeSell + "_" + lvlSell).ToString();
		crypto.text = "0";
		buttonYes.interactable = false;
		numberSell = 0;
		Analytics.CustomEvent("Card open panel sell", new Dictionary<string, object>{});
	}

	public void NextSell()
	{
		// Capped at the owned count. With 3 owned, further presses stay at 3/3.
		if(numberSell < PlayerSave.GetInt("Card_" + typeSell + "_" + lvlSell)) numberSell++;
		currentSell.text = numberSell + "/" + PlayerSave.GetInt("Card_" + typeSell + "_" + lvlSell).ToString();
		crypto.text = (cryptoSell[lvlSell] * numberSell).ToString();
		buttonYes.interactable = numberSell > 0 ? true : false;
	}

	public void BackSell()
	{
		// Floored at 0.
		if(numberSell > 0) numberSell--;
		currentSell.text = numberSell + "/" + PlayerSave.GetInt("Card_" + typeSell + "_" + lvlSell).ToString();
		crypto.text = (cryptoSell[lvlSell] * numberSell).ToString();
		buttonYes.interactable = numberSell > 0 ? true : false;
	}

	public void AllSell()
	{
		numberSell = PlayerSave.GetInt("Card_" + typeSell + "_" + lvlSell);
		currentSell.text = numberSell + "/" + PlayerSave.GetInt("Card_" + typeSell + "_" + lvlSell).ToString();
		crypto.text = (cryptoSell[lvlSell] * numberSell).ToString();
		buttonYes.interactable = numberSell > 0 ? true : false;
	}

	public void YesSell()
	{
		CheckInternet.Connect(true);
		StartCoroutine(_connect());
	}

	/// <summary>
	/// Waits for the connection check to end and changes nothing when offline. Otherwise it pays
	/// cryptoSell[lvl] times the chosen number and subtracts the sold cards. Then it reopens the
	/// tab, which rebuilds the list.
	/// </summary>
	IEnumerator _connect()
	{
		while(CheckInternet.load)
		{
			yield return null;
		}
		if(!CheckInternet.connect) yield break;

		EncriptValue.AddInt("Crypto", cryptoSell[lvlSell] * numberSell);
		PlayerSave.SetInt("Card_" + typeSell + "_" + lvlSell, (PlayerSave.GetInt("Card_" + typeSell + "_" + lvlSell)) - numberSell);
		// When none are left, a flag of 1 is reset to 0, while a flag of 2 is kept.
		if(PlayerSave.GetInt("Card_" + typeSell + "_" + lvlSell) <= 0)
		{
			if(CheckUseCard(typeSell, lvlSell) == 1) SetUseCard(typeSell, lvlSell, 0);
		}
		Destroy(card[indexCard]);
		UIMenu.GetCrypto();
		UIMenu.instance.SetCrypto();
		PlayerSave.Save(true);
		Analytics.CustomEvent("Card yes sell type: " + typeSell, new Dictionary<string, object>{});
		Analytics.CustomEvent("Card yes sell level: " + lvlSell, new Dictionary<string, object>{});
		OpenMyCards(openCurrentType);
	}

	/// <summary>
	/// Sell is always offered for a selected card, and Use only when the caller allows it.
	/// </summary>
	public void ButtonUse(bool active)
	{
		buttonUse.SetActive(active);
		buttonSell.SetActive(true);
		Analytics.CustomEvent("Card use", new Dictionary<string, object>{});
	}

	/// <summary>
	/// Fills the learn panel for the selected card. The crypto button shows when the learning slot
	/// is empty, and the gold button shows otherwise.
	/// </summary>
	public void Use()
	{
		if(cardLearn != null) Destroy(cardLearn);
		cardLearn = Instantiate(RuntimeResources.Load("UI/Cards/Card"), parentLearn);
		cardLearn.GetComponent<ButtonCard>().UpdateInfo(typeSell, lvlSell, false);
		panelLearn.SetActive(true);
		textLabelLearn.text = LocalizationManager.GetWord(typeSell);
		cardDescription.text = LocalizationManager.GetWord(typeSell + "_des");
		buttonCrypto.SetActive(GetLearnName() == string.Empty ? true : false);
		buttonGold.SetActive(GetLearnName() != string.Empty ? true : false);
		timeLearn.text = (UtcToTime.Minute((int)Improvement.GetValue("Learn", lvlSell + 1, "time")));
		string[] _type = typeSell.Split('_');
		// A type with two parts is priced as (group, parameter). One with three parts, such as
		// "Grenade_GrenadeRadius_1", becomes ("Grenade", "GrenadeRadius_1"). The cost is half of
		// price_card at the next level.
		if(_type.Length == 2)
		{
			cryptoLearn = (int)Improvement.GetValue(_type[0], _type[1], lvlSell + 1, "price_card") / 2;
		}
		else
		{
			cryptoLearn = (int)Improvement.GetValue(_type[0], _type[1] + "_" + _type[2], lvlSell + 1, "price_card") / 2;
		}
		// When TutorialCardLearnX is 1 and the crypto flag is still 0, this learn costs nothing,
		// and the flag stops it from happening again.
		if(PlayerSave.GetInt("TutorialCardLearnX") == 1 && PlayerSave.GetInt("TutorialCardLearnCrypto") == 0)
		{
			cryptoLearn = 0;
			PlayerSave.SetInt("TutorialCardLearnCrypto", 1);
		}
		learnTextCrypto.text = cryptoLearn.ToString();
		TutorialMainMenu.instance.UseCard();
	}

	public void Learn()
	{
		CheckInternet.Connect(true);
		StartCoroutine(_Learn());
	}

	/// <summary>
	/// Waits for the connection, then opens the crypto shop instead if the player cannot pay.
	/// Otherwise it resets the local countdown, charges crypto and starts a server timer for the
	/// level's learn time. It records the card in the learning slot, consumes one copy and destroys
	/// the selected object.
	/// </summary>
	IEnumerator _Learn()
	{
		while(CheckInternet.load)
		{
			yield return null;
		}
		if(!CheckInternet.connect) yield break;

		if(EncriptValue.GetInt("Crypto") < cryptoLearn)
		{
			UIMenu.OpenShop(UIMenu.ShopPanel.Crypto);
			yield break;
		}
		updateServer = false;
		secondWait = 0;
		lockedFinish = true;
		PlayerSave.SetInt("TutorialCardLearnX", 1);
		TutorialGame.Tutorial.Close();
		EncriptValue.MinusInt("Crypto", cryptoLearn);
		UIMenu.instance.SetCrypto();
		UIMenu.GetCrypto();
		int minute = (int)Improvement.GetValue("Learn", lvlSell + 1, "time");
		ServerTimer.Set(PlayerSave.GetString("PlayerID"), minute, ServerTimer.Type.LearnCard, 0, true);
		minuteToEnd = minute;
		// Minutes bought per gold unit, read by goldToEnd. For example, 60 minutes at price 30
		// gives 2, so 59 minutes left costs (59 + 1) / 2 = 30 gold.
		PlayerSave.SetFloat("DeltaToEndLearnCard", minute / Improvement.GetValue("Learn", lvlSell + 1, "price"));
		SetLearn(typeSell, lvlSell);
		PlayerSave.SetInt("Card_" + typeSell + "_" + lvlSell, (PlayerSave.GetInt("Card_" + typeSell + "_" + lvlSell)) - 1);
		Destroy(card[indexCard]);
		PlayerSave.Save(true);
		buttonUse.SetActive(false);
		buttonSell.SetActive(false);
		StartCoroutine(_Lock());
	}

	IEnumerator _Lock()
	{
		yield return new WaitForSeconds(2f);
		lockedFinish = false;
	}

	public void GoldFinish()
	{
		CheckInternet.Connect(true);
		StartCoroutine(_GoldFinish());
	}

	/// <summary>
	/// Same connection wait as _Learn. Without enough gold it opens the gold shop; otherwise it
	/// pays the truncated goldEnd and finishes.
	/// </summary>
	IEnumerator _GoldFinish()
	{
		while(CheckInternet.load)
		{
			yield return null;
		}
		if(!CheckInternet.connect) yield break;

		if(EncriptValue.GetInt("Gold") < goldEnd)
		{
			UIMenu.OpenShop(UIMenu.ShopPanel.Gold);
			yield break;
		}

		
		EncriptValue.MinusInt("Gold", (int)(goldEnd));
		UIMenu.instance.SetGold();
		UIMenu.GetGold();
		FinishLearn();
	}

	/// <summary>
	/// Raises the learned type's level and marks the learned level's flag as 2. GetLearnName is
	/// read by the first three calls, so clearing the slot with SetLearn must come after them.
	/// SetTime(0) resets the gold price to 1.
	/// </summary>
	public void FinishLearn()
	{
		PanelOk.Open(LocalizationManager.GetWord("FinishLearn") + System.Environment.NewLine + System.Environment.NewLine + LocalizationManager.GetWord(GetLearnName()));
		SetCardLearn(GetLearnName());
		SetUseCard(GetLearnName(), GetLearnLvl(), 2);
		SetLearn(string.Empty, 0);
		PlayerSave.Save(true);
		SignCard();
		SetTime(0);
		LaboratoryMenu.instance.CardDestroy();
		openPanelFinish = false;
	}


	/// <summary>
	/// Shows the timer and gold price in both panels. If min is negative, or during the first 60
	/// calls before updateServer is set, it replaces them with a local countdown. For example,
	/// minuteToEnd 10 and secondWait 5 give 595 seconds, so min is about 9.92.
	/// </summary>
	public void GetTimer(string timer, float min)
	{
		timeLearn.text = timer;
		LaboratoryMenu.instance.SetLearnTimer(timer);
		goldEnd = goldToEnd(min);
		learnTextGold.text = ((int)goldEnd).ToString();
		LaboratoryMenu.instance.SetLearnGold(((int)goldEnd).ToString());
		if(min < 0f || (secondWait < 60 && updateServer == false))
		{
			min = ((minuteToEnd * 60f) - secondWait) / 60f;
			timeLearn.text = UtcToTime.Seconds((minuteToEnd * 60) - secondWait);
			LaboratoryMenu.instance.SetLearnTimer(UtcToTime.Seconds((minuteToEnd * 60) - secondWait));
			goldEnd = goldToEnd(min);
			learnTextGold.text = ((int)goldEnd).ToString();
			LaboratoryMenu.instance.SetLearnGold(((int)goldEnd).ToString());
			secondWait++;
		}
		
	}

	public void SetTime(int min)
	{
		goldEnd = goldToEnd(min);
		LaboratoryMenu.instance.LearnCard();
	}

	/// <summary>
	/// Converts minutes left into gold: at most 0 minutes costs 1. Otherwise (min + 1) divided by
	/// the saved rate is truncated and raised to at least 1.
	/// </summary>
	int goldToEnd(float min)
	{
		int value = 0;
		if(min <= 0f)
		{
			value = 1;
		}
		else
		{
			value = (int)((min + 1) / PlayerSave.GetFloat("DeltaToEndLearnCard"));
		}
		if(value <= 0) value = 1;

		return value;
	}

	/// <summary>
	/// The single learning slot. An empty name means nothing is being learned, which Use relies on.
	/// </summary>
	public void SetLearn(string name, int lvl)
	{
		PlayerSave.SetString("NameLearnCard", name);
		PlayerSave.SetInt("LevelLearnCard", lvl);
	}

	public string GetLearnName()
	{
		return PlayerSave.GetString("NameLearnCard");
	}

	public int GetLearnLvl()
	{
		return PlayerSave.GetInt("LevelLearnCard");
	}

	/// <summary>
	/// Returns -1 for names outside typeCards, otherwise the saved "&lt;type&gt;lvl".
	/// </summary>
	public int LvlFromName(string name)
	{
		int lvl = -1;
		for(int i = 0;i < typeCards.Length; i++)
		{
			if(name == typeCards[i])
			{
				lvl = PlayerSave.GetInt(typeCards[i] + "lvl");
			}
		}
		return lvl;
	}

	public void SetCardLearn(string type)
	{
		// The level is capped at 10.
		if(LvlFromName(type) + 1 <= 10) PlayerSave.SetInt(type + "lvl", LvlFromName(type) + 1);
	}

	/// <summary>
	/// True only for a known type whose flag is exactly 1.
	/// </summary>
	public bool UseCardFromName(string name, int lvl)
	{
		bool use = false;
		for(int i = 0;i < typeCards.Length; i++)
		{
			if(name == typeCards[i])
			{
				if(PlayerSave.GetInt("CardUse" + typeCards[i] + lvl) == 1) use = true;
			}
		}
		return use;
	}

	/// <summary>
	/// Returns the raw flag without checking the name: 1 after a card is received, 2 after learning
	/// finishes, 0 after selling the last copy.
	/// </summary>
	public int CheckUseCard(string name, int lvl)
	{
		return PlayerSave.GetInt("CardUse" + name + lvl);
	}

	/// <summary>
	/// Writes only for names found in typeCards.
	/// </summary>
	public void SetUseCard(string name, int lvl, int value)
	{
		for(int i = 0;i < typeCards.Length; i++)
		{
			if(name == typeCards[i])
			{
				PlayerSave.SetInt("CardUse" + typeCards[i] + lvl, value);
			}
		}
	}

	/// <summary>
	/// Maps a type to an icon index by fixed groups of typeCards positions. A name in no group
	/// returns an empty string.
	/// </summary>
	public string Icon(string name)
	{
		string index = string.Empty;
		if(name == typeCards[0] || name == typeCards[1] || name == typeCards[2] || name == typeCards[38]) index = "0";
		if(name == typeCards[4] || name == typeCards[5] || name == typeCards[6] || name == typeCards[7] || name == typeCards[8] || name == typeCards[3]) index = "2";
		if(name == typeCards[10] || name == typeCards[9] || name == typeCards[11]) index = "1";
		if(name == typeCards[14] || name == typeCards[15] || name == typeCards[16] || name == typeCards[17] || name == typeCards[18] || name == typeCards[19] || name == typeCards[20] || name == typeCards[13] || name == typeCards[12]  || name == typeCards[39]) index = "8";
		if(name == typeCards[21] || name == typeCards[22] || name == typeCards[23]) index = "4";
		if(name == typeCards[24] || name == typeCards[25]) index = "7";
		if(name == typeCards[26] || name == typeCards[27]) index = "6";
		if(name == typeCards[28]) index = "10";
		if(name == typeCards[29] || name == typeCards[30]) index = "9";
		if(name == typeCards[33] || name == typeCards[34] || name == typeCards[35] || name == typeCards[36] || name == typeCards[37] || name == typeCards[31] || name == typeCards[32]) index = "5";
		return index;
	}
}
