/*
 * Sends player data to the game's PHP backend and routes the replies into the menu's singletons.
 * Most calls follow one pattern: a static entry point makes sure the shared instance exists,
 * starts a coroutine that posts a WWWForm carrying the player id, waits for the reply, and then
 * either logs the error or parses the JSON and hands it to a UI or controller object. The purchase
 * and full-profile calls use BestHTTP callbacks instead of coroutines. GetAllData and
 * OnRequestFinished load the player's whole state at menu start, and SetInfo and _SetInfo report a
 * finished transcript and apply the server's corrected values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using BestHTTP;
using System;
using UnityEngine.Events;
using TutorialGame;
using UnityEngine.Analytics;

namespace NetworkAsync.Profile
{
    public class ProfilePlayer : MonoBehaviour
    {
        /// <summary>
        /// Chooses whether _GetMore drives the profile panel (Profile) or only makes the request
        /// (Statistic).
        /// </summary>
        public enum Type { Profile, Statistic }

        /// <summary>
        /// Shared instance that every static entry point uses to start coroutines or supply
        /// callbacks; it is set only by Awake.
        /// </summary>
        public static ProfilePlayer instance = null;

		/// <summary>
		/// Once true, the bad_key, false and stole branches of _SetInfo stop without closing panels
		/// or showing the error popup again, so the error is shown only once while it stays set.
		/// </summary>
		public static bool errorInfo;
        /// <summary>
        /// Holder for the GetData component used by Set; it is created on first use and reused
        /// afterwards.
        /// </summary>
        public GameObject setValue;
        /// <summary>
        /// Holder for the GetData component used by Add; it is kept apart from setValue so set and
        /// add calls go through different components.
        /// </summary>
        public GameObject addValue;

        /// <summary>
        /// Other entry points call Awake directly on the ProfilePlayer found under the menu's
        /// AllianceUI child, so that instance is ready before Unity would run Awake itself.
        /// </summary>
        public void Awake ()
        {
            instance = this;
        }

        public static void GetMore (string _id, Type _type)
        {
            instance.StartCoroutine(instance._GetMore(_id, _type));
        }

        /// <summary>
        /// For Profile, the panel is hidden before the request and shown again afterwards whether
        /// the request failed or not; it is filled only when the request succeeds.
        /// </summary>
        IEnumerator _GetMore (string _id, Type _type)
        {
            List<string> data = new List<string>();

            if(_type == Type.Profile)
                ProfilePlayerUI.instance.Panel(false);

			WWWForm form1 = new WWWForm();
			form1.AddField("idPlayer", _id);

			WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/ProfilePlayer/getProfile.php?", form1);
			yield return get_data;

			if (get_data.error != null)
			{
				Debug.Log("There was an error getting the profile player: " + get_data.error);
			}
			else
			{
                if(_type == Type.Profile)
				    ProfilePlayerUI.instance.Profile(JsonMapper.ToObject(get_data.text));
			}

            if (_type == Type.Profile)
                ProfilePlayerUI.instance.Panel(true);
        }

		/// <summary>
		/// If instance is still null, it is set by calling Awake on the ProfilePlayer under
		/// ControlGame.menu's AllianceUI child, so the coroutine has an owner.
		/// </summary>
		public static void GetRang(string _id)
		{
			if (instance == null) {
				ControlGame.menu.transform.Find ("AllianceUI").gameObject.GetComponent<ProfilePlayer> ().Awake ();
			}
			instance.StartCoroutine(instance._GetRang(_id));
		}

		IEnumerator _GetRang(string _id)
		{
			WWWForm form1 = new WWWForm();
			form1.AddField("idPlayer", _id);

			WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/ProfilePlayer/Rang/getRang.php?", form1);
			yield return get_data;

			if (get_data.error != null)
			{
				Debug.Log("There was an error getting the rang player: " + get_data.error);
			}
			else
			{
				// The parsed reply goes to RangController.Get; a network error only logs and
				// leaves the rank UI unchanged.
				RangController.instance.Get(JsonMapper.ToObject(get_data.text));
			}
		}

		public static void SetRang(string _id)
		{
			if (instance == null) {
				ControlGame.menu.transform.Find ("AllianceUI").gameObject.GetComponent<ProfilePlayer> ().Awake ();
			}
			instance.StartCoroutine(instance._SetRang(_id));
            
        }

		IEnumerator _SetRang(string _id)
		{
			WWWForm form1 = new WWWForm();
			form1.AddField("idPlayer", _id);

			WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/ProfilePlayer/Rang/setRang.php?", form1);
			yield return get_data;

			if (get_data.error != null)
			{
				Debug.Log("There was an error set the rang player: " + get_data.error);
			}
			else
			{
				// After a successful set, the server's JSON is passed to RangController.FinishRang
				// to complete the rank change.
				RangController.instance.FinishRang(JsonMapper.ToObject(get_data.text));
			}
		}

        /// <summary>
        /// The BestHTTP request is sent without waiting, and the local FullPurchase total is raised
        /// straight away, whatever the server later answers.
        /// </summary>
        public static void SetPurchase(string sum, string idPurchase, string nameDiscount = "")
        {
            HTTPRequest request = new HTTPRequest(new System.Uri(ServerData.hosts[ServerData.valueHost] + "/Replica/ProfilePlayer/Stat/setPurchase.php?"), HTTPMethods.Post, instance.OnRequestPurchase);
            request.AddField("idPlayer", PlayerSave.GetString("PlayerID"));
            request.AddField("Sum", sum);
            request.AddField("idPurchase", idPurchase);
            request.AddField("nameDiscount", nameDiscount);
            request.Send();

            // Parsing uses the invariant culture, so "1.99" always reads as 1.99 whatever the
            // device locale; with FullPurchase at 4.99 the stored total becomes 6.98.
            PlayerSave.SetFloat("FullPurchase", PlayerSave.GetFloat("FullPurchase") + float.Parse(sum, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Only logs the server's answer; a null response is not handled here.
        /// </summary>
        public void OnRequestPurchase (HTTPRequest request, HTTPResponse response)
        {
            Debug.Log("Set purchase server: " + response.DataAsText);
        }

        /// <summary>
        /// Coroutine form of SetPurchase: the local total is added before the request is awaited,
        /// so it is counted even if the post fails.
        /// </summary>
        public IEnumerator _SetPurchase (string sum, string idPurchase, string nameDiscount)
        {
            WWWForm form = new WWWForm();
            form.AddField("idPlayer", PlayerSave.GetString("PlayerID"));
            form.AddField("Sum", sum);
            form.AddField("idPurchase", idPurchase);
            form.AddField("nameDiscount", nameDiscount);

            WWW get_id = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/ProfilePlayer/Stat/setPurchase.php?", form);

            PlayerSave.SetFloat("FullPurchase", PlayerSave.GetFloat("FullPurchase") + float.Parse(sum, System.Globalization.CultureInfo.InvariantCulture));

            yield return get_id;

            Debug.Log("Set purchase server: " + get_id.text);
        }

        /// <summary>
        /// Building the WWW starts the post; nothing waits on it or reads its reply.
        /// </summary>
        public static void SetBan ()
        {
            WWWForm form4 = new WWWForm();
            form4.AddField("idPlayer", PlayerSave.GetString("PlayerID"));

            WWW get_id4 = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/ProfilePlayer/setBan.php?", form4);
        }

        /// <summary>
        /// Passes add as false; Add below passes true and uses a separate holder.
        /// </summary>
        public static void Set (string nameTable, string value, string id = "")
        {
            instance.SendSet (nameTable, value, id, false);
        }

        public static void Add (string nameTable, string value, string id = "")
        {
            instance.SendAdd (nameTable, value, id, true);
        }

        /// <summary>
        /// The first call creates a GameObject named after that call's nameTable; later calls reuse
        /// it for any table and just call GetData.Set again.
        /// </summary>
        public void SendSet(string nameTable, string value, string _id, bool add)
        {
            if (setValue == null)
            {
                setValue = new GameObject(nameTable);
                setValue.AddComponent<GetData>().Set(nameTable, value, _id, this, add);
            }
            else
                setValue.GetComponent<GetData>().Set(nameTable, value, _id, this, add);
        }

        public void SendAdd(string nameTable, string value, string _id, bool add)
        {
            if (addValue == null)
            {
                addValue = new GameObject(nameTable);
                addValue.AddComponent<GetData>().Set(nameTable, value, _id, this, add);
            }
            else
                addValue.GetComponent<GetData>().Set(nameTable, value, _id, this, add);
        }

        /// <summary>
        /// Sends the transcript start info; the reply sets the server time offset and starts the
        /// transcript.
        /// </summary>
        public static void SetStartInfo(string sum, string courseTime, string minuteToGold)
		{
			if (instance == null) {
				ControlGame.menu.transform.Find ("AllianceUI").gameObject.GetComponent<ProfilePlayer> ().Awake ();
			}
			instance.StartCoroutine(instance.SetTrInfo(sum, courseTime, minuteToGold));
		}

		IEnumerator SetTrInfo(string sum, string courseTime, string minuteToGold)
		{
			WWWForm form1 = new WWWForm();
			form1.AddField("idPlayer", PlayerSave.GetString("PlayerID"));
			form1.AddField("Info", sum);
			form1.AddField("CourceMinute", courseTime);
			form1.AddField("CourceGold", minuteToGold);
			// The hash is the MD5 of the Info value with ServerData.secretKey appended, so the
			// server can check the value was not altered.
			form1.AddField("Hash", Hash.Md5Sum(sum + ServerData.secretKey));

			WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Info/set.php?", form1);
			yield return get_data;

			if (get_data.error != null)
			{
				Debug.Log("Set start info error: " + get_data.error);
				// A failed request shows the localized ErrorPurchase popup as well as logging.
				PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"));
			}
			else
			{
				JsonData answer = JsonMapper.ToObject(get_data.text);

                // Stores the difference between the two server times; utc_time 1000 and utc_now
                // 940 give 60.
                ServerTimer.instance.utcTranscript = double.Parse(answer["utc_time"].ToString()) - double.Parse(answer["utc_now"].ToString());

				TranscriptInfo.instance.GetStartInfo(answer);
			}
		}

		/// <summary>
		/// Parameters are objects and are sent through ToString, so any numeric type can be passed.
		/// </summary>
		public static void SetBM(object crypto, object indexItem, object time)
        {
			if (instance == null) {
				ControlGame.menu.transform.Find ("AllianceUI").gameObject.GetComponent<ProfilePlayer> ().Awake ();
			}
            instance.StartCoroutine(instance.OnRequestBM(crypto, indexItem, time));
        }

		IEnumerator OnRequestBM(object crypto, object indexItem, object time)
		{
			WWWForm form1 = new WWWForm();
			form1.AddField("idPlayer", PlayerSave.GetString("PlayerID"));
			form1.AddField("Crypto", crypto.ToString());
			form1.AddField("IndexItem", indexItem.ToString());
            form1.AddField("Time", time.ToString());
			// Concatenating an object with a string uses its ToString, matching the Crypto field
			// sent above.
			form1.AddField("Hash", Hash.Md5Sum(crypto + ServerData.secretKey));

			WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/BM/setBuyCrypto.php?", form1);
			yield return get_data;

			if (get_data.error != null)
			{
				Debug.Log("Set BM crypto error: " + get_data.error);
				PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"));
			}
			else
			{
				JsonData answer = JsonMapper.ToObject(get_data.text);

				// Same offset calculation as the transcript start, but stored for the black market
				// timer in utcBM.
				ServerTimer.instance.utcBM = double.Parse(answer["utc_time"].ToString()) - double.Parse(answer["utc_now"].ToString());

				BlackMarcket.instance.AnswerServer(answer);
			}
		}

		public static void SetBMGold (object gold)
		{
			if (instance == null)
			{
				ControlGame.menu.transform.Find ("AllianceUI").gameObject.GetComponent<ProfilePlayer> ().Awake ();
			}
			instance.StartCoroutine (instance.OnRequestBMGold (gold));
		}

		IEnumerator OnRequestBMGold(object gold)
		{
			WWWForm form1 = new WWWForm();
			form1.AddField("idPlayer", PlayerSave.GetString("PlayerID"));
			form1.AddField("Gold", gold.ToString());
			// The hash covers only the gold amount plus the secret key.
			form1.AddField("Hash", Hash.Md5Sum(gold + ServerData.secretKey));

			WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/BM/setGold.php?", form1);
			yield return get_data;

			if (get_data.error != null)
			{
				Debug.Log("Set BM gold error: " + get_data.error);
				PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"));
			}
			else
			{
				BlackMarcket.instance.AnswerGold(JsonMapper.ToObject(get_data.text));
			}
		}

        /// <summary>
        /// Each call makes a new "Mail" GameObject whose SetMail component handles the send and the
        /// optional callback.
        /// </summary>
        public static void SetMail (string from, string theme, string message, UnityAction _event = null)
		{
			GameObject g = new GameObject("Mail");
			g.AddComponent<SetMail>().Set(from, theme, message, _event);
		}

		public static void SetLockedInfo (object info, object dataFlash)
		{
			instance.StartCoroutine(instance._SetLockedInfo(info, dataFlash));
		}

		public IEnumerator _SetLockedInfo(object info, object dataFlash)
		{
			WWWForm form1 = new WWWForm();
			form1.AddField("idPlayer", PlayerSave.GetString("PlayerID"));
			form1.AddField("Info", info.ToString());
			form1.AddField("Hash", Hash.Md5Sum(info + ServerData.secretKey).ToString());


			WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Info/setLocked.php?", form1);
			yield return get_data;

			if (get_data.error != null)
			{
				Debug.Log("There was an error set locked info: " + get_data.error);
			}
			else
			{
				JsonData answer = JsonMapper.ToObject(get_data.text);

				// Either a bad_hash or a false key counts as failure: the error popup shows and
				// the locked-info panel reopens.
				if (JsonToValue.Key(answer, "bad_hash") || JsonToValue.Key(answer, "false"))
				{
					PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"));
					LockedInfo.instance.Open();
				}
				else
				{
					// On success both the locked and unlocked info values are replaced with the
					// server's numbers before the panel is finished.
					EncriptValue.SetDouble("InfoLocked", double.Parse(answer["info_locked"].ToString()));
					EncriptValue.SetDouble("Info", double.Parse(answer["info"].ToString()));
					LockedInfo.instance.SetFinishLocked();
				}
			}
		}

		public static void SetRename(string name)
		{
			instance.StartCoroutine(instance._SetRename(name));
		}

		public IEnumerator _SetRename(string name)
		{
			WWWForm form1 = new WWWForm();
			form1.AddField("idPlayer", PlayerSave.GetString("PlayerID"));
			form1.AddField("Name", name);

			WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/ProfilePlayer/rename.php?", form1);
			yield return get_data;

			if (get_data.error != null)
			{
				Debug.Log("There was an error set data level card: " + get_data.error);
				PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"));
			}
			else
			{
				// Only the reply's "check" field, as a string, is passed to Statistic.FinishRename
				// to decide the outcome.
				Statistic.instance.FinishRename(JsonMapper.ToObject(get_data.text)["check"].ToString());
			}
		}

		public static void SetLevelCard(string array)
		{
			if (instance == null) {
				ControlGame.menu.transform.Find ("AllianceUI").gameObject.GetComponent<ProfilePlayer> ().Awake ();
			}
			instance.StartCoroutine(instance._SetLevelCard(array));
		}

		public IEnumerator _SetLevelCard(string _array)
		{
			WWWForm form1 = new WWWForm();
			form1.AddField("idPlayer", PlayerSave.GetString("PlayerID"));
			form1.AddField("Array", _array);

			WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/ProfilePlayer/Stat/setLevelCard.php?", form1);
			yield return get_data;

			// Only errors are logged; a successful reply is not read.
			if (get_data.error != null)
			{
				Debug.Log("There was an error set data level card: " + get_data.error);
			}
		}

        /// <summary>
        /// Last full profile JSON from getAllData_v2; other parts of the menu also receive
        /// references to it during OnRequestFinished.
        /// </summary>
        public static JsonData allData;
		public static string namePlayer;
		/// <summary>
		/// Set by _SetInfo once the server's answer has been handled on the success, time and
		/// gold_error paths.
		/// </summary>
		public bool checkInfo;
		// Set when a reply that failed to parse has been asked for once more; a full read clears it.
		static bool retriedAllData;

        /// <summary>
        /// Does nothing in debug mode or while the tutorial is running; otherwise posts the player
        /// id and handles the reply in OnRequestFinished.
        /// </summary>
        public static void GetAllData ()
        {
			if(LoadGame.debug)
				return;
			
			if (Tutorial.Check())
				return;

            HTTPRequest request = new HTTPRequest(new System.Uri(ServerData.hosts[ServerData.valueHost] + "/Replica/getAllData_v2.php?"), HTTPMethods.Post, instance.OnRequestFinished);

            request.AddField("idPlayer", PlayerSave.GetString("PlayerID"));

            request.Send();
        }

		public void OnRequestFinished (HTTPRequest request, HTTPResponse response)
		{
            try
            {
                if (response == null)
                {
                    Debug.Log("Error get data player: no response");
                    return;
                }

                Debug.Log("StatusCode get all data: " + response.StatusCode);

                if (response.IsSuccess)
                {
                    // A reply with a "false" key means the server had no data for this player, and
                    // nothing local is changed.
                    if (JsonToValue.Key(JsonMapper.ToObject(response.DataAsText), "false"))
                    {
                        Debug.Log("Get all data: false");
                    }
                    else
                    {
                        allData = JsonMapper.ToObject(response.DataAsText);

                        // Numbers are parsed as floats with the invariant culture and then cast,
                        // so "123.7" becomes 123 gold.
                        EncriptValue.SetInt("Gold", (int)float.Parse(allData["gold"].ToString(), System.Globalization.CultureInfo.InvariantCulture));
                        UIMenu.GetGold();
                        // Right after a game the local Crypto value is kept instead of the
                        // server's; the counter display is refreshed either way.
                        if(!LevelMenu.afterGame)
                            EncriptValue.SetInt("Crypto", (int)float.Parse(allData["crypto"].ToString(), System.Globalization.CultureInfo.InvariantCulture));
                        UIMenu.GetCrypto();

                        BanController.RemoveBan((int)float.Parse(allData["ban"].ToString(), System.Globalization.CultureInfo.InvariantCulture));

                        // Info must run before afterGame is cleared below, because it checks the
                        // same flag to decide whether to keep the local InfoEncripted value.
                        Info(true, allData, false);

                        LevelMenu.afterGame = false;

                        // The pending invite is only checked when an invite id was saved locally.
                        if (PlayerSave.GetString("InvateAllianceID") != string.Empty)
                            NetworkAsync.Alliance.AllianceControll.instance.GetInvateAlliance(allData["invite_alliance"].ToString());

                        NetworkAsync.Alliance.AllianceControll.instance.GetAlliance(allData["beginner"].ToString());

                        NetworkAsync.Alliance.Alliance.GetAllData(allData["alliance"], allData["beginner"].ToString());


                        DailyQuest.instance._Start(allData["day_year"].ToString());

                        // The server time is passed to Energy only while energy is below its
                        // maximum, so that regeneration can be computed.
                        if (PlayerSave.GetInt("Energy") < PlayerSave.GetInt("MaxEnergy"))
                            Energy.instance.Get(allData["utc_time"].ToString());
                        UIMenu.GetEnergy();

                        CryptoRestart.instance.Get(allData["crypto_restart"].ToString());

                        UIMenu.instance.SetRangTopPanel(allData["rang"].ToString());

                        ListAttack.instance._Start(allData);
                        Statistic.instance.Profile(allData);

                        SettingMenu.Settings.instance.SetName(allData["name"].ToString());

                        // Several systems get a reference to the same JsonData instead of reading
                        // fields out of it.
                        Purhaser.jd = allData;

                        NetworkAsync.League.LeagueUI.jd = allData;
                        NetworkAsync.League.LeagueUI.instance._Start();

                        BaseEditor.instance._Start(allData);

                        LvlManager.instance._Start();

                        BlackMarcket.instance._Start(allData);

                        UIMenu.instance.SetIconPlayer(allData["icon"].ToString());

                        Statistic.instance.selectIcon = (int)float.Parse(allData["icon"].ToString(), System.Globalization.CultureInfo.InvariantCulture);

                        Purhaser.instance.cryptoSafeBox.text = allData["crypto_safe"].ToString();

                        // The safebox offer opens only if it has never been shown and the server's
                        // crypto_safe string is exactly "100000"; the opening is reported as an
                        // analytics event.
                        if(PlayerSave.GetInt("SafeboxOpenPanel") == 0 && allData["crypto_safe"].ToString() == "100000")
                        {
                            Purhaser.instance.panelOfferSafebox.SetActive(true);
                            Analytics.CustomEvent("Safe box: Open panel offer", new Dictionary<string, object>());
                        }

                        ControlGame.instance.SmothCanvas();
                        // A full successful read clears the retry flag, so a later bad reply can
                        // be retried once again.
                        retriedAllData = false;
                    }
                }
            }
            catch(Exception e)
            {
                // Any exception from parsing or from the handlers above ends up here, with the raw
                // reply logged for inspection.
                Debug.Log(response.DataAsText);
                Debug.Log("Error get data player: " + e);
                // Asked for once more only, so a server that keeps sending the same bad reply is
                // not asked again and again.
                if (!retriedAllData)
                {
                    retriedAllData = true;
                    GetAllData();
                }

                Debug.Log("Gold: " + int.Parse(allData["gold"].ToString ()));
            }
        }

        /// <summary>
        /// Coroutine version of the full-data request; it stops during the tutorial and on network
        /// errors.
        /// </summary>
        public IEnumerator _GetAllData()
        {
            if (Tutorial.Check())
                yield break;

            WWWForm form = new WWWForm();
            form.AddField("idPlayer", PlayerSave.GetString("PlayerID"));

            WWW get = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/getAllData_v2.php?", form);
            yield return get;

            if (get.error != null)
            {
                Debug.Log("There was an error getting the all data player: " + get.error);
                yield break;
            }

            UIMenu.instance.SetIconPlayer(allData["icon"].ToString());
        }
        
		/// <summary>
		/// Writes the server's info, transcript and gold values into local encrypted storage and
		/// refreshes the gold display; the same method applies both the full profile and the answer
		/// from _SetInfo.
		/// </summary>
		void Info(bool _start, JsonData data, bool goldSet)
        {
			if (!LevelMenu.afterGame)
				EncriptValue.SetDouble("InfoEncripted", double.Parse(data["info_encript"].ToString()));
			EncriptValue.SetDouble("Info", double.Parse(data["info"].ToString()));
            TranscriptInfo.instance.currentTranscript = int.Parse(data["info_trans"].ToString());
            EncriptValue.SetDouble("InfoLocked", double.Parse(data["info_locked"].ToString()));
            EncriptValue.SetInt("Gold", int.Parse(data["gold"].ToString()));
            UIMenu.GetGold();

                // info_stole is passed to TranscriptInfo.GetInfo as an int.
                TranscriptInfo.instance.GetInfo(int.Parse(data["info_stole"].ToString()));
        }

        /// <summary>
        /// Does nothing when no transcript is active, that is when currentTranscript is 0.
        /// </summary>
        public static void SetInfo (bool goldSet, object gold)
        {
            if (TranscriptInfo.instance.currentTranscript == 0)
                return;

            if (instance != null)
                instance.StartCoroutine(instance._SetInfo(goldSet, gold));
            else
            {
                ControlGame.menu.transform.Find ("AllianceUI").gameObject.GetComponent<ProfilePlayer> ().Awake ();
                // After Awake has set instance, this recursive call takes the first branch and
                // starts the coroutine.
                ProfilePlayer.SetInfo (goldSet, gold);
                Debug.Log ("PP Instance NULL");
            }
        }

        public IEnumerator _SetInfo (bool goldSet, object gold)
        {
            WWWForm form = new WWWForm();
            form.AddField("idPlayer", PlayerSave.GetString("PlayerID"));
            // Gold is sent only when goldSet is true; otherwise "0" is posted.
            form.AddField("gold", goldSet ? gold.ToString() : "0");
            Debug.Log("gold: " + (goldSet ? gold.ToString() : "0"));

            WWW hs_blob = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Info/setAllInfo_new.php?", form);
            yield return hs_blob;

            if (hs_blob.error != null)
            {
                Debug.Log("There was an error set finish info: " + hs_blob.error);
                yield break;
            }

            JsonData answer = JsonMapper.ToObject(hs_blob.text);

            // Keys are copied into a list so they can be checked in order; the first key that
            // matches one of the cases below decides the outcome and ends the coroutine.
            List<string> keyAnswer = new List<string>(answer.Keys);

            for (int i = 0; i < keyAnswer.Count; i++)
            {
                if (keyAnswer[i] == "bad_key")
                {
                    if (!errorInfo)
                    {
                        // Closes the AnimationMenu three parents above the transcript's start
                        // panel before showing the error.
                        TranscriptInfo.instance.startPanel.transform.parent.transform.parent.transform.parent.gameObject.GetComponent<AnimationMenu>().Close();
                        PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"));
						errorInfo = true;
                    }
                    yield break;
                }

                if (keyAnswer[i] == "false")
                {
					if (!errorInfo)
					{
						// Resetting currentTranscript to 0 makes later SetInfo calls return early
						// until a new transcript begins.
						TranscriptInfo.instance.currentTranscript = 0;
						Debug.Log("Finish transcript info: false: " + hs_blob.text);
						TranscriptInfo.instance.startPanel.transform.parent.transform.parent.transform.parent.gameObject.GetComponent<AnimationMenu>().Close();
						PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"));
						TranscriptInfo.instance.DefaultPanel();
						errorInfo = true;
					}
                    yield break;
                }

                if (keyAnswer[i] == "stole")
                {
					if (!errorInfo)
					{
                        TranscriptInfo.instance.currentTranscript = 0;
						Debug.Log("Finish transcript info: false: " + hs_blob.text);
						TranscriptInfo.instance.startPanel.transform.parent.transform.parent.transform.parent.gameObject.GetComponent<AnimationMenu>().Close();
						PanelOk.Open(LocalizationManager.GetWord("StoleInfo"));
                        TranscriptInfo.instance.DefaultPanel();
						errorInfo = true;
					}
                    yield break;
                }

                // A "time" answer marks the check done but applies no values and does not call
                // FinishUpdateServer.
                if (keyAnswer[i] == "time")
                {
                    Debug.Log("Finish transcript info: time: " + hs_blob.text);
					checkInfo = true;
                    yield break;
                }

                // Unlike the cases above, this one does not check or set errorInfo, so its popup
                // can appear every time.
                if (keyAnswer[i] == "gold_error")
                {
                    TranscriptInfo.instance.currentTranscript = 0;
                    Debug.Log("Finish transcript info: time: " + hs_blob.text);
                    PanelOk.Open (LocalizationManager.GetWord ("ErrorPurchase"));
                    TranscriptInfo.instance.DefaultPanel ();
                    checkInfo = true;
                    yield break;
                }
            }

			// Only a reply with none of the special keys reaches here: the values are applied
			// through Info and then TranscriptInfo is told the update has finished.
			checkInfo = true;

			Info (false, answer, goldSet);

            TranscriptInfo.instance.FinishUpdateServer(goldSet);
        }
    }
}
