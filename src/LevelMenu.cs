/*
 * Runs a level scene's button handlers and keeps one copy alive across scene loads. On level
 * completion it adds the level's counters to saved totals, statistics, quests and the profile. It
 * also handles grenade and bomb throwing, drone abilities and camera target, first-aid use, and
 * scene changes, which show a loading panel and wait one second first. ThrowOpen sets typeGrenade
 * and numberCell, which ThrowSetTarget, Throw and MinusGrenade then read. SendItemEnemy sets
 * itemEnemy and itemFind for the loot handlers. _Start caches playerController, so it must run
 * before any throw handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using NetworkAsync.Profile;
using UnityEngine.Analytics;

public class LevelMenu : MonoBehaviour
{
    /// <summary>
    /// Guards the reward block in Next so a level's gains are added once: _Start sets it true, Next
    /// sets it false after committing.
    /// </summary>
    public static bool onceNext = true;
    /// <summary>
    /// Assigned only in Awake of the first copy; a later duplicate destroys itself and leaves this
    /// pointing at the surviving one.
    /// </summary>
    public static LevelMenu instance;
    private PlayerController playerController;

    /// <summary>
    /// Time scale set by DeadPlayer; because it differs from 1, later DeadPlayer calls do not start
    /// another Lose coroutine.
    /// </summary>
    [SerializeField]
    private float speedLose = 0.3f;

    /// <summary>
    /// Set to true by Next once rewards are committed; nothing in this class sets it back to false.
    /// </summary>
    public static bool afterGame = false;
    /// <summary>
    /// Whether the throw trajectory should be shown; ThrowOpen and both ThrowCloseMove overloads
    /// change it.
    /// </summary>
    private bool trajectoryOpen = false;
    /// <summary>
    /// Selected throwable: 1–4 use the trajectory, 5 spawns "TB_Sound", 6 spawns "TB_laser", and 0
    /// means none after a close.
    /// </summary>
    private int typeGrenade = 0;

    private ItemEnemy itemEnemy;
    private ItemFind itemFind;

    private bool setShield = false;

    /// <summary>
    /// Inventory cell index found by ThrowOpen; MinusGrenade decrements and may remove this cell.
    /// </summary>
    private int numberCell = 0;

    /// <summary>
    /// Filled lazily from Camera.main by DisableCamera and _CamSet.
    /// </summary>
    private Camera _camera;
    private void Awake()
    {   
        // Resets time scale in case the previous scene was left paused or slowed by Pause or
        // DeadPlayer.
        Time.timeScale = 1;
        // The whole parent object is the persistent unit, so sibling objects under it survive
        // scene loads too; any later parent copy is destroyed instead.
        if (ControlGame.game == null)
        { 
            instance = this;
            DontDestroyOnLoad(this.transform.parent.gameObject);
            ControlGame.game = this.transform.parent.gameObject;
        }
        else
        {
            Destroy(this.transform.parent.gameObject);
        }
    }

    public void _Start()
    {   
        // FindGameObjectWithTag returns null when no object is tagged "Player", and GetComponent
        // on that null reference would throw.
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

        // Zeroes per-level counters that Next adds to saved totals; without this, a second level
        // would add the previous level's pickups again.
        EncriptValue.SetInt("VIPInfoEncriptPC", 0);
        EncriptValue.SetInt("InfoEncriptPC", 0);
        EncriptValue.SetInt("CryptoLevelPC", 0);

        EncriptValue.SetInt("ShadowLevel", 0);
        EncriptValue.SetInt("ShadowLevelVIP", 0);
        EncriptValue.SetInt("CryptoLevel", 0);
        EncriptValue.SetInt("InfoEncriptLevel", 0);

        onceNext = true;
    }

    public void PlayButton()
    {
        AudioManager.Play("Button");
    }

    public void OpenPanel(GameObject obj)
    {
        obj.SetActive(true);
    }

    public void Pause(bool _open)
    {
        // Scale 0 also stops WaitForSeconds coroutines, because they count scaled time.
        Time.timeScale = (_open == true) ? 0 : 1;
    }

    public void MainMenu()
    {
        // Only real gameplay levels send the analytics event and write time statistics.
        if (ControlGame._typeGame == ControlGame.TypeGame.Game)
        {
            Analytics.CustomEvent("Level " + SceneManager.GetActiveScene().name + " main menu");
            SetStat();
        }
        ProfileBase.SetDefault();
        ControlGame._typeGame = ControlGame.TypeGame.Menu;
        // Time must be running before the coroutine starts; at scale 0, WaitForSeconds in _Main
        // would never finish.
        Time.timeScale = 1;
        StartCoroutine(_Main());
    }

    /// <summary>
    /// Shows the loading panel, waits one scaled second, then loads the "load" scene with a target
    /// name, e.g. SceneGamePlayer 3 gives "Scene_3".
    /// </summary>
    IEnumerator _Main()
    {
        LevelUI.instance.panelLoadAnswer.SetActive(true);
        yield return new WaitForSeconds(1f);
        LoadScene.nameLoad = "Scene_" + PlayerSave.GetInt("SceneGamePlayer");
        SceneManager.LoadSceneAsync("load");
    }

    public void Restart()
    {
        Time.timeScale = 1;
        // A mini tutorial takes the RestartTutorial path, which counts no restart and records no
        // statistics.
        if (!TutorialGame.Tutorial.MiniTutorial())
        {
            Analytics.CustomEvent("Level " + SceneManager.GetActiveScene().name + " restart");
            SetStat();
            Statistic.Set(Statistic.ListStat.NumberRestart , true);
            // This count is later passed as the last argument of ProfileBase.SetAfter in Next.
            GameControllInLevel.numRestart ++;
            StartCoroutine(_Restart());
        }
        else
        {
            RestartTutorial();
        }
    }

    IEnumerator _Restart()
    {
        LevelUI.instance.panelLoadAnswer.SetActive(true);
        yield return new WaitForSeconds(1f);
        // Reloads the current level through the "load" scene.
        LoadScene.nameLoad = SceneManager.GetActiveScene().name;
        SceneManager.LoadSceneAsync("load");
    }

    private void SetStat()
    {
        // The casts truncate seconds, e.g. 12.9 becomes 12; only the total-time call passes the
        // extra true flag.
        Statistic.Set(Statistic.ListStat.TimeHuman, (int)FallowCamera.instance.timeHumam);
        Statistic.Set(Statistic.ListStat.TimeDrone, (int)FallowCamera.instance.timeDrone);
        Statistic.Set(Statistic.ListStat.AllTimeInGame, (int)FallowCamera.instance.allTime, true);
    }

    public void Next()
    {
        print("Next");

        Time.timeScale = 1;
        // Time is restored and the panel shown before any branch, so every path below starts from
        // an unpaused state.
        LevelUI.instance.panelLoadAnswer.SetActive(true);

        // In TestBase mode nothing is committed; it goes straight to MainMenu.
        if (ControlGame._typeGame == ControlGame.TypeGame.TestBase)
        {
            MainMenu();
        }
        else
        {
            print("Next onceNext: " + onceNext);
            if (onceNext)
            {
                // Adds stolen plus found amounts, e.g. CryptoLevel 5 and CryptoLevelPC 3 add 8 to
                // "Crypto"; info also includes the VIP computer amount.
                EncriptValue.AddInt("Crypto", GameControllInLevel.instance.CryptoLevel + EncriptValue.GetInt("CryptoLevelPC"));
                EncriptValue.AddDouble("InfoEncripted", GameControllInLevel.instance.InfoEncripted + EncriptValue.GetInt("InfoEncriptPC") + EncriptValue.GetInt("VIPInfoEncriptPC"));

                // Adds the level score and the VIP bonus to the running player score.
                PlayerSave.SetInt("LvlPlayerScore", PlayerSave.GetInt("LvlPlayerScore") + ScoreLevel.instance.totalScore + ScoreLevel.instance.scoreVip);
                PlayerSave.SetInt("ShadowScore", PlayerSave.GetInt("ShadowScore") + EncriptValue.GetInt("ShadowLevel") + EncriptValue.GetInt("ShadowLevelVIP"));

                // Only the first time: ShadowLevel is overwritten with the whole stored
                // ShadowScore and the VIP part is zeroed, so SetAfter receives the full total
                // once; later runs pass only the level amount.
                if (PlayerSave.GetInt("ShadowSetToServer") == 0)
                {
                    EncriptValue.SetInt("ShadowLevel", PlayerSave.GetInt("ShadowScore"));
                    EncriptValue.SetInt("ShadowLevelVIP", 0);
                    PlayerSave.SetInt("ShadowSetToServer", 1);
                }

                // Outside mini tutorials a shield is applied for the attacked enemy; inside,
                // TutorialMenu step 5 moves to 6 and step 2 to 3. A 5 becomes 6 and is not touched
                // by the second check.
                if (!TutorialGame.Tutorial.MiniTutorial())
                {
                    Shield.instance.SetShiled(Improvement.jd2["ShieldAfterAttack"].ToString(), ProfileBase.idEnemy);
                }
                else
                {
                    if (PlayerSave.GetInt("TutorialMenu") == 5)
                    {
                        PlayerSave.SetInt("TutorialMenu", 6);
                    }
                    if (PlayerSave.GetInt("TutorialMenu") == 2)
                    {
                        PlayerSave.SetInt("TutorialMenu", 3);
                    }
                }

                Statistic.Set(Statistic.ListStat.FoundCrypto, EncriptValue.GetInt("CryptoLevelPC"));
                Statistic.Set(Statistic.ListStat.FoundInfo, EncriptValue.GetInt("InfoEncriptPC"));
                Statistic.Set(Statistic.ListStat.StolenInfo, GameControllInLevel.instance.InfoEncripted);
                Statistic.Set(Statistic.ListStat.StolenCrypto, GameControllInLevel.instance.CryptoLevel);

                Quest.Set(TypeQuest.Type.StealCrypto, GameControllInLevel.instance.CryptoLevel);
                Quest.Set(TypeQuest.Type.StealInfo, GameControllInLevel.instance.InfoEncripted);
                Quest.Set(TypeQuest.Type.FindCrypto, EncriptValue.GetInt("CryptoLevelPC"));
                Quest.Set(TypeQuest.Type.FindInfo, EncriptValue.GetInt("InfoEncriptPC"));

                // A see count of 0 means the player went unseen, which counts toward the stealth
                // quest and the silent-pass statistic; any other value counts as an attack pass.
                if (GameControllInLevel.instance.see == 0)
                {
                    Quest.Set(TypeQuest.Type.StealthLevel, 1);
                }

                if (GameControllInLevel.instance.see == 0)
                {
                    Statistic.Set(Statistic.ListStat.PassedSilently, false);
                }
                else
                {
                    Statistic.Set(Statistic.ListStat.PassedAttack, false);
                }

                if (!TutorialGame.Tutorial.MiniTutorial())
                {
                    Analytics.CustomEvent("Level " + SceneManager.GetActiveScene().name + " finished");
                }
                else
                {
                    Analytics.CustomEvent("Mini " + TutorialGame.Tutorial.NameScene() + ": finished");
                }
                
                // Saves before clearing onceNext, so the committed totals are stored even if the
                // later profile call fails.
                PlayerSave.Save(true);
                LevelUI.instance.SetActiveNext(false);
                afterGame = true;
                onceNext = false;
            }
            // Runs on every Next call, including repeats after onceNext has become false.
            if (!TutorialGame.Tutorial.MiniTutorial())
            {
                // The see value is replaced by 0 when afterListAttack is set; totals are sent as
                // strings, and PC info is the sum of normal and VIP found info.
                ProfileBase.SetAfter(ProfileBase.idEnemy, GameControllInLevel.instance.InfoEncripted, GameControllInLevel.instance.CryptoLevel, GameControllInLevel.afterListAttack ? 0 : GameControllInLevel.instance.see, EncriptValue.GetInt("Crypto").ToString(), EncriptValue.GetInt("ShadowLevel"), EncriptValue.GetDouble("InfoEncripted").ToString(), (EncriptValue.GetInt("InfoEncriptPC") + EncriptValue.GetInt("VIPInfoEncriptPC")), EncriptValue.GetInt("ShadowLevelVIP"), GameControllInLevel.numRestart);
            }
            else
            {
                UIMenu.instance.SetCrypto();

                ProfilePlayer.Set("InfoEncript", EncriptValue.GetDouble("InfoEncripted").ToString());
                // Goes through the persistent instance, which may differ from this object if a
                // duplicate received the button event.
                instance.MainMenu();
            }
        }
    }

    public void ClosePanel(AnimationMenu obj)
    {
        obj.Close();
    }

    public void Invisible()
    {
        // In a mini tutorial, invisibility works only once the tutorial allows it, and the
        // tutorial is told it was used.
        if (TutorialGame.Tutorial.MiniTutorial() && MiniTutorial.instance != null)
        {
            if (!MiniTutorial.instance.useInvisble) return;
            MiniTutorial.instance.UsedInvisible(); 
        }
        PlayerController.instance.Invisible();
    }

    public void AttackPlayer()
    {
        PlayerController.instance.Attack(1);
    }

    public void RestartTutorial()
    {
        // Shows the loading panel, waits one second, logs a tutorial-specific analytics event,
        // then loads the tutorial scene directly.
        StartCoroutine(_resTutorial());
    }

    IEnumerator _resTutorial()
    {
        LevelUI.instance.panelLoadAnswer.SetActive(true);
        yield return new WaitForSeconds(1f);
        if (TutorialGame.Tutorial.Check())
        {
            Analytics.CustomEvent("Tutorial scene 1: Restart scene");
        }
        else if (TutorialGame.Tutorial.MiniTutorial())
        {
            Analytics.CustomEvent("Mini " + TutorialGame.Tutorial.NameScene() +  ": Restart scene");
        }
        SceneManager.LoadSceneAsync(TutorialGame.Tutorial.NameScene());
    }

    public void DeadPlayer()
    {
        // Only the first death at normal speed starts Lose. The scale then drops to speedLose, so
        // a 1.5 s wait at 0.3 takes 5 real seconds.
        if (Time.timeScale == 1)
        {
            StartCoroutine(Lose());
        }
        Time.timeScale = speedLose;
        print("Dead player");
    }

    IEnumerator Lose()
    {
        yield return new WaitForSeconds(1.5f);
        LevelUI.instance.panelLose.SetActive(true);
    }

    public void ItemEnemy(bool _open)
    {
        LevelUI.SetActiveItem(_open);
    }

    /// <summary>
    /// Stores the enemy for the following CryptoItemEnemy or KeyItemEnemy calls, which need it to
    /// be set.
    /// </summary>
    public void SendItemEnemy(ItemEnemy item)
    {
        itemEnemy = item;
    }

    /// <summary>
    /// Overload for searchable objects: stores it for TypeOpenWardrobe and TypeOpenPc, and opens it
    /// at once.
    /// </summary>
    public void SendItemEnemy(ItemFind item)
    {
        itemFind = item;
        item.Open();
    }

    /// <summary>
    /// Moves the enemy's crypto into the level counter and zeroes it, so a second press adds
    /// nothing.
    /// </summary>
    public void CryptoItemEnemy()
    {
        EncriptValue.AddInt("CryptoLevelPC", itemEnemy.crypto);
        itemEnemy.crypto = 0;
    }

    /// <summary>
    /// Takes the key from the enemy and gives the player door access.
    /// </summary>
    public void KeyItemEnemy()
    {
        print("key " + itemEnemy.key);
        itemEnemy.key = false;
        PlayerController.instance.keyDoor = true;
    }

    /// <summary>
    /// Marks the wardrobe as emptied, removes the arrow attached to its "HeadObj" child, and opens
    /// it.
    /// </summary>
    public void TypeOpenWardrobe(int _type)
    {
        itemFind.yesItem = false;
        CanvasFallow.instance.DestroyArrow(itemFind.gameObject.transform.Find("HeadObj"));
        itemFind.Open();
    }

    /// <summary>
    /// Type 0 adds the object's crypto and type 1 its info to the level counters; any other value
    /// only empties and opens it.
    /// </summary>
    public void TypeOpenPc(int _type)
    {   
        if (itemFind != null)
        {
            if (_type == 0 )
            {
                EncriptValue.AddInt("CryptoLevelPC", itemFind.crypto);
            }
            if (_type == 1)
            {
                EncriptValue.AddInt("InfoEncriptPC", itemFind.info);
            }

            itemFind.yesItem = false;
            CanvasFallow.instance.DestroyArrow(itemFind.gameObject.transform.Find("HeadObj"));
            itemFind.Open();
        }
    }

    public void ThrowOpen(int type)
    {
        // In a mini tutorial, throwing is blocked until the tutorial allows the scanner.
        if (TutorialGame.Tutorial.MiniTutorial() && MiniTutorial.instance != null)
        {
            if (!MiniTutorial.instance.useScaner) return;
            MiniTutorial.instance.TargetThrow();
        } 
        typeGrenade = type;

        // Trajectory grenades, types 1–4.
        if (type != 5 && type != 6)
        {
            if (!PlayerController.instance.haveGun)
            {
                SetButtonTimerBomb(false);
                // The result is true whenever the trajectory object is already active; otherwise
                // it is the flipped previous value.
                trajectoryOpen = (trajectoryOpen) ? false : true;
                if (PlayerController.instance.trajectory.gameObject.activeSelf)
                {
                    trajectoryOpen = true;
                }
                playerController.OpenThrow(trajectoryOpen, type);
            }
        }
        else
        {
            // Bombs 5 and 6 are placed rather than aimed, so the trajectory is closed first.
            if (!PlayerController.instance.haveGun)
            {
                trajectoryOpen = false;
                playerController.OpenThrow(trajectoryOpen, 0);
                if (type == 5)
                {
                    // For the sound bomb, the radius comes from the upgrade level stored in
                    // PowerTB_SoundLevel; it sizes the ring and is kept for the bomb (TimerBomb).
                    float radiusSound = Improvement.GetValue("Grenade", "GrenadeTS", PlayerSave.GetInt("PowerTB_SoundLevel"), "step");
                    PlayerSave.SetFloat("RadiusTB_Sound", radiusSound);
                    SetButtonTimerBomb(true, radiusSound);
                }
                else if (type == 6)
                {
                    SetButtonTimerBomb(false);
                    LevelUI.instance.butttonThrow.SetActive(true);
                }
            }
        }

        // Maps type to inventory item, the reverse of ItemClick: types 1–4 give Item0–Item3, 5
        // gives Item21, 6 gives Item22; e.g. type 3 gives "Item2".
        int number = typeGrenade - 1;

        if (typeGrenade == 5)
        {
            number = 21;
        }

        if (typeGrenade == 6)
        {
            number = 22;
        }

        numberCell = InventaryControll.FirstCellItem("InventaryPlayer_", "Item" + number);

        ThrowSelectType(false);
        // With a gun equipped, the throw happens immediately and one item is spent here; without a
        // gun, Throw spends it later.
        if (PlayerController.instance.haveGun)
        {
            playerController.OpenThrow(type);
            MinusGrenade();
            LevelUI.instance.SetSlotButton();
        }

        
    }

    /// <summary>
    /// Shows or hides the throw button and the radius ring; the ring's smoothing effect is only set
    /// up when showing. Errors are logged with the involved objects instead of being thrown.
    /// </summary>
    public void SetButtonTimerBomb(bool value, float _radius = 0)
    {
        try
        {
            LevelUI.instance.butttonThrow.SetActive(value);
            playerController.radiusEffect.SetActive(value);
            if (value && playerController.radiusEffect.GetComponent<EffectSmooth>() != null)
            {
                playerController.radiusEffect.GetComponent<EffectSmooth>().Set(value, _radius);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e + "  /////  LevelUI.instance.butttonThrow: " + LevelUI.instance.butttonThrow + ", playerController.radiusEffect: " + playerController.radiusEffect + ", GetComponent<EffectSmooth>(): " + playerController.radiusEffect.GetComponent<EffectSmooth>());
        }
    }

    /// <summary>
    /// Toggles the trajectory closed or open; the bool overload sets it explicitly. Both reset
    /// typeGrenade to 0.
    /// </summary>
    public void ThrowCloseMove()
    {
        trajectoryOpen = (trajectoryOpen) ? false : true;
        playerController.OpenThrow(trajectoryOpen, 0);
        typeGrenade = 0;
    }

    public void ThrowCloseMove(bool value)
    {
        trajectoryOpen = value;
        playerController.OpenThrow(value, 0);
        typeGrenade = 0;
    }

    /// <summary>
    /// Opening also refreshes grenade counts; closing in a mini tutorial happens only when the
    /// tutorial allows it.
    /// </summary>
    public void ThrowSelectType(bool _open)
    {
        if (_open)
        {
            LevelUI.instance.panelThrow.SetActive(_open);
            MenuTypeItem.Open();

            CheckGrenade();

            if (TutorialGame.Tutorial.MiniTutorial() && MiniTutorial.instance != null)
            {
                MiniTutorial.instance.OpenInventary();
            } 
        }
        else
        {   
            if (!TutorialGame.Tutorial.MiniTutorial())  LevelUI.instance.panelThrow.GetComponent<AnimationMenu>().Close(); 
            else if (MiniTutorial.instance.closeInventary) LevelUI.instance.panelThrow.GetComponent<AnimationMenu>().Close();
       
        } 
    }

    public void CheckGrenade()
    {
        for (int i = 0; i < LevelUI.instance.buttonGrenadeType.Length; i++)
        {

        }

        // Keyed by item name: entry 0 holds the summed count across cells, entry 1 the button
        // index that displays it.
        Dictionary<string, Dictionary<int, int>> listSlut = new Dictionary<string, Dictionary<int,int>>();

        // VIP players have a different number of inventory cells.
        int cell = PlayerSave.GetInt("VIP") == 1 ? ControlGame.cellVip : ControlGame.cell;

        // Cells are scanned from last to first, and plus stops a cell from matching more than one
        // button.
        for (int i = cell - 1; i >= 0; i--)
        {
            bool plus = true;

            for (int j = 0; j < LevelUI.instance.buttonGrenadeType.Length; j++)
            {
                int numb = j;

                // Buttons 4 and 5 show Item21 and Item22; other buttons j show "Item" plus j.
                if (j == 4)
                {
                    numb = 21;
                } 

                if (j == 5)
                {
                    numb = 22;
                } 

                if (InventaryControll.GetCellValue("InventaryPlayer_", i) > 0 && plus && "Item" + numb == InventaryControll.GetCellName("InventaryPlayer_", i))
                {  
                    MenuTypeItem.instance.SetActive(j);

                    if (listSlut.ContainsKey(InventaryControll.GetCellName("InventaryPlayer_", i)))
                    {
                        // A second cell with the same item adds to the total, e.g. cells holding 2
                        // and 3 of Item1 make button 1 show "5".
                        listSlut[InventaryControll.GetCellName("InventaryPlayer_", i)][0] += InventaryControll.GetCellValue("InventaryPlayer_", i);
                    }
                    else
                    {
                        Dictionary<int, int> dictionary = new Dictionary<int, int>();
                        dictionary.Add(0, InventaryControll.GetCellValue("InventaryPlayer_", i));
                        dictionary.Add(1, j);
                        listSlut.Add(InventaryControll.GetCellName("InventaryPlayer_", i), dictionary);
                    }

                    plus = false;
                }
            }
        }

         // Writes each summed total onto its button text; buttons with no matching item keep their
         // previous text.
         for (int i = cell - 1; i >= 0; i--)
        {
            if (listSlut.ContainsKey(InventaryControll.GetCellName("InventaryPlayer_", i)))
            {
                LevelUI.instance.buttonGrenadeType[listSlut[InventaryControll.GetCellName("InventaryPlayer_", i)][1]].text = listSlut[InventaryControll.GetCellName("InventaryPlayer_", i)][0].ToString();
            }
        }
    }

    /// <summary>
    /// Spends one item from numberCell. A cell at 0 or below afterwards is removed, and a cell
    /// already at 0 is removed without a decrement. The inventory is then saved and the slot
    /// buttons refreshed.
    /// </summary>
    void MinusGrenade()
    {
        bool minus = true;

        if (InventaryControll.GetCellValue("InventaryPlayer_", numberCell) > 0 && minus)
        {
            InventaryControll.SetCell("InventaryPlayer_", numberCell, InventaryControll.GetCellValue("InventaryPlayer_", numberCell) - 1);
            minus = false;
        }

        if (InventaryControll.GetCellValue("InventaryPlayer_", numberCell) <= 0)
        {
            InventaryControll.RemoveCell("InventaryPlayer_", numberCell);
        }

        Analytics.CustomEvent("Thorw grenade: " + typeGrenade);

        PlayerSave.Save(false);
        LevelUI.instance.SetSlotButton();
    }

    /// <summary>
    /// Bombs are spawned at the player's position flattened to y = 0; trajectory grenades only set
    /// the aim target.
    /// </summary>
    public void ThrowSetTarget()
    {
        if (!PlayerController.instance.haveGun)
        {
            if (typeGrenade != 5 && typeGrenade != 6)
            {
                playerController.trajectory.SetTarget();
            }
            else
            {
                Vector3 position = PlayerController.instance.transform.position;
                position.y = 0;
                GameObject cloneGrenade = Instantiate(RuntimeResources.Load("Grenade/" + ((typeGrenade == 5) ? "TB_Sound" : "TB_laser")), position, Quaternion.identity);
            }
        }
    }

    /// <summary>
    /// Without a gun, trajectory grenades are thrown by the player, while bombs only hide the ring
    /// and button. Either way one item is spent.
    /// </summary>
    public void Throw()
    {
        if (!PlayerController.instance.haveGun)
        {
            if (TutorialGame.Tutorial.MiniTutorial())
            {
                MiniTutorial.instance.UsedScaner();
            }

            if (typeGrenade != 5 && typeGrenade != 6)
            {
                playerController.Throw();
            }
            else
            {
                playerController.radiusEffect.SetActive(false);
                LevelUI.instance.butttonThrow.SetActive(false);
            }

            MinusGrenade();
        }
    }

    public void ThrowButtonClick()
    {
        if (!PlayerController.instance.haveGun)
        {
            playerController.trajectory.ButtonClick();
        }
    }

    

    /// <summary>
    /// True follows the drone, if one exists; false returns the camera to the player.
    /// </summary>
    public void SetTargetCamera(bool _open)
    {
        if (_open)
        {
            if (DroneController.instance != null) FallowCamera.instance.target = DroneController.instance.transform;
        }
        else
        {
            FallowCamera.instance.target = PlayerController.instance.transform;
        }

        // The drone button appears only outside drone view, when inventory cell 4 is non-empty and
        // an enabled drone exists.
        LevelUI.instance.buttonSetDrone.SetActive(!_open && InventaryControll.GetCellValue("InventaryPlayer_", 4) > 0 && DroneController.instance != null && DroneController.instance.enabled);
        LevelUI.instance.buttonPlayer.SetActive(_open);
        LevelUI.instance.panelDroneButtons.SetActive(_open);
        LevelUI.instance.panelPlayerButtons.SetActive(!_open);

        // Manual drone control turns automatic mode off; returning to the player restores it from
        // the UI toggle.
        if (_open)
        {
            if (DroneController.instance != null) DroneController.instance.automatic = false;
        }
        else
        {
            if (DroneController.instance != null) DroneController.instance.automatic = LevelUI.instance.autoDrone.isOn;
        }
    }

    public void SetTargetPlayer()
    {
        StartCoroutine(_SetTarget());
    }

    /// <summary>
    /// Waits two scaled seconds before returning the camera to the player.
    /// </summary>
    IEnumerator _SetTarget()
    {
        yield return new WaitForSeconds(2f);
        SetTargetCamera(false);
    }

    /// <summary>
    /// A gun drone fires while the button is held. On release, a loot drone toggles looting, a bomb
    /// drone fires its bomb, a hack drone does nothing, and other types activate their ability
    /// object.
    /// </summary>
    public void FireDrone(bool _fire)
    {
        if (DroneController.instance._type == DroneController.Type.gun)
        {
            DroneController.instance.fireGun = _fire;
            LevelUI.instance.SetAbilityCheck(0, DroneController.instance.fireGun);
        }

        if (DroneController.instance._type != DroneController.Type.gun && !_fire && DroneController.instance._type != DroneController.Type.hack && DroneController.instance._type != DroneController.Type.loot && DroneController.instance._type != DroneController.Type.bomb)
        {
            DroneController.instance.SetObjAbility();
        }

        if (DroneController.instance._type == DroneController.Type.loot && !_fire)
        {
            DroneController.instance.loot = (DroneController.instance.loot) ? false : true;
            DroneController.instance.SetObjAbility();
        }

        if (DroneController.instance._type == DroneController.Type.bomb && !_fire)
        {
            DroneController.instance.FireBomb();
        }
    }

    /// <summary>
    /// Syncs automatic mode with the toggle; AutoDroneFire only sends analytics.
    /// </summary>
    public void AutoDrone()
    {
        DroneController.instance.automatic = LevelUI.instance.autoDrone.isOn;
        if (DroneController.instance.automaticFire)
        {
            AutoDroneFire();
        }
        Analytics.CustomEvent("Auto drone: " + DroneController.instance.automatic);
    }

    /// <summary>
    /// Value 0 mirrors FireDrone's release branch, except a gun drone toggles automatic fire; value
    /// 1 makes the drone invisible.
    /// </summary>
    public void Ability(int value)
    {
        if (value == 0)
        {
            if (DroneController.instance._type == DroneController.Type.gun)
            {
                DroneController.instance.automaticFire = (DroneController.instance.automaticFire) ? false : true;
                LevelUI.instance.SetAbilityCheck(0, DroneController.instance.automaticFire);
            }

            if (DroneController.instance._type != DroneController.Type.gun && DroneController.instance._type != DroneController.Type.hack && DroneController.instance._type != DroneController.Type.loot && DroneController.instance._type != DroneController.Type.bomb)
            {
                DroneController.instance.SetObjAbility();
            }

            if (DroneController.instance._type == DroneController.Type.loot)
            {
                DroneController.instance.loot = (DroneController.instance.loot) ? false : true;
                DroneController.instance.SetObjAbility();
            }

            if (DroneController.instance._type == DroneController.Type.bomb)
            {
                DroneController.instance.FireBomb();
            }
        }

        if (value == 1)
        {
            DroneController.instance.SetInvisible();
        }
    }

    public void AutoDroneFire()
    {
        Analytics.CustomEvent("Auto drone fire: " + DroneController.instance.automaticFire);
    }

    public void Complaint()
    {
        LevelUI.instance.SetComplaint(true);
        Analytics.CustomEvent("Open complaint from game");
    }

    /// <summary>
    /// Shows a loading state and sends the player id, the enemy id and the typed text; EndMail
    /// hides the loading state when the send completes.
    /// </summary>
    public void SendComplaint()
    {
        Analytics.CustomEvent("Send complaint from game");

        LevelUI.instance.SetLoadComplaint(true);
        ProfilePlayer.SetMail(PlayerSave.GetString("PlayerID"), ProfileBase.idEnemy, LevelUI.instance._input.text, EndMail);
    }

    void EndMail()
    {
        LevelUI.instance.SetLoadComplaint(false);
    }

    public void UseFirstAidKit()
    {
        AudioManager.Play("Button");

        int cell = -1;

        if (InventaryControll.CheckForInventary("InventaryPlayer_", "Item19"))
        {
            cell = InventaryControll.FirstCellItem("InventaryPlayer_", "Item19");

            if (InventaryControll.GetCellValue("InventaryPlayer_", cell) > 0)
            {
                InventaryControll.SetCell("InventaryPlayer_", cell, InventaryControll.GetCellValue("InventaryPlayer_", cell) - 1);

                // Heals 50 up to the maximum, e.g. 80 of 100 becomes 100 and 30 becomes 80.
                PlayerController.instance.live = (PlayerController.instance.live + 50f > PlayerController.instance.liveStart) ? PlayerController.instance.liveStart : PlayerController.instance.live + 50f;

                // The bar shows the health ratio, e.g. 80 / 100 gives 0.8.
                LevelUI.instance.playerLiveImg.fillAmount = PlayerController.instance.live / PlayerController.instance.liveStart;

                PlayerController.instance.HealthEffect();
            }
         
            MenuTypeItem.instance.SetActive(6);

            // Shows the total first-aid count across all cells.
            LevelUI.instance.numberFirstAidKit.text = InventaryControll.CheckAllValue("InventaryPlayer_", "Item19").ToString();
        }

        // A cell emptied by this use is removed from the inventory.
        if (InventaryControll.GetCellValue("InventaryPlayer_", cell) <= 0)
        {
            InventaryControll.RemoveCell("InventaryPlayer_", cell);
        }

        LevelUI.instance.playerLiveImg.fillAmount = PlayerController.instance.live / PlayerController.instance.liveStart;

        PlayerSave.Save(false);
    }

    public void CheckFirstAidKit()
    {
        if (InventaryControll.CheckForInventary("InventaryPlayer_", "Item19"))
        {            
            MenuTypeItem.instance.SetActive(6);

            LevelUI.instance.numberFirstAidKit.text = InventaryControll.CheckAllValue("InventaryPlayer_", "Item19").ToString();
        }
    }

    public void SetWalking()
    {
        PlayerController.instance.SetWalk();
        if (TutorialGame.Tutorial.Check())
        {
            FirstTutorial.instance.ClickWalk();
        }
    }

    public void SetGun()
    {
        PlayerController.instance.SetGun();
    }

    public void OpenMap()
    {
        MapController.instance.Open();
        if (TutorialGame.Tutorial.MiniTutorial())
        {
            MiniTutorial.instance.OpenMap();
        }
    }

    /// <summary>
    /// Disabling waits half a scaled second; enabling takes effect immediately.
    /// </summary>
    public void DisableCamera(bool value)
    {
        if (value)
        {
            StartCoroutine(_CamSet());
        }
        else
        {
            if (_camera == null) _camera = Camera.main;
            _camera.enabled = true;
        }
    }

    IEnumerator _CamSet()
    {
        yield return new WaitForSeconds(0.5f);

        if (_camera == null) _camera = Camera.main;
        _camera.enabled = false;
    }

    /// <summary>
    /// Empty slots do nothing. ItemClick codes 1–6 open throwing, 7 uses invisibility and 8 uses a
    /// first-aid kit; slot buttons are refreshed in every case.
    /// </summary>
    public void SlotClick(int value)
    {
        if (InventaryControll.GetCellName("InventaryPlayer_", value) != string.Empty)
        {
            if (ItemClick(InventaryControll.GetCellName("InventaryPlayer_", value)) >= 1 && ItemClick(InventaryControll.GetCellName("InventaryPlayer_", value)) <= 6) ThrowOpen(ItemClick(InventaryControll.GetCellName("InventaryPlayer_", value)));
            if (ItemClick(InventaryControll.GetCellName("InventaryPlayer_", value)) == 7) Invisible();
            if (ItemClick(InventaryControll.GetCellName("InventaryPlayer_", value)) == 8) UseFirstAidKit();
        }
        
        LevelUI.instance.SetSlotButton();
    }

    /// <summary>
    /// Maps an inventory item name to an action code; any unlisted name, such as "Item4", returns
    /// -1 and triggers nothing.
    /// </summary>
    int ItemClick(string itemName)
    {
        int number = -1;

       if (itemName == "Item0")
        {
            number = 1;
        }
        if (itemName == "Item1")
        {
            number = 2;
        }
        if (itemName == "Item2")
        {
            number = 3;
        }
        if (itemName == "Item3")
        {
            number = 4;
        }
        if (itemName == "Item5")
        {
            number = 7;
        }
        if (itemName == "Item19")
        {
            number = 8;
        }
        if (itemName == "Item21")
        {
            number = 5;
        }
        if (itemName == "Item22")
        {
            number = 6;
        }

        return number;
    }
}
