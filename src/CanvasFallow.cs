/*
 * Places UI widgets on this canvas that follow scene objects. Each Create method loads a prefab
 * from Resources, parents it under this RectTransform, gives its FallowImg a target and records
 * it. The matching Destroy method finds the widget again by that target and then closes or
 * destroys it. Arrows, hacking timers and alarm arrows are kept once per target in parallel lists.
 * The invisibility, overheat, finish and server-hacking panels are single fields that are reused
 * while they exist. FinishHacking ends a server or console hack, either paying out through a timed
 * coroutine or showing the failure panel with a retry button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Modifiers;

public class CanvasFallow : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recent instance, and callers such as ConsoleCamera and
    /// ControlConsole reach the canvas through it.
    /// </summary>
    public static CanvasFallow instance;
    private List<GameObject> listObjs = new List<GameObject>();
    /// <summary>
    /// Holds the followed target objects, not the arrows themselves: entry i is the target of the
    /// arrow at index i of listArrow2, so both lists must be added to and removed from together.
    /// </summary>
    private List<GameObject> listArrow = new List<GameObject>();
    private List<GameObject> listArrow2 = new List<GameObject>();
    private List<GameObject> listItemButton = new List<GameObject>();
    private List<GameObject> listFindPC = new List<GameObject>();
    /// <summary>
    /// timerPanel and timerPanelTarget are parallel, so index i of each describes the same hacking
    /// timer; CreateHacking finds a panel by looking its target up in timerPanelTarget.
    /// </summary>
    private List<HackingDraw> timerPanel = new List<HackingDraw>();
    private List<GameObject> timerPanelTarget = new List<GameObject>();
    /// <summary>
    /// Parallel to arrowAlarmTarget in the same way, with index i of each describing one alarm
    /// arrow and its target.
    /// </summary>
    private List<ArrowAlarm> arrowAlarm = new List<ArrowAlarm>();
    private List<Transform> arrowAlarmTarget = new List<Transform>();
    private GameObject invisiblePanel;
    private GameObject finishButton;
    private GameObject hackingServer;
    private GameObject overheat;

    private HackingDraw hackingDraw;
    private HackingDraw invisibleDraw;
    /// <summary>
    /// Normalized progress of the server panel, written by CreateHackingServer and read back
    /// through ReturnValue.
    /// </summary>
    private float valueDelta;
    [SerializeField] private GameObject arrowAlarmPrefab;
    public Sprite[] _imageScan;

    void Awake()
    {
        instance = this;
    }

    public void PlayButton()
    {
    }


    /// <summary>
    /// Destroys every tracked UI object still alive and empties all per-target lists; the null
    /// checks skip objects Unity has already destroyed elsewhere. The single-instance panel fields
    /// are not touched here.
    /// </summary>
    public void _Start()
    {
        for (int i = 0; i < listObjs.Count; i++)
        {
            if (listObjs[i] != null)
            { 
                Destroy(listObjs[i]);
            }
        }
        listObjs.Clear();

        // Only cleared, because it holds the followed targets; their arrow objects are destroyed
        // through listArrow2 just below.
        listArrow.Clear();

        for (int i = 0; i < listArrow2.Count; i++)
        {
            if (listArrow2[i] != null)
                Destroy(listArrow2[i]);
        }
        listArrow2.Clear();

        for (int i = 0; i < listItemButton.Count; i++)
        {
            if (listItemButton[i] != null)
                Destroy(listItemButton[i]);
        }
        listItemButton.Clear();

        for (int i = 0; i < listFindPC.Count; i++)
        {
            if (listFindPC[i] != null)
                Destroy(listFindPC[i]);
        }
        listFindPC.Clear();

        for (int i = 0; i < timerPanel.Count; i++)
        {
            if (timerPanel[i] != null)
                Destroy(timerPanel[i].gameObject);
        }
        timerPanel.Clear();

        // These targets are scene objects rather than UI, so they are only forgotten, not
        // destroyed.
        timerPanelTarget.Clear();

        for (int i = 0; i < arrowAlarm.Count; i++)
        {
            if (arrowAlarm[i] != null)
                Destroy(arrowAlarm[i].gameObject);
        }
        arrowAlarm.Clear();

        arrowAlarmTarget.Clear();
    }

    

    /// <summary>
    /// Destroys every FallowImg child, including children not held in any list, and then resets the
    /// lists through _Start.
    /// </summary>
    public void ClearCanvas()
    {
        FallowImg[] list = GetComponentsInChildren<FallowImg>();
        for (int i = 0; i < list.Length; i++)
        {
            Destroy(list[i].gameObject);
        }
        _Start();
    }
    
    /// <summary>
    /// There is no check for an existing panel on the same target, so repeated calls add further
    /// panels.
    /// </summary>
    public void CreatePanel(Transform target)
    {
        GameObject obj = Instantiate(Resources.Load("UI/PanelSelectAction"), Vector3.zero, Quaternion.identity) as GameObject;
        obj.transform.SetParent(GetComponent<RectTransform>());
        obj.GetComponent<FallowImg>().target = target;
        listObjs.Add(obj);
    }

    /// <summary>
    /// The panel is closed through AnimationMenu rather than Destroy, and its entry leaves the list
    /// at once.
    /// </summary>
    public void DestroyPanel(Transform target)
    {
        for (int i = 0; i < listObjs.Count; i++)
        {
            if (listObjs[i].GetComponent<FallowImg>().target == target)
            {
                listObjs[i].GetComponent<AnimationMenu>().Close();
                listObjs.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// The lookup compares target GameObjects because listArrow stores targets, so each target gets
    /// at most one arrow.
    /// </summary>
    public void CreateArrow(Transform target, FallowImg.TypeImg _type)
    {
        int id = listArrow.IndexOf(target.gameObject);

        if (id == -1)
        {
            Create(target, _type);
        }
    }
    
    /// <summary>
    /// Enemy and Server arrows also get a map avatar of the matching type, which DestroyArrow
    /// removes again.
    /// </summary>
    private void Create(Transform target, FallowImg.TypeImg _type)
    {
        GameObject obj = Instantiate(Resources.Load("UI/FallowArrow"), Vector3.zero, Quaternion.identity) as GameObject;
        obj.transform.SetParent(GetComponent<RectTransform>());
        obj.GetComponent<FallowImg>().SetTarget(target, _type);
        // The target is read back from FallowImg after SetTarget, so the stored key is the object
        // the arrow actually follows.
        listArrow.Add(obj.GetComponent<FallowImg>().target.gameObject);        
        listArrow2.Add(obj);

        if(_type == FallowImg.TypeImg.Enemy)
        {
            MapController.instance.CreateAvatar(MapController.Type.Enemy, target);
        }

        if (_type == FallowImg.TypeImg.Server)
        {
            MapController.instance.CreateAvatar(MapController.Type.Target, target);
        }
    }

    /// <summary>
    /// Removes the arrow at the matching index from both lists together with its map avatar.
    /// Separately, when a drone exists and is of loot type, the target is passed to RemoveTarget on
    /// a new DroneAbility.
    /// </summary>
    public void DestroyArrow(Transform target)
    {
        for (int i = 0; i < listArrow.Count; i++)
        {
            if (listArrow[i] != null && listArrow[i].transform == target)
            {
                Destroy(listArrow2[i]);
                listArrow2.RemoveAt(i);
                listArrow.RemoveAt(i);
                MapController.instance.DestroyAvatar(target);
            }
        }

        if (DroneController.instance != null && DroneController.instance._type == DroneController.Type.loot)
        {
            DroneAbility abillity = new DroneAbility();
            abillity.RemoveTarget(target);
        }
    }

    /// <summary>
    /// Opens a follow button bound to a HackingObj. CreateButtonItem does the same but binds an
    /// ItemFind and spawns at the origin. Both share listItemButton, so DestroyButton and
    /// DestroyButtonItem each close whichever button follows the target.
    /// </summary>
    public void CreateButton(Transform target, HackingObj _hacking)
    {
        GameObject obj = Instantiate(Resources.Load("UI/ButtonItem")) as GameObject;
        obj.transform.SetParent(GetComponent<RectTransform>());
        obj.GetComponent<FallowImg>().target = target;
        obj.GetComponent<ButtonItem>().hackingObj = _hacking;
        listItemButton.Add(obj);
        AudioManager.Play("PanelOpen");
    }

    public void DestroyButton(Transform target)
    {
        for (int i = 0; i < listItemButton.Count; i++)
        {
            if (listItemButton[i].GetComponent<FallowImg>().target == target)
            {
                listItemButton[i].GetComponent<AnimationMenu>().Close();
                listItemButton.RemoveAt(i);
            }
        }
    }
    
    public void CreateButtonItem(Transform target, ItemFind _itemFind)
    {
        GameObject obj = Instantiate(Resources.Load("UI/ButtonItem"), Vector3.zero, Quaternion.identity) as GameObject;
        obj.transform.SetParent(GetComponent<RectTransform>());
        obj.GetComponent<FallowImg>().target = target;
        obj.GetComponent<ButtonItem>().itemFind = _itemFind;
        listItemButton.Add(obj);
        AudioManager.Play("PanelOpen");
    }

    public void DestroyButtonItem(Transform target)
    {
        for (int i = 0; i < listItemButton.Count; i++)
        {
            if(listItemButton[i].GetComponent<FallowImg>().target == target)
            {
                listItemButton[i].GetComponent<AnimationMenu>().Close();
                listItemButton.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// The first call for a target only spawns the timer panel with the given offset. Later calls
    /// redraw it with startTime as the full time and timer as what remains. ConsoleCamera calls
    /// this every frame while a hack runs.
    /// </summary>
    public void CreateHacking(Transform target, float startTime, float timer, string nameHacking, float offeset)
    {
        if(timerPanelTarget.IndexOf(target.gameObject) == -1)
        {
            GameObject obj = Instantiate(Resources.Load("UI/PanelHacking"), Vector3.zero, Quaternion.identity) as GameObject;
            obj.transform.SetParent(GetComponent<RectTransform>());
            obj.GetComponent<FallowImg>().target = target;
            obj.GetComponent<FallowImg>().offset = offeset;
            timerPanel.Add(obj.GetComponent<HackingDraw>());
            timerPanelTarget.Add(target.gameObject);
        }
        else
        {
            timerPanel[timerPanelTarget.IndexOf(target.gameObject)].Draw(startTime, timer, nameHacking, false);
        }
    }

    /// <summary>
    /// Closes the panel through CloseDestroy and drops the entries at index i from both parallel
    /// lists.
    /// </summary>
    public void DestroyHacking(Transform target)
    {
        for (int i = 0; i < timerPanelTarget.Count; i++)
        {
            if (timerPanelTarget[i] != null && timerPanelTarget[i].transform == target)
            {
                timerPanel[i].gameObject.GetComponent<AnimationMenu>().CloseDestroy();
                timerPanel.RemoveAt(i);
                timerPanelTarget.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// A new alarm is spawned from the serialized prefab directly under this transform. For a known
    /// target, only its timer is refreshed through the one-argument Set.
    /// </summary>
    public void CreateArrowAlarm(Transform target, float timer, float start)
    {
        if(arrowAlarmTarget.IndexOf(target) == -1)
        {
            var obj = Instantiate(arrowAlarmPrefab, transform);
            obj.GetComponent<ArrowAlarm>().Set(target, timer, start);
            arrowAlarm.Add(obj.GetComponent<ArrowAlarm>());
            arrowAlarmTarget.Add(target);
        }
        else
        {
            arrowAlarm[arrowAlarmTarget.IndexOf(target)].Set(timer);
        }
    }

    /// <summary>
    /// Entries whose target has already been destroyed are dropped from both lists without
    /// destroying their arrow object.
    /// </summary>
    public void DestroyArrowAlarm(Transform target)
    {
        for (int i = 0; i < arrowAlarmTarget.Count; i++)
        {
            if (arrowAlarmTarget[i] != null)
            {
                if (arrowAlarmTarget[i].transform == target)
                {
                    Destroy(arrowAlarm[i].gameObject);
                    arrowAlarm.RemoveAt(i);
                    arrowAlarmTarget.RemoveAt(i);
                }
            }
            else
            {
                arrowAlarm.RemoveAt(i);
                arrowAlarmTarget.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// One shared panel serves every call: its target and offset come from the first call only, and
    /// each call redraws it, passing alpha through to Draw.
    /// </summary>
    public void CreateInvisible(Transform target, float startTime, float timer, string nameHacking, float offeset, bool alpha)
    {
        if(invisiblePanel == null)
        {
            invisiblePanel = Instantiate(Resources.Load("UI/PanelHacking"), Vector3.zero, Quaternion.identity) as GameObject;
            invisiblePanel.transform.SetParent(GetComponent<RectTransform>());
            invisiblePanel.GetComponent<FallowImg>().target = target;
            invisiblePanel.GetComponent<FallowImg>().offset = offeset;
            invisibleDraw = invisiblePanel.GetComponent<HackingDraw>();
        }
        invisibleDraw.Draw(startTime, timer, nameHacking, alpha);
    }

    /// <summary>
    /// invisiblePanel is not cleared here; CreateInvisible makes a new panel only once Unity
    /// reports the destroyed object as null.
    /// </summary>
    public void DestroyInvisible()
    {
        if(invisiblePanel != null)
        {
            invisiblePanel.GetComponent<AnimationMenu>().Close();
        }
    }

    /// <summary>
    /// At most one overheat panel exists at a time. It destroys itself after 2 seconds, after which
    /// overheat compares equal to null and a new one can be made.
    /// </summary>
    public void CreateOverhat(Transform target)
    {
        if(overheat == null)
        {
            overheat = Instantiate(Resources.Load("UI/PanelOverheat"), Vector3.zero, Quaternion.identity) as GameObject;
            overheat.transform.SetParent(GetComponent<RectTransform>());
            overheat.GetComponent<FallowImg>().target = target;
            Destroy(overheat, 2);
        }
    }

    public void DestroyOverhat()
    {
        if(overheat != null)
        {
            Destroy(overheat);
        }
    }

    /// <summary>
    /// The click listener calling Teleport.instance.Finish is added once, when the button is
    /// created.
    /// </summary>
    public void CreateFinishButton(Transform target)
    {
        if(finishButton == null)
        {
            finishButton = Instantiate(Resources.Load("UI/ButtonFinish"), Vector3.zero, Quaternion.identity) as GameObject;
            finishButton.transform.SetParent(GetComponent<RectTransform>());
            finishButton.GetComponent<FallowImg>().target = target;
            finishButton.GetComponent<Button>().onClick.AddListener(Teleport.instance.Finish);
        }
    }

    public void DestroyFinishButton()
    {
        if(finishButton != null)
        {
            finishButton.GetComponent<AnimationMenu>().Close();
        }
    }

    /// <summary>
    /// The Hacking sound starts only when the panel is first made. Example: with Min 0, Max 100 and
    /// the bar at 25, valueDelta becomes 0.25. It is computed before DrawServer, so it reflects the
    /// bar as left by the previous call.
    /// </summary>
    public void CreateHackingServer(Transform target, float value, float percent, string nameHacking, float offset)
    {
        if(hackingServer == null)
        {
            AudioManager.Play("Hacking");
            hackingServer = Instantiate(Resources.Load("UI/PanelHackingServer"), Vector3.zero, Quaternion.identity) as GameObject;
            hackingServer.transform.SetParent(GetComponent<RectTransform>());
            hackingServer.GetComponent<FallowImg>().target = target;
            hackingServer.GetComponent<FallowImg>().offset = offset;
            hackingDraw = hackingServer.GetComponent<HackingDraw>();
        }
        valueDelta = (hackingDraw.Value() - hackingDraw.Min()) / (hackingDraw.Max() - hackingDraw.Min());
        hackingDraw.DrawServer(value, percent, nameHacking);
    }

    public float ReturnValue()
    {
        return valueDelta;
    }

    /// <summary>
    /// Does nothing if the server panel is gone. With _open false, a source gets scores, quest
    /// progress and the OpenServer rewards. With _open true, the failure panel shows _gold as the
    /// price and its button is wired to the source's Repeat. If _openRepeat is false, the failure
    /// panel is closed at the end, whichever branch ran.
    /// </summary>
    public void FinishHacking(int _gold, bool _open, bool _openRepeat, int _crypto, int _info, ServerEnemy server = null, ControlConsole console = null)
    {
        if(hackingServer == null)
            return;

        AudioManager.Stop("Hacking");
        GameObject panelFalse = hackingServer.transform.Find("PanelFalse").gameObject;
        if (!_open)
        {
            // While the failure panel is showing, a call with _open false, as Repeat makes, pays
            // nothing and only closes that panel below.
            if (!panelFalse.activeSelf)
            {
                if (server != null)
                {
                    ScoreLevel.SetShadowScore(ScoreLevel.TypeShadowScore.HackingServer, false);
                    ScoreLevel.SetLevelScore(ScoreLevel.TypeLevelScore.HackingServer, false);
                    StartCoroutine(OpenServer(_crypto, _info, LocalizationManager.GetWord("Game_HackedServer"), server));
                    DailyQuest.Set(23);
                    Quest.Set(TypeQuest.Type.HackingServer, 1);
                }

                if (console != null)
                {
                    ScoreLevel.SetShadowScore(ScoreLevel.TypeShadowScore.HackingControlConsole,true);
                    ScoreLevel.SetLevelScore(ScoreLevel.TypeLevelScore.HackingControlConsole, true);
                    StartCoroutine(OpenServer(_crypto,_info, LocalizationManager.GetWord("Game_HackedConsole"), console));
                    DailyQuest.Set(21);
                    Quest.Set(TypeQuest.Type.HackingControlConsole, 1);
                }
            }
        }
        else
        {
            panelFalse.SetActive(true);
            // The Find chain depends on the prefab hierarchy PanelFalse/Panel/Panel with Text and
            // Button children, so renaming those children breaks it.
            panelFalse.transform.Find("Panel").transform.Find("Panel").transform.Find("Text").GetComponent<Text>().text = _gold.ToString();
            GameObject button = panelFalse.transform.Find("Panel").transform.Find("Panel").transform.Find("Button").gameObject;
            if (server != null)
            {
                button.GetComponent<Button>().onClick.AddListener(server.Repeat);
                // SetButton shows the retry button only when the player can afford the price.
                server.SetButton(button);
            }
            if (console != null)
            {
                button.GetComponent<Button>().onClick.AddListener(console.Repeat);
                console.SetButton(button);
            }
            AudioManager.Play("ErrorHacking");
        }

        if (!_openRepeat)
        {
            print("Close");
            panelFalse.GetComponent<AnimationMenu>().Close();
        }
    }

    /// <summary>
    /// Adds the crypto reward and shows its popup as type 1, then one second later adds the info
    /// reward with a type 2 popup. The ControlConsole overload below does the same.
    /// </summary>
    IEnumerator OpenServer(int _crypto,int _info,string _nameLabel, ServerEnemy value)
    {
        GameControllInLevel.instance.CryptoLevel = GameControllInLevel.instance.CryptoLevel + _crypto;
        CreateFindPC(value.head, 1, _crypto);
        yield return new WaitForSeconds(1f);
        
        GameControllInLevel.instance.InfoEncripted = GameControllInLevel.instance.InfoEncripted + _info;
        CreateFindPC(value.head, 2, _info);
    }

    IEnumerator OpenServer(int _crypto, int _info, string _nameLabel, ControlConsole value)
    {
        GameControllInLevel.instance.CryptoLevel = GameControllInLevel.instance.CryptoLevel + _crypto;
        CreateFindPC(value.head, 1, _crypto);
        yield return new WaitForSeconds(1f);

        GameControllInLevel.instance.InfoEncripted = GameControllInLevel.instance.InfoEncripted + _info;
        CreateFindPC(value.head, 2, _info);
        Debug.Log("Tutorial: " + this);
    }

    public void DestroyHackingServer()
    {
        if(hackingServer != null)
        {
            hackingServer.GetComponent<AnimationMenu>().Close();
        }
    }

    /// <summary>
    /// Each popup plays the end sound and refreshes the level award display. It is parented to this
    /// canvas but kept in no list, so _Start does not remove it.
    /// </summary>
    public void CreateFindPC(Transform target, int type, int value)
    {
        AudioManager.Play("HackingEnd");
        GameObject obj = Instantiate(Resources.Load("UI/FindPC"), GetComponent<RectTransform>()) as GameObject;
        obj.GetComponent<FindPC>().SetData(target, type, value);
        LevelUI.instance.UpdateLevelAward();
    }
}
