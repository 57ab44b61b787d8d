/*
 * Turns the saved player score into a level on a square-root curve, saves any level-up, pays a
 * coin award once a connection check passes, and updates the level bar, league unlock and a
 * tutorial flag. _Start runs _s, which calls CurrentLevel first because that call fills m,
 * nextLevel and the award amounts that GetLevel, the fill amount and OpenAward then read. The
 * PanelAwardNewLevel save flag holds an unpaid award across sessions until _connect pays it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NetworkAsync.Profile;
using NetworkAsync.League;

public class LvlManager : MonoBehaviour
{
    public static LvlManager instance;
    private int cryptoCoin, goldCoin;

    /// <summary>
    /// Score span of the current level, set by CurrentLevel; at level 0 with index 49 it is 2401.
    /// </summary>
    [HideInInspector]
    public int nextLevel;
    /// <summary>
    /// Score at which the current level starts, set by CurrentLevel; progress inside the level is
    /// score minus m.
    /// </summary>
    [HideInInspector]
    public int m=0;

    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private Text text;
    [SerializeField]
    private Text crypto, gold;

    [SerializeField]
    private GameObject buttonLeague;

   /// <summary>
   /// Level n starts at score (n*index)^2, so with 49 level 1 starts at 2401 and level 2 at 9604.
   /// </summary>
   [SerializeField]
    private int index = 49;

    /// <summary>
    /// Award multiplies the level by this before the square root: level 2 gives sqrt(7000000),
    /// truncated to 2645 crypto.
    /// </summary>
    [SerializeField]
    private int indexCrypto = 3500000;

    /// <summary>
    /// Gold counterpart of indexCrypto: level 2 gives sqrt(600), truncated to 24 gold.
    /// </summary>
    [SerializeField]
    private int indexGold = 300;

    [Tooltip("Open league, join alliance")]
    public int levelToOpenLeague=5;

    private void Awake()
    {
        instance = this;
    }

    public void _Start()
    {
        // Coroutines cannot start on an inactive object, so the refresh is skipped while it is
        // hidden.
        if (gameObject.activeSelf)
        {
            StartCoroutine(_s());
        }
    }

    IEnumerator _s()
    {
        int score = PlayerSave.GetInt("LvlPlayerScore", false);
        int lvl = PlayerSave.GetInt("LevelPlayer", false);
        // Also sets m, nextLevel and the award amounts, which every later step reads.
        int lvlc = CurrentLevel(score);
        if(lvl<lvlc)
        {
            // The flag is saved before the wait and the profile update, so an interrupted session
            // still leaves the award pending.
            PlayerSave.SetInt("PanelAwardNewLevel", 1, false);
            yield return new WaitForSecondsRealtime(1f);
            ProfilePlayer.Set("Level", lvlc.ToString(), string.Empty);
            PlayerSave.SetInt("LevelPlayer", lvlc, false);
            PlayerSave.Save(true);
        }
        // Fires for a fresh level-up and for an award left unpaid earlier; the amounts come from
        // the current level, not the one that set the flag.
        if (PlayerSave.GetInt("PanelAwardNewLevel", false)==1)
        {
            OpenAward(cryptoCoin, goldCoin);
        } 
        GetLevel(lvlc, score);
         // Example: score 10000 is level 2 with m 9604 and nextLevel 12005, so the bar fills to
         // 396/12005, about 0.03.
         UIMenu.instance.imgLevel.fillAmount = ((float)score - m)/ nextLevel;

        // League entry fires once the level reaches the threshold, and the
        // LevelSetToLeague flag stops it repeating.
        if (PlayerSave.GetInt("LevelPlayer", false) >= levelToOpenLeague && PlayerSave.GetInt("LevelSetToLeague", false)== 0)
        {
            yield return new WaitForSecondsRealtime(0.2f);
            League.SetPlayerToLeague();
            PlayerSave.SetInt("LevelSetToLeague", 1, false);
            PlayerSave.Save(true);
            PanelOk.Open(LocalizationManager.GetWord("OpenLeague"));
        }

        buttonLeague.GetComponent<Button>().interactable = PlayerSave.GetInt("LevelPlayer", false) >= levelToOpenLeague;

        if (PlayerSave.GetInt("LvlTut2", false) == 0 && PlayerSave.GetInt("LevelPlayer", false) >= 1)
        {
            ProfilePlayer.Set("Tutorial", "2",string.Empty);
            PlayerSave.SetInt("LvlTut2", 1, true);
        }
    }

    /// <summary>
    /// Uses m and nextLevel from the last CurrentLevel call, so one must come first.
    /// </summary>
    public void GetLevel(int _lvl, int _score)
    {
        
        UIMenu.instance.lvlPlayerText.text =_lvl.ToString();
        UIMenu.instance.poitnLvlPlayerText.text =((float)_score - m) + "/" + nextLevel.ToString();
        Statistic.instance.SetLvl(UIMenu.instance.poitnLvlPlayerText.text, ((float)_score - m) / nextLevel);
    }

    void OpenAward(int _crypto, int _gold)
    {
        CheckInternet.Connect(true);
        StartCoroutine(_connect(_crypto, _gold));
    }

    IEnumerator _connect(int _crypto, int _gold)
    {
        while (CheckInternet.load)
        {
            yield return null;
        }

        if (!CheckInternet.connect)
        {
            // With no connection the flag stays 1, so the next _Start offers the award again.
            yield break;
        }
        panel.SetActive(true);
        crypto.text =_crypto.ToString();
        gold.text = _gold.ToString();
        EncriptValue.AddInt("Crypto", _crypto);
        EncriptValue.AddInt("Gold", _gold);
        UIMenu.GetCrypto();
        UIMenu.GetGold();
        UIMenu.instance.SetCrypto();
        UIMenu.instance.SetGold();
        // The flag is cleared only after the coins are added, so an award is paid once.
        PlayerSave.SetInt("PanelAwardNewLevel", 0, false);
        PlayerSave.Save(true);
    }

    public int GetLvl()
    {
        return PlayerSave.GetInt("LevelPlayer", false);
    }

    /// <summary>
    /// Example: 10000 has root 100, divided by 49 is 2.04, floored to level 2; m is 98^2 = 9604 and
    /// nextLevel 147^2 - 9604 = 12005. A score of 0 gives level 0, m 0 and no coins.
    /// </summary>
    public int CurrentLevel(int value)
    {
        int lvl = 0;
        lvl = (int)Mathf.Floor(Mathf.Sqrt(value) / index);
        Award(lvl);
        m = (int)Mathf.Pow(lvl * index, 2);
        nextLevel = (int)Mathf.Pow(((lvl +1)* index), 2)-m;
        return lvl;
    }

    /// <summary>
    /// Same formula as CurrentLevel without changing m, nextLevel or the award amounts.
    /// </summary>
    public int Level(int value)
    {
        int lvl = 0;
        lvl =(int) Mathf.Floor(Mathf.Sqrt(value) / index);
        return lvl;
    }

    /// <summary>
    /// Lowest score for level value, the inverse of Level: 2 gives (2*49)^2 = 9604.
    /// </summary>
    public int NeedScore(int value)
    {
        int lvl = 0;
        lvl = (int)Mathf.Floor(Mathf.Pow((value * index), 2));
        return lvl;
    }

   void Award(int value)
    {
        cryptoCoin =(int)Mathf.Sqrt(value* indexCrypto);
        goldCoin = (int)Mathf.Sqrt(value * indexGold); 
    }
}
