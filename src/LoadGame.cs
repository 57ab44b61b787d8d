/*
 * Runs the game's loading screen on a canvas that survives scene changes. It checks connectivity,
 * privacy consent, server choice, platform sign-in and save restoration, then downloads asset
 * bundles and versioned JSON data before asking the server whether the player may enter. Start is
 * a coroutine that waits frame by frame on flags owned by other classes, and it restarts itself
 * from the top on most network or parse failures. The static load and firstStart flags survive
 * scene loads, so the first pass does one-time setup and later passes do only per-level checks.
 * Once the checks pass, Load picks a save id from ControlGame._typeGame, and LoadSave fetches that
 * base into ProfileBase.cloudData before LoadScene switches scene.
 */
using System.Collections;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Xml;
using System.Globalization;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Analytics;

public class LoadGame : MonoBehaviour
{
	/// <summary>
	/// True until Load or _LoadTutorial runs. It chooses the logo panel or the between-level panel,
	/// sets a 3 or 1 second wait, and decides whether Load targets the player's own scene.
	/// </summary>
	public static bool load = true;
	/// <summary>
	/// Gates the one-time work in Start: account checks, GPS and the JSON data. The block clears it
	/// at its end, so later passes skip all of it.
	/// </summary>
	public static bool firstStart = true;
	public static string device = string.Empty;
	public static LoadGame instance;
	public static bool debug;
	/// <summary>
	/// Set when the local save is wiped because a different platform account signed in. While it is
	/// true, Start skips both server save requests, so the restarted pass does not wipe or restore
	/// again.
	/// </summary>
	public static bool loadSave = false;
	[SerializeField] GameObject panelBeta;
	[SerializeField] GameObject panelBetwenLevel;
	[SerializeField] UnityEngine.UI.Text versionGame;
	[SerializeField] UnityEngine.UI.Text textId;
	[SerializeField, Space(20)] GameObject panel;
	[SerializeField] UnityEngine.UI.Text panelText;
	[SerializeField] UnityEngine.UI.Text panelLabel;
	[SerializeField] GameObject[] buttonPanel;
	[SerializeField] UnityEngine.UI.Text[] textLang;
	[SerializeField] string updateAndroid;
	[SerializeField] string updateIos;
	[SerializeField] GameObject panelLogo;
	[SerializeField] GameObject imgLoad;
	[SerializeField] GameObject panelStory;
	[SerializeField] TextEffect story;
	[SerializeField, Space(20), Header("Help")] UnityEngine.UI.Text textLabelHelp;
	[SerializeField] UnityEngine.UI.Text textHelp;
	[SerializeField] Animator _animLoad;
	[SerializeField] Image spriteLoad;
	[SerializeField] GameObject butLog;
	[SerializeField] GameObject imgLoadLog;
	[SerializeField] GameObject okLog;
	[SerializeField] GameObject butMenu;
	string logScene;
	/// <summary>
	/// Static, so the random key choice in Awake happens once per process rather than once per
	/// loading canvas.
	/// </summary>
	public static bool startKeyEncrupt = false;
	/// <summary>
	/// Counts failed LoadSave requests; both failure checks in LoadSave share this count.
	/// </summary>
	int attemptLoad;
	/// <summary>
	/// Seconds Start waits before showing the beta or update panels.
	/// </summary>
	float timeLoad = 3.0f;
	string namedataImprovement = "dataObjs";
	/// <summary>
	/// Start waits on this flag. FinishPing clears it only when the ping reports no error.
	/// </summary>
	bool checkHost = true;
	/// <summary>
	/// Used only in non-debug builds, where it turns on the version check and the server-status
	/// check.
	/// </summary>
	public bool checkOnWorkServer = true;
	[SerializeField] string newID = string.Empty;
	[SerializeField] UnityEngine.UI.Button buttonOkPrivacy;
	[SerializeField] GameObject panelPrivacy;
	public static bool privacy;

	[SerializeField, Space(20), Header("Image progress")] Image imgProgress;
	[SerializeField] UnityEngine.UI.Text textProgress;
	[SerializeField] LoadResources loadRes;
	[SerializeField] UpdateGameInfo updateGameInfo;
	public bool localhost;
	[SerializeField] bool loadTestBundle;

