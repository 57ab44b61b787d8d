using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;

/// <summary>
/// Server-authoritative countdowns: room opening, card learning, upgrades, the base shield, the
/// free ad slot and VIP. Set starts a timer on the server and GetAll reads every timer of the
/// player back as end times in server UTC seconds, together with the server's clock. Once a
/// second the time left goes to the screen that owns the timer, and the finish once it has run
/// out. The decode (transcript) and black-market shipping times come from their own server calls
/// as seconds left (utcTranscript, utcBM) and are counted down here too. The league's and the
/// currency sale's countdowns (LeagueUI.SetTimerLeague, Purhaser.TimerSale) are not driven:
/// nothing the server sends gives their end.
/// </summary>
public class ServerTimer : MonoBehaviour
{
	public static ServerTimer instance;

	public enum Type { OpenRoom, LearnCard, Improve, Shield, SlotAds, Vip, VipAward }

	/// <summary>
	/// The server's UTC time in seconds since 1970, advancing with real time between readings;
	/// 0 until the first reading.
	/// </summary>
	public static double utcServer;

	/// <summary>Seconds of decoding left at the last reading (set by ProfilePlayer).</summary>
	[NonSerialized] public double utcTranscript;
	/// <summary>Seconds counted since that reading; -1 while there is none.</summary>
	[NonSerialized] public int secondInfo = -1;
	/// <summary>Seconds to wait before the server is asked about the decode again.</summary>
	[NonSerialized] public int checkInfo;
	/// <summary>Seconds of shipping left at the last reading (set by ProfilePlayer).</summary>
	[NonSerialized] public double utcBM;
	/// <summary>Seconds counted since that reading; -1 while there is none.</summary>
	[NonSerialized] public int checkBM = -1;

