/*
 * Runs a scripted first-level tutorial as a chain of one-shot steps. Each step is guarded by a
 * bool that it sets once it runs, and usually also by the bool of an earlier step, so steps fire
 * in order whatever sequence the calls arrive in. Start spawns three enemies, shows timed hints
 * and pans the follow camera to the control console. Update watches the walk gauge and joystick
 * speed, and each public method runs its step when called. FinishTutorial ends the scene by
 * starting a chain of server requests that registers the player, saves progress and loads a game
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.SceneManagement;


public class FirstTutorial : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awoken FirstTutorial is the one reached;
    /// TriggerTutorial calls EnterTrigger through it.
    /// </summary>
    public static FirstTutorial instance;

    public GameObject canvasRotate;

    /// <summary>
    /// Starts true so the rotate canvas is shown at the end of Start; CloseRotate clears it so the
    /// canvas is handled only once.
    /// </summary>
    bool rotateCanvas = true;
    bool playerRun;
    [SerializeField] Transform door;
    [SerializeField] Transform door2;
    bool closeDoor;
    bool closeDoor2;
    bool selectGun;
    bool doorOpen;
    [SerializeField] Transform[] startPosEnemy;
    bool triggerOne;
    bool clickWalk;
    bool clickRun;
    bool joystic;
    bool speedJoystic;
    /// <summary>
    /// Indexed by the spawn slot passed to CreateEnemy: slots 0 and 1 hold regular enemies and slot
    /// 2 the big one, so startPosEnemy needs at least three entries.
    /// </summary>
    GameObject[] enemy = new GameObject[3];
    bool deadEnemy;
    bool openControlConsole;
    [HideInInspector] public bool hackingControlConsole;
    [SerializeField] Transform checkPoint;
    public float timeInScene, timeFirstRoom, timeSecondRoom;
    [SerializeField] LayerMask mask;

    private void Awake()
    {
        instance = this;
    }

    IEnumerator Start()
    {
        // Clears enemy-item inventory and hides the joystick canvas and walk and inventory
        // buttons; CloseRotate, EnterTrigger and FinishTutorial bring them back later.
        LevelUI.instance.panelItemEnemy.GetComponent<Inventary>().DeleteAllInventary();
        LevelUI.instance.transform.parent.Find("CanvasJoysctic").gameObject.SetActive(false);
        LevelUI.instance.panelPlayerButtons.transform.Find("ButtonWalk").gameObject.SetActive(false);
        LevelUI.instance.panelPlayerButtons.transform.Find("ButtonInventary").gameObject.SetActive(false);
        
        CreateEnemy(0, "Enemy", 0);
        CreateEnemy(1, "Enemy", 0);
        // The third argument becomes the enemy's gunTutorial value, so only the big enemy in slot
        // 2 gets 2.
        CreateEnemy(2, "EnemyBig", 2);
        Analytics.CustomEvent("Tutorial scene 1: Start", (new Dictionary<string, object> { }));
        yield return new WaitForSeconds(2f);
        TutorialGame.Tutorial.Open(LocalizationManager.GetWord("Tutorial_0"), TutorialGame.Tutorial.SideOpen.Right, 4f);
        TutorialGame.Tutorial.OpenArrow(Teleport.instance.transform, 4f);
        yield return new WaitForSeconds(4f);
        // Pans slowly (speed 0.2) toward the console, then after four seconds clears setMoveCamera
        // and calls again, restoring normal speed one second later.
        FallowCamera.instance.setMoveCamera = true;
        FallowCamera.instance.speedChange = 0.2f;
        FallowCamera.instance.SetMoveCamera(ControlConsole.instance.transform.position);
        TutorialGame.Tutorial.Open(LocalizationManager.GetWord("Tutorial_1"), TutorialGame.Tutorial.SideOpen.Right, 4.5f);
        TutorialGame.Tutorial.OpenArrow(ControlConsole.instance.transform, 4f);
        yield return new WaitForSeconds(4f);
        FallowCamera.instance.setMoveCamera = false;
        FallowCamera.instance.SetMoveCamera(ControlConsole.instance.transform.position);
        yield return new WaitForSeconds(1f);
        FallowCamera.instance.speedChange = 1f;
        // Reached about 11 seconds after Start begins (2 + 4 + 4 + 1); if CloseRotate already ran,
        // rotateCanvas is false and the canvas stays hidden.
        if (rotateCanvas)
		{
            canvasRotate.SetActive(true);
		}
    }  

    /// <summary>
    /// Does nothing unless the canvas is currently shown, so an early call leaves rotateCanvas true
    /// and Start still shows it afterwards.
    /// </summary>
    public void CloseRotate()
	{
        if (rotateCanvas == true && canvasRotate.activeSelf == true)
		{
            canvasRotate.SetActive(false);
            LevelUI.instance.transform.parent.Find("CanvasJoysctic").gameObject.SetActive(true);
            Analytics.CustomEvent("Tutorial scene 1: Close rotate canvas", (new Dictionary<string, object> { }));
            rotateCanvas = false;
        }
	}  

    void Update()
    {
        timeInScene += Time.deltaTime;
        // Fires once, the first frame the walk gauge falls below 0.9 while a player exists, e.g.
        // fillAmount 0.85; playerRun then unlocks CloseDoor and OpenDoor.
        if (PlayerController.instance != null && LevelUI.instance.filledWalk.fillAmount < 0.9f && !playerRun)
        {
            TutorialGame.Tutorial.Open(LocalizationManager.GetWord("Tutorial_2"), TutorialGame.Tutorial.SideOpen.Right, 4f);
            TutorialGame.Tutorial.Open(LevelUI.instance.filledWalk.transform, 4f);
            Analytics.CustomEvent("Tutorial scene 1: Player run", (new Dictionary<string, object> { }));
            // Delays the door arrow until the four-second hint has run.
            StartCoroutine(_OpenArrow(4f));            
            playerRun = true;
        }
        // Needs ClickWalk done and a frame where speed exceeded 0.6; fires when speed later drops
        // to 0.6 or less. Because speedJoystic is set below this check, a push to 0.8 on one frame
        // followed by 0.5 on a later frame triggers it.
        if (!joystic && clickWalk && Joystik.Speed(false, 1) <= 0.6f && speedJoystic)
        {
            TutorialGame.Tutorial.Close();
            Analytics.CustomEvent("Tutorial scene 1: Control joystic", (new Dictionary<string, object> { }));
            TutorialGame.Tutorial.Open(LocalizationManager.GetWord("Tutorial_6"), TutorialGame.Tutorial.SideOpen.Right);
            joystic = true;
        }
        if (Joystik.Speed(false, 1) > 0.6f && clickWalk)
        {
            speedJoystic = true;
        }
    }

    /// <summary>
    /// Waits the given seconds, then points the level arrow at the first door.
    /// </summary>
    IEnumerator _OpenArrow(float timer)
    {
        yield return new WaitForSeconds(timer);
        TutorialGame.Tutorial.OpenArrow(door);
    }

    /// <summary>
    /// The first branch unlocks the first door once running has been shown. The second unlocks
    /// door2 after the first kill but leaves closeDoor2 unset, so it repeats on each call until
    /// ExitDoor sets it.
    /// </summary>
    public void CloseDoor()
    {
        if (!closeDoor && playerRun)
        {
            door.GetComponent<Door>().locked = false;
            TutorialGame.Tutorial.CloseArrowLevel();
            Analytics.CustomEvent("Tutorial scene 1: Start hacking door", (new Dictionary<string, object> { }));
            closeDoor = true;
        }
        if (!closeDoor2 && deadEnemy)
        {
            door2.GetComponent<Door>().locked = false;
            TutorialGame.Tutorial.CloseArrowLevel();
        }
    }

    /// <summary>
    /// Runs once after the first kill and enables the gun tutorial. A walking player is switched
    /// with SetWalk, while a running player instead gets the gun-mode button shown.
    /// </summary>
    public void ExitDoor()
    {
        if (!closeDoor2 && deadEnemy)
        {
            door2.GetComponent<Door>().locked = false;
            TutorialGame.Tutorial.CloseArrowLevel();
            PlayerController.instance.tutorialGun = true;
            if (!PlayerController.instance.runing)
            {
                PlayerController.instance.SetWalk();
            }
            else
            {
                LevelUI.instance.butGunMode.SetActive(true);
            }
            TutorialGame.Tutorial.Open(LocalizationManager.GetWord("Tutorial_3"), TutorialGame.Tutorial.SideOpen.Right);
            TutorialGame.Tutorial.Open(LevelUI.instance.panelPlayerButtons.transform.Find("ButtonGun").transform);
            Analytics.CustomEvent("Tutorial scene 1: Start hacking door 2", (new Dictionary<string, object> { }));
            closeDoor2 = true;
        }
    }

    public void SelectGunMode()
    {
        if (!selectGun)
        {
            TutorialGame.Tutorial.Close();
            Analytics.CustomEvent("Tutorial scene 1: Select gun mode", (new Dictionary<string, object> { }));
            TutorialGame.Tutorial.Open(LocalizationManager.GetWord("Tutorial_37"), TutorialGame.Tutorial.SideOpen.Right, 4f);
            selectGun = true;
        }
    }

    /// <summary>
    /// Once running has been shown, clears the level arrow and switches a non-running player to
    /// walking.
    /// </summary>
    public void OpenDoor()
    {
        if (!doorOpen && playerRun)
        {
            TutorialGame.Tutorial.CloseArrowLevel();
            if (!PlayerController.instance.runing)
            {
                PlayerController.instance.SetWalk();
            }
            Analytics.CustomEvent("Tutorial scene 1: Open door", (new Dictionary<string, object> { }));
            doorOpen = true;
        }
    }

    /// <summary>
    /// Only value 0 is handled. The joystick is disabled and its vector reset so the player stops
    /// until ClickWalk re-enables it.
    /// </summary>
    public void EnterTrigger(int value)
    {
        if (value == 0 && !triggerOne)
        {
            triggerOne = true;
            TutorialGame.Tutorial.Open(LocalizationManager.GetWord("Tutorial_4"), TutorialGame.Tutorial.SideOpen.Right);
            LevelUI.instance.panelPlayerButtons.transform.Find("ButtonWalk").gameObject.SetActive(true);
            TutorialGame.Tutorial.Open(LevelUI.instance.panelPlayerButtons.transform.Find("ButtonWalk").transform);
            Analytics.CustomEvent("Tutorial scene 1: Enter trigger", (new Dictionary<string, object> { }));
            Joystik.instance.enabled = false;
            Joystik.ResetVector();
        }
    }

    /// <summary>
    /// The first branch needs EnterTrigger to have run and re-enables the joystick. The second
    /// records the run click once, and only after hackingControlConsole has been set true.
    /// </summary>
    public void ClickWalk()
    {
        if (!clickWalk && triggerOne)
        {
            TutorialGame.Tutorial.Close();
            TutorialGame.Tutorial.Open(LocalizationManager.GetWord("Tutorial_5"), TutorialGame.Tutorial.SideOpen.Right);
            Analytics.CustomEvent("Tutorial scene 1: Click walk", (new Dictionary<string, object> { }));
            clickWalk = true;
            Joystik.instance.enabled = true;
        }
        if (!clickRun)
        {
            if (hackingControlConsole)
            {
                Analytics.CustomEvent("Tutorial scene 1: Click run", (new Dictionary<string, object> { }));
                clickRun = true;
            }
        }
    }

    /// <summary>
    /// The first call after the joystick step marks the first kill. Each call then checks only
    /// slots 1 and 2, and points to the console once both of their EnemyControllers are disabled.
    /// </summary>
    public void DeadEnemy()
    {
        if (!deadEnemy && joystic)
        {
            TutorialGame.Tutorial.Close();
            Analytics.CustomEvent("Tutorial scene 1: First dead enemy ", (new Dictionary<string, object> { }));
            deadEnemy = true;
        }
        if (!enemy[1].GetComponent<EnemyController>().enabled && !enemy[2].GetComponent<EnemyController>().enabled)
		{
            TutorialGame.Tutorial.OpenArrow(ControlConsole.instance.transform);
        }
    }

    /// <summary>
    /// Opens the hacking hint once, and only after the first kill.
    /// </summary>
    public void OpenCC()
    {
        if (!openControlConsole && deadEnemy)
        {
            TutorialGame.Tutorial.Close();
            TutorialGame.Tutorial.Open(LocalizationManager.GetWord("Tutorial_7"), TutorialGame.Tutorial.SideOpen.Right, 3f);
            Analytics.CustomEvent("Tutorial scene 1: Open hacking", (new Dictionary<string, object> { }));
            openControlConsole = true;
        }
    }

    /// <summary>
    /// Before the first kill, raises the alarm, moves the player back to the checkpoint and
    /// respawns the slot 0 enemy; after it, calls do nothing.
    /// </summary>
    public void CheckPoint()
    {
        if (!deadEnemy)
        {
            LevelUI.instance.SetFound("UpAlarm");
            Analytics.CustomEvent("Tutorial scene 1: Alarm", (new Dictionary<string, object> { }));
            PlayerController.instance.transform.position = checkPoint.position;
            PlayerController.instance.transform.rotation = checkPoint.rotation;
            CreateEnemy(0, "Enemy", 0);
        }
    }
    /// <summary>
    /// Only slot 0 removes its previous enemy and head arrow first; slots 1 and 2 are simply
    /// overwritten. The prefab is loaded by lowercased type, e.g. "EnemyBig" loads "enemybig" from
    /// the "scene_objs" bundle.
    /// </summary>
    public void CreateEnemy(int value, string type, int gun)
    {
        if (value == 0)
        {
            if (enemy[0] != null)
            {
                CanvasFallow.instance.DestroyArrow(enemy[0].GetComponent<EnemyController>().head);
                Destroy(enemy[0]);
            }
        }
        GameObject _line = Instantiate(RuntimeResources.assets["scene_objs"].LoadAsset<GameObject>(type.ToLower()), startPosEnemy[value].position, startPosEnemy[value].rotation);
        _line.gameObject.name = type;
        _line.GetComponent<EnemyController>().roomTutorial = 2;
        _line.GetComponent<EnemyController>().loadFeatures = false;
        _line.GetComponent<EnemyController>().gunTutorial = gun;
        _line.GetComponent<ItemFind>().tutorial = true;
        enemy[value] = _line;
    }
    public void FinishTutorial()
    {
        TutorialGame.Tutorial.Close();
        LevelUI.instance.panelPlayerButtons.transform.Find("ButtonInventary").gameObject.SetActive(true);
        CreatePlayer();
    }

    /// <summary>
    /// Shows the wait panel and starts registration; the registration coroutine also calls this to
    /// retry after a failed request.
    /// </summary>
    public void CreatePlayer()
	{
        LevelUI.instance.panelLoadAnswer.SetActive(true);
        StartCoroutine(_SendDataFirst());
    }

    IEnumerator _SendDataFirst()
    {
        // Registration runs only while no PlayerID is saved. If one is saved, the profile is sent
        // straight away.
        if (PlayerSave.GetString("PlayerID", false) == string.Empty)
        {
            // Looks up the country first. On error it waits two seconds and restarts through
            // CreatePlayer, and an already saved CountryCode is never overwritten.
            WWWForm form1 = new WWWForm();
            WWW getCountry = new WWW(ServerData.hosts[ServerData.valueHost] + "/src/geoip/index.php?");
            yield return getCountry;
            if (getCountry.error != null)
            {
                Debug.Log("Error get country: " + getCountry.error);
                yield return new WaitForSeconds(2f);
                CreatePlayer();
                yield break;
            }
            else if (PlayerSave.GetString("CountryCode", false) == string.Empty)
            {
                PlayerSave.SetString("CountryCode", getCountry.text, true);
            }
            Debug.Log("Get location at world code country: " + getCountry.text);

            WWWForm form = new WWWForm();
            // The response JSON carries the id in "check". Any value other than "false" is saved
            // as PlayerID, while "false" restarts this coroutine from the top at once, country
            // request included.
            WWW hs_post = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Registration/getId.php?");
            yield return hs_post;

            Debug.Log("Get id: " + hs_post.text);
            if (hs_post.error != null)
            {
                Debug.Log("Error get id: " + hs_post.error);
                yield return new WaitForSeconds(2f);
                CreatePlayer();
                yield break;
            }
            else if (LitJson.JsonMapper.ToObject(hs_post.text)["check"].ToString() != "false")
            {
                PlayerSave.SetString("PlayerID", LitJson.JsonMapper.ToObject(hs_post.text)["check"].ToString(), true);
                StartCoroutine(DataSend());
            }
            else
            {
                StartCoroutine(_SendDataFirst());
            }
        }
        else
        {
            StartCoroutine(DataSend());
        }
    }
    /// <summary>
    /// Sends the new player profile and, whatever the server answers apart from a network error,
    /// saves tutorial completion and loads the chosen game scene.
    /// </summary>
    IEnumerator DataSend()
    {
        string device = string.Empty;
        // The device string is fixed, and it prefixes the platform id saved below.
        device = "Android";


        if (GPGModule.GetId() != string.Empty && GPGModule.login)
        {
            PlayerSave.SetString("idPlatform", device + GPGModule.GetId(), true);
        }

        // The integer Random.Range excludes its upper bound, so scene is 0 to 3; a 2 is sent and
        // later loads "Scene_2".
        int scene = Random.Range(0, 4);
        string getNameURL = "/Replica/Registration/setCreatePlayer.php?";
        WWWForm form1 = new WWWForm();
        form1.AddField("idPlayer", PlayerSave.GetString("PlayerID", false));
        form1.AddField("CountryCode", PlayerSave.GetString("CountryCode", false));
        form1.AddField("Device", device);
        form1.AddField("LangDevice", Application.systemLanguage.ToString());
        form1.AddField("Name", PlayerSave.GetString("NameGoogle", false));
        form1.AddField("Age", string.Empty);
        // Both values are ints summed before sending, e.g. 3 in level plus 5 saved gives 8; Crypto
        // uses the int overload of AddField, InfoEncript is converted first.
        form1.AddField("Crypto", GameControllInLevel.instance.CryptoLevel + EncriptValue.GetInt("CryptoLevelPC"));
        form1.AddField("InfoEncript", (GameControllInLevel.instance.InfoEncripted + EncriptValue.GetInt("InfoEncriptPC")).ToString());
        form1.AddField("Scene", scene.ToString());
        form1.AddField("idPlatform", PlayerSave.GetString("idPlatform", false));
        WWW get_name = new WWW(ServerData.hosts[ServerData.valueHost] + getNameURL, form1);
        yield return get_name;
        // A network error restarts DataSend at once with no delay, rolling a new scene number. A
        // "false" response is only logged and the saves below still run.
        if (get_name.error != null)
        {
            Debug.Log("There was an error set data after tutorial for REGISTRATION: " + get_name.error);
            StartCoroutine(DataSend());
            yield break;
        }
        else if (JsonToValue.Key(LitJson.JsonMapper.ToObject(get_name.text), "false"))
        {
            Debug.Log("Error REGISTRATION");
        }
        print("Registration: " + get_name.text);
        // Saves the completion state, then waits four seconds before switching to menu mode and
        // loading the loader scene, which reads nameLoad.
        PlayerSave.SetInt("EnergyGuard", 3, true);
        PlayerSave.SetInt("Tutorial", 1, true);
        PlayerSave.SetInt("SceneGamePlayer", scene, true);
        yield return new WaitForSeconds(4);
        ControlGame._typeGame = ControlGame.TypeGame.Menu;
        LoadScene.nameLoad = "Scene_" + PlayerSave.GetInt("SceneGamePlayer", false);
        SceneManager.LoadSceneAsync("load");
    }
}