	/// <summary>
	/// Destroys the previous ControlGame.canvasLoadLevel and registers this object in its place, so
	/// only one loading canvas lives across scene loads.
	/// </summary>
	void Awake()
	{
		if (!Application.isEditor)
		{
			newID = string.Empty;
		}

		instance = this;

		// Restores normal time flow in case the previous scene left the game paused.
		Time.timeScale = 1f;

		try
		{
			// A broken save is logged and otherwise ignored, so the loading screen still appears.
			PlayerSave.Load();
		}
		catch (Exception ex)
		{
			Debug.Log("Bad player save: " + ex.ToString());
		}

		if (ControlGame.canvasLoadLevel != null)
			Destroy(ControlGame.canvasLoadLevel);

		_animLoad.enabled = false;

		DontDestroyOnLoad(this);
		ControlGame.canvasLoadLevel = gameObject;

		// The localhost switch takes effect only in the editor; player builds always use the
		// remote host list.
		ServerData.localhost = Application.isEditor ? localhost : false;

		if (!Application.isEditor)
		{
			debug = false;
		}

		if (!startKeyEncrupt)
		{
			// Random.Range with int arguments excludes the upper bound, so one of the three
			// entries (index 0, 1 or 2) becomes the key.
			EncriptValue.keyChange = new string[] { "ENCRYPT_KEY_PLACEHOLDER_1", "ENCRYPT_KEY_PLACEHOLDER_2", "ENCRYPT_KEY_PLACEHOLDER_3" }[UnityEngine.Random.Range(0, 3)];
			startKeyEncrupt = true;
		}

		Progress(0, string.Empty);

		// Must run before Start reads the cached JSON versions and texts through ZPlayerPrefs.
		ZPlayerPrefs.Initialize("PREFS_PASSWORD_PLACEHOLDER", "PREFS_SALT_PLACEHOLDER");
	}

	/// <summary>
	/// Callback passed to ServerData.CheckPing. On success it releases the checkHost wait in Start.
	/// On error it opens the panel with button 3, and Start keeps waiting.
	/// </summary>
	void FinishPing()
	{
		if (ServerData.debug)
		{
			Debug.Log("Servers error: " + ServerData.error);
		}

		if (Application.isEditor)
		{
			// hosts[valueHost] is the base URL that every later request in this class is built on.
			Debug.Log("Host: " + ServerData.hosts[ServerData.valueHost]);
		}
        
		if (!ServerData.error)
		{
			checkHost = false;
		}
		else
		{
			OpenPanel(LocalizationManager.GetWord("ServerRepair"), 3);
		}
	}

