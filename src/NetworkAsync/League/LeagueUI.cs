/*
 * Drives the league screen: ranked player or alliance tables, the current alliance battle, and the
 * award popups that credit crypto and gold at the end of a league or battle. The static League
 * class fetches data and calls back into the instance through SetUI, SetDataBatlle, Panel and
 * SetTimerLeague. Each table rebuild first destroys the rows tracked in listPLayer and listAward.
 * lenght is the page end used by Open, Next and Back, stepped by max and capped at
 * League.instance.count. The static jd must be set before _Start or OkAward read its battle and
 * alliance fields, and Improvement.jd2 supplies the alliance award tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

using LitJson;

namespace NetworkAsync.League
{
    public class LeagueUI : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake so other code reaches the screen through LeagueUI.instance; the last
        /// instance to wake replaces any earlier one.
        /// </summary>
        public static LeagueUI instance = null;

        [SerializeField] private GameObject panelLeague;
        [SerializeField] private GameObject buttonsPanel;
        [SerializeField] private ScrollRect scrollPanel;

        [SerializeField] private GameObject panel;
        [SerializeField] private GameObject imgLoad;
        [SerializeField] private GameObject panelBatlle;

        [SerializeField] private Button[] buttons;

        [SerializeField] private GameObject prefabPanel;
        [SerializeField] private GameObject prefabAward;

        [SerializeField] private RectTransform parentList;

        [SerializeField] private Text textCount;
        [SerializeField] private Text textTime;

        /// <summary>
        /// Upper end of the player ranking page passed to League.GetPlayer; it is zero until
        /// DefaultLenght sets it to max.
        /// </summary>
        private int lenght;

        /// <summary>
        /// Ranking rows in the same order as the data array; award separators live in listAward, so
        /// index i here still matches data row i when SetUI tints the own row.
        /// </summary>
        private List<GameObject> listPLayer = new List<GameObject>();
        private List<GameObject> listAward = new List<GameObject>();

        /// <summary>
        /// Page step for Next and Back and the first page size set by DefaultLenght.
        /// </summary>
        public int max = 5;

        [Space(20)] [Header("Award")]

        [SerializeField] private GameObject panelAward;
        [SerializeField] private GameObject panelCoin;
        [SerializeField] private Text labelAward;
        [SerializeField] private Text cryptoAward;
        [SerializeField] private Text goldAward;


        [System.Serializable]
        public class TypeLeague
        {
            public List<int> num = new List<int>();
        }

        [System.Serializable]
        public class AwardPlayer
        {
            [Header("First award")] 
            public int crypto_1;
            public int gold_1;
            
            [Header("Second award")]
            public int crypto_2;
            public int gold_2;
            
            [Header("Three award")]
            public int crypto_3;
            public int gold_3;
        }

        [Space(20)] [Header("Player league")]
        [SerializeField] private GameObject[] parentImg;
        [SerializeField] private GameObject[] childImg;
        [SerializeField] private Text textNameLeaguePlayer;
        [SerializeField] private AwardPlayer[] _awardPlayer;
        [SerializeField] private TypeLeague[] _typeLeague;

        public enum Type
        {
            Player, Alliance, Shadow
        }

        [Space(20)] [Header("Alliance league")]
        [SerializeField] private GameObject[] imgAllianceLeague;
        [SerializeField] private Text textNameLeagueAlliance;
        [SerializeField] private AwardPlayer[] _awardAlliance;
        /// <summary>
        /// Stays 0 until _connect starts the alliance league award, then becomes 1, so while it
        /// stays 1 the alliance award is not started again.
        /// </summary>
        public static int awardAlliance;

        /// <summary>
        /// Background tint for the row of the current player or alliance.
        /// </summary>
        public Color colorYourRank;

        private Type _type;

        [Space(20)] [Header("Current batlle")]
        [SerializeField] private Text[] dataBatlle;
        [SerializeField] private Image[] iconAlliance;
        private string idEnemy;
        [SerializeField] private Image infoFill;
        [SerializeField] private GameObject[] winLose; 

        /// <summary>
        /// Full battle reward pools; _Start overwrites them from Improvement, and a player's share
        /// is a percentage of them.
        /// </summary>
        [SerializeField] private int goldBattleStart;
        [SerializeField] private int cryptoBattleStart;

        private int goldBattle;
        private int cryptoBattle;

        [SerializeField] private Text yourContribution;

        [SerializeField] private Text yourAwardCrypto;
        [SerializeField] private Text yourAwardGold;
        public static JsonData jd;

        /// <summary>
        /// Index into _typeLeague chosen by NumAwardSelect for the current league.
        /// </summary>
        private int typeLeagueNum;


        private void Awake()
        {
            instance = this;
        }

        private int leaguePlayer;
        private int leagueAlliance;

        public void Start()
        {
            
        }

        /// <summary>
        /// Loads the battle award pools from Improvement, then checks the last alliance battle
        /// result; the static jd must already hold battle, beginner and percent_battle.
        /// </summary>
        public void _Start()
        {
            goldBattleStart = (int)Improvement.GetData("BattleAwardAlliance_Gold");
            cryptoBattleStart = (int)Improvement.GetData("BattleAwardAlliance_Crypto");

            StartCoroutine(BatlleFinish(jd["battle"].ToString(), jd["beginner"].ToString(), jd["percent_battle"].ToString()));
        }

        /// <summary>
        /// Resets the ranking page to the first max rows.
        /// </summary>
        public void DefaultLenght()
        {
            lenght = max;
        }

        /// <summary>
        /// The alliance and battle tabs (buttons 1 and 2) are enabled only when the player belongs
        /// to an alliance; then the player table up to lenght is requested.
        /// </summary>
        public void Open() // OPEN PANEL
        {
            buttons[1].interactable = Alliance.Alliance.AllianceID != string.Empty;
            buttons[2].interactable = Alliance.Alliance.AllianceID != string.Empty;

            League.GetPlayer(lenght);
        }

        /// <summary>
        /// Setting _type to Alliance stops Next and Back from refetching player pages.
        /// </summary>
        public void OpenAlliance()
        {
            League.GetAllianceLeague();
            _type = Type.Alliance;
            Analytics.CustomEvent("Open league alliance", new Dictionary<string, object>());

            buttonsPanel.SetActive(false);

        }

        public void OpenBatlle()
        {
            League.GetBatlle();
            buttonsPanel.SetActive(false);
            
            Analytics.CustomEvent("Open league batlle", new Dictionary<string, object>());
        }

        /// <summary>
        /// Tab behaviour: every button is enabled, then the chosen one is disabled to mark it as
        /// current; _x must be a valid index into buttons.
        /// </summary>
        public void ButtonSelect(int _x)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].interactable = true;
            }

            buttons[_x].interactable = false;
        }

        /// <summary>
        /// The league panel is always shown; Panel(false) shows the loading image, Panel(true)
        /// shows the content.
        /// </summary>
        public void Panel(bool _open)
        {
            panelLeague.SetActive(true);
            panel.SetActive(_open);
            imgLoad.SetActive(!_open);
        }

        /// <summary>
        /// Rebuilds the ranking list from a response holding id_league and a data array whose rows
        /// carry place, name, ls_info, id and icon. For Type.Player it only clears the list and
        /// returns.
        /// </summary>
        public void SetUI(Type _typeLeader, JsonData jd)
        {
            RemovePanelPlayer();

            if (_typeLeader == Type.Player)
                return;

            // The league id selects the award row in Improvement.jd2 and the league emblem.
            int leag = int.Parse(jd["id_league"].ToString());

            for(int i = 0; i < jd.Count; i++)
            {
                if (_typeLeader == Type.Player)
                {
                    leaguePlayer = leag;
                    NumberLeague(leag);
                }
                else if (_typeLeader == Type.Alliance)
                {
                    leagueAlliance = leag;
                    NumberLeagueAlliance(leag);
                }
            }

            string leagueAward = _typeLeader == Type.Alliance ? "LeagueAlliance_Award" : string.Empty;
            string leagueWin = _typeLeader == Type.Alliance ? "LeagueAlliance_win" : string.Empty;
            string leagueLose = _typeLeader == Type.Alliance ? "LeagueAlliance_lose" : string.Empty;

            // Counts rows for alternating backgrounds: row 0 is black, row 1 gets colorNextPanel,
            // row 2 black again.
            int v1 = 0;

            // Award separators are added just before the row that triggers them: a cup panel
            // before place 1, a regular panel before the row whose place minus one equals
            // LeagueAlliance_win, and an empty panel before the row whose place minus one equals
            // LeagueAlliance_lose. With LeagueAlliance_win at 3, the regular panel goes before
            // place 4, directly after the last winning place.
            for (int i = 0; i < jd["data"].Count; i++)
            {
                if (int.Parse(jd["data"][i]["place"].ToString()) == 1)
                {
                    SetAwardPanel(int.Parse(Improvement.jd2[leagueAward][leag]["win_crypto"].ToString()),
                    int.Parse(Improvement.jd2[leagueAward][leag]["win_gold"].ToString()),
                    true);
                }

                if (int.Parse(jd["data"][i]["place"].ToString()) - 1 == int.Parse(Improvement.jd2[leagueWin].ToString()))
                {
                    SetAwardPanel(int.Parse(Improvement.jd2[leagueAward][leag]["crypto"].ToString()),
                    int.Parse(Improvement.jd2[leagueAward][leag]["gold"].ToString()),
                    false);
                }
                
                if (int.Parse(jd["data"][i]["place"].ToString()) - 1 == int.Parse(Improvement.jd2[leagueLose].ToString()))
                {
                    SetAwardPanel(0, 0, false);
                }

                // Instantiating under parentList appends the row after any separator added in this
                // pass, which keeps the on-screen order.
                GameObject _p = Instantiate(prefabPanel, parentList);
                _p.GetComponent<Leaderboard.PanelRank>().SetData(
                    jd["data"][i]["place"].ToString(),
                    jd["data"][i]["name"].ToString(),
                    jd["data"][i]["ls_info"].ToString(),
                    jd["data"][i]["id"].ToString(),
                    _typeLeader == Type.Alliance ? Alliance.AllianceUI.IconAlliance(jd["data"][i]["icon"].ToString()) : RuntimeResources.IconPlayer("0"),
                    _typeLeader == Type.Alliance ? true : false, 
                    _typeLeader == Type.Shadow ? true : false,
                    "0",
                    v1 % 2 != 0 ? Leaderboard.LeaderboardUI.instance.colorNextPanel : Color.black);
                listPLayer.Add(_p);

                v1++;
            }

            Debug.Log("Когда сделана лига игроков сделать загрузки иконок игроков ");

            // Shows rows shown over the total: lenght 5 with count 7 gives "5 / 7", and lenght 10
            // with count 7 gives "7 / 7".
            textCount.text = (lenght > League.instance.count ? League.instance.count : lenght).ToString() + " / " + League.instance.count;

            // The own row is matched by player id in player and shadow tables and by alliance id
            // in the alliance table.
            for (int i = 0; i < jd["data"].Count; i++)
            {
                if(PlayerSave.GetString("PlayerID") == jd["data"][i]["id"].ToString() && _typeLeader != Type.Alliance)
                {
                    listPLayer[i].GetComponent<Image>().color = colorYourRank;
                }
                else if(Alliance.Alliance.AllianceID == jd["data"][i]["id"].ToString() && _typeLeader == Type.Alliance)
                {
                    listPLayer[i].GetComponent<Image>().color = colorYourRank;
                }
            }

            // The scroll reset runs as a coroutine so it happens after this frame.
            StartCoroutine(Scroll());
        }

        /// <summary>
        /// Maps a league id to a _typeLeague group: 0 gives group 0, 24 gives group 1, and any
        /// other id gives group 2.
        /// </summary>
        private void NumAwardSelect(int _leagueNumber)
        {
            if(_leagueNumber == 0)
            {
                typeLeagueNum = 0;
            }
            else if(_leagueNumber == 24)
            {
                typeLeagueNum = 1;
            }
            else
            {
                typeLeagueNum = 2;
            }
        }
         
        /// <summary>
        /// Shows and credits the player's end-of-league award. The place picks a tier from
        /// _typeLeague and the amounts come from _awardPlayer[_idLeague - 1]. With num {3, 10},
        /// place 2 gets tier one, place 7 tier two, and place 11 tier three with the coin panel
        /// hidden.
        /// </summary>
        public void UpdateLeague(int _idLeague, int place)
        {
            panelAward.SetActive(true);

            int _crypto = 0;
            int _gold = 0;

            NumAwardSelect(_idLeague);
            
            if(place <= _typeLeague[typeLeagueNum].num[0])
            {
                _crypto = _awardPlayer[_idLeague - 1].crypto_1;
                cryptoAward.text = _crypto.ToString();
                _gold = _awardPlayer[_idLeague - 1].gold_1;
                goldAward.text = _gold.ToString();
                panelCoin.SetActive(true);
                labelAward.text = LocalizationManager.GetWord("YouWinLeague") + " " + LocalizationManager.GetWord("LeaguePlayer_" + _idLeague) + Environment.NewLine + LocalizationManager.GetWord("YourPlace") + " " + place.ToString() + Environment.NewLine;
            }
            else if(place > _typeLeague[typeLeagueNum].num[0] && place <= _typeLeague[typeLeagueNum].num[1])
            {
                _crypto = _awardPlayer[_idLeague - 1].crypto_2;
                cryptoAward.text = _crypto.ToString();
                _gold = _awardPlayer[_idLeague - 1].gold_2;
                goldAward.text = _gold.ToString();
                panelCoin.SetActive(true);
                labelAward.text = LocalizationManager.GetWord("YouFinishLeague") + " " + LocalizationManager.GetWord("LeaguePlayer_" + _idLeague) + Environment.NewLine + LocalizationManager.GetWord("YourPlace") + " " + place.ToString() + Environment.NewLine;
            }
            else if(place > _typeLeague[typeLeagueNum].num[1])
            {
                _crypto = _awardPlayer[_idLeague - 1].crypto_3;
                cryptoAward.text = _crypto.ToString();
                _gold = _awardPlayer[_idLeague - 1].gold_3;
                goldAward.text = _gold.ToString();
                panelCoin.SetActive(false);
                labelAward.text = LocalizationManager.GetWord("YouLoseLeague") + " " + LocalizationManager.GetWord("LeaguePlayer_" + _idLeague) + Environment.NewLine + LocalizationManager.GetWord("YourPlace") + " " + place.ToString();
            }

            // Rewards are credited before the league is marked finished and the result saved.
            EncriptValue.AddInt("Crypto", _crypto);
            EncriptValue.AddInt("Gold", _gold);

            League.SetPlayerLeagueFinish();

            // Stores the finished league as its zero-based index, id minus one.
            PlayerSave.SetInt("TypePLNumber", _idLeague - 1);

            PlayerSave.Save(true);
        }


        /// <summary>
        /// Confirms the award popup: starts a connectivity check and waits for its result in
        /// _connect.
        /// </summary>
        public void OkAward()
        {
            CheckInternet.Connect(true);

            StartCoroutine(_connect());
        }

        /// <summary>
        /// Polls CheckInternet.load every frame and stops without doing anything if there is no
        /// connection. Otherwise it refreshes the currency display and, for an alliance member who
        /// has not yet received the alliance award, starts UpdateLeagueAlliance with place_alliance
        /// and finish_league from the static jd.
        /// </summary>
        private IEnumerator _connect()
        {
            while (CheckInternet.load)
            {
                yield return null;
            }

            if (CheckInternet.connect == false)
                yield break;

            UIMenu.GetCrypto();
            UIMenu.GetGold();
            UIMenu.instance.SetCrypto();
            UIMenu.instance.SetGold();

            if (Alliance.Alliance.AllianceID != string.Empty && awardAlliance == 0)
            {
                StartCoroutine(UpdateLeagueAlliance(int.Parse(jd["place_alliance"].ToString()), int.Parse(jd["alliance"]["finish_league"].ToString())));
                // The flag is set right away, before the coroutine's two-second wait ends, so a
                // second confirm cannot start it twice.
                awardAlliance = 1;
            }
        }

        /// <summary>
        /// Adds an award separator to the list and tracks it in listAward so RemovePanelPlayer
        /// destroys it together with the rows.
        /// </summary>
        private void SetAwardPanel(int _crypto, int _gold, bool cup)
        {
            GameObject prefab = Instantiate(prefabAward);
            prefab.transform.SetParent(parentList);
            prefab.GetComponent<PanelPlace>().Set(_crypto, _gold, cup);
            listAward.Add(prefab);
        }


        /// <summary>
        /// Moves the page end forward by max, clamped to the total: lenght 10, max 5 and count 12
        /// give 12, because 15 is not below 12. Only the player table is refetched.
        /// </summary>
        public void Next()
        {
            if (lenght + max < League.instance.count)
            {
                lenght += max;
            }
            else
            {
                lenght = League.instance.count;
            }


            if (_type == Type.Player)
            {
                League.GetPlayer(lenght);
            }
        }

        /// <summary>
        /// Moves the page end back by max but never to zero or below: lenght 12 becomes 7, and
        /// lenght 5 stays 5.
        /// </summary>
        public void Back()
        {
            if (lenght - max <= 0)
            {
                lenght = max;
            }
            else
            {
                lenght -= max;
            }


            if (_type == Type.Player)
            {
                League.GetPlayer(lenght);
            }

        }

        /// <summary>
        /// Destroys every row and separator, then empties both lists so indices start again from
        /// zero on the next rebuild.
        /// </summary>
        public void RemovePanelPlayer()
        {
            for (int i = 0; i < listPLayer.Count; i++)
            {
                Destroy(listPLayer[i]);
            }

            for (int i = 0; i < listAward.Count; i++)
            {
                Destroy(listAward[i]);
            }

            listPLayer.Clear();
            listAward.Clear();
        }


        /// <summary>
        /// Waits for the end of the frame, then snaps the list to the top; a normalized position of
        /// 1 is the top.
        /// </summary>
        private IEnumerator Scroll()
        {
            yield return new WaitForEndOfFrame();

            scrollPanel.verticalNormalizedPosition = 1;
        }

        /// <summary>
        /// Emblems come in groups of five: parentImg selects group num / 5 and childImg position
        /// num % 5, so num 13 shows parentImg[2] and childImg[3]. Values above 24 leave every
        /// emblem hidden. The hide loop indexes childImg by parentImg's length, so childImg must be
        /// at least as long.
        /// </summary>
        private void NumberLeague(int num)
        {
            
            
            for(int i = 0; i < parentImg.Length; i++)
            {
                parentImg[i].SetActive(false);
                childImg[i].SetActive(false);
            }

            textNameLeaguePlayer.text = LocalizationManager.GetWord("LeaguePlayer_" + num);

            if(num <= 4)
            {
                parentImg[0].SetActive(true);
                childImg[num].SetActive(true);
            } 
            else if (num > 4 && num < 10)
            {
                parentImg[1].SetActive(true);
                childImg[num - 5].SetActive(true);
            } 
            else if (num > 9 && num < 15)
            {
                parentImg[2].SetActive(true);
                childImg[num - 10].SetActive(true);
            } 
            else if (num > 14 && num < 20)
            { 
                parentImg[3].SetActive(true);
                childImg[num - 15].SetActive(true);
            }
            else if (num > 19 && num < 25)
            {

                parentImg[4].SetActive(true);
                childImg[num - 20].SetActive(true);
            }
        }

        /// <summary>
        /// One image per alliance league, indexed directly by num.
        /// </summary>
        private void NumberLeagueAlliance(int num)
        {
            for(int i = 0; i < imgAllianceLeague.Length; i++)
            {
                imgAllianceLeague[i].SetActive(false);
            }

            imgAllianceLeague[num].SetActive(true);
            textNameLeagueAlliance.text = LocalizationManager.GetWord("LeagueAlliance_" + num);
        }

        public void OpenLeague()
        {

        }

        /// <summary>
        /// Shows an already formatted time string.
        /// </summary>
        public void SetTimerLeague(string _time)
        {
            textTime.text = _time;
        }

        /// <summary>
        /// After two seconds, for a player in an alliance, handles the last alliance battle result:
        /// "0" means nothing to report, "1" a win and "-1" a loss, and any other value is logged
        /// and treated as a loss. A loss shows zero and hides the coin panel. Afterwards the
        /// profile's Batlle field is reset to "0", the value this method skips.
        /// </summary>
        private IEnumerator BatlleFinish(string value, string beginner, string _percentWin)
        {
            yield return new WaitForSeconds(2f);
            
            if (Alliance.Alliance.AllianceID == string.Empty)
                yield break;

            if (value != "0")
            {
                // Parsed with the invariant culture so a value such as "12.5" is read the same on
                // every device locale.
                float _percent = float.Parse(_percentWin, System.Globalization.CultureInfo.InvariantCulture);

                

                // The cast truncates: a pool of 999 at 33.3 percent gives 332.667, which becomes
                // 332.
                goldBattle = (int)(goldBattleStart * _percent / 100);
                cryptoBattle = (int)(cryptoBattleStart * _percent / 100);

                panelAward.SetActive(true);

                bool win = false;

                if (value == "1")
                {
                    win = true;
                }
                else if (value == "-1")
                {
                    win = false;
                }
                else
                {
                    Debug.LogError("Batlle alliance bad VALUE: " + value);
                }
                
                labelAward.text = win ? LocalizationManager.GetWord("WinBatlleAlliance") : LocalizationManager.GetWord("LoseBatlleAlliance");
                panelCoin.SetActive(win);

                int _crypto = 0;
                int _gold = 0;

                if (win)
                {
                    _crypto = cryptoBattle;
                    _gold = goldBattle;

                    Quest.Set(TypeQuest.Type.WinAlliance, 1);
                }

                cryptoAward.text = _crypto.ToString();
                goldAward.text = _gold.ToString();

                EncriptValue.AddInt("Crypto", _crypto);
                EncriptValue.AddInt("Gold", _gold);

                UIMenu.GetCrypto();
                UIMenu.GetGold();
                UIMenu.instance.SetCrypto();
                UIMenu.instance.SetGold();
                Profile.ProfilePlayer.Set("Batlle", "0");
                PlayerSave.Save(true);
            }
        }

        /// <summary>
        /// After two seconds, shows and credits the alliance league award; place 0 means there is
        /// no result. afterLeague, _idLeague minus one and never below 0, selects the award row and
        /// league name. With LeagueAlliance_win 3 and LeagueAlliance_lose 8, place 2 gets the win
        /// award, place 5 the regular award and place 9 nothing.
        /// </summary>
        private IEnumerator UpdateLeagueAlliance(int place, int _idLeague)
        {
            yield return new WaitForSeconds(2f);

            if (place == 0)
                yield break;
            
            panelAward.SetActive(true);

            int afterLeague = _idLeague > 0 ? _idLeague - 1 : 0;

        

            int cryptos = 0;
            int golds = 0;
            
            if(place <= int.Parse(Improvement.jd2["LeagueAlliance_win"].ToString()))
            {
                cryptos = int.Parse(Improvement.jd2["LeagueAlliance_Award"][afterLeague]["win_crypto"].ToString());
                cryptoAward.text = cryptos.ToString();
                golds = int.Parse(Improvement.jd2["LeagueAlliance_Award"][afterLeague]["win_gold"].ToString());
                goldAward.text = golds.ToString();
                labelAward.text = LocalizationManager.GetWord("YouWinLeagueAlliance") + " " + LocalizationManager.GetWord("LeagueAlliance_" + afterLeague) + Environment.NewLine + LocalizationManager.GetWord("YourPlace") + " " + place.ToString() + Environment.NewLine;
                panelCoin.SetActive(true);
            }
            else if (place > int.Parse(Improvement.jd2["LeagueAlliance_win"].ToString()) && place <= int.Parse(Improvement.jd2["LeagueAlliance_lose"].ToString()))
            {
                cryptos = int.Parse(Improvement.jd2["LeagueAlliance_Award"][afterLeague]["crypto"].ToString());
                cryptoAward.text = cryptos.ToString();
                golds = int.Parse(Improvement.jd2["LeagueAlliance_Award"][afterLeague]["gold"].ToString());
                goldAward.text = golds.ToString();
                labelAward.text = LocalizationManager.GetWord("YouFinishLeagueAlliance") + " " + LocalizationManager.GetWord("LeagueAlliance_" + afterLeague) + Environment.NewLine + LocalizationManager.GetWord("YourPlace") + " " + place.ToString() + Environment.NewLine;
                panelCoin.SetActive(true);
            }
            else if(place > int.Parse(Improvement.jd2["LeagueAlliance_lose"].ToString()))
            {
                cryptos = 0;
                cryptoAward.text = cryptos.ToString();
                golds = 0;
                goldAward.text = golds.ToString();
                labelAward.text = LocalizationManager.GetWord("YouLoseLeagueAlliance") + " " + LocalizationManager.GetWord("LeagueAlliance_" + afterLeague) + Environment.NewLine + LocalizationManager.GetWord("YourPlace") + " " + place.ToString();
                panelCoin.SetActive(false);
            }

            EncriptValue.AddInt("Crypto", cryptos);
            EncriptValue.AddInt("Gold", golds);

            // Clears the stored alliance place and saves the raw league id, not id minus one as
            // UpdateLeague does.
            Profile.ProfilePlayer.Set("PlaceAlliance", "0");
            PlayerSave.SetInt("TypePLNumberAlliance", _idLeague);

            PlayerSave.Save(true);


        }

        /// <summary>
        /// Fills the battle view: names, scores, icons from the alliance_icon asset bundle, and the
        /// member list. The panel is hidden when enemy_id is "0". The bar fill is my / (my +
        /// enemy), so 30 against 10 gives 0.75. The member loop sums every info value into all and
        /// remembers the own row; if the player's id is not found, the first row is used.
        /// </summary>
        public void SetDataBatlle(JsonData jd)
        {
            dataBatlle[0].text = jd["my_name"].ToString();
            dataBatlle[1].text = jd["enemy_name"].ToString();
            dataBatlle[2].text = jd["my_info"].ToString();
            dataBatlle[3].text = jd["enemy_info"].ToString();

            iconAlliance[0].sprite = RuntimeResources.assets["alliance_icon"].LoadAsset<Sprite>(jd["my_icon"].ToString());
            iconAlliance[1].sprite = RuntimeResources.assets["alliance_icon"].LoadAsset<Sprite>(jd["enemy_icon"].ToString());


            idEnemy = jd["enemy_id"].ToString();

            panelBatlle.SetActive(idEnemy == "0" ? false : true);

            int my = int.Parse(jd["my_info"].ToString());
            int enemy = int.Parse(jd["enemy_info"].ToString());

            infoFill.fillAmount = (float)my / (my + enemy);


            float yourKoof = 0;
            float all = 0;
            RemovePanelPlayer();

            int yourNum = 0;
            for (int i = 0; i < jd["my_players"].Count; i++)
            {
                GameObject _p = Instantiate(prefabPanel, parentList);
                _p.GetComponent<Leaderboard.PanelRank>().SetData(
                    jd["my_players"][i]["place"].ToString(),
                    jd["my_players"][i]["name"].ToString(),
                    " +" + jd["my_players"][i]["info"].ToString(),
                    jd["my_players"][i]["id"].ToString(),
                    RuntimeResources.IconPlayer(jd["my_players"][i]["icon_player"].ToString()),
                    false,
                    false,
                    jd["my_players"][i]["status_alliance"].ToString(),
                    i % 2 != 0 ? Leaderboard.LeaderboardUI.instance.colorNextPanel : Color.black);
                
                listPLayer.Add(_p);                

                all = all + float.Parse(jd["my_players"][i]["info"].ToString());

                if (PlayerSave.GetString("PlayerID") == jd["my_players"][i]["id"].ToString())
                {
                    yourNum = i;
                }
            }

            // Own share in percent: 20 of a total of 80 gives 25. An own score of 0 gives 0
            // without dividing.
            yourKoof = float.Parse(jd["my_players"][yourNum]["info"].ToString(), System.Globalization.CultureInfo.InvariantCulture)
                       
                       != 0 ? float.Parse(jd["my_players"][yourNum]["info"].ToString(), System.Globalization.CultureInfo.InvariantCulture) / all * 100 :
                       0;


            yourContribution.text = yourKoof.ToString("F1") + " %";

            // Expected reward is that share of each pool, truncated to an int.
            goldBattle = (int)(goldBattleStart * yourKoof / 100);
            cryptoBattle = (int)(cryptoBattleStart * yourKoof / 100);

            yourAwardGold.text = goldBattle.ToString();
            yourAwardCrypto.text = cryptoBattle.ToString();

            // Every win/lose slot is hidden, then one slot per list_battle entry is shown with its
            // Win child for "1", its Lose child for "-1" and neither otherwise; list_battle must
            // not have more entries than winLose.
            for (int i = 0; i < winLose.Length; i++)
            {
                winLose[i].SetActive(false);
            }

            for (int i = 0; i < jd["list_battle"].Count; i++)
            {
                winLose[i].SetActive(true);
                winLose[i].transform.Find("Win").gameObject.SetActive(jd["list_battle"][i].ToString() == "1" ? true : false);
                winLose[i].transform.Find("Lose").gameObject.SetActive(jd["list_battle"][i].ToString() == "-1" ? true : false);
            }
        }


        /// <summary>
        /// true opens the player's own alliance, false the enemy alliance stored by SetDataBatlle.
        /// </summary>
        public void OpenProfileAlliance(bool myAlliance)
        {
            Alliance.AllianceControll.instance.MoreAlliance(!myAlliance ? idEnemy : Alliance.Alliance.AllianceID, string.Empty);
            Alliance.AllianceUI.instatnce.panelAlliance.SetActive(true);
            Analytics.CustomEvent("Open profile alliance from batlle", new Dictionary<string, object>());
        }
    }
}