	// Ends by type in server UTC seconds (VipAward counts as Vip); a type that is missing has not
	// been read yet or is being set.
	static Dictionary<Type, double> ends = new Dictionary<Type, double>();
	// The end whose finish was handed over already, so that it is handed over once.
	static Dictionary<Type, double> finished = new Dictionary<Type, double>();
	static List<Type> setting = new List<Type>();
	// The VIP expiry warning opens in the last hour.
	const double vipWarning = 3600;
	float second;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		GetAll(PlayerSave.GetString("PlayerID"));
	}

	// The clock stood still while the game was paused, so it is read again.
	void OnApplicationPause(bool pause)
	{
		if (!pause) GetAll(PlayerSave.GetString("PlayerID"));
	}

	void Update()
	{
		if (utcServer > 0) utcServer += Time.unscaledDeltaTime;
		second += Time.unscaledDeltaTime;
		if (second < 1f) return;
		second -= 1f;
		Tick();
	}

	static ServerTimer Get()
	{
		if (instance == null) new GameObject("ServerTimer").AddComponent<ServerTimer>();
		return instance;
	}

	public static void Set(string playerId, int minutes, Type type, int current = 0, bool own = true)
	{
		Set(playerId, minutes.ToString(CultureInfo.InvariantCulture), type, current, own);
	}

	/// <summary>
	/// time is in minutes. current != 0 means the timer is running and is extended; own is false
	/// for a timer set on another player (the shield after a raid), which reports nothing back.
	/// </summary>
	public static void Set(string playerId, string time, Type type, int current = 0, bool own = true)
	{
		Get().StartCoroutine(instance._Set(playerId, time, type, current, own));
	}

	IEnumerator _Set(string playerId, string time, Type type, int current, bool own)
	{
		Type key = type == Type.VipAward ? Type.Vip : type;
		if (own)
		{
			ends.Remove(key);
			setting.Add(key);
		}
		WWWForm form = new WWWForm();
		form.AddField("idPlayer", playerId);
		form.AddField("type", type.ToString());
		form.AddField("minutes", time);
		form.AddField("current", current);
		form.AddField("own", own ? 1 : 0);
		form.AddField("Hash", Hash.Md5Sum(time + ServerData.secretKey));
		WWW get = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Timer/setTimer.php?", form);
		yield return get;

		bool ok = get.error == null;
		if (ok)
		{
			JsonData jd = JsonMapper.ToObject(get.text);
			Clock(jd);
			ok = !JsonToValue.Key(jd, "false");
			if (ok && own) ends[key] = Number(jd["time"]);
		}
		else Debug.Log("There was an error setting the server timer " + type + ": " + get.error);
		if (!own) yield break;

		setting.Remove(key);
		if (!ok) GetAll(playerId);
		Started(type, ok, (int)Number(time));
	}

	/// <summary>Tells the screen that started the timer that the server has it, or not.</summary>
	void Started(Type type, bool ok, int minutes)
	{
		if (type == Type.OpenRoom && ok && BaseEditor.instance != null)
		{
			BaseEditor.instance.updateServer = true;
			BaseEditor.instance.ActiveButton(1, minutes);
		}
		if (type == Type.LearnCard && ok && DrawningCard.instance != null)
		{
			DrawningCard.instance.updateServer = true;
			DrawningCard.instance.SetTime(minutes);
		}
		if (type == Type.Improve && ok && Improvement.instance != null)
		{
			Improvement.instance.updateServer = true;
			Improvement.instance.SetTimer(minutes);
		}
		if (type == Type.Shield && Shield.instance != null)
			Shield.instance.SetFinish(ok);
		if (type == Type.Vip)
		{
			// Vip only compared the gold with the price of the tier it keeps in xx; it is taken now.
			if (ok)
			{
				EncriptValue.MinusInt("Gold", Vip.instance.goldPuchase[Vip.instance.xx]);
				UIMenu.GetGold();
				UIMenu.instance.SetGold();
			}
			Vip.FinishBuyVip(ok);
		}
		if (type == Type.VipAward)
			Vip.FinishAwardVip(ok);
	}

	/// <summary>
	/// Reads every timer of the player and the server's clock; the drone hangar gets the server
	/// time (BaseDronesUI.SetTime).
	/// </summary>
	public static void GetAll(string playerId)
	{
		Get().StartCoroutine(instance._GetAll(playerId));
	}

	IEnumerator _GetAll(string playerId)
	{
		WWWForm form = new WWWForm();
		form.AddField("idPlayer", playerId);
		WWW get = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Timer/getAll.php?", form);
		yield return get;
		if (get.error != null)
		{
			Debug.Log("There was an error getting the server timers: " + get.error);
			yield break;
		}

		JsonData jd = JsonMapper.ToObject(get.text);
		Clock(jd);
		finished.Clear();
		foreach (Type type in Enum.GetValues(typeof(Type)))
		{
			// A timer being set keeps waiting for its own answer; one never set has ended at 0.
			if (type == Type.VipAward || setting.Contains(type)) continue;
			ends[type] = JsonToValue.Key(jd, type.ToString()) ? Number(jd[type.ToString()]) : 0;
		}
		if (BaseEditor.instance != null && !setting.Contains(Type.OpenRoom)) BaseEditor.instance.updateServer = true;
		if (DrawningCard.instance != null && !setting.Contains(Type.LearnCard)) DrawningCard.instance.updateServer = true;
		if (Improvement.instance != null && !setting.Contains(Type.Improve)) Improvement.instance.updateServer = true;

		// The decode and the shipping keep their end time in the save; the clock gives what is left.
		if (PlayerSave.GetString("UtcTimeInfoTime") != string.Empty)
		{
			utcTranscript = Number(PlayerSave.GetString("UtcTimeInfoTime")) - utcServer;
			secondInfo = 0;
			checkInfo = 0;
		}
		if (PlayerSave.GetString("UtcTimeBlackMarcketTime") != string.Empty)
		{
			utcBM = Number(PlayerSave.GetString("UtcTimeBlackMarcketTime")) - utcServer;
			checkBM = 0;
		}
		if (BaseDronesUI.instance != null) BaseDronesUI.instance.SetTime(Math.Floor(utcServer));
	}

	/// <summary>Reads the black-market shipping time again (after a restart with a shipping).</summary>
	public void CheckValue()
	{
		GetAll(PlayerSave.GetString("PlayerID"));
	}

	static void Clock(JsonData jd)
	{
		if (JsonToValue.Key(jd, "utc_now")) utcServer = Number(jd["utc_now"]);
	}

	static double Number(object value)
	{
		return double.Parse(value.ToString(), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Hands the time left of one timer to its screen, as text and minutes (-1 and no text while
	/// unknown, so the screen counts down by itself). True once, when it has run out and the
	/// screen has not locked its finish.
	/// </summary>
	bool Count(Type type, Action<string, float> show, bool locked)
	{
		double end;
		if (!ends.TryGetValue(type, out end))
		{
			show(string.Empty, -1f);
			return false;
		}
		double left = Math.Max(0, end - utcServer);
		show(UtcToTime.Seconds((int)left), (float)(left / 60));
		return left == 0 && !locked && Once(type, end);
	}

	/// <summary>True the first time it is asked for this end of the timer.</summary>
	static bool Once(Type type, double end)
	{
		double done;
		if (finished.TryGetValue(type, out done) && done == end) return false;
		finished[type] = end;
		return true;
	}

	void Tick()
	{
		double end;
		if (utcServer > 0 && DailyQuest.instance != null)
			DailyQuest.instance.SetTimer(UtcToTime.Seconds(86400 - (int)(utcServer % 86400)));

		if (BaseEditor.instance != null && PlayerSave.GetInt("CheckOpenRoom") == 1
			&& Count(Type.OpenRoom, BaseEditor.instance.GetTimer, BaseEditor.instance.lockedFinish))
			BaseEditor.instance.Finish();
		if (DrawningCard.instance != null && DrawningCard.instance.GetLearnName() != string.Empty
			&& Count(Type.LearnCard, DrawningCard.instance.GetTimer, DrawningCard.instance.lockedFinish))
			DrawningCard.instance.FinishLearn();
		// An upgrade raises its object of the base, so its end waits until the base is loaded.
		if (Improvement.instance != null && Improvement.instance.GetNameImprove() != string.Empty
			&& Count(Type.Improve, Improvement.instance.GetTimer, Improvement.instance.lockedFinish || ControlGame.instance.waitLoadSave))
			Improvement.instance.Finish();

		// A shield also comes from a raider (the shield after an attack), so the server decides.
		if (Shield.instance != null && ends.TryGetValue(Type.Shield, out end))
		{
			if (end > utcServer)
			{
				if (PlayerSave.GetInt("ShieldBase") == 0) PlayerSave.SetInt("ShieldBase", 1, true);
				Shield.instance.SetTime(UtcToTime.Seconds((int)(end - utcServer)), true);
			}
			else if (PlayerSave.GetInt("ShieldBase") == 1)
			{
				PlayerSave.SetInt("ShieldBase", 0, true);
				Shield.instance.Finish();
			}
		}

		if (GatchaController.instance != null && ends.TryGetValue(Type.SlotAds, out end))
		{
			if (end > utcServer) GatchaController.instance.SetTimer(UtcToTime.Seconds((int)(end - utcServer)), true);
			else if (Once(Type.SlotAds, end)) GatchaController.instance.FinishTimer();
		}

		if (Vip.instance != null && PlayerSave.GetInt("VIP") == 1 && ends.TryGetValue(Type.Vip, out end))
		{
			if (end > utcServer)
			{
				Vip.instance.SetTimer(UtcToTime.Seconds((int)(end - utcServer)));
				if (end - utcServer < vipWarning && !Vip.instance.coomingPanel) Vip.CoomingFinish();
			}
			else Vip.EndTimer();
		}

		TranscriptInfo transcript = TranscriptInfo.instance;
		if (transcript != null && transcript.currentTranscript != 0)
		{
			// Without a reading the server is asked again every 20 s (TranscriptInfo asks first).
			if (checkInfo > 0 && --checkInfo == 0 && secondInfo < 0) GetAll(PlayerSave.GetString("PlayerID"));
			if (secondInfo < 0) transcript.GetMinutes(-1f, string.Empty);
			else
			{
				double left = Math.Max(0, utcTranscript - ++secondInfo);
				transcript.GetMinutes((float)(left / 60), UtcToTime.Seconds((int)left));
				// The server may answer "time" (not yet); the finish is then asked again in 20 s.
				if (left == 0 && checkInfo == 0 && !transcript.locakedFinish)
				{
					checkInfo = 20;
					transcript.Finish();
				}
			}
		}

		BlackMarcket market = BlackMarcket.instance;
		if (market != null && market.shippingItem != -1)
		{
			if (checkBM < 0) market.GetMinutes(-1f, string.Empty);
			else
			{
				double left = Math.Max(0, utcBM - ++checkBM);
				market.GetMinutes((float)(left / 60), UtcToTime.Seconds((int)left));
				if (left == 0 && !market.lockedFinish) market.Finish();
			}
		}

		if (BaseDronesUI.instance != null) BaseDronesUI.instance.GetTimeUpdate();
		// The kit offer's and the sale pack's clocks run on the device's date.
		if (Purhaser.instance != null) Purhaser.instance.ClockUpdate();
	}
}