	public IEnumerator Start()
	{
		Debug.Log("Load STart");

		// Fills labels by index, so textLang[2] shows the word "LoadGame_2"; null slots are
		// skipped.
		for (int i = 0; i < textLang.Length; i++)
		{
			if (textLang[i] != null)
			{
				textLang[i].text = LocalizationManager.GetWord("LoadGame_" + i);
			}
		}

		// Range(0, 22) yields 0 to 21, which selects help texts LoadHelp_0 to LoadHelp_21.
		SetHelp(UnityEngine.Random.Range(0, 22));


		panelLogo.SetActive(load);
		imgLoad.SetActive(!load);
		panelBetwenLevel.SetActive(!load);

		timeLoad = load ? 3 : 1;

		CheckInternet.Connect(true);

		// CheckInternet.Connect works in the background; Start polls its load flag once per frame.
		while (CheckInternet.load)
		{
			yield return null;
		}

		// With no connection, the coroutine ends with panel button 1 shown; RestartInternet runs
		// Start again.
		if (!CheckInternet.connect)
		{
			OpenPanel(LocalizationManager.GetWord("NotConnection"), 1);
			print("Not connection");
			yield break;
		}

		// Loops every frame until AcceptOk stores PrivacyPolicy = 1. PlayerPrefs are cleared on
		// each pass until then, so nothing persists before consent.
		while (PlayerSave.GetInt("PrivacyPolicy") == 0)
		{
			PlayerPrefs.DeleteAll();
			if (!panelPrivacy.activeSelf)
			{
				panelPrivacy.SetActive(true);
			}
			yield return null;
		}
		
		device = "Android";

		Progress(0, LocalizationManager.GetWord("LoadProgress_0"));

		// The ping runs only while no secret key is known, which means getStart has not yet been
		// parsed in this process.
		if (ServerData.secretKey == string.Empty)
		{
			ServerData.CheckPing(FinishPing);

			while (checkHost)
			{
				yield return null;
			}
		}

		Debug.Log("Load select server");

		Progress(0.1f, LocalizationManager.GetWord("LoadProgress_1"));

		GPGModule.Activate();
		GPGModule.Auth();

		while (GPGModule.waitLogin)
		{
			yield return null;
		}

		Progress(0.2f, LocalizationManager.GetWord("LoadProgress_2"));



		if (firstStart)
		{
			if (GPGModule.login)
			{
				

				if (GPGModule.GetId() != string.Empty && GPGModule.GetId() != null)
				{
					// With no local player id and no earlier wipe, this asks the server for a save
					// bound to device plus platform id. RestoreSave.Check receives the "check"
					// text, a flag that is true for any value other than "false", and the save
					// "time".
					if (PlayerSave.GetString("PlayerID") == string.Empty && !loadSave)
					{
						Debug.Log("Not save, start load the save from the server");
						WWWForm formSave = new WWWForm();
						formSave.AddField("idPlatform", device + GPGModule.GetId());

						WWW get_save = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Saves/getDataRestoreSave.php?", formSave);
						yield return get_save;

						if (get_save.error == null)
						{
							RestoreSave.Check(JsonMapper.ToObject(get_save.text)["check"].ToString(), JsonMapper.ToObject(get_save.text)["check"].ToString() != "false", JsonMapper.ToObject(get_save.text)["time"].ToString());
						}

						while (RestoreSave.instance.load)
						{
							yield return null;
						}
					}

					// Binds the platform id to an existing player, both locally and on the server.
					// This happens only once a secret key is known.
					if (PlayerSave.GetString("idPlatform") == string.Empty && ServerData.secretKey != string.Empty && PlayerSave.GetString("PlayerID") != string.Empty)
					{
						Debug.Log("Write id platform");
						PlayerSave.SetString("idPlatform", device + GPGModule.GetId(), true);
						NetworkAsync.Profile.ProfilePlayer.Set("idPlatform", device + GPGModule.GetId());
					}


					if (!loadSave)
					{
						// When the same account as the stored one signs in and LoadBaseStart is 1,
						// the server save time is compared with DateLastSave. On a mismatch,
						// RestoreSave.RestoreAuto takes over and this pass ends.
						if (device + GPGModule.GetId() == PlayerSave.GetString("idPlatform") && PlayerSave.GetString("idPlatform") != string.Empty)
						{
							if (PlayerSave.GetInt("LoadBaseStart") == 1)
							{
								WWWForm formSave = new WWWForm();
								formSave.AddField("idPlatform", device + GPGModule.GetId());

								WWW get_save = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Saves/getDataRestoreSave.php?", formSave);
								yield return get_save;
								if (get_save.error == null)
								{
									Debug.Log("id server == id device: " + (device + GPGModule.GetId() == PlayerSave.GetString("idPlatform")));
									
									if (JsonMapper.ToObject(get_save.text)["check"].ToString() != "false")
									{
										if (PlayerSave.GetString("DateLastSave") != JsonMapper.ToObject(get_save.text)["time"].ToString() && device + GPGModule.GetId() == PlayerSave.GetString("idPlatform"))
										{
											RestoreSave.instance.RestoreAuto(JsonMapper.ToObject(get_save.text)["check"].ToString());
											yield break;
										}

										if (device + GPGModule.GetId() != PlayerSave.GetString("idPlatform"))
										{
											Debug.Log("Load save right now");
											RestoreSave.instance.RestoreAuto(JsonMapper.ToObject(get_save.text)["check"].ToString());
											yield break;
										}
									}
								}

								while (RestoreSave.instance.load)
								{
									yield return null;
								}
							}
						}
						else if (device + GPGModule.GetId() != PlayerSave.GetString("idPlatform") && PlayerSave.GetString("idPlatform") != string.Empty)
						{
							loadSave = true;
							Debug.Log("Remove save, new game!");
							PlayerSave.AllDelete();

							StartCoroutine(Start());

							yield break;
						}
					}
				}

				if (PlayerSave.GetString("NameGoogle") != GPGModule.GetName())
				{
					PlayerSave.SetString("NameGoogle", GPGModule.GetName(), true);
				}
			}
			else
			{
				Debug.Log("Not auth google play services");

				if (PlayerSave.GetString("NameGoogle") == string.Empty)
				{
					// Fallback name for a player who is not signed in, for example "Player417";
					// the number ranges from 0 to 998.
					PlayerSave.SetString("NameGoogle", "Player" + UnityEngine.Random.Range(0, 999), true);
				}
			}
		}

		// Downloads asset bundles either from the selected host or from a fixed test location. The
		// bundle folder ends with the device name, such as ".../AssetBundle/Android/".
		if (!loadTestBundle)
			ABR.AssetBundleResources.Download(ServerData.hosts[ServerData.valueHost] + "/AssetBundle/checkDownload.php", ServerData.hosts[ServerData.valueHost] + "/AssetBundle/" + device + "/", loadRes.nameAsset);
		else
		{
			ABR.AssetBundleResources.Download("https://assets.example/AssetBundle/checkTestDownload.php", "https://assets.example/AssetBundle/Test/" + device + "/", loadRes.nameAsset);
		}

		while (!ABR.AssetBundleResources.isDone)
		{
			yield return null;
		}

		// Raising loadRes.load makes Start wait later until LoadResources clears it. On passes
		// after the first, it is cleared at once, so that wait is skipped.
		loadRes.load = true;

		if (!firstStart)
		{
			loadRes.load = false;
		}

		// The version and id labels are shown only on the first load; they stay empty otherwise.
		versionGame.text = load ? LocalizationManager.GetWord("Beta") + " " + LocalizationManager.GetWord("version") + ": " + Application.version : string.Empty;
		textId.text = PlayerSave.GetString("PlayerID") == string.Empty ? string.Empty : load ? LocalizationManager.GetWord("YourId") + " " + PlayerSave.GetString("PlayerID") : string.Empty;

		GetComponent<SmothCanvas>().SetInstance();

		if (firstStart)
		{
			// The location lookup repeats on each first start until a country is found and
			// LocationGPS is stored as 1.
			if (PlayerSave.GetInt("LocationGPS") == 0)
			{
				if (Input.location.isEnabledByUser)
				{
					Input.location.Start();

					// Polls the location status once per second for at most 8 seconds.
					int maximumWait = 8;
					while (Input.location.status == LocationServiceStatus.Initializing && maximumWait > 0)
					{
						yield return new WaitForSeconds(1);
						maximumWait--;
					}

					if (maximumWait < 1 && Input.location.status == LocationServiceStatus.Failed)
					{
						Input.location.Stop();
						print("Error get location : " + (Input.location.status == LocationServiceStatus.Failed));
					}

					float latitude = Input.location.lastData.latitude;
					float longitude = Input.location.lastData.longitude;
					Input.location.Stop();

					// Reverse-geocodes the coordinates through a web service that returns XML.
					WWW www = new WWW("https://maps.googleapis.com/maps/api/geocode/xml?latlng=" + latitude + "," + longitude + "&sensor=true");

					yield return www;

					if (www.error != null)
					{
						print("Error get location after connection site: " + www.error);
					}
					else
					{
						XmlDocument xml = new XmlDocument();
						
						xml.LoadXml(www.text);
						
						string countryShort = null;
						
						bool find = false;
						try
						{
							print("Xml node: " + xml.GetElementsByTagName("result").Item(0).ChildNodes.Count);
							
							// Walks the address_component nodes of the first result and stops at
							// the first component typed "country". countryShort then holds that
							// component's short_name.
							foreach (XmlNode node in xml.GetElementsByTagName("result").Item(0).ChildNodes)
							{
								if (node.Name == "address_component")
								{
									foreach (XmlNode node2 in node.ChildNodes)
									{
										if (node2.Name == "short_name")
										{
											countryShort = node2.FirstChild.Value;
										}
										
										if (node2.Name == "type" && node2.FirstChild.Value == "country")
										{
											find = true;
										}
									}
									
									if (find)
									{
										break;
									}
								}
							}
							
							if (find)
							{
								if (countryShort != null)
								{
									PlayerSave.SetString("CountryCode", countryShort);
									// Stores the country and marks the lookup as done, then posts
									// the code to the player's Country value on the server.
									PlayerSave.SetInt("LocationGPS", 1, true);
									
									WWWForm form = new WWWForm();
									form.AddField("NameTable", "Country");
									form.AddField("Value", PlayerSave.GetString("CountryCode"));
									form.AddField("idPlayer", PlayerSave.GetString("PlayerID"));
									
									WWW www2 = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Value/setValue.php?", form);
								}
							}
						}
						catch
						{
							Debug.Log("Xml Node: Error");
						}
					}
					print("End GPS Location");
				}
			}

			if (firstStart)
			{
				// version.txt maps each data key to an integer version. A failed request restarts
				// Start.
				WWW jsonVersion = new WWW(ServerData.hosts[ServerData.valueHost] + "/common/Json/version.txt");
				yield return jsonVersion;

				if (jsonVersion.error != null)
				{
					StartCoroutine(Start());
					yield break;
				}

				JsonData jdVersion = JsonMapper.ToObject(jsonVersion.text);

				// For each key, the JSON is downloaded when the server version is newer than the
				// cached one; otherwise it comes from the cache. Progress rises by 1/60 per key
				// from 0.2, so key 12 shows 0.4.
				for (int i = 0; i < Improvement.keyData.Length; i++)
				{
					Progress(0.2f + ((float)i / 60), LocalizationManager.GetWord("LoadProgress_3") + Improvement.keyData[i]);

					if (int.Parse(jdVersion[Improvement.keyData[i]].ToString(), System.Globalization.CultureInfo.InvariantCulture) > ZPlayerPrefs.GetInt("version_" + Improvement.keyData[i]))
					{
						if (!Improvement.jdList.ContainsKey(Improvement.keyData[i]))
						{
							WWW json = new WWW(ServerData.hosts[ServerData.valueHost] + "/common/Json/" + Improvement.keyData[i] + ".json");
							yield return json;

							if (json.error != null)
							{
								StartCoroutine(Start());
								yield break;
							}

							Improvement.AddDictionary(Improvement.keyData[i], JsonMapper.ToObject(json.text));

							// The JSON text and its version are saved together, so a later launch
							// with an unchanged version reads the cache instead.
							ZPlayerPrefs.SetString("json_" + Improvement.keyData[i], json.text);
							ZPlayerPrefs.SetInt("version_" + Improvement.keyData[i], int.Parse(jdVersion[Improvement.keyData[i]].ToString(), System.Globalization.CultureInfo.InvariantCulture));
							ZPlayerPrefs.Save();
						}
					}
					else
					{
						// Relies on the "json_" entry written by an earlier download of the same
						// key.
						Improvement.AddDictionary(Improvement.keyData[i], JsonMapper.ToObject(ZPlayerPrefs.GetString("json_" + Improvement.keyData[i])));
					}

					// Two end-of-frame waits per key spread the parsing over frames.
					yield return new WaitForEndOfFrame();
					yield return new WaitForEndOfFrame();
				}

				// Energy starts only after the data is loaded, using either its own instance or
				// the component on the menu object.
				if (Energy.instance != null)
				{
					Energy.instance._Start();
				}
				else if (UIMenu.instance != null)
				{
					UIMenu.instance.gameObject.GetComponent<Energy>()._Start();
				}

				// data.json uses the same version-and-cache scheme, but only while jd2 is not yet
				// loaded in this process.
				if (Improvement.jd2 == null)
				{
					Progress(0.5f, LocalizationManager.GetWord("LoadProgress_4"));

					if (int.Parse(jdVersion["data"].ToString(), System.Globalization.CultureInfo.InvariantCulture) > ZPlayerPrefs.GetInt("version_data"))
					{
						WWW json2 = new WWW(ServerData.hosts[ServerData.valueHost] + "/common/Json/data.json");
						yield return json2;

						if (json2.error != null)
						{
							Debug.Log("There was an error getting the json data improvements: " + json2.error);
							StartCoroutine(Start());
							yield break;
						}

						Improvement.jd2 = JsonMapper.ToObject(json2.text);

						ZPlayerPrefs.SetString("json_data", json2.text);
						ZPlayerPrefs.SetInt("version_data", int.Parse(jdVersion["data"].ToString(), System.Globalization.CultureInfo.InvariantCulture));
						ZPlayerPrefs.Save();
					}
					else
					{
						Improvement.jd2 = JsonMapper.ToObject(ZPlayerPrefs.GetString("json_data"));
					}

					if (Improvement.jd2 == null)
						Debug.Log("Improvement.jd2: NULL");                   

					if (LockedInfo.instance != null)
					{
						LockedInfo.instance._Start();
					}
				}
			}

			firstStart = false;
		}

		yield return new WaitForSeconds(timeLoad);

		// The beta panel is shown once per save. Otherwise updateGameInfo.Set runs. The wait below
		// holds until both panels are closed.
		if (PlayerSave.GetInt("PanelBeta") == 0)
		{
			panelBeta.SetActive(true);
			PlayerSave.SetInt("PanelBeta", 1, true);
		}
		else
		{
			updateGameInfo.Set();
		}

		while (loadRes.load)
		{
			yield return null;
		}

		while (panelBeta.activeSelf || updateGameInfo.panel.activeSelf)
		{
			yield return null;
		}

		// If the tutorial is not done, the story plays until story.isPaused is cleared. The
		// tutorial scene then loads in Game mode instead of the normal path.
		if (PlayerSave.GetInt("Tutorial") == 0)
		{
			yield return new WaitForSeconds(2);
			panelStory.SetActive(true);
			story.isPaused = true;
			StopTime();
			while (story.isPaused)
			{
				yield return null;
			}
			panelLogo.SetActive(false);
			imgLoad.SetActive(false);
			ControlGame._typeGame = ControlGame.TypeGame.Game;
			LoadTutorial();
			yield break;
		}

		// Without a player id, the whole sequence is retried after 5 seconds.
		if (PlayerSave.GetString("PlayerID") == string.Empty)
		{
			yield return new WaitForSeconds(5);
			StartCoroutine(Start());
			yield break;
		}

		Progress(0.6f, LocalizationManager.GetWord("LoadProgress_5"));

		WWWForm form2 = new WWWForm();
		form2.AddField("Device", device);
		form2.AddField("id", PlayerSave.GetString("PlayerID"));

		// getStart returns the player's status JSON for this device and id.
		WWW get_id = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/getStart.php?", form2);
		yield return get_id;

		Progress(0.7f, LocalizationManager.GetWord("LoadProgress_5"));

		if (get_id.error != null)
		{
			Debug.Log("Error connect server: " + get_id.error);
			StartCoroutine(Start());
			yield break;
		}

		// A missing key or bad JSON throws inside this block, and the catch restarts Start.
		try
		{
			JsonData jd = new JsonData();
            
			jd = JsonMapper.ToObject(get_id.text);

			if (!Application.isEditor)
			{
				print("id player: " + PlayerSave.GetString("PlayerID") + " ---- idEnemy: " + ProfileBase.idEnemy + " -----;");
				print("json data first start null: " + (jd == null));
			}

			// Storing the key here makes later passes of Start skip the server ping.
			ServerData.secretKey = jd["secret_key"].ToString();

			if (PlayerSave.GetString("CountryCode") != jd["Country"].ToString())
			{
				PlayerSave.SetString("CountryCode", jd["Country"].ToString(), true);
			}

			// A ban of "true" shows the plain ban message. A ban of "time" shows the server's
			// TimeBan text instead.
			if (jd["Ban"].ToString() == "true")
			{
				OpenPanel(LocalizationManager.GetWord("YourBanned") + Environment.NewLine + LocalizationManager.GetWord("YourBanned_name"), 3);
				yield break;
			}
			else if (jd["Ban"].ToString() == "time")
			{
				OpenPanel(LocalizationManager.GetWord("YourBanned") + System.Environment.NewLine + jd["TimeBan"].ToString(), 3);
				yield break;
			}

			if (!Debug.isDebugBuild)
			{
				if (checkOnWorkServer)
				{
					// In release builds, the app version must equal either Version or NextVersion;
					// otherwise panel button 2 offers the update.
					if (Application.version != jd["Version"].ToString() && Application.version != jd["NextVersion"].ToString())
					{
						OpenPanel(LocalizationManager.GetWord("NewRealise"), 2);
						yield break;
					}
				}
			}

			if (!Debug.isDebugBuild)
			{
				if (checkOnWorkServer)
				{
					if (jd["Server"].ToString() == "false")
					{
						OpenPanel(LocalizationManager.GetWord("ServerRepair"), 3);
						yield break;
					}
				}
			}

			if (PlayerSave.GetString("PlayerID") != string.Empty)
			{
				// Stops entry when the server reports the account online on another device,
				// comparing the device's unique identifier.
				if (jd["status"].ToString() == "true" && SystemInfo.deviceUniqueIdentifier != jd["device_id"].ToString())
				{
					Debug.Log("Your ONLINE");
					OpenPanel(LocalizationManager.GetWord("YourOnline"), 3);
					yield break;
				}
			}

			if (PlayerSave.GetString("PlayerID") != string.Empty)
			{
				// Stops entry while the server reports an attack running against this player's
				// base.
				if (jd["CurrentAttack"].ToString() == "true")
				{
					Debug.Log("Your Hacking base");
					OpenPanel(LocalizationManager.GetWord("YourHacking"), 3);
					yield break;
				}
			}
		}
		catch (Exception ex)
		{
			Debug.Log("Error parse json data from getStart script: " + ex);
			Debug.Log("Data from server length: " + get_id.text.Length);
			StartCoroutine(Start());

			yield break;
		}

		instance.Progress(0.85f, LocalizationManager.GetWord("LoadProgress_6"));

		if (load)
		{
			Load(true);
		}
		else
		{
			Load(false);
		}
	}

