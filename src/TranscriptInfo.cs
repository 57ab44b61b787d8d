/*
 * Drives the screen where the player turns encrypted info into transcribed info over a timed run,
 * which can be ended early for gold. The player steps a chosen amount (BufferInfo_Value) in fifths
 * of InfoEncripted, and InfoToTime shows how long it will take. SetTranscript sends the amount
 * through ProfilePlayer.SetStartInfo, and GetStartInfo takes JSON with the run's amount, total
 * minutes and gold divisor and stores them in PlayerSave. GetMinutes is then fed the remaining
 * time and refreshes timers, fill bars and the finish price. SetFinish pays gold to end early, and
 * FinishUpdateServer closes a run, records stats and draws cards priced against the transcribed
 * amount.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

using BaseSaveSystem;
using NetworkAsync.Profile;
using LitJson;

public class TranscriptInfo:MonoBehaviour
{
	public static TranscriptInfo instance;

	[SerializeField]
	private Text trascripted;
	[SerializeField]
	private Text encrypted;
	[SerializeField]
	private Text startTime;
	[SerializeField]
	private Text startTranscript;
	[SerializeField]
	private Text bufferTranscript;
	[SerializeField]
	private Text timer;
	[SerializeField]
	private Text goldFinish;

	[SerializeField]
	private GameObject finishPanel;
	[SerializeField]
	private GameObject buttonNext;
	[SerializeField]
	private GameObject buttonBack;
	[SerializeField]
	private GameObject loadImg;
	[SerializeField]
	private GameObject buttonStart;
	public GameObject startPanel;

	private int minuteEncrypted;
	/// <summary>
	/// Step size for InfoBuffer, a fifth of InfoEncripted set in Open; each step is truncated to
	/// int, so 7 encrypted gives steps of 1.
	/// </summary>
	private double walkNextInfo;

	private int goldToFinish;
	/// <summary>
	/// Remaining minutes of the running transcript, written by GetMinutes and read by goldToEnd and
	/// the fill bars.
	/// </summary>
	private float minuteToEnd = 0;

	/// <summary>
	/// Cost per card type, filled in _Start from Improvement.jd2; its indexes line up with the
	/// drawningChance weights used by Issunace.
	/// </summary>
	[SerializeField]
	private int[] drawingPrice;
	[SerializeField]
	private float[] drawningChance;

	/// <summary>
	/// Transcribed amount left to spend on cards; SetStatInfo sets it and Issunace draws it down.
	/// </summary>
	private int inf;
	/// <summary>
	/// Set by Issunace when at least one card was given, so the finish message opens the card
	/// panel.
	/// </summary>
	private bool yesCard;

	[SerializeField]
	private Image filled;

	[SerializeField]
	private Button buttonFinish;

	[HideInInspector]
	public int currentTranscript=0;

	/// <summary>
	/// Allows one ServerTimer.GetAll request per _Start when GetMinutes sees negative time.
	/// </summary>
	private bool startGet = true;

	//top
	[Space(20)]
	[Header("Top panel")]
	[SerializeField]
	private Image imgTopTrans;
	[SerializeField]
	private Text infoText;
	[SerializeField]
	private Text infoEncriptedText;
	[SerializeField]
	private Text infoTextTranscript;
	[SerializeField]
	private Text infoTextTime;
	[SerializeField]
	private Text serverTextInfo;
	[SerializeField]
	private Text serverTextLocked;
	[SerializeField]
	private Text serverTextEncript;
	[SerializeField]
	private Text serverSumInfo;
	[SerializeField]
	private float courseTimeToInfo=3;

	[HideInInspector]
	public bool locakedFinish = false;

	/// <summary>
	/// Counts GetMinutes calls in local countdown mode; GetStartInfo resets it.
	/// </summary>
	private int secondWait = 0;
	private int startMin = 0;

	/// <summary>
	/// Local gold divisor computed in _Set, used before the server divisor is applied.
	/// </summary>
	private float bufferDeltaGold = 0;

	[HideInInspector]
	public bool updateServer = false;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Refreshes every counter from EncriptValue. stole 1 shows a notice and clears the InfoStole
	/// flag; stole 2 clears it and runs the finish sequence, but only when no transcript is running
	/// here.
	/// </summary>
	public void GetInfo(int stole=0)
	{
		infoText.text = EncriptValue.GetDouble("Info").ToString("F0") ;
		infoEncriptedText.text = EncriptValue.GetDouble("InfoEncripted").ToString("F0");

		encrypted.text = EncriptValue.GetDouble("InfoEncripted").ToString("F0");
		trascripted.text = EncriptValue.GetDouble("Info").ToString("F0");
		UpdateServerUI();
		if (stole == 1)
		{
			PanelOk.Open(LocalizationManager.GetWord("StoleInfo"));
			ProfilePlayer.Set("InfoStole", "0",string.Empty);
		}

		if(stole==2 && currentTranscript==0)
		{
			ProfilePlayer.Set("InfoStole", "0",string.Empty);
			FinishUpdateServer(false);
		}
	}

	private void UpdateServerUI()
	{
		serverTextInfo.text= EncriptValue.GetDouble("Info").ToString("F0");
		serverTextEncript.text= EncriptValue.GetDouble("InfoEncripted").ToString("F0");
		serverTextLocked.text= EncriptValue.GetDouble("InfoLocked").ToString("F0");
		serverSumInfo.text= (EncriptValue.GetDouble("Info")+ EncriptValue.GetDouble("InfoLocked")).ToString("F0");
	}

	/// <summary>
	/// Loads card prices into the serialized array, which must already be at least as long as the
	/// JSON list, hides the top bar and rearms startGet.
	/// </summary>
	public void _Start()
	{
		for (int i = 0; i < Improvement.jd2["PriceInfoForCard"].Count; i++)
		{
			drawingPrice[i] = int.Parse(Improvement.jd2["PriceInfoForCard"][i]["price"].ToString());
		}
		infoEncriptedText.text = EncriptValue.GetDouble("InfoEncripted").ToString("F0");
		imgTopTrans.transform.parent.gameObject.SetActive(false);
		startGet = true;
	}

	public void TopPanelUpdate()
	{
		infoText.text = EncriptValue.GetDouble("Info").ToString("F0");
		infoEncriptedText.text = EncriptValue.GetDouble("InfoEncripted").ToString("F0");
		imgTopTrans.transform.parent.gameObject.SetActive(currentTranscript!=0);
		// Fill is the elapsed fraction: a 60 minute run with 15 left gives (60-15)/60 = 0.75.
		imgTopTrans.fillAmount = (PlayerSave.GetFloat("InfoMonuteToEnd") - minuteToEnd) / PlayerSave.GetFloat("InfoMonuteToEnd");
		infoTextTranscript.text = currentTranscript.ToString("F0");
	}

	/// <summary>
	/// Resets the chosen amount to 0 unless a transcript is running, in which case it shows that
	/// run's amount, finish price and progress; the start button shows only for a nonzero amount.
	/// </summary>
	public void Open()
	{
		EncriptValue.SetInt("BufferInfo_Value", 0);
		encrypted.text = EncriptValue.GetDouble("InfoEncripted").ToString("F0");
		trascripted.text = EncriptValue.GetDouble("Info").ToString("F0");
		buttonBack.SetActive(false);
		buttonNext.SetActive(EncriptValue.GetDouble("InfoEncripted") > 0 ? true : false);
		walkNextInfo = EncriptValue.GetDouble("InfoEncripted")/5;
		startPanel.SetActive(currentTranscript == 0);
		InfoToTime();
		finishPanel.SetActive(currentTranscript != 0);
		if (currentTranscript != 0)
		{
			loadImg.SetActive(false);
			FinishPanel();
			EncriptValue.SetInt("BufferInfo_Value", currentTranscript);
			filled.fillAmount = (PlayerSave.GetFloat("InfoMonuteToEnd") - minuteToEnd) / PlayerSave.GetFloat("InfoMonuteToEnd");
		}
		startTranscript.text = EncriptValue.GetInt("BufferInfo_Value").ToString();
		buttonStart.SetActive(EncriptValue.GetInt("BufferInfo_Value") == 0 ? false : true);

		Analytics.CustomEvent("Open transcript info ", new Dictionary<string, object>{ });
	}

	/// <summary>
	/// Steps the chosen amount up (x true) or down by walkNextInfo, kept within 0..InfoEncripted,
	/// and does nothing until TutorialM_OpenServer is set. Example: 100 encrypted, step 20, amount
	/// 90: 110 exceeds 100, so it adds 10, lands on 100 and hides Next.
	/// </summary>
	public void InfoBuffer(bool x)
	{
		if (PlayerSave.GetInt("TutorialM_OpenServer") == 0) {
			return;
		}
		if (x)
		{
			if (EncriptValue.GetInt("BufferInfo_Value")+walkNextInfo <= EncriptValue.GetDouble("InfoEncripted"))
			{
				EncriptValue.AddInt("BufferInfo_Value", (int)walkNextInfo);
			}
			else
			{
				EncriptValue.AddInt("BufferInfo_Value", (int)EncriptValue.GetDouble("InfoEncripted") - EncriptValue.GetInt("BufferInfo_Value"));
				buttonNext.SetActive(false);
			}
			buttonBack.SetActive(true);
		}
		else
		{
			if (EncriptValue.GetInt("BufferInfo_Value")-walkNextInfo < 0)
			{
				EncriptValue.SetInt("BufferInfo_Value", 0);
				buttonBack.SetActive(false);
			}
			else
			{
				EncriptValue.MinusInt("BufferInfo_Value", (int)walkNextInfo);
			}
			buttonNext.SetActive(true);
		}
		startTranscript.text = EncriptValue.GetInt("BufferInfo_Value").ToString("F0");
		InfoToTime();
		buttonStart.SetActive(EncriptValue.GetInt("BufferInfo_Value") == 0 ? false : true);
	}

	/// <summary>
	/// Selects all encrypted info at once and tells the main menu tutorial.
	/// </summary>
	public void AllBuffer()
	{
		EncriptValue.SetInt("BufferInfo_Value", (int) EncriptValue.GetDouble("InfoEncripted"));
		buttonNext.SetActive(false);
		buttonBack.SetActive(true);
		startTranscript.text = EncriptValue.GetInt("BufferInfo_Value").ToString("F0");
		InfoToTime();
		buttonStart.SetActive(EncriptValue.GetInt("BufferInfo_Value") == 0 ? false : true);
		TutorialMainMenu.instance.AllInfo();
	}

	public void SetTranscript()
	{
		CheckInternet.Connect(true);
		LoadImg(true);
		StartCoroutine(_Set());
	}

	private IEnumerator _Set()
	{
		while (CheckInternet.load)
		{
			yield return null;
		}
		if(!CheckInternet.connect)
		{
			yield break;
		}

		// Duration is amount times courseTimeToInfo minutes; bufferDeltaGold = min / sqrt(k*min) =
		// sqrt(min/k), so 300 minutes with courceGoldToTime 3 gives 300/30 = 10. With 0 minutes
		// this is 0/0, a NaN that GetMinutes replaces.
		int min= (int)(EncriptValue.GetInt("BufferInfo_Value") * courseTimeToInfo);
		bufferDeltaGold = min / Mathf.Sqrt(Purhaser.instance.courceGoldToTime * min);
		ProfilePlayer.SetStartInfo(EncriptValue.GetInt("BufferInfo_Value").ToString(),courseTimeToInfo.ToString(), Purhaser.instance.courceGoldToTime.ToString());

		// Blocks finishing until _Load clears it after the start data arrives.
		locakedFinish = true;
		SetDefaultFilled();
	}

	public static bool startTrans = true;
	public void GetStartInfo(JsonData jsonD)
	{
		// When JsonToValue.Key finds a "false" key, no run is stored and the start panel returns.
		if (JsonToValue.Key(jsonD, "false"))
		{
			DefaultPanel();
			return;
		}
		// Restarts the local countdown and the ServerTimer counters for the new run.
		updateServer = false;
		secondWait = 0;
		ServerTimer.instance.checkInfo = 0;
		ServerTimer.instance.secondInfo = 0;
		yesCard =false;
		currentTranscript = int.Parse(jsonD["info_trans"].ToString(), CultureInfo.InvariantCulture);
		// bufInfo keeps the amount so FinishUpdateServer reads it back from PlayerSave.
		PlayerSave.SetInt("bufInfo",currentTranscript);

		PlayerSave.SetFloat("InfoMonuteToEnd",float.Parse(jsonD["minute"].ToString(), CultureInfo.InvariantCulture));
		PlayerSave.SetString("UtcTimeInfoTime", jsonD["utc_time"].ToString());
		// DeltaToEndTransInfo must be stored before FinishPanel, since goldToEnd divides by it.
		PlayerSave.SetFloat("DeltaToEndTransInfo", float.Parse(jsonD["delta_gold"].ToString(), CultureInfo.InvariantCulture));

		FinishPanel();
		PlayerSave.Save();
		Analytics.CustomEvent("Set transcript info", new Dictionary<string, object>{ });

		EncriptValue.SetDouble("InfoEncripted", double.Parse(jsonD["info_encript"].ToString(), CultureInfo.InvariantCulture));

		SetDefaultFilled();
		TopPanelUpdate();
		UpdateServerUI();
		StartCoroutine(_Load());
	}

	/// <summary>
	/// Hides the spinner after one second and unlocks finishing.
	/// </summary>
	private IEnumerator _Load()
	{
		yield return new WaitForSeconds(1);
		LoadImg(false);
		locakedFinish = false;
	}

	public void DefaultPanel()
	{
		loadImg.SetActive(false);

		startPanel.SetActive(true);
		finishPanel.SetActive(false);
		TopPanelUpdate();
	}

	public void SetFinish()
	{
		CheckInternet.Connect(true);
		StartCoroutine(_Fin());
	}

	private IEnumerator _Fin()
	{
		while (CheckInternet.load)
		{
			yield return null;
		}
		if(!CheckInternet.connect)
		{
			yield break;
		}
		// Not enough gold opens the gold shop; otherwise the spinner replaces the finish panel and
		// Finish sends the paid request.
		if (goldToEnd() > EncriptValue.GetInt("Gold"))
		{
			UIMenu.OpenShop(UIMenu.ShopPanel.Gold);
		}
		else
		{
			loadImg.SetActive(true);
			finishPanel.SetActive(false);
			Finish(true);
		}
		TopPanelUpdate();
		filled.fillAmount = 0;
		Analytics.CustomEvent("Set transcript gold", new Dictionary<string, object>{ });
	}

	public void Finish(bool goldSet=false)
	{
		ProfilePlayer.SetInfo(goldSet,goldToEnd());
	}

	public void FinishUpdateServer(bool goldSet)
	{
		CheckInternet.Connect(true);
		StartCoroutine(_connect());
	}

	private IEnumerator _connect()
	{
		while (CheckInternet.load)
		{
			yield return null;
		}
		if(!CheckInternet.connect)
		{
			yield break;
		}

		// SetStatInfo must run before Issunace because it sets inf, the amount Issunace spends;
		// bufInfo is cleared only after it is read.
		DrawningCard.instance.ClearCards();
		Debug.Log("FINISH transcript info");
		SetStatInfo(PlayerSave.GetInt("bufInfo"));
		PlayerSave.SetInt("bufInfo", 0);
		Issunace();

		startPanel.SetActive(true);
		finishPanel.SetActive(false);
		if (yesCard)
		{
			PanelOk.Open(LocalizationManager.GetWord("FinishTranscript"), DrawningCard.instance.OpenPanel, DrawningCard.instance.OpenPanel);
		}
		else
		{
			PanelOk.Open(LocalizationManager.GetWord("FinishTranscript"));
		}
		TopPanelUpdate();
		StartCoroutine(FinishPAnel());
		filled.fillAmount = 0;
		DrawningCard.instance.SignCard();
		TutorialMainMenu.instance.FinishInfo();
	}

	/// <summary>
	/// Waits 1.1 real seconds, ignoring timeScale, then rebuilds through Open; the panel states set
	/// afterwards override Open, which would show the finish panel while currentTranscript is
	/// nonzero.
	/// </summary>
	private IEnumerator FinishPAnel()
	{
		yield return new WaitForSecondsRealtime(1.1f);
		Open();
		startPanel.SetActive(true);
		finishPanel.SetActive(false);
		loadImg.SetActive(false);
	}

	private void FinishPanel()
	{
		bufferTranscript.text = currentTranscript.ToString();
		goldFinish.text = goldToEnd().ToString();
	}

	/// <summary>
	/// Buckets the amount for the analytics event name, upper bounds inclusive: 12000 goes to
	/// "20000", 100001 to "100000+". It also stores the amount in inf for Issunace and passes it to
	/// Quest.Set.
	/// </summary>
	public void SetStatInfo(int value)
	{
		string stat = string.Empty;
		if (value <= 5000)
		{
			stat = "5000";
		}

		if (value <= 20000 && value > 5000)
		{
			stat = "20000";
		}

		if (value <= 50000 && value > 20000)
		{
			stat = "50000";
		}

		if (value <= 100000 && value > 50000)
		{
			stat = "100000";
		}

		if (value > 100000)
		{
			stat = "100000+";
		}
		inf = value;
		Quest.Set(TypeQuest.Type.TranscriptInfo, value);
		Analytics.CustomEvent("Finish transcript info " + stat, new Dictionary<string, object>{ });
	}

	/// <summary>
	/// Draws a weighted card type and subtracts its price from inf, recursing while inf stays
	/// positive, so the draw that takes inf to 0 or below gives no card. Example: inf 250, all
	/// prices 100: two cards, and the third draw leaves -50 and stops. Before FirstTranscript is 1
	/// it instead gives two type-0 cards once and sets the flag.
	/// </summary>
	private void Issunace()
	{
		int x = (int)Choose(drawningChance);
		inf -= drawingPrice[x];
		if (PlayerSave.GetInt("FirstTranscript") == 1)
		{
			if (inf > 0)
			{
				yesCard = true;
				DrawningCard.instance.Type(x, true);
				Issunace();
			}
		}
		else
		{
			Debug.Log("Tutorial card");
			yesCard = true;
			DrawningCard.instance.Type(0, true);
			DrawningCard.instance.Type(0, true);
			PlayerSave.SetInt("FirstTranscript", 1, true);
		}
	}

	/// <summary>
	/// Weighted pick: with weights {0.5, 0.3, 0.2} and a point of 0.6, index 0 fails, 0.1 remains
	/// and index 1 is returned. A point equal to the total matches nothing and falls back to the
	/// last index.
	/// </summary>
	private float Choose(float[] probs)
	{

		float total = 0;
		foreach (float elem in probs)
		{
			total += elem;
		}
		float randomPoint = UnityEngine.Random.value * total;
		for (int i = 0; i < probs.Length; i++)
		{
			if (randomPoint < probs[i])
			{
				return i;
			}
			else
			{
				randomPoint -= probs[i];
			}
		}
		return probs.Length - 1;
	}

	/// <summary>
	/// Opening shows the spinner over the start panel; closing shows the finish panel and advances
	/// the tutorial.
	/// </summary>
	public void LoadImg(bool _open)
	{
		loadImg.SetActive(_open);
		if (_open)
		{
			startPanel.SetActive(false);
		}

		if (!_open)
		{
			finishPanel.SetActive(true);
			TutorialGame.Tutorial.Close();
			TutorialMainMenu.instance.StartInfo();
		}
	}

	private IEnumerator _But()
	{
		TutorialGame.Tutorial.Close();
		TutorialMainMenu.instance.StartInfo();
		yield return new WaitForSeconds(5);
	}

	/// <summary>
	/// Price to finish now: (minutes left + 1) / DeltaToEndTransInfo, truncated and never below 1.
	/// Example: 29 minutes and divisor 0.5 give 60 gold; 0 or fewer minutes cost 1.
	/// </summary>
	private int goldToEnd()
	{
		int gld=0;
		if (minuteToEnd <= 0)
		{
			gld = 1;
		}
		else
		{
			gld = (int)((minuteToEnd + 1)/ PlayerSave.GetFloat("DeltaToEndTransInfo"));
		}
		if (gld <= 0)
			gld = 1;

		return gld;
	}


	/// <summary>
	/// Same formula with a caller-supplied divisor, used by GetMinutes' local countdown.
	/// </summary>
	private int goldToEnd(float delta)
	{
		int gld = 0;
		if (minuteToEnd <= 0)
		{
			gld = 1;
		}
		else
		{
			gld = (int)((minuteToEnd + 1) / delta);
		}
		if (gld <= 0)
			gld = 1;

		return gld;
	}

	/// <summary>
	/// Takes the remaining minutes and a formatted time from its caller and refreshes both timers,
	/// both bars and the price.
	/// </summary>
	public void GetMinutes(float _min, string _time)
	{
		minuteToEnd = _min;
		FinishPanel();
		TopPanelUpdate();


		timer.text = _time;
		infoTextTime.text = _time;

		filled.fillAmount = (PlayerSave.GetFloat("InfoMonuteToEnd") - minuteToEnd) / PlayerSave.GetFloat("InfoMonuteToEnd");

		// While the reported time is negative, or for the first 60 calls before updateServer is
		// set, progress is estimated from the chosen amount: startMin 10 and secondWait 30 give
		// minuteToEnd (600-30)/60 = 9.5 and fill 0.05.
		if (_min < 0 || (secondWait<60 && !updateServer))
		{
			startMin = (int)(EncriptValue.GetInt("BufferInfo_Value") * courseTimeToInfo);
			minuteToEnd = (startMin * 60f - secondWait) / 60f;
			timer.text = UtcToTime.Seconds((int)(minuteToEnd * 60) - secondWait);
			infoTextTime.text = UtcToTime.Seconds((int)(minuteToEnd * 60) - secondWait);

			filled.fillAmount = (startMin - minuteToEnd) / startMin;
			imgTopTrans.fillAmount = (startMin - minuteToEnd) / startMin;

			// A NaN bufferDeltaGold, from a zero-minute amount, falls back to a fixed divisor.
			goldFinish.text = goldToEnd(bufferDeltaGold.ToString() == "NaN" ? 0.2774f : bufferDeltaGold).ToString();
			secondWait++;
		}

		// Negative time on a running transcript asks ServerTimer for fresh data once, until _Start
		// rearms startGet.
		if (_min < 0 && startGet && currentTranscript!=0)
		{
			ServerTimer.instance.checkInfo = 20;
			ServerTimer.GetAll(PlayerSave.GetString("PlayerID"));
			startGet = false;
		}
	}

	public void SetDefaultFilled()
	{
		timer.text = string.Empty;
		infoTextTime.text = string.Empty;
		filled.fillAmount = 0;
		imgTopTrans.fillAmount = 0;
	}

	/// <summary>
	/// Formats amount times courseTimeToInfo minutes with localized unit words, at least 1 minute.
	/// Over 1440 minutes it adds days: 1500 gives 1 day, (1500-1440)/60 = 1 hour and 0 minutes.
	/// </summary>
	private void InfoToTime()
	{
		minuteEncrypted= (int)(EncriptValue.GetInt("BufferInfo_Value") * courseTimeToInfo);

		if (minuteEncrypted == 0)
			minuteEncrypted = 1;
		
		string value = string.Empty;
		if (minuteEncrypted < 60)
		{
			value = minuteEncrypted + LocalizationManager.GetWord("m");
		}

		if (minuteEncrypted >= 60)
		{
			int h = minuteEncrypted / 60;
			int m = minuteEncrypted - h * 60;

			value = h + LocalizationManager.GetWord("h") + " " + m + LocalizationManager.GetWord("m");
		}

		if (minuteEncrypted > 1440)
		{
			int d = minuteEncrypted / 1440;
			int h = (minuteEncrypted - d * 1440) / 60;
			int m = minuteEncrypted - (minuteEncrypted / 60) * 60;

			value = d + LocalizationManager.GetWord("d") + " " + h + LocalizationManager.GetWord("h") + " " + m + LocalizationManager.GetWord("m");
		}
		startTime.text = value;
	}
}
