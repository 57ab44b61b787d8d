/*
 * Drives the alliance screens. It fills the find list, the alliance detail view and its members,
 * the member-management list, the edit panel and the icon picker from server JSON, and it filters
 * characters typed into the name and description fields. Awake stores the component in a static
 * field so PanelPlayer and other classes can reach it. Rows it creates are kept in lists and
 * destroyed before a list is rebuilt. Selected values such as name, creator, type and icon are
 * passed on to AllianceControll.instance.
 */
using LitJson;
using NetworkAsync.Internal;
using NetworkAsync.Leaderboard;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NetworkAsync.Alliance
{
	/// <summary>
	/// Alliance UI.
	/// </summary>
	public class AllianceUI : MonoBehaviour 
	{
		#region Instantie

		/// <summary>
		/// Assigned in Awake, so it holds the most recently awakened AllianceUI.
		/// </summary>
		public static AllianceUI instatnce;

		#endregion

		#region Основное меню

		/// <summary>
		/// Панели.
		/// </summary>
		public GameObject panelAlliance;
		public GameObject panelFind;
		public GameObject panelGreate;
		public GameObject panelSelectIcon;
		public GameObject panelSelectLocation;
		public GameObject imgLoadChange;
		public GameObject panelChange;
		public GameObject buttonUsers;
		public GameObject buttonListUser;
		public GameObject panelListUsers;
		public GameObject imgListUserLoad;
		public GameObject panelRemoveUserSure;
		/// <summary>
		/// MoreInfoAlliance and ListUsers share this list, so building either one destroys the rows
		/// of the other.
		/// </summary>
		List<GameObject> panelListPlayer = new List<GameObject>();
		/// <summary>
		/// ListAllianceUpdate only appends here. Call RemovePanels first, or the old rows stay next
		/// to the new ones.
		/// </summary>
		[HideInInspector] public List<GameObject> panelList = new List<GameObject>();


		/// <summary>
		/// Кнопки.
		/// </summary>
		public Button buttonGreateAlliance;
		public Button[] allianceButtons;

		/// <summary>
		/// Toject UI.
		/// </summary>
		public Text type;
		public Text minInfo;
		public Text nameGreateAlliance;
		public Text minLevel;
		public Image imgIcon;
		public Image imgLocation;
        public InputField inputName;
        public InputField inputDescription;

		public ScrollRect _scrollbarListUsers;
		public Transform parentListUsers;

		public Dictionary<string, Sprite> iP = new Dictionary<string, Sprite>();

		#endregion

		#region Поиск альянсов - панель

		[Space(15)]
		[Header("Find alliance")]
		public GameObject loadImg;
		public GameObject prefabPanel;
		public GameObject panelMask;
		public Transform parentPanel;
		public Button buttonFindAlliance;
		public ScrollRect _scrollbar;
		public InputField inputFindName;

		#endregion

		#region Панель показа информации об альянсе

		[Space(15)]
		[Header("More alliance")]
		public GameObject panelMoreAlliance;
		public GameObject panelM;
		public GameObject imgLoadM;
		public GameObject buttonJoin;
		public GameObject prefabPlayer;
		public GameObject buttonToLeave;
		public Image iconM;
		public Image imgLocationMore;
		public Text[] moreText;

		public ScrollRect _scrollbarMore;
		public Transform parentPanelPlayer;

		public Text cryptoCreate;
		public Text needLevel;

        #endregion

        [SerializeField] Text[] lang;


		void Awake()
		{
			instatnce = this;
		}

        public void Start()
        {
            // Null entries are skipped. The key follows the array index, so lang[3] gets
            // "AllianceUI_3".
            for (int i = 0; i < lang.Length; i++)
            {
                if (lang[i] != null)
                    lang[i].text = LocalizationManager.GetWord("AllianceUI_" + i);
            }
        }

        /// <summary>
        /// Update the alliance list.
        /// </summary>
        /// <param name="data">Data.</param>
        public void ListAllianceUpdate (JsonData data)
		{
			// Each entry must have the keys id, icon, name, count and info. The icon string is
			// used as the asset name in IconAlliance.
			for (int i = 0; i < data.Count; i++) 
			{
				GameObject panel = Instantiate (prefabPanel);
				panel.transform.SetParent (parentPanel);

				panel.GetComponent<PanelAlliance> ().SetStart (data [i]["id"].ToString (), 
					IconAlliance (data [i]["icon"].ToString ()), 
					data [i]["name"].ToString (), 
					data [i]["count"].ToString (), 
					data [i]["info"].ToString ());

				panelList.Add (panel);
			}

			// StartCoroutine cannot run on an inactive object, so the scroll reset happens only
			// while the panel is shown.
			if (gameObject.activeSelf) StartCoroutine (Scroll (_scrollbar));
		}

		/// <summary>
		/// Из-за несогласованности разметки UI, не успевает быть создана. Приходиться ждать.
		/// </summary>
		/// <returns>The scroll.</returns>
		/// <param name="_scroll">Scroll.</param>
		IEnumerator Scroll(ScrollRect _scroll)
		{
			// Waits until the end of the frame so the new rows are laid out before the position is
			// set. A value of 1 is the top of the list.
			yield return new WaitForEndOfFrame ();

			_scroll.verticalNormalizedPosition = 1;
		}

		/// <summary>
		/// Уничтожить панели из списка "Найти альянс".
		/// </summary>
		public void RemovePanels()
		{
			for (int i = 0; i < panelList.Count; i++) {
				// Destroy takes effect at the end of the frame, and Clear drops the references at
				// once.
				Destroy (panelList [i]);
			}

			panelList.Clear ();
		}


		/// <summary>
		/// Открыть панель информации об альянсе.
		/// </summary>
		/// <param name="_data">Data.</param>
		/// <param name="idAlliance">Id alliance.</param>
		public void MoreInfoAlliance (JsonData _data, string idAlliance)
		{
			RemovePanelPlayer ();

			AllianceControll.instance.nameAlliance = _data ["name"].ToString ();
			AllianceControll.instance.idCreator = _data ["id_creator"].ToString ();

			moreText [0].text = _data ["name"].ToString ();
			moreText [1].text = _data ["description"].ToString ();
			moreText [2].text = _data ["type"].ToString ();
			// Shows the minimum info and the minimum level, for example "500 / 10".
			moreText [3].text = _data ["min_info"].ToString () + " / " + _data ["min_lvl"].ToString ();
			moreText [4].text = _data ["all_win"].ToString ();
			moreText [5].text = _data ["count"].ToString ();
			moreText [6].text = _data ["name_creator"].ToString ();
			moreText [7].text = _data ["info"].ToString ();

            // Maps the type to a localization index: open is 1, close is 2, invite is 3, and
            // anything else is 0. This replaces the raw type written to moreText[2] above.
            int value = 0;
            if (_data["type"].ToString() == "open") { value = 1; }
            if (_data["type"].ToString() == "close") { value = 2; }
            if (_data["type"].ToString() == "invite") { value = 3; }
            moreText[2].text = LocalizationManager.GetWord("TypeAllianceCreate_" + value);

            AllianceControll.instance.typeAlliance = _data ["type"].ToString ();

			iconM.sprite = IconAlliance (_data ["icon"].ToString ());

			imgLocationMore.sprite = RuntimeResources.Flag(_data ["location"].ToString ());

			// The member count is shown against the cap of 50, for example "12/50".
			moreText [5].text = moreText [5].text + "/50";
			
            //кнопка вступления
			int minInfo = int.Parse (_data ["min_info"].ToString ());
			int count = int.Parse (_data ["count"].ToString ());
            int minLvl = int.Parse(_data["min_lvl"].ToString());

            // The join button needs no current alliance and fewer than 50 members. For types other
            // than invite, a player with enough Info also needs a level of at least
            // levelToOpenLeague+1 and at least min_lvl; a player without enough Info sees it only
            // if they are the creator. For invite alliances only the creator sees it. Example:
            // levelToOpenLeague is 4, min_lvl is 3 and Info 600 meets a minimum of 500; a player
            // at level 5 sees the button, and one at level 4 does not.
            buttonJoin.SetActive(Alliance.AllianceID == string.Empty &&
                count < 50 &&
                (_data ["type"].ToString () != "invite" ? 
					(EncriptValue.GetDouble ("Info") >= minInfo ?
                        (PlayerSave.GetInt("LevelPlayer", false) >= LvlManager.instance.levelToOpenLeague + 1 && 
                        PlayerSave.GetInt ("LevelPlayer", false) >= minLvl)
                        : PlayerSave.GetString ("PlayerID", false) == _data ["id_creator"].ToString ())
					: (PlayerSave.GetString ("PlayerID", false) == _data ["id_creator"].ToString () ? true : false)));

			// The leave button shows only in the player's own alliance. Ordinary members always
			// see it, and the creator sees it only when they are the sole member (count is 1).
			buttonToLeave.SetActive (Alliance.AllianceID == idAlliance ? (PlayerSave.GetString ("PlayerID", false) == _data ["id_creator"].ToString () ? count == 1 : true) : false);

			// The lock overlay shows for a non-creator whose level is below levelToOpenLeague+1,
			// and its text names that level.
			lockedJoin.SetActive(PlayerSave.GetInt("LevelPlayer", false) < LvlManager.instance.levelToOpenLeague + 1 && PlayerSave.GetString("PlayerID", false) != _data["id_creator"].ToString());
			lockedJoin.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetWord("NeedLevel") + " " + (LvlManager.instance.levelToOpenLeague + 1);

			// A saved pending invite id changes the label to remove-request, whatever the alliance
			// type.
			if (PlayerSave.GetString ("InvateAllianceID", false) != string.Empty)
				buttonJoin.transform.Find ("Text").GetComponent<Text> ().text = LocalizationManager.GetWord ("AllianceUI_RemoveRequest");
			else
            {
                // In a closed alliance a non-creator sends a request, and the creator joins
                // directly.
                if (_data["type"].ToString() == "close")
                    buttonJoin.transform.Find("Text").GetComponent<Text>().text = PlayerSave.GetString("PlayerID", false) != AllianceControll.instance.idCreator ?
					    LocalizationManager.GetWord("AllianceUI_Request") :
					    LocalizationManager.GetWord("AllianceUI_Join");
                else
                    buttonJoin.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetWord("AllianceUI_Join");
            }

            // Odd rows get colorNextPanel. Even rows pass Color.black, which PanelPlayer reads as
            // "keep the prefab colour".
            for (int i = 0; i < _data ["id_players"].Count; i++) 
			{
				GameObject player = Instantiate (prefabPlayer);
				player.transform.SetParent (parentPanelPlayer);

				player.GetComponent<PanelPlayer> ().SetData (_data ["id_players"] [i]["place"].ToString (),
					_data ["id_players"] [i]["name"].ToString (),
					_data ["id_players"] [i]["info"].ToString (),
					_data ["id_players"] [i]["id"].ToString (),
					ListOpen.None,
					i % 2 != 0 ? LeaderboardUI.instance.colorNextPanel : Color.black,
					_data ["id_players"] [i]["last"].ToString (),
					_data ["id_players"] [i]["status_alliance"].ToString () == "1",
					double.Parse(_data["id_players"][i]["utc_status"].ToString()) > ServerTimer.utcServer);

				panelListPlayer.Add (player);

				// The player's own row is highlighted with the league's rank colour.
				if (_data ["id_players"] [i] ["id"].ToString () == PlayerSave.GetString ("PlayerID", false))
					player.GetComponent<PanelPlayer> ().GetComponent<Image> ().color = NetworkAsync.League.LeagueUI.instance.colorYourRank;

			}

			if (gameObject.activeSelf) StartCoroutine (Scroll (_scrollbarMore));
        }

		/// <summary>
		/// Tells PanelPlayer which row button to show: None shows neither, Remove shows the remove
		/// button, and Join shows the accept and decline controls.
		/// </summary>
		public enum ListOpen {None, Remove, Join}
        /// <summary>
        /// PanelPlayer.Join sets this to the id of the row it just destroyed. ListUsers skips that
        /// id once and then clears it.
        /// </summary>
        [HideInInspector] public string idDestroyed;

		ListOpen listOpen;

		public void ListUsers (JsonData jd, string idAlliance, ListOpen typeOpen)
		{
			// If the key is missing, the method returns and the existing rows stay as they are.
			if (!JsonToValue.JsonDataContainsKey (jd, "id_players"))
				return;

			RemovePanelPlayer ();

			for (int i = 0; i < jd ["id_players"].Count; i++) 
			{
                if (idDestroyed != jd["id_players"][i]["id"].ToString()) 
                {
                    GameObject player = Instantiate(prefabPlayer);
                    player.transform.SetParent(parentListUsers);

                    player.GetComponent<PanelPlayer>().SetData(jd["id_players"][i]["place"].ToString(),
                        jd["id_players"][i]["name"].ToString(),
                        jd["id_players"][i]["info"].ToString(),
                        jd["id_players"][i]["id"].ToString(),
                        typeOpen,
                        Color.black,
                        jd["id_players"][i]["last"].ToString());

                    panelListPlayer.Add(player);

                    if (jd["id_players"][i]["id"].ToString() == PlayerSave.GetString("PlayerID", false))
                        player.GetComponent<PanelPlayer>().GetComponent<Image>().color = NetworkAsync.League.LeagueUI.instance.colorYourRank;
                }
            }

			if (gameObject.activeSelf) StartCoroutine (Scroll (_scrollbarListUsers));
            // Clearing the id means the next rebuild shows every player again.
            idDestroyed = string.Empty;
        }
		public void RemovePanelPlayer()
		{
			for (int i = 0; i < panelListPlayer.Count; i++) {
				Destroy (panelListPlayer [i]);
			}

			panelListPlayer.Clear ();
		}

		/// <summary>
		/// Load panel. изменения настроек аллиса
		/// </summary>
		/// <param name="_data">Data.</param>
		public void LoadChangeData (JsonData _data)
		{
			// Fills the edit panel and passes the type, the thresholds, the location and the icon
			// on to AllianceControll.
			nameGreateAlliance.text = _data ["name"].ToString ();
			inputDescription.text = _data ["description"].ToString ();
			AllianceControll.instance.ChangeDataCreate (_data ["type"].ToString (), _data ["min_info"].ToString (), _data ["min_lvl"].ToString ());
			AllianceControll.instance.SetLocation (_data ["location"].ToString ());
			AllianceControll.instance.SetIcon (_data ["icon"].ToString ());
			imgIcon.sprite = IconAlliance (_data ["icon"].ToString ());
		}

		[SerializeField] GameObject panelLocked;
		[SerializeField] GameObject buttonCreate;
		[SerializeField] GameObject lockedJoin;
		public void ActiveCreate (bool value)
		{
			// true shows the create button and hides the lock panel; false does the reverse.
			panelLocked.SetActive (!value);
			buttonCreate.SetActive (value);
		}

		#region Icon

		/// <summary>
		/// Все иконки альянсов для открытия.
		/// </summary>
		[Space(20)]
		[Header("Icons")]
		[SerializeField] GameObject imgLoad;
		[SerializeField] GameObject panelIcon;
		[SerializeField] Transform parentIcons;
		[SerializeField] GameObject prefabButtonIcon;
		List<GameObject> icons = new List<GameObject> ();

		/// <summary>
		/// An index into the icons list. A negative value means no selection is marked.
		/// </summary>
		int currentIcon;
		public void OpenIcon(int icon)
		{
			currentIcon = icon;

			StartCoroutine (_OpenIcon ());
		}
		/// <summary>
		/// Открыть панель для выбора иконки.
		/// </summary>
		/// <returns>The icon.</returns>
		IEnumerator _OpenIcon ()
		{
			// The selection marker is moved off the icon buttons before they are destroyed, so it
			// is not destroyed with them.
			select.SetParent (panelIcon.transform);
		
			for (int i = 0; i < icons.Count; i++) {
				Destroy (icons [i]);
			}

			icons.Clear ();

			select.gameObject.SetActive (false);

			imgLoad.SetActive (true);
			panelIcon.SetActive (false);

			// The loading image shows for one second before the buttons are built.
			yield return new WaitForSeconds (1);

			// Icons 0 to 31 are always listed. Icons 32 to 72 are listed only when
			// "TextureShowicon_alliance" plus the number is saved as 1. The loop waits one frame
			// after each button it adds.
			for (int i = 0; i < 73; i++) 
			{
				if (i <= 31 || PlayerSave.GetInt ("TextureShowicon_alliance" + i, false) == 1)
				{
					GameObject g = Instantiate (prefabButtonIcon, parentIcons);
					g.name = i.ToString ();
					g.GetComponent<Image> ().sprite = IconAlliance (i.ToString ());

					icons.Add (g);

					yield return new WaitForEndOfFrame ();
				}
			}

			imgLoad.SetActive (false);
			panelIcon.SetActive (true);

			// currentIcon is used as a list index. It equals the icon number only while every
			// lower icon is listed, which always holds for icons 0 to 31.
			if (currentIcon >= 0)
			{
				select.gameObject.SetActive (true);
				select.SetParent (icons [currentIcon].transform);
				select.localPosition = Vector3.zero;
			}
				
		}

		[SerializeField] Transform select;
		public void SelectIcon (int num, Transform parent)
		{
			// Moves the marker onto the clicked button, updates the preview and stores the icon in
			// AllianceControll.
			currentIcon = num;

			select.SetParent (parent);
			select.localPosition = Vector3.zero;

			select.gameObject.SetActive (true);

			instatnce.imgIcon.sprite = IconAlliance (num.ToString ());
			
			AllianceControll.instance.icon = currentIcon;
		}

		/// <summary>
		/// Загрузить иконку по ключу
		/// </summary>
		/// <returns>The alliance.</returns>
		/// <param name="key">Key.</param>
		public static Sprite IconAlliance (string key)
		{
			// Loads the sprite by name from the "alliance_icon" bundle. The key is the icon number
			// as a string.
			return RuntimeResources.assets["alliance_icon"].LoadAsset<Sprite>(key);
		}
		#endregion

		#region watermark
		void OnEnable()
		{
			// Both validators are attached each time the object is enabled.
			inputName.onValidateInput += ValidateInput;
			inputDescription.onValidateInput += ValidateInputDescription;
		}

		/// <summary>
		/// Returning '\0' makes the InputField drop the typed character. The name field rejects
		/// every symbol listed here.
		/// </summary>
		public char ValidateInput(string text, int charIndex, char addedChar) 
		{
			switch (addedChar) {
			case '*':
			case '!':
			case '@':
			case '#':
			case '$':
			case ';':
			case ':':
			case '%':
			case '&':
			case '^':
			case '?':
			case ',':
			case '{':
			case '=':
			case '+':
			case '(':
			case ')':
			case '_':
			case '}':
			case '[':
			case ']':
			case '|':
			case '/':
			case '.':
			case '"':
			case '№':
			case '<':
			case '>':
				addedChar = '\0';
				break;
			default:
				break;
			}

			return addedChar;
		}

		/// <summary>
		/// The description field rejects only '*', '^' and ';'.
		/// </summary>
		public char ValidateInputDescription(string text, int charIndex, char addedChar) 
		{
			switch (addedChar) {
			case '*':
			case '^':
			case ';':
				addedChar = '\0';
				break;
			default:
				break;
			}

			return addedChar;
		}
		#endregion
	}
}