	/// <summary>
	/// Called with the first-load flag. It clears load, then acts on ControlGame._typeGame. Menu or
	/// TestBase with LoadBaseStart 1 fetches a base with attack "1", using the own id or
	/// ProfileBase.idTestBase; otherwise that mode loads the scene directly. Game fetches idEnemy
	/// and WatchBase fetches idWatchBase.
	/// </summary>
	void Load(bool _x)
	{
		Resources.UnloadUnusedAssets();

		if (_x)
		{
			// For example, a stored SceneGamePlayer of 3 gives "Scene_3".
			LoadScene.nameLoad = "Scene_" + PlayerSave.GetInt("SceneGamePlayer", true);
		}
		else
		{
			// On later loads, the version and id labels are cleared.
			versionGame.text = textId.text = string.Empty;
		}

		load = false;

		if (ControlGame._typeGame == ControlGame.TypeGame.Menu || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
		{
			if (PlayerSave.GetInt("LoadBaseStart") == 1)
			{
				if (ProfileBase.idTestBase == string.Empty)
				{
					GetSave(PlayerSave.GetString("PlayerID"), "1");
				}
				else
				{
					GetSave(ProfileBase.idTestBase, "1");
				}
			}
			else
			{
				GetComponent<LoadScene>().Load();
			}
		}

		if (ControlGame._typeGame == ControlGame.TypeGame.Game)
		{
			GetSave(ProfileBase.idEnemy);

			print("LOAD GAME: " + ProfileBase.idEnemy);
		}

		if (ControlGame._typeGame == ControlGame.TypeGame.WatchBase)
		{
			GetSave(ProfileBase.idWatchBase);
		}
	}

	void LoadGameDebug()
	{
		print("LOAD SCENE DEBUG");

		GetSave(ProfileBase.idEnemy);
	}

	void LoadTutorial()
	{
		StartCoroutine(_LoadTutorial());
	}

	/// <summary>
	/// Waits 2 seconds, frees unused assets, and loads the "Tutorial" scene through LoadScene.
	/// </summary>
	IEnumerator _LoadTutorial()
	{
		yield return new WaitForSeconds(2);

		print("LOAD TUTORIAL");

		Resources.UnloadUnusedAssets();

		LoadScene.nameLoad = "Tutorial";

		load = false;

		GetComponent<LoadScene>().Load();
	}

	/// <summary>
	/// attack defaults to "0"; only the Menu and TestBase path in Load passes "1".
	/// </summary>
	public void GetSave(string id, string attack = "0")
	{
		StartCoroutine(LoadSave(id, attack));
	}

	/// <summary>
	/// Posts the id and attack flag, stores the returned bytes in ProfileBase.cloudData, and loads
	/// the target scene.
	/// </summary>
	public IEnumerator LoadSave(string _id, string attack)
	{
		Progress(0.9f, LocalizationManager.GetWord("LoadProgress_7"));

		WWWForm form = new WWWForm();
		form.AddField("idPlayer", _id);
		form.AddField("attack", attack);

		WWW hs_blob = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Saves/getBaseNew.php?", form);
		
		yield return hs_blob;

		if (hs_blob.error != null)
		{
			Debug.Log("There was an error getting the blob base save: " + hs_blob.error);
			print("Error load scene: " + hs_blob.error);
			
			// The first five failures retry after 2 seconds. The sixth shows the error panel with
			// button 4, the report button and the menu button.
			if (attemptLoad < 5)
			{
				yield return new WaitForSeconds(2);
				StartCoroutine(LoadSave(_id, attack));
			}
			else
			{
				butLog.SetActive(true);
				imgLoadLog.SetActive(false);
				butMenu.SetActive(true);
				OpenPanel(LocalizationManager.GetWord("ErrorLoadScene"), 4);
			}

			attemptLoad++;

			yield break;
		}

		ProfileBase.cloudData = hs_blob.bytes;

		// An empty blob counts as a failure only when new_map_save is 1.
		if (PlayerSave.GetInt ("new_map_save") == 1 && ProfileBase.cloudData.Length == 0) {
			if (attemptLoad < 5)
			{
				yield return new WaitForSeconds(2);
				StartCoroutine(LoadSave(_id, attack));
			}
			else
			{
				butLog.SetActive(true);
				imgLoadLog.SetActive(false);
				butMenu.SetActive(true);
				OpenPanel(LocalizationManager.GetWord("ErrorLoadScene"), 4);
			}
			
			attemptLoad++;
			
			yield break;
		}

		Progress(1f, LocalizationManager.GetWord("LoadProgress_8"));

		GetComponent<LoadScene>().Load();

		// The request is disposed only after LoadScene.Load has been called.
		hs_blob.Dispose();
	}

	/// <summary>
	/// Hides every panel button, then shows the one at index _button; -1 shows none. The indices
	/// used here are 1 for no connection, 2 for a new release, 3 for server, ban or online states,
	/// and 4 for a load error.
	/// </summary>
	public void OpenPanel(string _text, int _button, string _label = "")
	{
		panel.SetActive(true);

		for (int i = 0; i < buttonPanel.Length; i++)
		{
			buttonPanel[i].SetActive(false);
		}

		if (_button != -1)
		{
			buttonPanel[_button].SetActive(true);
		}

		panelText.text = _text;

		panelLabel.text = _label;
	}

	public void Quit()
	{
		Application.Quit();
	}

	public void RestartInternet()
	{
		StartCoroutine(Start());
	}

	/// <summary>
	/// Opens the updateAndroid link for panel button 2.
	/// </summary>
	public void UpdateGame()
	{
		string url = updateAndroid;

		Application.OpenURL(url);
	}

	/// <summary>
	/// Picks sprite 0 to 3 by name from the "load_game_img" bundle and sets help text number value.
	/// Any exception is swallowed; if the sprite fails, the animation stays off and the help text
	/// is left unchanged.
	/// </summary>
	void SetHelp(int value)
	{
		int image = UnityEngine.Random.Range(0, 4);

		try
		{
			spriteLoad.sprite = RuntimeResources.assets["load_game_img"].LoadAsset<Sprite>(image.ToString());
			_animLoad.enabled = true;
			textHelp.text = LocalizationManager.GetWord("LoadHelp_" + value);
		}
		catch
		{
		}
	}

	public void StopTime()
	{
	}

	public void StartTime()
	{
	}

	/// <summary>
	/// Switches to Menu mode, targets the player's scene, and reloads the "load" scene, so a new
	/// loading pass runs.
	/// </summary>
	public void MainMenu()
	{
		Analytics.CustomEvent ("Main mnenu from load scene", new Dictionary<string, object> () { });

		ControlGame._typeGame = ControlGame.TypeGame.Menu;
		LoadScene.nameLoad = "Scene_" + PlayerSave.GetInt("SceneGamePlayer");

		SceneManager.LoadSceneAsync("load");
	}

	/// <summary>
	/// Mails the accumulated logScene text under the player id. EndMail swaps the spinner for the
	/// ok mark.
	/// </summary>
	public void SendReport()
	{
		butLog.SetActive(false);
		imgLoadLog.SetActive(true);
		okLog.SetActive(false);

		NetworkAsync.Profile.ProfilePlayer.SetMail(PlayerSave.GetString("PlayerID"), "Error load scene", logScene, EndMail);
	}

	void EndMail()
	{
		imgLoadLog.SetActive(false);
		okLog.SetActive(true);
	}

	public void OpenSite()
	{
		Application.OpenURL("http://studio.example");
	}

	/// <summary>
	/// The log subscription lives only while this object is enabled; OnDisable removes it.
	/// </summary>
	void OnEnable()
	{
		Application.logMessageReceived += HandleLog;
	}

	void OnDisable()
	{
		Application.logMessageReceived -= HandleLog;
	}

	void HandleLog(string logString, string stackTrace, LogType type)
	{
		// Appends every message of every type, separated by "; ", so the report holds the whole
		// session log.
		logScene += logString + "; ";
	}

	public void OpenUrl(string url)
	{
		AudioManager.Play("Button");

		Application.OpenURL(url);
	}

	/// <summary>
	/// The OK button of the privacy panel is usable only while the toggle is on.
	/// </summary>
	public void Accept(Toggle toggle)
	{
		buttonOkPrivacy.interactable = toggle.isOn;
	}

	public void AcceptOk()
	{
		// Storing 1 ends the consent loop in Start on its next frame.
		PlayerSave.SetInt("PrivacyPolicy", 1, true);
	}

	/// <summary>
	/// value fills the bar from 0 to 1; an empty text clears the label.
	/// </summary>
	public void Progress(float value, string text = "")
	{
		imgProgress.fillAmount = value;
		textProgress.text = text;
	}
}
