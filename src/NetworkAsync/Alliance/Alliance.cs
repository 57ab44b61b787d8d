/*
 * Keeps the local player's alliance membership in static fields and runs every alliance server
 * request as a coroutine on one MonoBehaviour instance. Each public static method only starts a
 * coroutine on `instance`, which Awake assigns, so the component must have awoken before any of
 * them is called. A coroutine posts a WWWForm to a path under
 * ServerData.hosts[ServerData.valueHost] and yields until the reply arrives. On a transport error
 * it logs. Otherwise it parses the body with LitJson and passes the result to AllianceUI,
 * AllianceControll, AllianceBank, ProfilePlayerUI or Chat. GetAllData fills the membership fields
 * from server data, and the create and join coroutines overwrite them locally once the server
 * accepts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Analytics;
using UnityEngine.Events;

namespace NetworkAsync.Alliance
{
    /// <summary>
    /// A single scene component that acts as the runner for all alliance coroutines, while the
    /// membership data lives in static fields shared by every caller.
    /// </summary>
    public class Alliance : MonoBehaviour
    {

        /// <summary>
        /// Member player ids gathered by GetListId. That coroutine only appends to this list, and
        /// no code here removes entries.
        /// </summary>
        public static List<string> listIdAlliance = new List<string>();
        /// <summary>
        /// An empty string means "no value" for every membership field. GetAllData converts the
        /// server's "0" into empty, and later checks such as `AllianceID != string.Empty` depend on
        /// that.
        /// </summary>
        static string _allianceID = string.Empty;
        static string _name = string.Empty;
        public static string AllianceIcon = string.Empty;
        static string _allianceIDCreator = string.Empty;
        public static string AllianceType = string.Empty;
        static string _beginner = string.Empty;
        /// <summary>
        /// Assigned in Awake. Every static entry point calls instance.StartCoroutine, so calling
        /// one while this is still null throws a NullReferenceException.
        /// </summary>
        public static Alliance instance;       

        /// <summary>
        /// Read-only from outside. Only GetAllData, _Set and _Join in this class write the backing
        /// field.
        /// </summary>
        public static string AllianceID
        {
            get
            {
                return _allianceID;
            }
        }

        /// <summary>
        /// Set from server data in GetAllData, or locally from the name passed to _Set or the name
        /// held by AllianceControll in _Join.
        /// </summary>
        public static string AllianceName
        {
            get
            {
                return _name;
            }
        }

        public static string AllianceIDCreator
        {
            get
            {
                return _allianceIDCreator;
            }
        }

        /// <summary>
        /// Holds the string passed to GetAllData exactly as given. Nothing here parses or checks
        /// it.
        /// </summary>
        public static string Beginner
        {
            get
            {
                return _beginner;
            }
        }

        /// <summary>
        /// Registers this component as the shared runner, so the static methods have an object to
        /// start coroutines on.
        /// </summary>
        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Copies the alliance section of the server's JSON into the static fields. Any key whose
        /// value is "0" becomes an empty string. For example, {"id":"0", "name":"0", ...} leaves
        /// AllianceID and AllianceName empty, which counts as "not in an alliance" and skips the
        /// refresh at the end.
        /// </summary>
        public static void GetAllData(JsonData jd, string beginner)
        {
            _allianceID = jd["id"].ToString() == "0" ? string.Empty : jd["id"].ToString();
            // The name is blanked for either "0" or "not_all". Any other value is kept as the
            // alliance name.
            _name = jd["name"].ToString() == "0" ? string.Empty : jd["name"].ToString() == "not_all" ? string.Empty : jd["name"].ToString();
            AllianceIcon = jd["icon"].ToString() == "0" ? string.Empty : jd["icon"].ToString();
            _allianceIDCreator = jd["creator"].ToString() == "0" ? string.Empty : jd["creator"].ToString();
            AllianceType = jd["type"].ToString() == "0" ? string.Empty : jd["type"].ToString();
            _beginner = beginner;

            // Chat is restarted only after all fields are assigned, so anything it reads from this
            // class sees the new membership.
            NetworkAsync.Chat.Chat.instance._Start();

            // The details view is reloaded only when the player belongs to an alliance and
            // panelMoreAlliance is currently active.
            if (AllianceID != string.Empty && AllianceUI.instatnce.panelMoreAlliance.activeSelf)
                AllianceControll.instance.MoreAlliance(AllianceID, string.Empty);
        }

        /// <summary>
        /// CheckInternet.Connect(true) is started before the coroutine, because _Set first waits on
        /// CheckInternet.load and then reads CheckInternet.connect.
        /// </summary>
        public static void SetAlliance(string nameAlliance, string idCreator, string description, string symbol, string location, string type, string minInfo, string minLevel)
        {
            CheckInternet.Connect(true);
            instance.StartCoroutine(instance._Set(nameAlliance, idCreator, description, symbol, location, type, minInfo, minLevel));
        }

        IEnumerator _Set(string nameAlliance, string idCreator, string description, string symbol, string location, string type, string minInfo, string minLevel)
        {
            // Yields one frame at a time until the connectivity check finishes. If the result is
            // offline, the coroutine ends quietly without sending anything.
            while (CheckInternet.load)
                yield return null;
            if (!CheckInternet.connect)
                yield break;

            // Opens PanelOk with empty text and the flag set before the request. Each server
            // outcome below opens it again with a localized message.
            PanelOk.Open(string.Empty, true);

            print("Set alliance");

            WWWForm form = new WWWForm();
            form.AddField("nameAlliance", nameAlliance);
            form.AddField("idCreator", idCreator);
            // An empty description is replaced by a single space before it is added to the form.
            // _Change does the same.
            if (description == string.Empty)
                description = " ";
            form.AddField("description", description);
            form.AddField("symbol", symbol);
            form.AddField("location", location);
            form.AddField("type", type);
            form.AddField("minInfo", minInfo);
            form.AddField("minLevel", minLevel);
            WWW hs_post = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Alliance/setAlliance.php?", form);
            yield return hs_post;

            if (hs_post.error != null)
            {
                Debug.Log("There was an error create alliance: " + hs_post.error);
            }
            else
            {
                // The response's "check" field has three meanings: "false_name" means the name is
                // taken, "false" means creation failed, and any other value is the new alliance
                // id. For example, check "57" makes AllianceID "57".
                if (LitJson.JsonMapper.ToObject(hs_post.text)["check"].ToString() == "false_name")
                {
                    PanelOk.Open(LocalizationManager.GetWord("AllianceUI_Nameemployed"));
                }
                else
                {

                        if (LitJson.JsonMapper.ToObject(hs_post.text)["check"].ToString() == "false")
                        {
                            PanelOk.Open(LocalizationManager.GetWord("AllianceUI_Create_Error"));
                        }
                        else
                        {
                            // Name, creator and id are set from the inputs and the reply rather
                            // than fetched again. AllianceIcon, AllianceType and Beginner are left
                            // as they were.
                            _name = nameAlliance;
                            _allianceIDCreator = idCreator;
                            _allianceID = LitJson.JsonMapper.ToObject(hs_post.text)["check"].ToString();

                            PanelOk.Open(LocalizationManager.GetWord("AllianceUI_Created"), AllianceControll.instance.PanelOkCreate, AllianceControll.instance.PanelOkCreate);

                            // Crypto is charged only after the server accepts the alliance. The
                            // amount is AllianceControll.instance.cryptoCreate, and the menu
                            // display is refreshed right after.
                            EncriptValue.MinusInt("Crypto", AllianceControll.instance.cryptoCreate);

                            UIMenu.instance.SetCrypto();

                            UIMenu.GetCrypto();
                            Analytics.CustomEvent("Create alliacne", new Dictionary<string, object>());

                            // Must run after _name is assigned, because the chat announcement is
                            // addressed using AllianceName.
                            NetworkAsync.Chat.Chat.SetMessage(PlayerSave.GetString("PlayerID"), AllianceName, LocalizationManager.GetWord("Chat_CreateAlliance"), true);
                        }
                }
            }
        }

        /// <summary>
        /// The Find field is added only when find is true. Otherwise the form carries just
        /// TableName and Location.
        /// </summary>
        public static void GetAlliance(string tableName, string location, bool find = false)
        {
            instance.StartCoroutine(instance.Get(tableName, location, find));
        }

        IEnumerator Get(string tableName, string location, bool find)
        {
            // The loader is shown, the mask is hidden and the list panels are cleared before the
            // request. The success branch reverses all three.
            AllianceUI.instatnce.loadImg.SetActive(true);
            AllianceUI.instatnce.panelMask.SetActive(false);
            AllianceUI.instatnce.RemovePanels();

            WWWForm form = new WWWForm();
            form.AddField("TableName", tableName);
            form.AddField("Location", location);
            if (find)
                form.AddField("Find", "true");
            WWW get_list = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Alliance/get.php?", form);

            yield return get_list;

            if (get_list.error != null)
            {
                Debug.Log("There was an error getting the list alliance: " + get_list.error);
            }
            else
            {
                // The panels are cleared again just before ListAllianceUpdate rebuilds them from
                // the parsed reply.
                AllianceUI.instatnce.RemovePanels();
                AllianceUI.instatnce.ListAllianceUpdate(LitJson.JsonMapper.ToObject(get_list.text));
                AllianceUI.instatnce.loadImg.SetActive(false);
                AllianceUI.instatnce.panelMask.SetActive(true);
            }
        }

        /// <summary>
        /// Shares _GetMoreAlliance with GetListUsers. The only difference is the default for list:
        /// false here routes the reply to MoreInfoAlliance.
        /// </summary>
        public static void GetMoreAlliance(string _id, bool list = false)
        {
            instance.StartCoroutine(instance._GetMoreAlliance(_id, list));
        }

        /// <summary>
        /// With list left at true, the same details reply is shown as a member list through
        /// ListUsers in ListOpen.Remove mode.
        /// </summary>
        public static void GetListUsers(string _id, bool list = true)
        {
            instance.StartCoroutine(instance._GetMoreAlliance(_id, list));
        }

        IEnumerator _GetMoreAlliance(string _id, bool list)
        {
            // Both loaders are turned on and panelM is hidden. The block at the end reverses this
            // on success or error.
            AllianceUI.instatnce.imgLoadM.SetActive(true);
            AllianceUI.instatnce.imgListUserLoad.SetActive(true);
            AllianceUI.instatnce.panelM.SetActive(false);
            AllianceUI.instatnce.RemovePanelPlayer();

            // A fixed one-second wait happens after the loaders appear and before the request is
            // built.
            yield return new WaitForSeconds(1f);

            string getDataURL = "/Replica/Alliance/getDataAlliance.php?";
            WWWForm form = new WWWForm();
            form.AddField("idAlliance", _id);
            WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + getDataURL, form);

            yield return get_data;

            if (get_data.error != null)
            {
                Debug.Log("There was an error getting the more alliance: " + get_data.error);
            }
            else
            {
                if (!list)
                {
                    AllianceUI.instatnce.MoreInfoAlliance(LitJson.JsonMapper.ToObject(get_data.text), _id);
                }
                else
                {
                    AllianceUI.instatnce.ListUsers(LitJson.JsonMapper.ToObject(get_data.text), _id, AllianceUI.ListOpen.Remove);
                }

            }

            // Runs on both outcomes, so the loaders always end hidden and panelM visible.
            AllianceUI.instatnce.imgListUserLoad.SetActive(false);
            AllianceUI.instatnce.imgLoadM.SetActive(false);
            AllianceUI.instatnce.panelM.SetActive(true);
        }

        public static void GetListIdAlliance(string _id)
        {
            instance.StartCoroutine(instance.GetListId(_id));
        }

        /// <summary>
        /// Fetches the same details data as _GetMoreAlliance but reads only the "id_players" array.
        /// For example, [{"id":"4"},{"id":"9"}] appends "4" and "9" to listIdAlliance.
        /// ProfilePlayerUI then re-evaluates its invite button.
        /// </summary>
        public IEnumerator GetListId(string _id)
        {
            string getDataURL = "/Replica/Alliance/getDataAlliance.php?";
            WWWForm form = new WWWForm();
            form.AddField("idAlliance", _id);
            WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + getDataURL, form);

            yield return get_data;

            if (get_data.error != null)
            {
                Debug.Log("There was an error getting the list id alliance: " + get_data.error);
            }
            else
            {
                // This empty JsonData is replaced on the very next line by the parsed reply.
                JsonData jd = new JsonData();
                jd = LitJson.JsonMapper.ToObject(get_data.text);

                for (int i = 0; i < jd["id_players"].Count; i++)
                    listIdAlliance.Add(jd["id_players"][i]["id"].ToString());

                NetworkAsync.Profile.ProfilePlayerUI.instance.CheckButtonInvite();
            }
        }

        public static void GetListToJoin(string _id)
        {
            instance.StartCoroutine(instance._GetListToJoin(_id));
        }

        /// <summary>
        /// Loads players waiting to join and shows them with ListUsers in ListOpen.Join mode.
        /// Unlike _GetMoreAlliance, it does not touch panelM.
        /// </summary>
        IEnumerator _GetListToJoin(string _id)
        {
            AllianceUI.instatnce.imgLoadM.SetActive(true);
            AllianceUI.instatnce.imgListUserLoad.SetActive(true);
            AllianceUI.instatnce.RemovePanelPlayer();

            string getDataURL = "/Replica/Alliance/getListToJoin.php?";
            WWWForm form = new WWWForm();
            form.AddField("idAlliance", _id);
            WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + getDataURL, form);

            yield return get_data;

            if (get_data.error != null)
            {
                Debug.Log("There was an error getting the get list players to join: " + get_data.error);
            }
            else
            {
                AllianceUI.instatnce.ListUsers(LitJson.JsonMapper.ToObject(get_data.text), _id, AllianceUI.ListOpen.Join);
            }

            AllianceUI.instatnce.imgListUserLoad.SetActive(false);
            AllianceUI.instatnce.imgLoadM.SetActive(false);
        }

        public static void GetDataAlliance(string _id)
        {
            instance.StartCoroutine(instance._GetDataAlliance(_id));
        }

        /// <summary>
        /// Fills the edit form. panelChange is hidden and imgLoadChange shown while waiting, and
        /// both are restored whether the request fails or succeeds.
        /// </summary>
        IEnumerator _GetDataAlliance(string _id)
        {
            string getDataURL = "/Replica/Alliance/getDataAlliance.php?";

            AllianceUI.instatnce.panelChange.SetActive(false);
            AllianceUI.instatnce.imgLoadChange.SetActive(true);

            WWWForm form = new WWWForm();
            form.AddField("idAlliance", _id);
            WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + getDataURL, form);

            yield return get_data;

            if (get_data.error != null)
            {
                Debug.Log("There was an error getting the get data for change: " + get_data.error);
            }
            else
            {
                AllianceUI.instatnce.LoadChangeData(LitJson.JsonMapper.ToObject(get_data.text));
            }

            AllianceUI.instatnce.panelChange.SetActive(true);
            AllianceUI.instatnce.imgLoadChange.SetActive(false);
        }

        public static void ChangeAlliance(string idAlliance, string description, string symbol,
            string location, string type, string minInfo, string minLevel)
        {
            instance.StartCoroutine(instance._Change(idAlliance, description, symbol, location, type, minInfo, minLevel));
        }

        /// <summary>
        /// Sends the same editable fields as _Set, except name and creator, keyed by idAlliance.
        /// The reply body is never parsed, so any response without a transport error is reported as
        /// changed.
        /// </summary>
        IEnumerator _Change(string idAlliance, string description, string symbol,       
            string location, string type, string minInfo, string minLevel)
        {
            PanelOk.Open(string.Empty, true);

            string changeURL = "/Replica/Alliance/changeAlliance.php?";
            WWWForm form = new WWWForm();
            form.AddField("idAlliance", idAlliance);
            if (description == string.Empty)
                description = " ";
            form.AddField("description", description);
            form.AddField("symbol", symbol);
            form.AddField("location", location);
            form.AddField("type", type);
            form.AddField("minInfo", minInfo);
            form.AddField("minLevel", minLevel);
            WWW hs_post = new WWW(ServerData.hosts[ServerData.valueHost] + changeURL, form);

            yield return hs_post;

            if (hs_post.error != null)
            {
                Debug.Log("There was an error changed alliance: " + hs_post.error);
            }
            else
            {                
                PanelOk.Open(LocalizationManager.GetWord("AllianceUI_Changed"));

                // The whole profile is reloaded instead of patching the local fields from the
                // values just sent.
                NetworkAsync.Profile.ProfilePlayer.GetAllData();
            }
        }

        public static void JoinAlliance(string idAlliance, string idPlayer)
        {
            instance.StartCoroutine(instance._Join(idAlliance, idPlayer));
        }

        /// <summary>
        /// A transport error or an "info"/"level" reply shows the ErrorPurchase text. Any other
        /// "check" value is treated as success and stored as AllianceType.
        /// </summary>
        IEnumerator _Join(string idAlliance, string idPlayer)
        {
            PanelOk.Open(string.Empty, true);

            string joinURL = "/Replica/Alliance/joinToAlliance.php?";
            WWWForm form = new WWWForm();
            form.AddField("idAlliance", idAlliance);
            form.AddField("idPlayer", idPlayer);
            WWW hs_post = new WWW(ServerData.hosts[ServerData.valueHost] + joinURL, form);

            yield return hs_post;

            if (hs_post.error != null)
            {
                Debug.Log("There was an error join to alliance: " + hs_post.error);

                PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"));
            }
            else
            {
                // When idPlayer is not the local player, for example when someone else is being
                // added, the coroutine stops here. It leaves local membership unchanged and does
                // not open PanelOk again.
                if (idPlayer != PlayerSave.GetString("PlayerID"))
                    yield break;

                JsonData jd = LitJson.JsonMapper.ToObject(hs_post.text);

                if (jd["check"].ToString() == "info" || jd["check"].ToString() == "level")
                {
                    PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"));
                    yield break;
                }
                else
                {
                    // The name and creator come from AllianceControll.instance, so those fields
                    // must describe the alliance being joined before this runs.
                    _name = AllianceControll.instance.nameAlliance;
                    _allianceIDCreator = AllianceControll.instance.idCreator;
                    _allianceID = idAlliance;
                    Debug.Log("id join alliance: " + _allianceID + ", name: " + AllianceName);

                    // The "check" value is read as the alliance type once the "info" and "level"
                    // refusals have been ruled out.
                    AllianceType = LitJson.JsonMapper.ToObject(hs_post.text)["check"].ToString();

                    NetworkAsync.Chat.Chat.SetMessage(idPlayer, AllianceName, LocalizationManager.GetWord("Chat_JoinedAlliance"), true);

                    NetworkAsync.Chat.Chat.instance._Start();

                    // Waits two seconds after restarting chat before reloading the profile and
                    // showing the joined message.
                    yield return new WaitForSeconds(2f);

                    NetworkAsync.Profile.ProfilePlayer.GetAllData();

                    PanelOk.Open(LocalizationManager.GetWord("AllianceUI_Joined"), AllianceControll.instance.PanelOkCreate, AllianceControll.instance.PanelOkCreate);
                }
            }
        }

        /// <summary>
        /// invate is turned into a string and sent as the "invite" form field. creator and add only
        /// choose the message shown afterwards.
        /// </summary>
        public static void SetRequest(string idAlliance, string idPlayer, int invate, bool creator, bool add = false)
        {
            instance.StartCoroutine(instance._Request(idAlliance, idPlayer, invate.ToString(), creator, add));
        }

        IEnumerator _Request(string idAlliance, string idPlayer, string invate, bool creator, bool add)
        {
            PanelOk.Open(string.Empty, true);
            
            string joinURL = "/Replica/Alliance/setRequest.php?";
            WWWForm form = new WWWForm();
            form.AddField("idAlliance", idAlliance);
            form.AddField("idPlayer", idPlayer);
            form.AddField("invite", invate);
            WWW hs_post = new WWW(ServerData.hosts[ServerData.valueHost] + joinURL, form);

            yield return hs_post;

            if (hs_post.error != null)
            {
                Debug.Log("There was an error set request: " + hs_post.error);
            }
            else
            {
                // Message choice: for a non-creator, "0" gives RequesLeft and any other value
                // gives RequestRemove. For the creator, add gives AddedUser and no add gives
                // RequestRemove. For example, creator=true with add=true shows AddedUser.
                if (!creator)
                    PanelOk.Open(invate == "0" ? LocalizationManager.GetWord("AllianceUI_RequesLeft") : LocalizationManager.GetWord("AllianceUI_RequestRemove"));
                else
                    PanelOk.Open(add ? LocalizationManager.GetWord("AllianceUI_AddedUser") : LocalizationManager.GetWord("AllianceUI_RequestRemove"));
            }
        }

        public static void SetInvite(string idAlliance, string idPlayer)
        {
            instance.StartCoroutine(instance._Invate(idAlliance, idPlayer));
        }

        /// <summary>
        /// Posts an invitation of idPlayer to idAlliance. A successful reply always shows
        /// InviteSent, and the body is not read.
        /// </summary>
        IEnumerator _Invate(string idAlliance, string idPlayer)
        {
            PanelOk.Open(string.Empty, true);

            string joinURL = "/Replica/Alliance/setInvite.php?";
            WWWForm form = new WWWForm();
            form.AddField("idAlliance", idAlliance);
            form.AddField("idPlayer", idPlayer);
            WWW hs_post = new WWW(ServerData.hosts[ServerData.valueHost] + joinURL, form);

            yield return hs_post;

            if (hs_post.error != null)
            {
                Debug.Log("There was an error set invate: " + hs_post.error);
            }
            else
            {
                PanelOk.Open(LocalizationManager.GetWord("AllianceUI_InviteSent"));
            }
        }

        public static void LeaveAlliance(string idAlliance, string idPlayer)
        {
            instance.StartCoroutine(instance._Leave(idAlliance, idPlayer));
        }

        /// <summary>
        /// Posts the leave, announces it in chat using the current AllianceName, waits two seconds,
        /// then shows the result and reloads the profile. This coroutine does not clear _allianceID
        /// or _name itself.
        /// </summary>
        IEnumerator _Leave(string idAlliance, string idPlayer)
        {
            PanelOk.Open(string.Empty, true);

            string joinURL = "/Replica/Alliance/leaveAlliance.php?";
            WWWForm form = new WWWForm();
            form.AddField("idAlliance", idAlliance);
            form.AddField("idPlayer", idPlayer);
            WWW hs_post = new WWW(ServerData.hosts[ServerData.valueHost] + joinURL, form);

            yield return hs_post;

            if (hs_post.error != null)
            {
                Debug.Log("There was an error send message chat: " + hs_post.error);
            }
            else
            {
                NetworkAsync.Chat.Chat.SetMessage(PlayerSave.GetString("PlayerID"), AllianceName, LocalizationManager.GetWord("Chat_LeaveAlliance"), true);
                
                yield return new WaitForSeconds(2f);

                PanelOk.Open(LocalizationManager.GetWord("AllianceUI_Leaved"), AllianceControll.instance.LeaveAllianceOk, AllianceControll.instance.LeaveAllianceOk);

                NetworkAsync.Profile.ProfilePlayer.GetAllData();
            }
        }

        /// <summary>
        /// The _name parameter hides the static field of the same name. In _Remove it is the
        /// removed player's name, while AllianceName still gives the alliance name.
        /// </summary>
        public static void RemoveUserAlliance(string idAlliance, string idPlayer, string _name)
        {
            instance.StartCoroutine(instance._Remove(idAlliance, idPlayer, _name));
        }

        IEnumerator _Remove(string idAlliance, string idPlayer, string _name)
        {
            PanelOk.Open(string.Empty, true);

            string joinURL = "/Replica/Alliance/setRemoveUser.php?";
            WWWForm form = new WWWForm();
            form.AddField("idAlliance", idAlliance);
            form.AddField("idPlayer", idPlayer);
            WWW hs_post = new WWW(ServerData.hosts[ServerData.valueHost] + joinURL, form);

            yield return hs_post;

            if (hs_post.error != null)
            {
                Debug.Log("There was an error remove user: " + hs_post.error);
            }
            else
            {
                // Chat is told about the removal first. OpenUsersRemove(true) then reopens the
                // member list before the confirmation panel appears.
                NetworkAsync.Chat.Chat.SetMessage(idPlayer, AllianceName, _name + " " + LocalizationManager.GetWord("Chat_RemoveAlliance"), true);
                AllianceControll.instance.OpenUsersRemove(true);
                PanelOk.Open(LocalizationManager.GetWord("AllianceUI_RemovedUser"));
            }
        }

        public static void GetBanned(string word)
        {
            instance.StartCoroutine(instance._GetBanned(word));
        }

        /// <summary>
        /// The parameter is called tableName, but it receives the word passed to GetBanned and is
        /// sent as the "Name" field. The reply's "check" string goes straight to
        /// AllianceControll.GetNameBanned.
        /// </summary>
        IEnumerator _GetBanned(string tableName)
        {
            WWWForm form = new WWWForm();
            form.AddField("Name", tableName);
            WWW get_list = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/getBanName.php?", form);

            yield return get_list;

            if (get_list.error != null)
            {
                Debug.Log("There was an error getting the ban name: " + get_list.error);
            }
            else
            {
                AllianceControll.instance.GetNameBanned(LitJson.JsonMapper.ToObject(get_list.text)["check"].ToString());
            }
        }

        /// <summary>
        /// The coroutine is started only while this GameObject is active, because Unity cannot
        /// start a coroutine on an inactive object.
        /// </summary>
        public static void GetMyInvite(bool createPanel)
        {
            if (instance.gameObject.activeSelf)
                instance.StartCoroutine(instance._GetMyInvite(createPanel));
        }

        IEnumerator _GetMyInvite(bool value)
        {
            string getDataURL = "/Replica/Alliance/getListInvite.php?";
            WWWForm form = new WWWForm();
            form.AddField("id", PlayerSave.GetString("PlayerID"));
            WWW get_data = new WWW(ServerData.hosts[ServerData.valueHost] + getDataURL, form);

            yield return get_data;

            if (get_data.error != null)
            {
                Debug.Log("There was an error getting the my list invite: " + get_data.error);
            }
            else
            {
                // A reply that JsonToValue.Null reports as empty only closes the profile loader.
                // Anything else is parsed and passed on with the createPanel flag.
                if (!JsonToValue.Null(get_data.text))
                {
                    NetworkAsync.Profile.ProfilePlayerUI.instance.SetList(LitJson.JsonMapper.ToObject(get_data.text), value);
                }
                else
                {
                    NetworkAsync.Profile.ProfilePlayerUI.instance.CloseLoad();
                }
            }
        }

        public static void SetListInviteRemove(string idAlliance)
        {
            instance.StartCoroutine(instance._ListRemove(idAlliance));
        }

        /// <summary>
        /// Sends the local player id and idAlliance to setListInvite.php. Only a transport error is
        /// handled, and a successful reply is ignored.
        /// </summary>
        public IEnumerator _ListRemove(string idAlliance)
        {
            string joinURL = "/Replica/Alliance/setListInvite.php?";
            WWWForm form = new WWWForm();
            form.AddField("id", PlayerSave.GetString("PlayerID"));
            form.AddField("idAlliance", idAlliance);

            WWW hs_blob = new WWW(ServerData.hosts[ServerData.valueHost] + joinURL, form);
            yield return hs_blob;

            if (hs_blob.error != null)
            {
                Debug.Log("There was an error getting the get list id enemy: " + hs_blob.error);
            }
        }

        public static void GetBank()
        {
            instance.StartCoroutine(instance._GetBank());
        }

        /// <summary>
        /// Uses the current AllianceID, which is an empty string when the player has no alliance.
        /// </summary>
        IEnumerator _GetBank()
        {
            WWWForm form = new WWWForm();
            form.AddField("idAlliance", AllianceID);
            WWW get_list = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Alliance/getBank.php?", form);

            yield return get_list;

            if (get_list.error != null)
            {
                Debug.Log("There was an error get alliance bank: " + get_list.error);
            }
            else
            {
                AllianceBank.instance.GetData(LitJson.JsonMapper.ToObject(get_list.text));
            }
        }

        /// <summary>
        /// Both arguments are turned into strings with ToString before the coroutine starts, so a
        /// null argument throws right here.
        /// </summary>
        public static void SetItemToBank(object nameItem, object numItem)
        {
            instance.StartCoroutine(instance._SetItemToBank(nameItem.ToString(), numItem.ToString()));
        }

        /// <summary>
        /// Deposit to the bank. "Take" set to "false" separates it from the withdrawal in
        /// _SetItemToBase, which posts to the same setBank.php.
        /// </summary>
        IEnumerator _SetItemToBank(string nameItem, string numItem)
        {
            WWWForm form = new WWWForm();
            form.AddField("idAlliance", AllianceID);
            form.AddField("idPlayer", PlayerSave.GetString("PlayerID"));
            form.AddField("idItem", nameItem);
            form.AddField("NumItem", numItem);
            form.AddField("Take", "false");
            // The Hash field is Hash.Md5Sum of the item count joined with ServerData.secretKey.
            // The count is the only form value included in it.
            form.AddField("Hash", Hash.Md5Sum(numItem + ServerData.secretKey));
            WWW get_list = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Alliance/setBank.php?", form);

            yield return get_list;

            if (get_list.error != null)
            {
                Debug.Log("There was an error set item alliance bank: " + get_list.error);
            }
            else
            {
                AllianceBank.instance.GetData(LitJson.JsonMapper.ToObject(get_list.text));
            }
        }

        public static void SetItemToBase(string idTake, object nameItem, object idCell, object numItem)
        {
            instance.StartCoroutine(instance._SetItemToBase(idTake, nameItem.ToString(), idCell.ToString(), numItem.ToString()));
            // StartCoroutine runs the coroutine up to its first yield before returning, so the
            // form has already been built and sent when this line logs.
            print("idTake: " + idTake + ", nameItem: " + nameItem + ", idCell: " + idCell + ", numItem: "+numItem);
        }

        IEnumerator _SetItemToBase(string idTake, string nameItem, string idCell, string numItem)
        {
            WWWForm form = new WWWForm();
            form.AddField("idAlliance", AllianceID);
            form.AddField("idPlayer", PlayerSave.GetString("PlayerID"));
            form.AddField("idCell", idCell);
            form.AddField("NumItem", numItem);
            form.AddField("idItem", nameItem);
            // Withdrawal: "Take" is "true" and the form also carries the target idCell and
            // idPlayerTake. The hash rule is the same as for a deposit.
            form.AddField("Take", "true");
            form.AddField("idPlayerTake", idTake);
            form.AddField("Hash", Hash.Md5Sum(numItem + ServerData.secretKey));
            WWW get_list = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Alliance/setBank.php?", form);

            yield return get_list;

            if (get_list.error != null)
            {
                Debug.Log("There was an error set item alliance bank: " + get_list.error);
            }
            else
            {
                JsonData get_jd = LitJson.JsonMapper.ToObject(get_list.text);
                // When JsonToValue.JsonNull reports true for "not_score", the bank is refreshed
                // from the reply and CreateInBase runs. Otherwise NotScoreBank is shown and the
                // bank gets null in place of data.
                if (JsonToValue.JsonNull(get_jd, "not_score"))
                {
                    AllianceBank.instance.GetData(get_jd);
                    AllianceBank.instance.CreateInBase();
                }
                else
                {
                    PanelOk.Open(LocalizationManager.GetWord("NotScoreBank"));
                    AllianceBank.instance.GetData(null);
                }
            }
        }
    }
}
