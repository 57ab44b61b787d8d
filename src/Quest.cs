/*
 * Keeps three quest slots filled from the serialized listQuest and shows them as panels. All slot
 * state lives in PlayerSave. QuestListDraw_N holds the listQuest index shown in slot N, or -1 when
 * the slot is empty. QuestValueToGo_N holds that slot's progress, and setting QuestIndexArray plus
 * a quest index to -1 retires that quest from future draws. Open refills empty slots through
 * CreateQuest, SetArray and IndexQuest, then rebuilds one QuestPanel per slot. Gameplay code
 * raises progress through the static Set and Reset, and DestroyQuest clears a finished slot and
 * reopens the list so the slot is refilled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using TutorialGame;

public class Quest : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. The static Set and Reset reach listQuest through it, so they need this
    /// component to have woken first.
    /// </summary>
    public static Quest instance;

    [SerializeField] GameObject panel;
    [SerializeField] GameObject imgNew;
    GameObject prefab;
    [SerializeField] Transform[] parentPanel;

    /// <summary>
    /// Panels built by Open, one per slot and in slot order, so objQuest[a] always matches slot a.
    /// </summary>
    List<QuestPanel> objQuest = new List<QuestPanel>();
    public List<TypeQuest> listQuest = new List<TypeQuest>();
    /// <summary>
    /// Pool of listQuest indices that CreateQuest draws from. SetArray rebuilds it on every refill.
    /// </summary>
    List<int> listNumber = new List<int>();
    void Awake()
    {
        instance = this;
    }

    public void OpenQuest()
    {
        panel.SetActive(true);
        Open();
    }

    void Start()
    {
        if (prefab == null)
        {
            prefab = (GameObject)Resources.Load("UI/QuestPanel");
        }

        // Shows the new badge at startup if any filled slot already has progress at or above its
        // target, e.g. a target of 5 with saved progress 5.
        for (int a = 0; a < 3; a++)
        {
            if (PlayerSave.GetInt("QuestListDraw_" + a, false) != -1)
            {
                if (listQuest[PlayerSave.GetInt("QuestListDraw_" + a, false)].target <= PlayerSave.GetInt("QuestValueToGo_" + a, false))
                {
                    SetImgNew(0);
                }
            }
        }

        GetImgNew();
    }

    public void Open()
    {
        // Empty slots are filled first so the panels built below already show the new assignments.
        CreateQuest();
        // Destroys the previous panels so repeated opens don't stack copies under parentPanel.
        ClearObj();

        for (int a = 0; a < 3; a++)
        {
            int value = PlayerSave.GetInt("QuestListDraw_" + a, false);

            GameObject obj = Instantiate(prefab, parentPanel[a]);
            // The panel is added before the empty check, so an empty slot still gets a hidden
            // panel and indices stay aligned with slots.
            objQuest.Add(obj.GetComponent<QuestPanel>());
            if (value == -1)
            {
                obj.SetActive(false);
                continue;
            }
            // Enum values are passed as ints. QuestPanel.Set uses the quest type for its
            // localization key and layout, and uses the award type to pick the award icon.
            objQuest[a].Set(
                (int)listQuest[value]._type,
                listQuest[value].target,
                PlayerSave.GetInt("QuestValueToGo_" + a, false),
                (int)listQuest[value]._typeAward,
                listQuest[value].award);
        }

        // Opening the list counts as seeing it, so the badge is cleared; -1 hides it.
        SetImgNew(-1);

        Analytics.CustomEvent("Quest: Open", new Dictionary<string, object>());
    }

    void CreateQuest()
    {
        // Runs on the first launch only. All three slots start empty, and SubscrideVk quests are
        // retired up front when the system language is not Russian, so they can never be drawn.
        if (PlayerSave.GetInt("QuestStartGame", false) == 0)
        {
            for (int a = 0; a < 3; a++)
            {
                PlayerSave.SetInt("QuestListDraw_" + a, -1, false);
            }

            for (int a = 0; a < listQuest.Count; a++)
            {
                if (Application.systemLanguage.ToString() != "Russian")
                {
                    if (listQuest[a]._type == TypeQuest.Type.SubscrideVk)
                    {
                        PlayerSave.SetInt("QuestIndexArray" + a, -1, false);
                    }
                }
            }

            PlayerSave.SetInt("QuestStartGame", 1, false);
        }


        // The refill runs only when at least one slot is empty; filled slots keep their quest and
        // progress.
        if ((PlayerSave.GetInt("QuestListDraw_0", false) == -1)
            || (PlayerSave.GetInt("QuestListDraw_1", false) == -1)
            || (PlayerSave.GetInt("QuestListDraw_2", false) == -1))
        {
            print("Create quest");

            listNumber.Clear();
            SetArray();

            for (int a = 0; a < 3; a++)
            {
                // Filling stops once the pool runs dry, which leaves the remaining slots at -1
                // with hidden panels.
                if (PlayerSave.GetInt("QuestListDraw_" + a, false) == -1 && listNumber.Count > 0)
                {
                    PlayerSave.SetInt("QuestListDraw_" + a, IndexQuest(), false);

                    // The drawn quest is retired at once, so it is left out of every later pool
                    // and can't return or appear in two slots.
                    PlayerSave.SetInt("QuestIndexArray"
                                      + PlayerSave.GetInt("QuestListDraw_" + a, false),
                                      -1, false);
                }
            }

            // New quests were assigned, so the badge is shown.
            SetImgNew(0);

            PlayerSave.Save(true);
        }
    }

    /// <summary>
    /// Builds the draw pool tier by tier over categories 0 to 4, skipping retired quests. A tier is
    /// scanned only when the tier before it has fewer than three drawable quests. Example: two left
    /// in category 0 and four in category 1 give a six-entry pool, and category 2 is never read.
    /// The draw is uniform over the whole pool, so tiers decide what is offered, not the order of
    /// picks.
    /// </summary>
    void SetArray()
    {
        List<int> category1 = new List<int>();
        List<int> category2 = new List<int>();
        List<int> category3 = new List<int>();
        List<int> category4 = new List<int>();
        List<int> category5 = new List<int>();

        for (int a = 0; a < listQuest.Count; a++)
        {
            if (listQuest[a].category == 0 && PlayerSave.GetInt("QuestIndexArray" + a, false) != -1)
            {
                category1.Add(a);
            }
        }

        if (category1.Count < 3)
        {
            for (int a = 0; a < listQuest.Count; a++)
            {
                if (listQuest[a].category == 1 && PlayerSave.GetInt("QuestIndexArray" + a, false) != -1)
                {
                    category2.Add(a);
                }
            }

            if (category2.Count < 3)
            {
                for (int a = 0; a < listQuest.Count; a++)
                {
                    if (listQuest[a].category == 2 && PlayerSave.GetInt("QuestIndexArray" + a, false) != -1)
                    {
                        category3.Add(a);
                    }
                }

                if (category3.Count < 3)
                {
                    for (int a = 0; a < listQuest.Count; a++)
                    {
                        if (listQuest[a].category == 3 && PlayerSave.GetInt("QuestIndexArray" + a, false) != -1)
                        {
                            category4.Add(a);
                        }
                    }

                    if (category4.Count < 3)
                    {
                        for (int a = 0; a < listQuest.Count; a++)
                        {
                            if (listQuest[a].category == 4 && PlayerSave.GetInt("QuestIndexArray" + a, false) != -1)
                            {
                                category5.Add(a);
                            }
                        }
                    }
                }
            }
        }


        foreach (int a in category1)
        {
            listNumber.Add(a);
        }
        foreach (int a in category2)
        {
            listNumber.Add(a);
        }
        foreach (int a in category3)
        {
            listNumber.Add(a);
        }
        foreach (int a in category4)
        {
            listNumber.Add(a);
        }
        foreach (int a in category5)
        {
            listNumber.Add(a);
        }
    }

    /// <summary>
    /// Picks a uniform random entry and removes it, so calls within one refill never repeat a
    /// quest. The int Random.Range excludes its upper bound, so q is always a valid index, but the
    /// caller must make sure the pool is not empty.
    /// </summary>
    int IndexQuest()
    {
        int q = Random.Range(0, listNumber.Count);
        int massiveNumber = listNumber[q];

        listNumber.RemoveAt(q);

        return massiveNumber;
    }

    /// <summary>
    /// Clears every slot whose quest has this type, not just one. Each such quest is retired, its
    /// slot emptied, its progress zeroed and its panel destroyed. The final Open then refills the
    /// empty slots and rebuilds all panels.
    /// </summary>
    public void DestroyQuest(TypeQuest.Type _type)
    {
        for (int a = 0; a < 3; a++)
        {
            if (PlayerSave.GetInt("QuestListDraw_" + a, false) != -1 && _type == instance.listQuest[PlayerSave.GetInt("QuestListDraw_" + a, false)]._type)
            {
                Analytics.CustomEvent("Quest: Succesful type " + instance.listQuest[PlayerSave.GetInt("QuestListDraw_" + a, false)]._type, new Dictionary<string, object>());
                Analytics.CustomEvent("Quest: Succesful category " + instance.listQuest[PlayerSave.GetInt("QuestListDraw_" + a, false)].category, new Dictionary<string, object>());

                PlayerSave.SetInt("QuestIndexArray" + PlayerSave.GetInt("QuestListDraw_" + a, false), -1, false);
                PlayerSave.SetInt("QuestListDraw_" + a, -1, false);
                PlayerSave.SetInt("QuestValueToGo_" + a, 0, false);
                ClearObj(a);
            }
        }

        Open();
    }

    /// <summary>
    /// Adds value to the progress of each slot whose quest matches the type; nothing counts while
    /// Tutorial.Check is true. Progress is not capped at the target and is not saved here, so
    /// callers save afterwards. Example: a DeadEnemy slot at 2 becomes 5 after Set(DeadEnemy, 3).
    /// </summary>
    public static void Set(TypeQuest.Type _type, int value = 1)
    {
        if (!Tutorial.Check())
        {
            if (PlayerSave.GetInt("QuestListDraw_0", false) != -1 && _type == instance.listQuest[PlayerSave.GetInt("QuestListDraw_0", false)]._type)
            {
                PlayerSave.SetInt("QuestValueToGo_0", PlayerSave.GetInt("QuestValueToGo_0", false) + value, false);
            }

            if (PlayerSave.GetInt("QuestListDraw_1", false) != -1 && _type == instance.listQuest[PlayerSave.GetInt("QuestListDraw_1", false)]._type)
            {
                PlayerSave.SetInt("QuestValueToGo_1", PlayerSave.GetInt("QuestValueToGo_1", false) + value, false);
            }

            if (PlayerSave.GetInt("QuestListDraw_2", false) != -1 && _type == instance.listQuest[PlayerSave.GetInt("QuestListDraw_2", false)]._type)
            {
                PlayerSave.SetInt("QuestValueToGo_2", PlayerSave.GetInt("QuestValueToGo_2", false) + value, false);
            }
        }
    }

    /// <summary>
    /// Overwrites progress in matching slots with value, which defaults to 0. Unlike Set, it also
    /// applies during the tutorial.
    /// </summary>
    public static void Reset(TypeQuest.Type _type, int value = 0)
    {
        if (PlayerSave.GetInt("QuestListDraw_0", false) != -1 && _type == instance.listQuest[PlayerSave.GetInt("QuestListDraw_0", false)]._type)
        {
            PlayerSave.SetInt("QuestValueToGo_0", value, false);
        }

        if (PlayerSave.GetInt("QuestListDraw_1", false) != -1 && _type == instance.listQuest[PlayerSave.GetInt("QuestListDraw_1", false)]._type)
        {
            PlayerSave.SetInt("QuestValueToGo_1", value, false);
        }

        if (PlayerSave.GetInt("QuestListDraw_2", false) != -1 && _type == instance.listQuest[PlayerSave.GetInt("QuestListDraw_2", false)]._type)
        {
            PlayerSave.SetInt("QuestValueToGo_2", value, false);
        }
    }

    void ClearObj()
    {
        for (int a = 0; a < objQuest.Count; a++)
        {
            Destroy(objQuest[a].gameObject);
        }

        objQuest.Clear();
    }
    /// <summary>
    /// Destroys only the slot's panel object. The list entry stays until the next full ClearObj.
    /// </summary>
    void ClearObj(int value)
    {
        Destroy(objQuest[value].gameObject);
    }

    /// <summary>
    /// Forwards value to the static Set as StealthLevel progress.
    /// </summary>
    public void SetQ(int value)
    {
        Set(TypeQuest.Type.StealthLevel, value);
    }

    /// <summary>
    /// The badge flag is stored as 0 to show and any other value to hide, then applied at once.
    /// </summary>
    public void SetImgNew(int value)
    {
        PlayerSave.SetInt("ImgNewQuest", value, false);
        GetImgNew();
    }
    /// <summary>
    /// Applies the saved badge flag to imgNew.
    /// </summary>
    public void GetImgNew()
    {
        int _int = PlayerSave.GetInt("ImgNewQuest", false);
        if (_int == 0)
        {
            imgNew.SetActive(true);
        }
        else
        {
            imgNew.SetActive(false);
        }
    }
}
