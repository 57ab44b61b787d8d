/*
 * Drives the alliance screens: browsing and searching alliances, creating or editing one, joining,
 * leaving and managing members. Every method works through the shared AllianceUI.instatnce
 * widgets, through static Alliance calls for server work, and through PlayerSave for the player's
 * id, level and pending request. The form's type, minimum value, level, icon and location are held
 * in fields. Both CreatAlliance and ChangeDataCreate read and write those fields, so the cyclers
 * must run before a create or change is sent. Join and leave run as coroutines that first wait for
 * CheckInternet to finish its check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetworkAsync.Chat;
using NetworkAsync.Profile;
using NetworkAsync.League;
using UnityEngine.UI;
using UnityEngine.Events;

namespace NetworkAsync.Alliance
{
    public class AllianceControll : MonoBehaviour
    {
        /// <summary>
        /// Singleton reference assigned in Awake, so other scripts and the invite panel callbacks
        /// reach the live controller through it.
        /// </summary>
        public static AllianceControll instance;
        /// <summary>
        /// Crypto price of creating an alliance; CreatAlliance compares it with the encrypted
        /// "Crypto" balance and opens the shop when the balance is smaller.
        /// </summary>
        public int cryptoCreate;
        /// <summary>
        /// Player level needed before the create button is enabled in OpenTypePanel.
        /// </summary>
        public int levelCreate;

        /// <summary>
        /// Choices for the minimum join value, cycled by SetMinInfo. It must hold at least five
        /// entries, because indexes 0 to 4 are read.
        /// </summary>
        [SerializeField] private int[] minInfoJoin;

        /// <summary>
        /// Cursor for the alliance type. After SetType runs it is 1, 2 or 3, meaning "open",
        /// "close" or "invite"; 0 is only a reset value that SetType immediately advances to 1.
        /// </summary>
        private int typeNum = 0;
        private int minInfo = 0;
        /// <summary>
        /// One-based cursor into minInfoJoin (1 to 5); minInfo holds the value it currently
        /// selects.
        /// </summary>
        private int minInfoNum = 0;
        private int minLevel = 0;
        public int icon = 0;

        /// <summary>
        /// Location code sent with create or change requests and used to pick the flag sprite;
        /// OpenAlliance resets it to "ALL".
        /// </summary>
        private string nameLocation = "ALL";

        private string type = "";
        private string idAlliance = "";
        /// <summary>
        /// Id and name of the member picked in the remove list; RemovePlayerId must fill them
        /// before RemoveYes sends the removal.
        /// </summary>
        private string idRemovePlayer = "";
        private string nameRemovePlayer = "";
        [HideInInspector] public string nameAlliance = "";
        [HideInInspector] public string idCreator = "";

        /// <summary>
        /// Set true while an alliance detail view is shown and false when the find or create panel
        /// opens.
        /// </summary>
        private bool more = false;

        /// <summary>
        /// Name check result kept as text; GetNameBanned stores it. Only "false" enables the create
        /// button, while CreatAlliance refuses only "true".
        /// </summary>
        [HideInInspector] public string nameTrue = "";
        /// <summary>
        /// Type of the alliance being viewed ("open", "close" or "invite"); it chooses the branch
        /// taken in _connect.
        /// </summary>
        [HideInInspector] public string typeAlliance = "";

        void Awake()
        {
            instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            // Routes every character typed into the alliance name field through ValidateInput,
            // which can drop it.
            AllianceUI.instatnce.inputName.onValidateInput += delegate (string s, int i, char c) { return ValidateInput(s, i, c); };
        }

        /// <summary>
        /// Resets the form to its defaults and then shows either the player's own alliance or the
        /// find panel. The reset works by setting the cursors to 0 and stepping them forward once:
        /// typeNum 0 becomes 1 ("open"), and minInfoNum 0 becomes 1 (minInfoJoin[0]).
        /// </summary>
        public void OpenAlliance(bool _open)
        {
            UnityEngine.Analytics.Analytics.CustomEvent("Open alliance", new Dictionary<string, object>());

            AllianceUI.instatnce.panelAlliance.SetActive(_open);
            AllianceUI.instatnce.imgIcon.sprite = AllianceUI.IconAlliance("0");
            typeNum = 0;
            SetType(true);
            minInfoNum = 0;
            SetMinInfo(true);
            nameLocation = "ALL";

            // A member opens on their alliance's detail view (tab 0). Tab 2 is labelled Settings
            // and is shown only when the player is the alliance's creator.
            if(Alliance.AllianceID != "")
            {
                Buttons(0);
                MyAlliance();
                AllianceUI.instatnce.allianceButtons[0].transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetWord("AllianceUI_MyAlliance");
                AllianceUI.instatnce.allianceButtons[2].transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetWord("AllianceUI_Setting");                

                AllianceUI.instatnce.allianceButtons[2].gameObject.SetActive(PlayerSave.GetString("PlayerID") == Alliance.AllianceIDCreator);
            }
            else
            {
                // A player with no alliance starts on the find list; tab 2 becomes Create and is
                // always visible.
                OpenTypePanel(true);
                Buttons(1);
                AllianceUI.instatnce.allianceButtons[2].transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetWord("AllianceUI_Create");

                AllianceUI.instatnce.allianceButtons[2].gameObject.SetActive(true);
            }
            // The camera is frozen while the menu is open; Close turns it back on.
            FallowCamera.move = false;
            AllianceUI.instatnce.allianceButtons[0].interactable = Alliance.AllianceID != "";
        }

        public void Close(AnimationMenu obj)
        {
            obj.Close();
            FallowCamera.move = true;
            ControlConsoleMenu.instance.Active();
        }

        public void PanelActive(bool _active)
        {
            AllianceUI.instatnce.panelMoreAlliance.SetActive(_active);
        }

        public void OpenPanel(GameObject obj)
        {
            obj.SetActive(true);
            FallowCamera.move = false;
        }

        /// <summary>
        /// Marks the current tab by enabling every alliance button and then disabling the one at
        /// num. num must be a valid index.
        /// </summary>
        public void Buttons(int num)
        {
            for (int i = 0; i < AllianceUI.instatnce.allianceButtons.Length; i++)
            {
                AllianceUI.instatnce.allianceButtons[i].interactable = true;
            }
            AllianceUI.instatnce.allianceButtons[num].interactable = false;
        }

        /// <summary>
        /// Shows the find panel when _open is true and the create or edit panel otherwise, and
        /// always requests the alliances for the player's country. Whether the player has an
        /// alliance decides if the form creates a new one (name input, price, level gate) or edits
        /// the current one (fixed name, its data loaded from the server, member buttons).
        /// </summary>
        public void OpenTypePanel(bool _open)
        {
            AllianceUI.instatnce.panelFind.SetActive(_open);
            AllianceUI.instatnce.panelGreate.SetActive(!_open);
            if(AllianceUI.instatnce.panelList.Count <= 0)
            {
                more = false;
            }
            Alliance.GetAlliance("Location",PlayerSave.GetString("CountryCode"),false);

            more = false;
            AllianceUI.instatnce.buttonFindAlliance.interactable = false;

            AllianceUI.instatnce.inputFindName.text = "";

            AllianceUI.instatnce.allianceButtons[0].transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetWord("AllianceUI_MyAlliance");

            Text creater = AllianceUI.instatnce.allianceButtons[2].transform.Find("Text").GetComponent<Text>();
            Text bCreate = AllianceUI.instatnce.buttonGreateAlliance.transform.Find("Text").GetComponent<Text>();

            if(Alliance.AllianceID == "")
            {
                creater.text = LocalizationManager.GetWord("AllianceUI_Create");
                bCreate.text = LocalizationManager.GetWord("AllianceUI_Create");

                AllianceUI.instatnce.inputName.gameObject.SetActive(true);
                AllianceUI.instatnce.nameGreateAlliance.gameObject.SetActive(false);
                AllianceUI.instatnce.buttonGreateAlliance.interactable = false;
                AllianceUI.instatnce.inputName.text = "";
                AllianceUI.instatnce.panelChange.SetActive(true);

                AllianceUI.instatnce.imgLoadChange.SetActive(false);
                AllianceUI.instatnce.buttonUsers.SetActive(false);
                AllianceUI.instatnce.buttonListUser.SetActive(false);
                AllianceUI.instatnce.cryptoCreate.gameObject.SetActive(true);
                AllianceUI.instatnce.cryptoCreate.text = cryptoCreate.ToString();
                // Create stays locked until the saved player level reaches levelCreate; for
                // example, level 4 against levelCreate 5 stays locked.
                AllianceUI.instatnce.ActiveCreate(PlayerSave.GetInt("LevelPlayer") >= levelCreate);
                AllianceUI.instatnce.needLevel.text = LocalizationManager.GetWord("NeedLevel")+" "+levelCreate.ToString();
            }
            else
            {
                creater.text = LocalizationManager.GetWord("AllianceUI_Setting");
                bCreate.text = LocalizationManager.GetWord("AllianceUI_Change");
                AllianceUI.instatnce.buttonGreateAlliance.interactable = true;                

                AllianceUI.instatnce.nameGreateAlliance.gameObject.SetActive(true);
                AllianceUI.instatnce.inputName.gameObject.SetActive(false);
                Alliance.GetDataAlliance(Alliance.AllianceID);
                
                AllianceUI.instatnce.buttonUsers.SetActive(true);
                AllianceUI.instatnce.buttonListUser.SetActive(true);
                AllianceUI.instatnce.allianceButtons[2].gameObject.SetActive(PlayerSave.GetString("PlayerID") == Alliance.AllianceIDCreator);
                AllianceUI.instatnce.cryptoCreate.gameObject.SetActive(false);
                AllianceUI.instatnce.ActiveCreate(true);
            }
            // Resets the name check so a new name has to pass the banned check again.
            nameTrue = "false";

            AllianceUI.instatnce.allianceButtons[0].interactable = Alliance.AllianceID != "";
        }

        /// <summary>
        /// Loads an existing alliance's settings into the form. Each cursor is set one step below
        /// its target because SetType and SetMinInfo step forward before applying. For example,
        /// "close" sets typeNum to 1, and SetType makes it 2, which is "close". A value that
        /// matches nothing leaves the old cursor in place, so the step moves it on by one.
        /// </summary>
        public void ChangeDataCreate(string _type, string _minInfo, string lvl)
        {
            if(_type == "open")
            {
                typeNum = 0;
            }
            if(_type == "close")
            {
                typeNum = 1;
            }
            if(_type == "invite")
            {
                typeNum = 2;
            }
            SetType(true);
            // Compared as strings against the first five minInfoJoin entries. If two entries are
            // equal, the later index wins.
            if(_minInfo == minInfoJoin[0].ToString())
            {
                minInfoNum = 0;
            }
            if(_minInfo == minInfoJoin[1].ToString())
            {
                minInfoNum = 1;
            }
            if(_minInfo == minInfoJoin[2].ToString())
            {
                minInfoNum = 2;
            }
            if(_minInfo == minInfoJoin[3].ToString())
            {
                minInfoNum = 3;
            }
            if(_minInfo == minInfoJoin[4].ToString())
            {
                minInfoNum = 4;
            }
            SetMinInfo(true);
            // Throws if lvl is not an integer string.
            minLevel = int.Parse(lvl);
            AllianceUI.instatnce.minLevel.text = minLevel.ToString();
        }

        /// <summary>
        /// Sends either a create request (when the player has no alliance) or a change request for
        /// the current one, using the form fields as strings. Creating needs enough crypto;
        /// otherwise the shop opens and the alliance panel closes. It also needs a name of at least
        /// three characters that the check has not marked "true".
        /// </summary>
        public void CreatAlliance()
        {
            AllianceUI.instatnce.iconM.sprite = AllianceUI.IconAlliance(icon+"");
            if(Alliance.AllianceID == "")
            {
                if(cryptoCreate > EncriptValue.GetInt("Crypto"))
                {
                    UIMenu.OpenShop(UIMenu.ShopPanel.Crypto);
                    AllianceUI.instatnce.panelAlliance.GetComponent<AnimationMenu>().Close();
                    return;
                }
                string _name = AllianceUI.instatnce.inputName.text;
                if(_name.Length < 3 || nameTrue == "true")
                {
                    print("Min 3 ");
                    return;
                    
                }
                Alliance.SetAlliance(_name, PlayerSave.GetString("PlayerID"), AllianceUI.instatnce.inputDescription.text, icon+"", nameLocation, type, minInfo+"", minLevel+"");
            }
            else
            {
                Alliance.ChangeAlliance(Alliance.AllianceID, AllianceUI.instatnce.inputDescription.text, icon+"", nameLocation, type, minInfo+"", minLevel+"");
                UnityEngine.Analytics.Analytics.CustomEvent("Change alliance", new Dictionary<string, object>());
            }
        }       

        /// <summary>
        /// Runs after a create succeeds: restarts chat, saves the player data and reopens the
        /// alliance screen so the new membership is shown.
        /// </summary>
        public void PanelOkCreate()   
        {    
            AllianceUI.instatnce.panelMoreAlliance.SetActive(true);
            Debug.Log("GREATE ALLIANCE OPEN NEW WINDOW");
            Chat.Chat.instance._Start();
            PlayerSave.Save(true);
            OpenAlliance(true);
            PanelOk.Close();
        }

        /// <summary>
        /// Runs after leaving: hides the detail panel and reopens the screen, which then shows the
        /// find view because the player is no longer in an alliance.
        /// </summary>
        public void LeaveAllianceOk()
        {
            AllianceUI.instatnce.panelMoreAlliance.SetActive(false);
            Debug.Log("LEave alliance");
            OpenAlliance(true);
            PanelOk.Close();
            PlayerSave.Save(true);
            
        }

        /// <summary>
        /// Steps the type cursor through 1 to 3 in either direction and wraps at the ends: forward
        /// from 3 gives 4, which wraps to 1, and backward from 1 gives 0, which wraps to 3. It then
        /// maps the cursor to the type string and the localized label.
        /// </summary>
        public void SetType(bool _plus)
        {
            if(_plus)
            {
                typeNum++;
                if(typeNum >= 4)
                {
                    typeNum = 1;
                }
            }
            else
            {
                typeNum--;
                if(typeNum <= 0)
                {
                    typeNum = 3;
                }
            }

            if(typeNum == 1)
            {
                type = "open";
            }
            if(typeNum == 2)
            {
                type = "close";
            }
            if(typeNum == 3)
            {
                type = "invite";
            }
            AllianceUI.instatnce.type.text = LocalizationManager.GetWord("TypeAllianceCreate_"+typeNum);
        }

        /// <summary>
        /// Cycles minInfoNum through 1 to 5 with wrapping, the same way SetType does, then reads
        /// minInfoJoin[minInfoNum-1]. For example, a cursor of 5 moving forward becomes 1 and
        /// selects minInfoJoin[0].
        /// </summary>
        public void SetMinInfo(bool _plus)
        {
            if(_plus)
            {
                minInfoNum++;
                if(minInfoNum >= 6)
                {
                    minInfoNum = 1;
                }
            }
            else
            {
                minInfoNum--;
                if(minInfoNum <= 0)
                {
                    minInfoNum = 5;
                }
            }
            minInfo = minInfoJoin[minInfoNum-1];
            AllianceUI.instatnce.minInfo.text = minInfo.ToString();
            
        }

        /// <summary>
        /// Raises or lowers the minimum level. Lowering stops at 0; raising has no upper limit.
        /// </summary>
        public void SetLevel(bool next)
        {
            if(next)
            {
                minLevel++;
            }
            else
            {
                minLevel--;
                if(minLevel <= 0)
                {
                    minLevel = 0;
                }
            }
            AllianceUI.instatnce.minLevel.text = minLevel.ToString();
        }

        public void OpenSelectIcon(bool _open)
        {
            AllianceUI.instatnce.panelSelectIcon.SetActive(_open);
            AllianceUI.instatnce.OpenIcon(icon);
        }

        public void SetIcon(string _num)
        {
            icon = int.Parse(_num);
            AllianceUI.instatnce.imgIcon.sprite = AllianceUI.IconAlliance(_num + "");
        }

        public void OpenSelectLocation(bool _open)
        {
            AllianceUI.instatnce.panelSelectLocation.SetActive(_open);
        }

        /// <summary>
        /// Refreshes every ButtonLocation under this object; the transform argument is not used.
        /// </summary>
        public void OpenNameLocation(Transform _obj)
        {
            ButtonLocation[] b = GetComponentsInChildren<ButtonLocation>();
            for (int i = 0; i < b.Length; i++)
            {
                b[i].GetLocation();
            }
        }

        public void SelectLocation(ButtonLocation _button)
        {
            nameLocation = _button.nameLocation;
            AllianceUI.instatnce.imgLocation.sprite = RuntimeResources.Flag(nameLocation);
        }

        public void SetLocation(string _name)
        {
            nameLocation = _name;
            AllianceUI.instatnce.imgLocation.sprite = RuntimeResources.Flag(nameLocation);
        }

        /// <summary>
        /// Opens the detail view for alliance _id and remembers its id and name, which _connect
        /// later uses for join requests. The find and create panels are hidden.
        /// </summary>
        public void MoreAlliance(string _id, string _nameAlliance = "")
        {
            AllianceUI.instatnce.panelMoreAlliance.SetActive(true);
            Alliance.GetMoreAlliance(_id, false);
            idAlliance = _id;
            nameAlliance = _nameAlliance;
            
            Buttons(0);
            AllianceUI.instatnce.allianceButtons[0].transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetWord("AllianceUI_MoreAlliance");
            AllianceUI.instatnce.allianceButtons[2].transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetWord(Alliance.AllianceID != "" ? "AllianceUI_Setting" : "AllianceUI_Create");
            
            AllianceUI.instatnce.panelFind.SetActive(false);
            AllianceUI.instatnce.panelGreate.SetActive(false);

            AllianceUI.instatnce.allianceButtons[2].gameObject.SetActive(PlayerSave.GetString("PlayerID") == Alliance.AllianceIDCreator);
            
            more = true;
        }

        /// <summary>
        /// Does nothing when the player has no alliance; otherwise it shows the player's alliance
        /// through MoreAlliance with the "My alliance" tab label.
        /// </summary>
        public void MyAlliance()
        {
            if(Alliance.AllianceID != "")
            {
                MoreAlliance(Alliance.AllianceID,Alliance.AllianceName);
                Buttons(0);
                AllianceUI.instatnce.panelFind.SetActive(false);
                AllianceUI.instatnce.allianceButtons[0].transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetWord("AllianceUI_MyAlliance");
                AllianceUI.instatnce.allianceButtons[0].interactable = false;
                AllianceUI.instatnce.allianceButtons[2].gameObject.SetActive(PlayerSave.GetString("PlayerID") == Alliance.AllianceIDCreator);
            }
            
        }

        public void FindAlliance()
        {
            Alliance.GetAlliance("Name",AllianceUI.instatnce.inputFindName.text,true);
        }

        public void ChangeNameFind()
        {
            // Search is enabled once at least one character has been typed.
            AllianceUI.instatnce.buttonFindAlliance.interactable = AllianceUI.instatnce.inputFindName.text.Length >= 1 ? true : false; 
        }

        /// <summary>
        /// Runs when the create name changes. It starts a banned-name check and sets the button
        /// from the length and the current nameTrue, which can still hold the previous name's
        /// result until GetNameBanned updates it. When editing an existing alliance the button is
        /// always enabled.
        /// </summary>
        public void ChangeNameCreateAlliance()
        {
            if(Alliance.AllianceID == "")
            {
                Alliance.GetBanned(AllianceUI.instatnce.inputName.text);
                AllianceUI.instatnce.buttonGreateAlliance.interactable = AllianceUI.instatnce.inputName.text.Length >= 3 ? nameTrue == "false" ? true : false : false;
            }
            else
            {
                AllianceUI.instatnce.buttonGreateAlliance.interactable = true;
            }
        }

        public void EndName()
        {            
            print(AllianceUI.instatnce.inputName.text);
            Alliance.GetBanned(AllianceUI.instatnce.inputName.text);
        }

        /// <summary>
        /// Stores the result of a name check and sets the create button again. It is enabled only
        /// for names of three or more characters whose result is exactly "false".
        /// </summary>
        public void GetNameBanned(string x)
        {
            nameTrue = x;
            AllianceUI.instatnce.buttonGreateAlliance.interactable = AllianceUI.instatnce.inputName.text.Length >= 3 ? nameTrue == "false" ? true : false : false;
        }

        public void OpenProfilePlayer(string _id)
        {
            ProfilePlayerUI.instance.OpenProfilePlayer(_id);
        }

        /// <summary>
        /// Starts a connectivity check; _connect does the join work after the check completes.
        /// </summary>
        public void JoinAlliance()
        {
            CheckInternet.Connect(true);
            StartCoroutine(_connect());
            
            
            
        }

        /// <summary>
        /// Waits until CheckInternet.load clears and does nothing if the player is offline. A
        /// pending request saved in PlayerSave takes priority: it is sent with code 1 and cleared,
        /// and the join button text is restored. With no pending request, the alliance type
        /// decides: open and invite alliances are joined directly. A closed alliance gets a request
        /// with code 0, which is also saved, so a second press sends code 1 for that request and
        /// clears it.
        /// </summary>
        IEnumerator _connect()
        {
            yield return new WaitWhile(() => CheckInternet.load);
            if(CheckInternet.connect)
            {
                if(PlayerSave.GetString("InvateAllianceID") != "")
                {
                    Alliance.SetRequest(PlayerSave.GetString("InvateAllianceID"),PlayerSave.GetString("PlayerID"),1,false,false);
                    PlayerSave.SetString("InvateAllianceID","");
                    PlayerSave.SetString("InvateAllianceName","");
                    PlayerSave.SetString("InvateCreatorID","");
                    PlayerSave.Save(true);
                    AllianceUI.instatnce.buttonJoin.transform.Find("Text").GetComponent<Text>().text = typeAlliance == "invite" ? LocalizationManager.GetWord("AllianceUI_Request") : LocalizationManager.GetWord("AllianceUI_Join");                   
                    yield break;
                }
                if(typeAlliance == "open")
                {
                    Alliance.JoinAlliance(idAlliance, PlayerSave.GetString("PlayerID"));
                }
                if(typeAlliance == "close" && PlayerSave.GetString("InvateAllianceID") == "")
                {
                    // The creator of a closed alliance joins it directly instead of sending a
                    // request.
                    if(PlayerSave.GetString("PlayerID") != idCreator)
                    {
                        Alliance.SetRequest(idAlliance,PlayerSave.GetString("PlayerID"), 0, false, false);
                        PlayerSave.SetString("InvateAllianceID",idAlliance);
                        PlayerSave.SetString("InvateAllianceName",nameAlliance);
                        PlayerSave.SetString("InvateCreatorID",idCreator);
                        PlayerSave.Save(true);
                        AllianceUI.instatnce.buttonJoin.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetWord("AllianceUI_RemoveRequest");
                    }
                    else Alliance.JoinAlliance(idAlliance, PlayerSave.GetString("PlayerID"));
                    
                }
                if(typeAlliance == "invite")
                {
                    Alliance.JoinAlliance(idAlliance, PlayerSave.GetString("PlayerID"));
                }
                // Logged for every connected attempt without a pending request, even when
                // typeAlliance matches none of the branches.
                UnityEngine.Analytics.Analytics.CustomEvent("Join alliance", new Dictionary<string, object>());
            }
            yield break;
        }

        /// <summary>
        /// Handles the answer to a request: "1" means approved and "2" means rejected; any other
        /// value is ignored.
        /// </summary>
        public void GetInvateAlliance(string value)
        {
            if(value == "1")
            {
                //Joined
                JoinedAllianceAfterInvate();
            }
            else if(value == "2")
            {
                //Rejected
                RejectedAllianceAfterInvate();
            }
        }

        public void GetAlliance(string value)
        {
            // The "-1" notice appears only when the local alliance id is already empty. It hides
            // the chat button and clears the alliance status on the profile.
            if(value == "-1" && Alliance.AllianceID == "")
            {
                PanelOk.Open(LocalizationManager.GetWord("LeaveYourAlliance"));
                Chat.UIChat.instance.buttonChat.SetActive(false);
                ProfilePlayer.Set("StatusInAlliance","0","");
            }
        }
        #region InvateAlliance

        /// <summary>
        /// Shows the approval with a View button that opens the alliance, clears the stored pending
        /// request, restarts chat and resets the invite flag on the profile before saving.
        /// </summary>
        public void JoinedAllianceAfterInvate()
        {
            PanelOk.Open(LocalizationManager.GetWord("AllianceUI_YourApproved"), false, new UnityAction(OpenOkPanelAlliance), new UnityAction(PanelOk.Close),LocalizationManager.GetWord("AllianceUI_View"),"");
            PlayerSave.SetString("InvateAllianceID",string.Empty);
            PlayerSave.SetString("InvateAllianceName",string.Empty);
            PlayerSave.SetString("InvateCreatorID",string.Empty);
            Chat.Chat.instance._Start();
            ProfilePlayer.Set("InvateAlliance","0","");
            PlayerSave.Save(true);
            UnityEngine.Analytics.Analytics.CustomEvent("Join alliance after invite", new Dictionary<string, object>());
        }

        public  void RejectedAllianceAfterInvate()
        {
            PanelOk.Open(LocalizationManager.GetWord("AllianceUI_YourReject"));
            PlayerSave.SetString("InvateAllianceID",string.Empty);
            PlayerSave.SetString("InvateAllianceName",string.Empty);
            PlayerSave.SetString("InvateCreatorID",string.Empty);
            Chat.Chat.instance._Start();
            ProfilePlayer.Set("InvateAlliance","0","");
            PlayerSave.Save(true);
            UnityEngine.Analytics.Analytics.CustomEvent("Reject alliamce after invite", new Dictionary<string, object>());
            
        }

        /// <summary>
        /// Called from the approval panel's View button, so it reaches the controller through the
        /// singleton.
        /// </summary>
        public void OpenOkPanelAlliance()
        {
            AllianceUI.instatnce.panelAlliance.SetActive(true);
            instance.MoreAlliance(Alliance.AllianceID, string.Empty);
        }
        #endregion

        public void ToLeaveAlliance()
        {
            CheckInternet.Connect(true);
            StartCoroutine(_conn());
        }
        
        /// <summary>
        /// Waits for the connectivity check like _connect. A creator cannot leave while the league
        /// data reports more than one member; a creator alone, or any other member, leaves and the
        /// chat button is hidden. int.Parse throws if count_player is not an integer.
        /// </summary>
        IEnumerator _conn()
        {
            yield return new WaitWhile(() => CheckInternet.load);
            if(CheckInternet.connect)
            {
                if(Alliance.AllianceID != "" && PlayerSave.GetString("PlayerID") == Alliance.AllianceIDCreator && int.Parse(LeagueUI.jd["alliance"]["count_player"].ToString()) > 1)
                {
                    PanelOk.Open(LocalizationManager.GetWord("CreatorAllianceLeave"));
                    yield break;
                }
                Alliance.LeaveAlliance(Alliance.AllianceID,PlayerSave.GetString("PlayerID"));
                Chat.UIChat.instance.buttonChat.SetActive(false);
            }
            yield break;
        }

        public void OpenUsersRemove(bool _open)
        {
            AllianceUI.instatnce.panelListUsers.SetActive(_open);
            Alliance.GetListUsers(Alliance.AllianceID, true);

            UnityEngine.Analytics.Analytics.CustomEvent("Open remove user from alliance", new Dictionary<string, object>());
        }

        public void OpenUserJoin(bool _open)
        {
            AllianceUI.instatnce.panelListUsers.SetActive(_open);
            Alliance.GetListToJoin(Alliance.AllianceID);

            UnityEngine.Analytics.Analytics.CustomEvent("Open join user from request", new Dictionary<string, object>());
        }

        /// <summary>
        /// Asks for confirmation with the member's name on a second line under the localized
        /// question.
        /// </summary>
        public void RemovePlayerSurePanel(bool _open, string _namePl)
        {
            AllianceUI.instatnce.panelRemoveUserSure.SetActive(_open);
            AllianceUI.instatnce.panelRemoveUserSure.transform.Find("Panel").transform.Find("Label").gameObject.GetComponent<Text>().text = LocalizationManager.GetWord("YourAreSure") + System.Environment.NewLine + _namePl;
        }

        public void RemovePlayerId(string _idRemove, string _namePlayer)
        {
            idRemovePlayer = _idRemove;
            nameRemovePlayer = _namePlayer;
        }

        public void RemoveYes()
        {
            Alliance.RemoveUserAlliance(Alliance.AllianceID,idRemovePlayer, nameRemovePlayer);
            UnityEngine.Analytics.Analytics.CustomEvent("Remove user frrom alliance", new Dictionary<string, object>());
        }

        public void PlayButton()
        {
            AudioManager.Play("Button");
        }

        /// <summary>
        /// Reports whether _char occurs anywhere in _text.
        /// </summary>
        bool CheckChar(string _text, char _char)
        {
            int whatSpace = 0;
            for (int i = 0; i < _text.Length; i++)
            {
                if(_text[i] == _char)
                {
                    whatSpace++;
                }
            }
            return whatSpace > 0 ? true : false;
        }

        /// <summary>
        /// Returning '\0' makes the InputField discard the typed character. A fixed set of
        /// punctuation is always rejected. Space, '-' and '_' are rejected only when the name
        /// already contains one; otherwise each comparison falls back to '+', which is rejected
        /// anyway. This allows at most one of each: for example, typing ' ' into "ab c" is dropped,
        /// but typing ' ' into "abc" is kept. The check reads the field's current text rather than
        /// the text argument.
        /// </summary>
        public char ValidateInput(string text, int charIndex, char addedChar)
        {
            char validatedChar = addedChar;

            if(addedChar == '*' || addedChar == '!' || addedChar == '@' || addedChar == '#' || addedChar == '$' || addedChar == ';' || addedChar == ':' || addedChar == '%' || addedChar == '&' || addedChar == '^' || addedChar == '?' || addedChar == ','|| addedChar == '{'|| addedChar == '=' || addedChar == '+' || addedChar == '(' || addedChar == ')' || addedChar == '}' || addedChar == '[' || addedChar == ']' || addedChar == '|' || addedChar == '/' || addedChar == '.' || addedChar == '"' || addedChar == '№' || addedChar == '<' || addedChar == '>' || addedChar == (CheckChar(AllianceUI.instatnce.inputName.text, ' ') ? ' ' : '+') || addedChar == (CheckChar(AllianceUI.instatnce.inputName.text, '-') ? '-' : '+') || addedChar == (CheckChar(AllianceUI.instatnce.inputName.text, '_') ? '_' : '+'))
            {
                validatedChar = '\0';
            }

            return validatedChar;
        }        
    }
}
