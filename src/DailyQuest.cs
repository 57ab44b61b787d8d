/*
 * Keeps one daily quest in PlayerSave. NumberDailyQuest holds the chosen index into quests, -2
 * when the quest is finished and the award is waiting, or -1 once the award is taken. _Start
 * receives a day number; a higher day picks a random quest and resets progress. The Set overloads
 * add progress only for the current quest, SetUI draws the matching panels, and Take checks the
 * connection before marking the award taken and opening a free gacha.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class DailyQuest : MonoBehaviour
{
    public static DailyQuest instance;

    [SerializeField]
    private GameObject panel;

    [SerializeField]
    private GameObject panelProgress;
    [SerializeField]
    private GameObject panelAward;

    [SerializeField]
    private Text labelQuest;
    [SerializeField]
    private Text award;

    [SerializeField]
    private Text progressText;
    [SerializeField]
    private Image progressImg;

    [SerializeField]
    private Text timerText;


    [Space(15)]
    [Header("Quest")]

    public Quest[] quests;
    [Serializable]
    public class Quest 
    {
        [Tooltip("For display view true description")]
        public TypeQuest typeQuest;

        [Tooltip("Description quest")]
        public string name;

        public int valueToEnd;

        public enum TypeQuest
        {
            Find,
            Destroy,
            Hacking
        }
    }

    private void Awake()
    {
        instance = this;
    }

    public void _Start(string value)
    {
        panel.SetActive(false);
        int valueInt = int.Parse(value, CultureInfo.InvariantCulture);
        // A day value of 0 or 1 resets the stored day. For example, with stored day 5 and value 1,
        // it is reset to 0, then 0 < 1 picks a new quest.
        if (valueInt == 0 || valueInt == 1)
        {
            PlayerSave.SetInt("DailyQuestDay", 0);
        }

        if (PlayerSave.GetInt("DailyQuestDay") < valueInt)
        {
            // Random.Range with int bounds excludes the upper bound, so the index falls in 0 to
            // quests.Length - 1.
            PlayerSave.SetInt("NumberDailyQuest", UnityEngine.Random.Range(0, quests.Length));
            PlayerSave.SetInt("DailyQuestProgress", 0);
            PlayerSave.SetInt("DailyQuestDay", valueInt);
            PlayerSave.Save();
        }

        // Completion is checked only here. The finished index is kept in NumberDailyQuestBuffer
        // and the state becomes -2, which SetUI shows as the award panel.
        if (PlayerSave.GetInt("NumberDailyQuest") >= 0 && PlayerSave.GetInt("DailyQuestProgress") >= quests[PlayerSave.GetInt("NumberDailyQuest")].valueToEnd)
        {
            Analytics.CustomEvent("Daily quest: Finish", new Dictionary<string, object>());
            PlayerSave.SetInt("NumberDailyQuestBuffer", PlayerSave.GetInt("NumberDailyQuest"));
            PlayerSave.SetInt("NumberDailyQuest", -2);
        }
    }


    public void SetTimer(string text) 
    {
        timerText.text = text;
    }

    public void SetUI() 
    {
        // The panel is hidden only after the award is taken (-1); the progress panel is hidden in
        // both the -1 and -2 states.
        panel.SetActive(PlayerSave.GetInt("NumberDailyQuest") != -1);
        panelProgress.SetActive(PlayerSave.GetInt("NumberDailyQuest") != -1 && PlayerSave.GetInt("NumberDailyQuest") != -2);
        panelAward.SetActive(PlayerSave.GetInt("NumberDailyQuest") == -2);

        int numQuest = PlayerSave.GetInt("NumberDailyQuest");

        if (numQuest >= 0)
        {
            // Combines a localized word for the quest type, the target count and a localized word
            // keyed by the quest index.
            labelQuest.text = LocalizationManager.GetWord("DailyQuest_" + quests[numQuest].typeQuest) + " " + quests[numQuest].valueToEnd + " " + LocalizationManager.GetWord("DailyQuest_" + numQuest);
            progressText.text = PlayerSave.GetInt("DailyQuestProgress").ToString() + "/" + quests[numQuest].valueToEnd.ToString();
            // The float cast avoids integer division; for example, progress 3 with target 10 gives
            // 0.3.
            progressImg.fillAmount = (float)PlayerSave.GetInt("DailyQuestProgress") / quests[numQuest].valueToEnd;
        }
    }
    
    public static void Set(int value) 
    {
        // Progress is counted only when the given index is the active quest; a finished quest (-2)
        // or a taken one (-1) never matches a real index.
        if (value == PlayerSave.GetInt("NumberDailyQuest"))
        {
            PlayerSave.SetInt("DailyQuestProgress", PlayerSave.GetInt("DailyQuestProgress") + 1);
        }
    }

    public static void Set(int numQuest, int value)
    {
        if (numQuest == PlayerSave.GetInt("NumberDailyQuest"))
        {
            PlayerSave.SetInt("DailyQuestProgress", PlayerSave.GetInt("DailyQuestProgress") + value);
        }
    }

    public void SetQUs() 
    {
        // Adds one progress step, counted only when quest index 9 is the active one.
        Set(9);
    }

    public void Take() 
    {
        CheckInternet.Connect(true);
        StartCoroutine(_connect());
    }

    IEnumerator _connect() 
    {
        // Waits one frame at a time until the connection check finishes. Without a connection, the
        // award is left untaken.
        while (CheckInternet.load) 
        {
            yield return null;
        }
        if (!CheckInternet.connect) 
        {
            yield break;
        }

        Analytics.CustomEvent("Daily quest: Take award", new Dictionary<string, object>());

        PlayerSave.SetInt("NumberDailyQuest", -1);
        SetUI();
        GatchaController.instance.OpenFree(1);
        PlayerSave.SetInt("NumberDailyQuestBuffer", -1);
        PlayerSave.Save();
    }
}
