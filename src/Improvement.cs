/*
 * Builds the upgrade screen for the player, grenades, drones, base devices and guards, and applies
 * a finished upgrade to the saved levels. Opening a tab or sub-tab destroys the rows on screen,
 * records the chosen list in currentPanel and starts one creation coroutine. That coroutine
 * instantiates prefabButton rows and fills each with Param entries read from PlayerSave,
 * BaseSaveControl or InventaryControll after a short delay. The upgrade in progress is stored in
 * PlayerSave as a key plus an object id, and GetTimer and SetTimer keep its gold cost and
 * countdown text current on the registered panels. Finishing, paid with gold or not, waits for a
 * connectivity check, raises the matching level (mostly capped at 10), saves, and calls _Start on
 * base objects so they reload their values. Static helpers read tuning numbers from JSON tables
 * held in jdList and jd2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NetworkAsync;
using NetworkAsync.Login;
using NetworkAsync.Auth;
using NetworkAsync.Profile;
using NetworkAsync.Server;
using System;
using LitJson;
using BaseSaveSystem;
using System.Globalization;

/// <summary>
/// Scene component reached by other code through the static instance. Besides the UI lists it owns
/// the finish flow, so PanelImprovement objects and LaboratoryMenu depend on it being present.
/// </summary>
public class Improvement : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake. If two copies awake, the last one assigned is the one other code reaches.
    /// </summary>
    public static Improvement instance;
    /// <summary>
    /// Only Player appears in the code below, where its ToString gives the "Player" prefix of keys
    /// such as "Player_Live".
    /// </summary>
    public enum Type
    {
        Player,
        Grenade,
        Drone,
    }
    /// <summary>
    /// Single JSON object read by GetData. It must be assigned before GetData is called, or the
    /// lookup throws.
    /// </summary>
    public static JsonData jd2;
    /// <summary>
    /// Maps a table name such as "Teleport" to its parsed JSON. It is filled through AddDictionary
    /// and read by the GetValue and GetValueList helpers.
    /// </summary>
    public static Dictionary<string, JsonData> jdList = new Dictionary<string, JsonData>();
    public static string[] keyData = { "Enemy", "Drone", "Camera", "ConsoleCamera", "ControlConsole", "Generator", "Grenade", "Laser", "Learn", "Pillar", "Player", "Server", "Teleport", "Turret", "Velcro" };

    [SerializeField]
    private GameObject panel;
    /// <summary>
    /// One child panel per top tab. Open shows only the entry whose index equals the tab number.
    /// </summary>
    [SerializeField]
    private GameObject[] panelsType;
    /// <summary>
    /// Row prefab shared by every list. It must carry an ImprovementObj component, and because the
    /// field is static and not serialized, other code has to assign it before any creation
    /// coroutine runs.
    /// </summary>
    public static GameObject prefabButton;
    [SerializeField]
    private GameObject imgLoad;

    /// <summary>
    /// Set to true when a creation coroutine starts and back to false before its first delay. When
    /// a creator finds no objects it never reaches that reset, so the flag stays true.
    /// </summary>
    private bool load = false;



    
    /// <summary>
    /// Sub-tab buttons of the player tab. The button for the selected index is made
    /// non-interactable so the current list cannot be requested again.
    /// </summary>
    [SerializeField]
    private Button[] buttonsPlayer;
    [SerializeField]
    private Button[] buttonBase;
    [SerializeField]
    private Button[] buttonGuard;


    /// <summary>
    /// Containers the rows are instantiated under. The player tab uses parentPlayer, the base tab
    /// parentBase and the guard tab parentGuard.
    /// </summary>
    [SerializeField]
    private Transform parentPlayer;
    [SerializeField]
    private Transform parentBase;
    [SerializeField]
    private Transform parentGuard;


    /// <summary>
    /// Each row receives its tab's onValueChanged event through ImprovementObj.Set.
    /// </summary>
    [SerializeField]
    private ScrollRect scrollPlayer;
    [SerializeField]
    private ScrollRect scrollBase;
    [SerializeField]
    private ScrollRect scrollGuard;

    /// <summary>
    /// Rows currently on screen. They are destroyed and the list emptied at every sub-tab switch,
    /// and Close calls ListPanels on each.
    /// </summary>
    private List<ImprovementObj> objButtons = new List<ImprovementObj>();
    public Inventary inventary;

    public Sprite[] spriteGrenade;
    public Sprite[] otherSprite;
    /// <summary>
    /// Reset to false two seconds after each SetImprove by _Lock. Nothing in this class sets it
    /// back to true.
    /// </summary>
    [HideInInspector]
    public bool lockedFinish = false;
    /// <summary>
    /// Panels registered through SetPanel. The timer updates, SetTimer, SetImprove and the finish
    /// coroutine send their updates to these. The list is emptied whenever a tab or sub-tab is
    /// chosen, so only panels registered after that choice get the updates.
    /// </summary>
    private List<PanelImprovement> panelImprovement = new List<PanelImprovement>();

    /// <summary>
    /// Tag of the list being shown, such as "Player1", "Base0" or "Guard5". Each creation coroutine
    /// compares it with its own tag before starting and again before each row, so a coroutine left
    /// over from an earlier tab stops as soon as the user switches.
    /// </summary>
    private string currentPanel;

    private void Awake()
    {
        // Set here rather than in Start so that other components can reach the instance in their
        // own Start.
        instance = this;
    }

    public void _Start()
    {

    }

    /// <summary>
    /// Shows the screen and the tab at index value, then builds its first sub-list. Tab 0 is
    /// player, 1 is base and 2 is guard. Any other value hides every tab and builds nothing.
    /// </summary>
    public void Open(int value)
    {
        panel.SetActive(true);
        for (int i = 0; i < panelsType.Length; i++)
        {
            panelsType[i].SetActive(value == i);
        }
        panelImprovement.Clear();
        if (value == 0)
        {
            StartCoroutine(SetActiveButtonsPlayer(0));
        }
        if (value == 1)
        {
            StartCoroutine(SetActiveButtonsBase(0));
        }
        if (value == 2)
        {
            StartCoroutine(SetActiveButtonsGuard(0));
        }
    }
    /// <summary>
    /// Passes the close to every row through ListPanels. The root panel is not hidden here.
    /// </summary>
    public void Close()
    {
        for (int i = 0; i < objButtons.Count; i++)
        {
            objButtons[i].ListPanels();
             
        }
    }

    /// <summary>
    /// Handler for the player sub-tab buttons: 0 is player stats, 1 is drones and 2 is grenades.
    /// </summary>
    public void PlayerActive(int value)
    {
        panelImprovement.Clear();
        StartCoroutine(SetActiveButtonsPlayer(value));
    }


    /// <summary>
    /// Handler for the base sub-tab buttons: 0 is control console, teleport and camera console, 1
    /// is servers and 2 is generators.
    /// </summary>
    public void BaseActive(int value)
    {
        panelImprovement.Clear();
        StartCoroutine(SetActiveButtonsBase(value));
    }
    /// <summary>
    /// Handler for the guard sub-tab buttons: 0 is enemies, 1 turrets, 2 cameras, 3 velcro, 4
    /// lasers and 5 pillars.
    /// </summary>
    public void GuardActive(int value)
    {
        panelImprovement.Clear();
        StartCoroutine(SetActiveButtonsGuard(value));
    }
    /// <summary>
    /// Unity runs a started coroutine up to its first yield before StartCoroutine returns. So by
    /// the time the load check is reached, the creator has already spawned its first row, or
    /// returned early.
    /// </summary>
    private IEnumerator SetActiveButtonsPlayer(int value)
    {
        for (int i = 0; i < buttonsPlayer.Length; i++)
        {
            buttonsPlayer[i].interactable = value != i;
        }
        for (int i = 0; i < objButtons.Count; i++)
        {
            // Destroy is deferred to the end of the frame, so the old rows stay visible until then
            // even though the list is emptied right away.
            Destroy(objButtons[i].gameObject);
        }
        objButtons.Clear();
        // Must be set before the creator starts. The new creator's guard then passes, and any
        // creator still running for the old tag stops at its next check.
        currentPanel = "Player" + value;
        if (value == 0)
        {
            StartCoroutine(CreateButtonPlayer());
        }
        if (value == 1)
        {
            StartCoroutine(CreateButtonDrones());
        }
        if (value == 2)
        {
            StartCoroutine(CreateButtonGrenade());
        }
        if (load)
        {
            yield return null;
        }
        // These waits only delay the end of this coroutine. The creator started above runs on its
        // own schedule.
        yield return new WaitForSeconds(0.2f);
        yield return new WaitForEndOfFrame();

    }
    /// <summary>
    /// Same sequence as the player version, with the base buttons, parent and the "Base" tag
    /// prefix.
    /// </summary>
    private IEnumerator SetActiveButtonsBase(int value)
    {
        for (int i = 0; i < buttonBase.Length; i++)
        {
            buttonBase[i].interactable = value != i;
        }
        for (int i = 0; i < objButtons.Count; i++)
        {
            Destroy(objButtons[i].gameObject);
        }
        objButtons.Clear();
        currentPanel = "Base" + value;
        if (value == 0)
        {
            StartCoroutine(CreateButtonAllBase());
        }
        if (value == 1)
        {
            StartCoroutine(CreateButtonServer());
        }
        if (value == 2)
        {
            StartCoroutine(CreateButtonGenerator());
        }
        if (load)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.2f);
        yield return new WaitForEndOfFrame();

    }
    /// <summary>
    /// Same sequence for the guard tab. Indices 0 to 5 select enemy, turret, camera, velcro, laser
    /// and pillar creators.
    /// </summary>
    private IEnumerator SetActiveButtonsGuard(int value)
    {
        for (int i = 0; i < buttonGuard.Length; i++)
        {
            buttonGuard[i].interactable = value != i;
        }
        for (int i = 0; i < objButtons.Count; i++)
        {
            Destroy(objButtons[i].gameObject);
        }
        objButtons.Clear();
        currentPanel = "Guard" + value;
        if (value == 0)
        {
            StartCoroutine(CreateButtonEnemy());
        }
        if (value == 1)
        {
            StartCoroutine(CreateButtonTurret());
        }
        if (value == 2)
        {
            StartCoroutine(CreateButtonCamera());
        }
        if (value == 3)
        {
            StartCoroutine(CreateButtonVelcro());
        }
        if (value == 4)
        {
            StartCoroutine(CreateButtonLaser());
        }
        if (value == 5)
        {
            StartCoroutine(CreateButtonPillar());
        }
        if (load)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.2f);
        yield return new WaitForEndOfFrame();

    }

    /// <summary>
    /// Builds one row holding the four player stats. Levels come straight from PlayerSave, and each
    /// key ("Player_Live", "Player_Lenght", "Player_Hack", "Player_Endurance") must match a branch
    /// in SetLvlObj exactly, or finishing that upgrade changes nothing. These params carry the
    /// default empty id because the stats are global rather than tied to an object.
    /// </summary>
    private IEnumerator CreateButtonPlayer()
    {
        if (currentPanel != "Player0")
        {
            yield break;
        }
        load = true;
        GameObject obj = Instantiate(prefabButton, parentPlayer);
        ImprovementObj x = obj.GetComponent<ImprovementObj>();
        List<Param> p = new List<Param>();
        p.Add(SetParam(LocalizationManager.GetWord("Player_Live"), PlayerSave.GetInt("PlayerLiveLevel"), Type.Player.ToString() + "_Live"));

        p.Add(SetParam(LocalizationManager.GetWord("Player_Lenght"), PlayerSave.GetInt("RadiusPlayerGrenadeLevel"), Type.Player.ToString() + "_Lenght"));

        p.Add(SetParam(LocalizationManager.GetWord("Player_Hack"), PlayerSave.GetInt("TimeHackingLevel"), Type.Player.ToString() + "_Hack"));

        p.Add(SetParam(LocalizationManager.GetWord("Player_Endurance"), PlayerSave.GetInt("PlayerEnduranceLevel"), Type.Player.ToString() + "_Endurance"));

        objButtons.Add(x);

        load = false;
        // The row exists at once but is filled only after offestCreatePanel seconds. Unlike the
        // base creator, currentPanel is not checked again before Set.
        yield return new WaitForSeconds(offestCreatePanel);
        x.Set(LocalizationManager.GetWord("UIMenu_228"), p, scrollPlayer.onValueChanged, string.Empty);
    }
    /// <summary>
    /// Builds one row per grenade kind. The three arrays are read in parallel by index, so they
    /// must stay the same length and order. For example, index 1 pairs "BM_CombatGrenade" with
    /// level key "CombatGrenadePowerLevel" and upgrade key "Grenade_Combat".
    /// </summary>
    private IEnumerator CreateButtonGrenade()
    {
        if (currentPanel != "Player2")
        {
            yield break;
        }
        load = true;
        string[] nameLabel;
        nameLabel = new string[] { "BM_SoundGrenade", "BM_CombatGrenade", "BM_ScanerGreande", "BM_ElectroGrenade", "BM_TimerSound", "BM_TimerLaser" };
        string[] lvl;
        lvl = new string[] { "GrenadeRadius_1Level", "CombatGrenadePowerLevel", "GrenadeRadius_3Level", "GrenadeRadius_4Level", "PowerTB_SoundLevel", "PowerTB_LaserLevel" };
        string[] key;
        key = new string[] { "Grenade_GrenadeRadius_1", "Grenade_Combat", "Grenade_GrenadeRadius_3", "Grenade_GrenadeRadius_4", "Grenade_GrenadeTS", "Grenade_GrenadeTL" };
        for (int i = 0; i < nameLabel.Length; i++)
        {
            if (currentPanel != "Player2")
            {
                yield break;
            }
            GameObject obj = Instantiate(prefabButton, parentPlayer);
            ImprovementObj x = obj.GetComponent<ImprovementObj>();
            List<Param> p = new List<Param>();
            Param par = new Param();
            // Indices 1 and 5 take the "UIMenu_67" label, and the other four take "Radius".
            if (i == 1 || i == 5)
            {
                par.nameLabel = LocalizationManager.GetWord("UIMenu_67");
            }
            else
            {
                par.nameLabel = LocalizationManager.GetWord("Radius");
            }
            par.lvl = PlayerSave.GetInt(lvl[i]);
            par.key = key[i];
            p.Add(par);
            objButtons.Add(x);
            load = false;
            // Each row waits 0.25 s before being filled, so all six grenade rows take about 1.5 s
            // to appear.
            yield return new WaitForSeconds(offestCreatePanel);
            x.Set(LocalizationManager.GetWord(nameLabel[i]), p, scrollPlayer.onValueChanged, nameLabel[i]);
        }
    }
    /// <summary>
    /// For each drone item name, collects the cells holding that item across the base, drone and
    /// player inventories, and then across the inventory of every base object named "Server". Each
    /// filled cell becomes one row through CreateDroneBut.
    /// </summary>
    private IEnumerator CreateButtonDrones()
    {
        if (currentPanel != "Player1")
        {
            yield break;
        }
        load = true;
        string[] listDrones;
        listDrones = new string[] { "Item10", "Item27", "Item28", "Item29", "Item30", "Item31", "Item32" };
        for (int z = 0; z < listDrones.Length; z++)
        {
            if (currentPanel != "Player1")
            {
                yield break;
            }

            // GetListCells returns cell indices. It is called again on every pass of the loop,
            // both for the bound and for the element.
            for (int i = 0; i < InventaryControll.GetListCells("InventaryBase_", listDrones[z]).Count; i++)
            {
                CreateDroneBut("InventaryBase_", InventaryControll.GetListCells("InventaryBase_", listDrones[z])[i], listDrones[z]);

            }
            for (int i = 0; i < InventaryControll.GetListCells("InventaryDrone_", listDrones[z]).Count; i++)
            {
                CreateDroneBut("InventaryDrone_", InventaryControll.GetListCells("InventaryDrone_", listDrones[z])[i], listDrones[z]);

            }
            for (int i = 0; i < InventaryControll.GetListCells("InventaryPlayer_", listDrones[z]).Count; i++)
            {
                CreateDroneBut("InventaryPlayer_", InventaryControll.GetListCells("InventaryPlayer_", listDrones[z])[i], listDrones[z]);

            }
            // Server inventories are named "InventaryServer_" plus the server object's id. Only
            // objects whose GameObject name is exactly "Server" are included.
            List<string> idServer = new List<string>();
            for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
            {
                if (BaseSaveControl.instance.objsBase[i].gameObject.name == "Server")
                {
                    idServer.Add(BaseSaveControl.instance.objsBase[i].id);
                }
            }
            load = false;
            // One delay per drone name, so with seven names the list takes about 1.75 s to finish.
            // Rows from the first three inventories appear before the delay and server rows after
            // it.
            yield return new WaitForSeconds(offestCreatePanel);

            for (int c = 0; c < idServer.Count; c++)
            {
                for (int i = 0; i < InventaryControll.GetListCells("InventaryServer_" + idServer[c], listDrones[z]).Count; i++)
                {
                    CreateDroneBut("InventaryServer_" + idServer[c], InventaryControll.GetListCells("InventaryServer_" + idServer[c], listDrones[z])[i], listDrones[z]);

                }
            }


        }
    }
    /// <summary>
    /// Turns one inventory cell into a row. The cell's stored values are read by position: slots 0,
    /// 1 and 2 are the Live, Speed and Energy levels, and slot 4 is the drone's id. For example, a
    /// cell holding 3, 1, 2, x, 17 gives levels 3, 1 and 2, each with id "17".
    /// </summary>
    private void CreateDroneBut(string nameInventary, int numCell, string nameItem)
    {
        if (currentPanel != "Player1")
        {
            return;
        }
        // An empty cell has no stored values and produces no row.
        if (InventaryControll.GetCellParam(nameInventary, numCell).Count > 0)
        {

            GameObject obj = Instantiate(prefabButton, parentPlayer);
            ImprovementObj x = obj.GetComponent<ImprovementObj>();
            List<Param> p = new List<Param>();

            string[] key;
            key = new string[] { "Drone_Live", "Drone_Speed", "Drone_Energy" };
            for (int i = 0; i < 3; i++)
            {
                Param par = new Param();
                par.nameLabel = LocalizationManager.GetWord("BaseDrones_" + i);
                // The stored value is cast to int, so any fractional part is dropped in the
                // display.
                par.lvl = (int)InventaryControll.GetCellParam(nameInventary, numCell)[i];
                par.key = key[i];
                // The id string is produced the same way DroneSetLevel produces it, so the two
                // match when the upgrade finishes.
                par.id = InventaryControll.GetCellParam(nameInventary, numCell)[4].ToString();
                p.Add(par);
            }

            // The row title is the custom name saved under "NameDroneCustom" plus the id. Unlike
            // the other creators, Set runs at once here, without a delay.
            x.Set(
                PlayerSave.GetString("NameDroneCustom" + InventaryControll.GetCellParam(nameInventary, numCell)[4])
                , p, scrollPlayer.onValueChanged, nameItem);
            objButtons.Add(x);
        }
    }

    /// <summary>
    /// Builds up to three rows. The first is the control console, whose three values at indices 0,
    /// 1 and 2 are keyed "Server_Size", "ControlConsole_Door" and "ControlConsole_Space". The
    /// second is the teleport, whose two levels live in PlayerSave. The third is the camera
    /// console, shown only when "BM_CameraConsole" is 1. The object ids are attached so that
    /// SetLvlObj can find the right saved object.
    /// </summary>
    private IEnumerator CreateButtonAllBase()
    {
        if (currentPanel != "Base0")
        {
            yield break;
        }
        load = true;
        GameObject obj = Instantiate(prefabButton, parentBase);
        ImprovementObj x = obj.GetComponent<ImprovementObj>();
        List<Param> p = new List<Param>();
        ObjBase objBase = ControlGame.instance.controlConsole.GetComponent<ObjBase>();
        // The console's first slot uses the "Server_Size" key. This is why SetLvlObj tells a
        // console from a server by how many values are stored.
        p.Add(SetParam(LocalizationManager.GetWord("Server_Size"), (int)BaseSaveControl.GetParam(objBase.id)[0], "Server_Size", objBase.id));

        p.Add(SetParam(LocalizationManager.GetWord("ControlConsole_Door"), (int)BaseSaveControl.GetParam(objBase.id)[1], "ControlConsole_Door", objBase.id));

        p.Add(SetParam(LocalizationManager.GetWord("ControlConsole_Space"), (int)BaseSaveControl.GetParam(objBase.id)[2], "ControlConsole_Space", objBase.id));
        objButtons.Add(x);


        GameObject obj2 = Instantiate(prefabButton, parentBase);
        ImprovementObj x2 = obj2.GetComponent<ImprovementObj>();
        List<Param> p2 = new List<Param>();
        ObjBase objBase2 = ControlGame.instance.teleport.GetComponent<ObjBase>();
        p2.Add(SetParam(LocalizationManager.GetWord("Teleport_MaxEnergy"), PlayerSave.GetInt("MaxEnergyLevel"), "Teleport_MaxEnergy", objBase2.id));

        p2.Add(SetParam(LocalizationManager.GetWord("Teleport_GuardEnergy"), PlayerSave.GetInt("EnergyGuardLevel"), "Teleport_GuardEnergy", objBase2.id));
        objButtons.Add(x2);

        // Stays null when the camera console is not unlocked. The later Set call is guarded by the
        // same PlayerSave test.
        ImprovementObj x1 = null;
        List<Param> p1 = new List<Param>();
        if (PlayerSave.GetInt("BM_CameraConsole") == 1)
        {
            GameObject obj1 = Instantiate(prefabButton, parentBase);
            x1 = obj1.GetComponent<ImprovementObj>();

            ObjBase objBase1 = ControlGame.instance.consoleCamera.GetComponent<ObjBase>();
            p1.Add(SetParam(LocalizationManager.GetWord("ConsoleCamera_Time"), (int)BaseSaveControl.GetParam(objBase1.id)[0], "ConsoleCamera_Time", objBase1.id));

            p1.Add(SetParam(LocalizationManager.GetWord("ConsoleCamera_MaxCamera"), (int)BaseSaveControl.GetParam(objBase1.id)[1], "ConsoleCamera_MaxCamera", objBase1.id));
            objButtons.Add(x1);

        }

        load = false;
        yield return new WaitForSeconds(offestCreatePanel);

        // All three rows are filled together after one delay, so the tab is checked again first
        // and the rows are left empty if the user switched during the wait.
        if (currentPanel != "Base0")
        {
            yield break;
        }
        // The last argument is a per-kind tag: "0" for the console, "1" for the teleport and "2"
        // for the camera console. The later lists continue with "3" to "8".
        x.Set(LocalizationManager.GetWord("BM_ControlConsole"), p, scrollBase.onValueChanged, "0");
        x2.Set(LocalizationManager.GetWord("Teleport"), p2, scrollBase.onValueChanged, "1");

        if (PlayerSave.GetInt("BM_CameraConsole") == 1)
        {
            x1.Set(LocalizationManager.GetWord("BM_CameraConsole"), p1, scrollBase.onValueChanged, "2");

        }
    }
    /// <summary>
    /// One row per non-null server in ControlGame, each showing only the value at index 0 under the
    /// "Server_Size" key. The title comes from BaseSaveControl.GetName for that object's id.
    /// </summary>
    private IEnumerator CreateButtonServer()
    {
        if (currentPanel != "Base1")
        {
            yield break;
        }
        load = true;

        for (int i = 0; i < ControlGame.instance.server.Count; i++)
        {
            if (currentPanel != "Base1")
            {
                yield break;
            }
            // Null entries, such as destroyed servers, are skipped and leave no gap in the rows.
            if (ControlGame.instance.server[i] != null)
            {
                ObjBase objBase = ControlGame.instance.server[i].GetComponent<ObjBase>();
                GameObject obj = Instantiate(prefabButton, parentBase);
                ImprovementObj x = obj.GetComponent<ImprovementObj>();
                List<Param> p = new List<Param>();
                p.Add(SetParam(LocalizationManager.GetWord("Server_Size"), (int)BaseSaveControl.GetParam(objBase.id)[0], "Server_Size", objBase.id));
                objButtons.Add(x);
                load = false;
                yield return new WaitForSeconds(offestCreatePanel);
                x.Set(BaseSaveControl.GetName(objBase.id), p, scrollBase.onValueChanged, "3");
            }
        }
    }
    /// <summary>
    /// One row per non-null generator, with Live at index 0 and Radius at index 1, tagged "4".
    /// </summary>
    private IEnumerator CreateButtonGenerator()
    {
        if (currentPanel != "Base2")
        {
            yield break;
        }
        load = true;
        for (int i = 0; i < ControlGame.instance.generator.Count; i++)
        {
            if (currentPanel != "Base2")
            {
                yield break;
            }
            if (ControlGame.instance.generator[i] != null)
            {
                ObjBase objBase = ControlGame.instance.generator[i].GetComponent<ObjBase>();
                GameObject obj = Instantiate(prefabButton, parentBase);
                ImprovementObj x = obj.GetComponent<ImprovementObj>();
                List<Param> p = new List<Param>();
                p.Add(SetParam(LocalizationManager.GetWord("Generator_Live"), (int)BaseSaveControl.GetParam(objBase.id)[0], "Generator_Live", objBase.id));

                p.Add(SetParam(LocalizationManager.GetWord("Generator_Radius"), (int)BaseSaveControl.GetParam(objBase.id)[1], "Generator_Radius", objBase.id));
                objButtons.Add(x);
                load = false;
                yield return new WaitForSeconds(offestCreatePanel);
                x.Set(BaseSaveControl.GetName(objBase.id), p, scrollBase.onValueChanged, "4");
            }
        }
    }

    /// <summary>
    /// One row per non-null enemy, with Live, Lenght and Angle at indices 0 to 2. The tag is
    /// "enemy" when _typeEnemy is 0 and "enemyBig" for any other value.
    /// </summary>
    private IEnumerator CreateButtonEnemy()
    {
        if (currentPanel != "Guard0")
        {
            yield break;
        }
        load = true;
        for (int i = 0; i < ControlGame.instance.enemyController.Count; i++)
        {
            if (currentPanel != "Guard0")
            {
                yield break;
            }
            if (ControlGame.instance.enemyController[i] != null)
            {
                ObjBase objBase = ControlGame.instance.enemyController[i].GetComponent<ObjBase>();
                GameObject obj = Instantiate(prefabButton, parentGuard);
                ImprovementObj x = obj.GetComponent<ImprovementObj>();
                List<Param> p = new List<Param>();
                p.Add(SetParam(LocalizationManager.GetWord("Enemy_Live"), (int)BaseSaveControl.GetParam(objBase.id)[0], "Enemy_Live", objBase.id));

                p.Add(SetParam(LocalizationManager.GetWord("Enemy_Lenght"), (int)BaseSaveControl.GetParam(objBase.id)[1], "Enemy_Lenght", objBase.id));

                p.Add(SetParam(LocalizationManager.GetWord("Enemy_Angle"), (int)BaseSaveControl.GetParam(objBase.id)[2], "Enemy_Angle", objBase.id));
                load = false;
                objButtons.Add(x);
                yield return new WaitForSeconds(offestCreatePanel);
                x.Set(BaseSaveControl.GetName(objBase.id), p, scrollGuard.onValueChanged, ControlGame.instance.enemyController[i]._typeEnemy == 0 ? "enemy" : "enemyBig");
            }
        }
    }

    /// <summary>
    /// One row per non-null turret. Indices 0 to 3 are shown for every turret. Index 4 is shown as
    /// SpeedFire for a Riffle and as TimeOverheat otherwise, index 5 is Power, and index 6
    /// (Innacuracy) is shown only for a Riffle. A rifle row therefore has seven params and any
    /// other type six.
    /// </summary>
    private IEnumerator CreateButtonTurret()
    {
        if (currentPanel != "Guard1")
        {
            yield break;
        }
        load = true;
        for (int i = 0; i < ControlGame.instance.turret.Count; i++)
        {
            if (currentPanel != "Guard1")
            {
                yield break;
            }
            if (ControlGame.instance.turret[i] != null)
            {
                ObjBase objBase = ControlGame.instance.turret[i].GetComponent<ObjBase>();

                GameObject obj = Instantiate(prefabButton, parentGuard);
                ImprovementObj x = obj.GetComponent<ImprovementObj>();
                List<Param> p = new List<Param>();
                p.Add(SetParam(LocalizationManager.GetWord("Turret_Live"), (int)BaseSaveControl.GetParam(objBase.id)[0], "Turret_Live", objBase.id));

                p.Add(SetParam(LocalizationManager.GetWord("Turret_Speed"), (int)BaseSaveControl.GetParam(objBase.id)[1], "Turret_Speed", objBase.id));

                p.Add(SetParam(LocalizationManager.GetWord("Turret_Lenght"), (int)BaseSaveControl.GetParam(objBase.id)[2], "Turret_Lenght", objBase.id));

                p.Add(SetParam(LocalizationManager.GetWord("Turret_Angle"), (int)BaseSaveControl.GetParam(objBase.id)[3], "Turret_Angle", objBase.id));

                // SetLvlObj still reads all seven slots for every turret type. Stored data for a
                // non-rifle turret must therefore also have a value at index 6.
                if (ControlGame.instance.turret[i]._type == TurretUI.Type.Riffle)
                {
                    p.Add(SetParam(LocalizationManager.GetWord("Turret_SpeedFire"), (int)BaseSaveControl.GetParam(objBase.id)[4], "Turret_SpeedFire", objBase.id));
                }
                else
                {
                    p.Add(SetParam(LocalizationManager.GetWord("Turret_TimeOverheat"), (int)BaseSaveControl.GetParam(objBase.id)[4], "Turret_TimeOverheat", objBase.id));
                }
                p.Add(SetParam(LocalizationManager.GetWord("Turret_Power"), (int)BaseSaveControl.GetParam(objBase.id)[5], "Turret_Power", objBase.id));

                if (ControlGame.instance.turret[i]._type == TurretUI.Type.Riffle)
                {
                    p.Add(SetParam(LocalizationManager.GetWord("Turret_Innacuracy"), (int)BaseSaveControl.GetParam(objBase.id)[6], "Turret_Innacuracy", objBase.id));
                }
                objButtons.Add(x);
                load = false;
                yield return new WaitForSeconds(offestCreatePanel);

                x.Set(BaseSaveControl.GetName(objBase.id), p, scrollGuard.onValueChanged, ControlGame.instance.turret[i]._type == TurretUI.Type.Riffle ? "turret" : "turretLaser");
            }
        }
    }
    /// <summary>
    /// One row per non-null camera, with Angle at index 0 and Speed at index 1, tagged "5". Index 2
    /// is not shown, and SetLvlObj copies it unchanged.
    /// </summary>
    private IEnumerator CreateButtonCamera()
    {
        if (currentPanel != "Guard2")
        {
            yield break;
        }
        load = true;
        for (int i = 0; i < ControlGame.instance.camEnemy.Count; i++)
        {
            if (currentPanel != "Guard2")
            {
                yield break;
            }
            if (ControlGame.instance.camEnemy[i] != null)
            {
                ObjBase objBase = ControlGame.instance.camEnemy[i].GetComponent<ObjBase>();
                GameObject obj = Instantiate(prefabButton, parentGuard);
                ImprovementObj x = obj.GetComponent<ImprovementObj>();
                List<Param> p = new List<Param>();
                p.Add(SetParam(LocalizationManager.GetWord("Camera_Angle"), (int)BaseSaveControl.GetParam(objBase.id)[0], "Camera_Angle", objBase.id));

                p.Add(SetParam(LocalizationManager.GetWord("Camera_Speed"), (int)BaseSaveControl.GetParam(objBase.id)[1], "Camera_Speed", objBase.id));
                objButtons.Add(x);
                load = false;
                yield return new WaitForSeconds(offestCreatePanel);
                x.Set(BaseSaveControl.GetName(objBase.id), p, scrollGuard.onValueChanged, "5");
            }
        }
    }
    /// <summary>
    /// One row per non-null velcro, with Radius and Power at indices 0 and 1, tagged "6".
    /// </summary>
    private IEnumerator CreateButtonVelcro()
    {
        if (currentPanel != "Guard3")
        {
            yield break;
        }
        load = true;
        for (int i = 0; i < ControlGame.instance.velcro.Count; i++)
        {
            if (currentPanel != "Guard3")
            {
                yield break;
            }
            if (ControlGame.instance.velcro[i] != null)
            {
                ObjBase objBase = ControlGame.instance.velcro[i].GetComponent<ObjBase>();
                GameObject obj = Instantiate(prefabButton, parentGuard);
                ImprovementObj x = obj.GetComponent<ImprovementObj>();
                List<Param> p = new List<Param>();
                p.Add(SetParam(LocalizationManager.GetWord("Velcro_Radius"), (int)BaseSaveControl.GetParam(objBase.id)[0], "Velcro_Radius", objBase.id));

                p.Add(SetParam(LocalizationManager.GetWord("Velcro_Power"), (int)BaseSaveControl.GetParam(objBase.id)[1], "Velcro_Power", objBase.id));
                objButtons.Add(x);
                load = false;
                yield return new WaitForSeconds(offestCreatePanel);
                x.Set(BaseSaveControl.GetName(objBase.id), p, scrollGuard.onValueChanged, "6");
            }
        }
    }
    /// <summary>
    /// One row per non-null laser, with Power and Level at indices 0 and 1, tagged "7".
    /// </summary>
    private IEnumerator CreateButtonLaser()
    {
        if (currentPanel != "Guard4")
        {
            yield break;
        }
        load = true;
        for (int i = 0; i < ControlGame.instance.laser.Count; i++)
        {
            if (currentPanel != "Guard4")
            {
                yield break;
            }
            if (ControlGame.instance.laser[i] != null)
            {
                ObjBase objBase = ControlGame.instance.laser[i].GetComponent<ObjBase>();
                GameObject obj = Instantiate(prefabButton, parentGuard);
                ImprovementObj x = obj.GetComponent<ImprovementObj>();
                List<Param> p = new List<Param>();
                p.Add(SetParam(LocalizationManager.GetWord("Laser_Power"), (int)BaseSaveControl.GetParam(objBase.id)[0], "Laser_Power", objBase.id));

                p.Add(SetParam(LocalizationManager.GetWord("Laser_Level"), (int)BaseSaveControl.GetParam(objBase.id)[1], "Laser_Level", objBase.id));
                objButtons.Add(x);
                load = false;
                yield return new WaitForSeconds(offestCreatePanel);
                x.Set(BaseSaveControl.GetName(objBase.id), p, scrollGuard.onValueChanged, "7");
            }
        }
    }
    /// <summary>
    /// One row per non-null pillar, showing Radius at index 0, tagged "8".
    /// </summary>
    private IEnumerator CreateButtonPillar()
    {
        if (currentPanel != "Guard5")
        {
            yield break;
        }
        load = true;
        for (int i = 0; i < ControlGame.instance.pillar.Count; i++)
        {
            if (currentPanel != "Guard5")
            {
                yield break;
            }
            if (ControlGame.instance.pillar[i] != null)
            {
                ObjBase objBase = ControlGame.instance.pillar[i].GetComponent<ObjBase>();
                GameObject obj = Instantiate(prefabButton, parentGuard);
                ImprovementObj x = obj.GetComponent<ImprovementObj>();
                List<Param> p = new List<Param>();
                p.Add(SetParam(LocalizationManager.GetWord("Pillar_Radius"), (int)BaseSaveControl.GetParam(objBase.id)[0], "Pillar_Radius", objBase.id));
                objButtons.Add(x);
                load = false;
                yield return new WaitForSeconds(offestCreatePanel);
                x.Set(BaseSaveControl.GetName(objBase.id), p, scrollGuard.onValueChanged, "8");
            }
        }
    }
    /// <summary>
    /// Packs one stat for a row. id defaults to empty for the player and grenade stats, which are
    /// stored in PlayerSave rather than on a base object.
    /// </summary>
    private Param SetParam(string nameLabel, int lvl, string key, string id = "")
    {

        return new Param() { nameLabel = nameLabel, lvl = lvl, key = key, id = id };
    }
    /// <summary>
    /// Delay in seconds before each row is filled. For example, four servers take about one second
    /// until the last row is filled.
    /// </summary>
    private float offestCreatePanel = 0.25f;

    void Scroll(ScrollRect _s)
    {

    }


    /// <summary>
    /// One upgradable stat on a row: the localized label, the current level, the key that SetLvlObj
    /// matches on, and the object or drone id it applies to.
    /// </summary>
    [System.Serializable]
    public class Param
    {
        public string nameLabel = string.Empty;
        public int lvl;
        public string key = string.Empty;
        public string id;
    }

    /// <summary>
    /// Cleared by SetImprove. While it is false, GetTimer may replace the given time with its own
    /// local countdown. Nothing in this class sets it to true.
    /// </summary>
    [HideInInspector]
    public bool updateServer = false;
    /// <summary>
    /// Counts GetTimer calls that took the local countdown path, and is used as elapsed seconds.
    /// SetImprove resets it to 0.
    /// </summary>
    int secondWait = 0;
    /// <summary>
    /// Duration in minutes given to the last SetImprove, the base of the local countdown.
    /// </summary>
    int minuteToEnd = 0;
    /// <summary>
    /// Stores the gold price for the remaining minutes, then pushes the timer text to every
    /// registered panel and to LaboratoryMenu.
    /// </summary>
    public void GetTimer(string timer, float min)
    {
        EncriptValue.SetInt("ImprovementGoldToEnd", goldToEnd(min));
        for (int i = 0; i < panelImprovement.Count; i++)
        {
            panelImprovement[i].UpdateTime(timer);
        }
        LaboratoryMenu.instance.SetImproveTimer(timer, EncriptValue.GetInt("ImprovementGoldToEnd").ToString());

        // && binds tighter than ||, so this runs when min is negative, or when fewer than 60 local
        // ticks have passed and updateServer is false. In that case the price and text computed
        // above are overwritten with values from the local countdown.
        if (min < 0 || secondWait < 60 && !updateServer)
        {

            // Remaining seconds turned into minutes. For example, minuteToEnd 5 and secondWait 30
            // give 300 - 30 = 270 s, which is 4.5 minutes. Because the cast happens before the
            // division, the result keeps its fraction.
            float min2 = (float)(minuteToEnd * 60 - secondWait) / 60;
            EncriptValue.SetInt("ImprovementGoldToEnd", goldToEnd(min2));
            for (int i = 0; i < panelImprovement.Count; i++)
            {
                panelImprovement[i].UpdateTime(UtcToTime.Seconds(minuteToEnd * 60 - secondWait, false));
            }

            LaboratoryMenu.instance.SetImproveTimer(UtcToTime.Seconds(minuteToEnd * 60 - secondWait, false), EncriptValue.GetInt("ImprovementGoldToEnd").ToString());
            secondWait++;
        }

    }

    /// <summary>
    /// Sets the gold price from a whole number of minutes and asks each panel to reset its
    /// displayed time. Unlike GetTimer, it does not touch the local countdown.
    /// </summary>
    public void SetTimer(int min)
    {
        EncriptValue.SetInt("ImprovementGoldToEnd", goldToEnd(min));
        for (int i = 0; i < panelImprovement.Count; i++)
        {
            panelImprovement[i].SetTime();
        }
    }
    /// <summary>
    /// Starts the connectivity check first. The coroutine below waits until it completes and gives
    /// up without changes if the device is offline.
    /// </summary>
    public void Finish(PanelImprovement imp = null)
    {
        CheckInternet.Connect(true);
        StartCoroutine(_StartFin(imp));

    }
    /// <summary>
    /// The order matters. The stored key and id are read for the message and for SetLvlObj before
    /// SetImprove clears them with empty strings, and both saves run after the level change. Base
    /// objects restart only after BaseSaveControl has saved, so their _Start reads the new levels.
    /// </summary>
    private IEnumerator _StartFin(PanelImprovement imp)
    {
        while (CheckInternet.load)
        {
            yield return null;
        }
        if (!CheckInternet.connect)
        {
            yield break;
        }
        // The upgrade key itself is used as the localization key for the name shown in the
        // message.
        PanelOk.Open(LocalizationManager.GetWord("FinishImprove") + System.Environment.NewLine + System.Environment.NewLine + LocalizationManager.GetWord(GetNameImprove()));
        yield return new WaitForSeconds(0.5f);
        SetLvlObj(GetNameImprove(), GetIdImprove());
        yield return new WaitForSeconds(0.5f);
        // Clears the stored upgrade, sets the countdown to zero minutes and resets secondWait, so
        // the timer logic no longer counts down the finished upgrade.
        SetImprove(string.Empty, string.Empty, 0);
        PlayerSave.Save(true);
        for (int i = 0; i < panelImprovement.Count; i++)
        {
            panelImprovement[i].Finish();
        }

        yield return new WaitForSeconds(0.5f);
        BaseSaveControl.Save(null);

        if (imp != null)
        {
            // A null panel is accepted. It is only logged, and the rest of the finish still runs.
            imp.UpdatePanel();
        }
        else
        {
            Debug.Log("Improv pamnel NULL");
        }
        LaboratoryMenu.instance.Improve();
        // Restarts each base object according to its exact GameObject name. Both "Turret" and
        // "TurretLaser" use the Turret component. A matching object without the expected component
        // makes GetComponent return null, and the _Start call then throws.
        for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
        {
            if (BaseSaveControl.instance.objsBase[i].gameObject.name == "CameraConsole")
            {
                BaseSaveControl.instance.objsBase[i].gameObject.GetComponent<ConsoleCamera>()._Start();
            }
            if (BaseSaveControl.instance.objsBase[i].gameObject.name == "Camera")
            {
                BaseSaveControl.instance.objsBase[i].gameObject.GetComponent<CameraEnemy>()._Start();
            }
            if (BaseSaveControl.instance.objsBase[i].gameObject.name == "Enemy")
            {
                BaseSaveControl.instance.objsBase[i].gameObject.GetComponent<EnemyController>()._Start();
            }
            if (BaseSaveControl.instance.objsBase[i].gameObject.name == "Generator")
            {
                BaseSaveControl.instance.objsBase[i].gameObject.GetComponent<Generator>()._Start();
            }
            if (BaseSaveControl.instance.objsBase[i].gameObject.name == "Laser")
            {
                BaseSaveControl.instance.objsBase[i].gameObject.GetComponent<Laser>()._Start();
            }
            if (BaseSaveControl.instance.objsBase[i].gameObject.name == "Pillar")
            {
                BaseSaveControl.instance.objsBase[i].gameObject.GetComponent<Pillar>()._Start();
            }
            if (BaseSaveControl.instance.objsBase[i].gameObject.name == "ControlConsole")
            {
                BaseSaveControl.instance.objsBase[i].gameObject.GetComponent<ControlConsole>()._Start();
            }
            if (BaseSaveControl.instance.objsBase[i].gameObject.name == "Turret")
            {
                BaseSaveControl.instance.objsBase[i].gameObject.GetComponent<Turret>()._Start();
            }
            if (BaseSaveControl.instance.objsBase[i].gameObject.name == "TurretLaser")
            {
                BaseSaveControl.instance.objsBase[i].gameObject.GetComponent<Turret>()._Start();
            }
            if (BaseSaveControl.instance.objsBase[i].gameObject.name == "Velcro")
            {
                BaseSaveControl.instance.objsBase[i].gameObject.GetComponent<Velcro>()._Start();
            }
        }
    }





    /// <summary>
    /// Paid finish for an upgrade started from a panel. The overload below does the same without a
    /// panel to refresh.
    /// </summary>
    public void GoldFinish(PanelImprovement imp)
    {
        CheckInternet.Connect(true);
        StartCoroutine(_Fin(imp));

    }

    public void GoldFinish()
    {
        CheckInternet.Connect(true);
        StartCoroutine(_Fin(null));

    }

    /// <summary>
    /// After connectivity is confirmed, compares the player's gold with the price last stored in
    /// "ImprovementGoldToEnd". If the player has too little, it opens the gold shop and finishes
    /// nothing.
    /// </summary>
    private IEnumerator _Fin(PanelImprovement imp)
    {
        while (CheckInternet.load)
        {
            yield return null;
        }
        if (!CheckInternet.connect)
        {
            yield break;
        }
        if (EncriptValue.GetInt("Gold") < EncriptValue.GetInt("ImprovementGoldToEnd"))
        {
            UIMenu.OpenShop(UIMenu.ShopPanel.Gold);
            yield break;
        }
        // Gold is deducted after the connectivity check above, and the finish coroutine then runs
        // directly, without starting a second check.
        EncriptValue.MinusInt("Gold", EncriptValue.GetInt("ImprovementGoldToEnd"));
        // Refreshes the gold shown in the menu after the deduction.
        UIMenu.instance.SetGold();
        UIMenu.GetGold();
        StartCoroutine(_StartFin(imp));
        // Runs while _StartFin is still waiting on its delays, and runs again when _StartFin
        // completes.
        LaboratoryMenu.instance.Improve();
    }

    /// <summary>
    /// Returns 1 when no time is left. Otherwise it divides the remaining minutes plus one by
    /// "DeltaToEndImprovement", truncates, and raises a result below 1 to 1. For example, 9 minutes
    /// with a delta of 2 gives 10 / 2 = 5 gold, while 0.5 minutes with a delta of 4 gives 0.375,
    /// which becomes 0 and then 1.
    /// </summary>
    private int goldToEnd(float min)
    {
        int gold = 0;
        if (min <= 0)
        {
            gold = 1;
        }
        else
        {
            gold = (int)((min + 1) / PlayerSave.GetFloat("DeltaToEndImprovement"));
        }
        if (gold <= 0)
        {
            gold = 1;
        }
        return gold;
    }
    /// <summary>
    /// Called by each panel that wants timer and finish updates. There is no duplicate check, so a
    /// panel registered twice receives every update twice.
    /// </summary>
    public void SetPanel(PanelImprovement value)
    {
        panelImprovement.Add(value);
    }
    /// <summary>
    /// Raises by one the level named by type, for the object or drone given by id. The player,
    /// grenade and teleport levels are PlayerSave integers. Drone levels live in inventory cells.
    /// Base object levels are float lists in BaseSaveControl, rebuilt slot by slot. A type that
    /// matches no branch changes nothing.
    /// </summary>
    private void SetLvlObj(string type, string id)
    {
        if (type == "Player_Live")
        {
            // Each PlayerSave stat rises only while the result stays at or below 10, so a level
            // already at 10 stays at 10.
            if (PlayerSave.GetInt("PlayerLiveLevel") + 1 <= 10)
                PlayerSave.SetInt("PlayerLiveLevel", PlayerSave.GetInt("PlayerLiveLevel") + 1);
        }
        if (type == "Player_Lenght")
        {
            if (PlayerSave.GetInt("RadiusPlayerGrenadeLevel") + 1 <= 10)
                PlayerSave.SetInt("RadiusPlayerGrenadeLevel", PlayerSave.GetInt("RadiusPlayerGrenadeLevel") + 1);
        }
        if (type == "Player_Hack")
        {
            if (PlayerSave.GetInt("TimeHackingLevel") + 1 <= 10)
                PlayerSave.SetInt("TimeHackingLevel", PlayerSave.GetInt("TimeHackingLevel") + 1);
        }
        if (type == "Player_Endurance")
        {
            if (PlayerSave.GetInt("PlayerEnduranceLevel") + 1 <= 10)
                PlayerSave.SetInt("PlayerEnduranceLevel", PlayerSave.GetInt("PlayerEnduranceLevel") + 1);
        }
        if (type == "Grenade_GrenadeRadius_1")
        {
            if (PlayerSave.GetInt("GrenadeRadius_1Level") + 1 <= 10)
                PlayerSave.SetInt("GrenadeRadius_1Level", PlayerSave.GetInt("GrenadeRadius_1Level") + 1);
        }
        if (type == "Grenade_Combat")
        {
            if (PlayerSave.GetInt("CombatGrenadePowerLevel") + 1 <= 10)
                PlayerSave.SetInt("CombatGrenadePowerLevel", PlayerSave.GetInt("CombatGrenadePowerLevel") + 1);
        }
        if (type == "Grenade_GrenadeRadius_3")
        {
            if (PlayerSave.GetInt("GrenadeRadius_3Level") + 1 <= 10)
                PlayerSave.SetInt("GrenadeRadius_3Level", PlayerSave.GetInt("GrenadeRadius_3Level") + 1);
        }
        if (type == "Grenade_GrenadeRadius_4")
        {
            if (PlayerSave.GetInt("GrenadeRadius_4Level") + 1 <= 10)
                PlayerSave.SetInt("GrenadeRadius_4Level", PlayerSave.GetInt("GrenadeRadius_4Level") + 1);
        }
        if (type == "Grenade_GrenadeTS")
        {
            if (PlayerSave.GetInt("PowerTB_SoundLevel") + 1 <= 10)
                PlayerSave.SetInt("PowerTB_SoundLevel", PlayerSave.GetInt("PowerTB_SoundLevel") + 1);
        }
        if (type == "Grenade_GrenadeTL")
        {
            if (PlayerSave.GetInt("PowerTB_LaserLevel") + 1 <= 10)
                PlayerSave.SetInt("PowerTB_LaserLevel", PlayerSave.GetInt("PowerTB_LaserLevel") + 1);
        }
        // Drone levels are raised in every inventory cell whose stored id matches. The item names
        // come from InstallModul.instance.listDrones, not from the array used to build the drone
        // list, so a drone can only be upgraded if its item name appears there. For Drone_Noise,
        // no slot in DroneSetLevel matches, so the matching cells are written back unchanged.
        if (type == "Drone_Live" || type == "Drone_Speed" || type == "Drone_Noise" || type == "Drone_Energy")
        {
            for (int c = 0; c < InstallModul.instance.listDrones.Length; c++)
            {
                for (int i = 0; i < InventaryControll.GetListCells("InventaryBase_", InstallModul.instance.listDrones[c]).Count; i++)
                {
                    DroneSetLevel("InventaryBase_", InventaryControll.GetListCells("InventaryBase_", InstallModul.instance.listDrones[c])[i], InstallModul.instance.listDrones[c], type, id);

                }
                for (int i = 0; i < InventaryControll.GetListCells("InventaryDrone_", InstallModul.instance.listDrones[c]).Count; i++)
                {
                    DroneSetLevel("InventaryDrone_", InventaryControll.GetListCells("InventaryDrone_", InstallModul.instance.listDrones[c])[i], InstallModul.instance.listDrones[c], type, id);

                }
                for (int i = 0; i < InventaryControll.GetListCells("InventaryPlayer_", InstallModul.instance.listDrones[c]).Count; i++)
                {
                    DroneSetLevel("InventaryPlayer_", InventaryControll.GetListCells("InventaryPlayer_", InstallModul.instance.listDrones[c])[i], InstallModul.instance.listDrones[c], type, id);

                }
                // The server list is rebuilt for each drone name, the same way CreateButtonDrones
                // finds server inventories.
                List<string> idServer = new List<string>();
                for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
                {
                    if (BaseSaveControl.instance.objsBase[i].gameObject.name == "Server")
                    {
                        idServer.Add(BaseSaveControl.instance.objsBase[i].id);
                    }
                }
                for (int z = 0; z < idServer.Count; z++)
                {
                    for (int i = 0; i < InventaryControll.GetListCells("InventaryServer_" + idServer[z], InstallModul.instance.listDrones[c]).Count; i++)
                    {
                        DroneSetLevel("InventaryServer_" + idServer[z], InventaryControll.GetListCells("InventaryServer_" + idServer[z], InstallModul.instance.listDrones[c])[i], InstallModul.instance.listDrones[c], type, id);

                    }
                }

            }
        }

        if (type == "Server_Size" || type == "ControlConsole_Door" || type == "ControlConsole_Space")
        {
            for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
            {
                if (BaseSaveControl.instance.objsBase[i].id == id && (type != "Server_Size" || BaseSaveControl.GetParam(id).Count > 2))
                {
                    // The list is rebuilt in full from the stored values and passed to SetParam.
                    // The parameter count and order must match what the object's own code reads.
                    // For Server_Size this block only handles a ControlConsole, recognised by
                    // storing more than two values, and writes [size, door, space, 0]. A server
                    // is left to the Server_Size block below.
                    List<float> list = new List<float>();
                    // The usual capped increment. A stored 4 becomes 5, while a stored 10 stays 10
                    // because 11 exceeds the cap and 0 is added.
                    if (type == "Server_Size")
                        list.Add((BaseSaveControl.GetParam(id)[0] + (BaseSaveControl.GetParam(id)[0] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[0]);
                    if (BaseSaveControl.GetParam(id).Count > 2)
                    {
                        if (type == "ControlConsole_Door")
                            list.Add((BaseSaveControl.GetParam(id)[1] + (BaseSaveControl.GetParam(id)[1] + 1 <= 10 ? 1 : 0)));
                        else
                            list.Add(BaseSaveControl.GetParam(id)[1]);
                        if (type == "ControlConsole_Space")
                            list.Add((BaseSaveControl.GetParam(id)[2] + (BaseSaveControl.GetParam(id)[2] + 1 <= 10 ? 1 : 0)));
                        else
                            list.Add(BaseSaveControl.GetParam(id)[2]);
                    }
                    list.Add(0);
                    BaseSaveControl.SetParam(id, list, true);
                }
            }
        }

        if (type == "Teleport_MaxEnergy")
        {
            if (PlayerSave.GetInt("MaxEnergyLevel") + 1 <= 10)
                PlayerSave.SetInt("MaxEnergyLevel", PlayerSave.GetInt("MaxEnergyLevel") + 1);
        }
        // Besides the level, the new guard energy value is pushed to ProfilePlayer. It is read
        // from the "Teleport" table at the raised level, and if that entry is missing GetValue
        // logs an error and sends 0.
        if (type == "Teleport_GuardEnergy")
        {
            if (PlayerSave.GetInt("EnergyGuardLevel") + 1 <= 10)
            {
                PlayerSave.SetInt("EnergyGuardLevel", PlayerSave.GetInt("EnergyGuardLevel") + 1);
                ProfilePlayer.Set("Energy", GetValue("Teleport", "GuardEnergy", PlayerSave.GetInt("EnergyGuardLevel"), "step").ToString());
            }
        }
        // The camera console stores Time at index 0 and MaxCamera at index 1. The list is written
        // back with a third value of 0.
        if (type == "ConsoleCamera_Time" || type == "ConsoleCamera_MaxCamera")
        {
            for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
            {
                if (BaseSaveControl.instance.objsBase[i].id == id)
                {
                    List<float> list = new List<float>();
                    if (type == "ConsoleCamera_Time")
                        list.Add((BaseSaveControl.GetParam(id)[0] + (BaseSaveControl.GetParam(id)[0] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[0]);
                    if (type == "ConsoleCamera_MaxCamera")
                        list.Add((BaseSaveControl.GetParam(id)[1] + (BaseSaveControl.GetParam(id)[1] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[1]);
                    list.Add(0);
                    BaseSaveControl.SetParam(id, list, true);
                }
            }
        }
        // When the type is Server_Size, this block raises a server, which stores two values or
        // fewer. A ControlConsole was already raised by the combined block above.
        if (type == "Server_Size")
        {
            for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
            {
                if (BaseSaveControl.instance.objsBase[i].id == id && BaseSaveControl.GetParam(id).Count <= 2)
                {
                    List<float> list = new List<float>();
                    if (type == "Server_Size")
                        list.Add((BaseSaveControl.GetParam(id)[0] + (BaseSaveControl.GetParam(id)[0] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[0]);
                    list.Add(0);
                    BaseSaveControl.SetParam(id, list, true);
                }
            }
        }
        // A generator stores Live at index 0 and Radius at index 1, followed by a value written
        // back as 0.
        if (type == "Generator_Live" || type == "Generator_Radius")
        {
            for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
            {
                if (BaseSaveControl.instance.objsBase[i].id == id)
                {
                    List<float> list = new List<float>();
                    if (type == "Generator_Live")
                        list.Add((BaseSaveControl.GetParam(id)[0] + (BaseSaveControl.GetParam(id)[0] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[0]);
                    if (type == "Generator_Radius")
                        list.Add((BaseSaveControl.GetParam(id)[1] + (BaseSaveControl.GetParam(id)[1] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[1]);
                    list.Add(0);
                    BaseSaveControl.SetParam(id, list, true);
                }
            }
        }
        // An enemy stores five values. Only indices 0 to 2 can be upgraded, and indices 3 and 4
        // are copied so the rest of the enemy's saved state survives.
        if (type == "Enemy_Live" || type == "Enemy_Lenght" || type == "Enemy_Angle")
        {
            for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
            {
                if (BaseSaveControl.instance.objsBase[i].id == id)
                {
                    List<float> list = new List<float>();
                    if (type == "Enemy_Live")
                        list.Add((BaseSaveControl.GetParam(id)[0] + (BaseSaveControl.GetParam(id)[0] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[0]);
                    if (type == "Enemy_Lenght")
                        list.Add((BaseSaveControl.GetParam(id)[1] + (BaseSaveControl.GetParam(id)[1] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[1]);
                    if (type == "Enemy_Angle")
                        list.Add((BaseSaveControl.GetParam(id)[2] + (BaseSaveControl.GetParam(id)[2] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[2]);
                    list.Add(BaseSaveControl.GetParam(id)[3]);
                    list.Add(BaseSaveControl.GetParam(id)[4]);
                    BaseSaveControl.SetParam(id, list, true);
                }
            }
        }
        // A turret stores seven values, and each is copied or raised in place. The stored list
        // must hold at least seven values for every turret type, because index 6 is always read.
        if (type == "Turret_Live" || type == "Turret_Speed" || type == "Turret_Lenght" || type == "Turret_Angle" || type == "Turret_SpeedFire" || type == "Turret_Power" || type == "Turret_Innacuracy" || type == "Turret_TimeOverheat")
        {
            for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
            {
                if (BaseSaveControl.instance.objsBase[i].id == id)
                {
                    List<float> list = new List<float>();
                    if (type == "Turret_Live")
                    {
                        list.Add((BaseSaveControl.GetParam(id)[0] + (BaseSaveControl.GetParam(id)[0] + 1 <= 10 ? 1 : 0)));
                    }
                    else
                    {
                        list.Add(BaseSaveControl.GetParam(id)[0]);
                    }
                    if (type == "Turret_Speed")
                    {
                        list.Add((BaseSaveControl.GetParam(id)[1] + (BaseSaveControl.GetParam(id)[1] + 1 <= 10 ? 1 : 0)));
                    }
                    else
                    {
                        list.Add(BaseSaveControl.GetParam(id)[1]);
                    }
                    if (type == "Turret_Lenght")
                        list.Add((BaseSaveControl.GetParam(id)[2] + (BaseSaveControl.GetParam(id)[2] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[2]);
                    if (type == "Turret_Angle")
                        list.Add((BaseSaveControl.GetParam(id)[3] + (BaseSaveControl.GetParam(id)[3] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[3]);
                    // SpeedFire and TimeOverheat share index 4, so only one value is appended
                    // for that slot and the rebuilt list keeps the stored layout.
                    if (type == "Turret_SpeedFire")
                        list.Add((BaseSaveControl.GetParam(id)[4] + (BaseSaveControl.GetParam(id)[4] + 1 <= 10 ? 1 : 0)));
                    else if (type == "Turret_TimeOverheat")
                        list.Add((BaseSaveControl.GetParam(id)[4] + (BaseSaveControl.GetParam(id)[4] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[4]);
                    if (type == "Turret_Power")
                        list.Add((BaseSaveControl.GetParam(id)[5] + (BaseSaveControl.GetParam(id)[5] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[5]);
                    if (type == "Turret_Innacuracy")
                        list.Add((BaseSaveControl.GetParam(id)[6] + (BaseSaveControl.GetParam(id)[6] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[6]);
                    BaseSaveControl.SetParam(id, list, true);
                }
            }
        }
        // A camera stores Angle and Speed at indices 0 and 1. Index 2 is copied unchanged.
        if (type == "Camera_Angle" || type == "Camera_Speed")
        {
            for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
            {
                if (BaseSaveControl.instance.objsBase[i].id == id)
                {
                    List<float> list = new List<float>();
                    if (type == "Camera_Angle")
                        list.Add((BaseSaveControl.GetParam(id)[0] + (BaseSaveControl.GetParam(id)[0] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[0]);
                    if (type == "Camera_Speed")
                        list.Add((BaseSaveControl.GetParam(id)[1] + (BaseSaveControl.GetParam(id)[1] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[1]);
                    list.Add(BaseSaveControl.GetParam(id)[2]);
                    BaseSaveControl.SetParam(id, list, true);
                }
            }
        }
        // A velcro stores Radius and Power, followed by a value written back as 0.
        if (type == "Velcro_Radius" || type == "Velcro_Power")
        {
            for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
            {
                if (BaseSaveControl.instance.objsBase[i].id == id)
                {
                    List<float> list = new List<float>();
                    if (type == "Velcro_Radius")
                        list.Add((BaseSaveControl.GetParam(id)[0] + (BaseSaveControl.GetParam(id)[0] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[0]);
                    if (type == "Velcro_Power")
                        list.Add((BaseSaveControl.GetParam(id)[1] + (BaseSaveControl.GetParam(id)[1] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[1]);
                    list.Add(0);
                    BaseSaveControl.SetParam(id, list, true);
                }
            }
        }
        // A laser stores Power and Level, followed by a value written back as 0.
        if (type == "Laser_Power" || type == "Laser_Level")
        {
            for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
            {
                if (BaseSaveControl.instance.objsBase[i].id == id)
                {
                    List<float> list = new List<float>();
                    if (type == "Laser_Power")
                        list.Add((BaseSaveControl.GetParam(id)[0] + (BaseSaveControl.GetParam(id)[0] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[0]);
                    if (type == "Laser_Level")
                        list.Add((BaseSaveControl.GetParam(id)[1] + (BaseSaveControl.GetParam(id)[1] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[1]);
                    list.Add(0);
                    BaseSaveControl.SetParam(id, list, true);
                }
            }
        }
        // A pillar stores only Radius, followed by a value written back as 0.
        if (type == "Pillar_Radius")
        {
            for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
            {
                if (BaseSaveControl.instance.objsBase[i].id == id)
                {
                    List<float> list = new List<float>();
                    if (type == "Pillar_Radius")
                        list.Add((BaseSaveControl.GetParam(id)[0] + (BaseSaveControl.GetParam(id)[0] + 1 <= 10 ? 1 : 0)));
                    else
                        list.Add(BaseSaveControl.GetParam(id)[0]);
                    list.Add(0);
                    BaseSaveControl.SetParam(id, list, true);
                }
            }
        }
    }
    /// <summary>
    /// Rewrites one cell if it is filled and its slot 4 matches id as a string. Only the slot named
    /// by type gains 1, and there is no cap at 10 here. For example, with type "Drone_Speed" the
    /// cell 3, 1, 2, a, 17 becomes 3, 2, 2, a, 17. Slots 3 and 4 are copied, so the drone keeps its
    /// id.
    /// </summary>
    private void DroneSetLevel(string nameInventary, int cell, string nameDrone, string type, string id)
    {
        if (InventaryControll.GetCellParam(nameInventary, cell).Count > 0 && id == InventaryControll.GetCellParam(nameInventary, cell)[4].ToString())
        {
            List<float> p = new List<float>();
            p.Add(InventaryControll.GetCellParam(nameInventary, cell)[0] + (type == "Drone_Live" ? 1 : 0));
            p.Add(InventaryControll.GetCellParam(nameInventary, cell)[1] + (type == "Drone_Speed" ? 1 : 0));
            p.Add(InventaryControll.GetCellParam(nameInventary, cell)[2] + (type == "Drone_Energy" ? 1 : 0));
            p.Add(InventaryControll.GetCellParam(nameInventary, cell)[3]);
            p.Add(InventaryControll.GetCellParam(nameInventary, cell)[4]);
            InventaryControll.SetParam(nameInventary, cell, p, false);
        }
    }
    /// <summary>
    /// Records which upgrade is running and on which object, and restarts the local countdown at
    /// minute minutes. Passing empty strings and 0, as the finish coroutine does, clears the
    /// running upgrade. Registered panels are told to refresh before the counters are reset.
    /// </summary>
    public void SetImprove(string nameImprove, string id, int minute)
    {
        PlayerSave.SetString("ImproveOjb", nameImprove);
        PlayerSave.SetString("ImproveOjbId", id);

        for (int i = 0; i < panelImprovement.Count; i++)
        {
            panelImprovement[i].UpdateParam();
        }

        minuteToEnd = minute;
        updateServer = false;
        secondWait = 0;
        StartCoroutine(_Lock());
    }
    /// <summary>
    /// Clears lockedFinish two seconds after the call. Each SetImprove starts its own copy.
    /// </summary>
    private IEnumerator _Lock()
    {

        yield return new WaitForSeconds(2);
        lockedFinish = false;
    }
    /// <summary>
    /// Key of the running upgrade, or whatever "ImproveOjb" last held, including the empty string
    /// after a finish. It serves both as the SetLvlObj branch selector and as a localization key.
    /// </summary>
    public string GetNameImprove()
    {
        return PlayerSave.GetString("ImproveOjb");
    }
    public string GetIdImprove()
    {
        return PlayerSave.GetString("ImproveOjbId");
    }



    /// <summary>
    /// Reads table[name][typeArray][lvl][type] as a number. Levels above 10 are clamped, so the
    /// array needs at least 11 entries (indices 0 to 10); negative levels are not clamped. Parsing
    /// uses the invariant culture, so "1.5" reads the same on every device locale. Any missing key
    /// or bad value is logged and returns 0, so callers cannot tell a failure from a real zero.
    /// </summary>
    public static float GetValue(string name, string typeArray, int lvl, string type = "step")
    {
        if (lvl > 10)
        {
            lvl = 10;
        }
        float v = 0;
        try
        {
            v = float.Parse(jdList[name][typeArray][lvl][type].ToString(), CultureInfo.InvariantCulture.NumberFormat);

        }
        catch (Exception)
        {
            Debug.LogError("Not found key in " + name + ": " + typeArray);
        }

        return v;
    }
    /// <summary>
    /// Like the overload above, but the inner array has the same name as the table. There is no try
    /// block, so a missing key or bad number throws to the caller.
    /// </summary>
    public static float GetValue(string name, int lvl, string type)
    {
        if (lvl > 10)
        {
            lvl = 10;
        }
        return float.Parse(jdList[name][name][lvl][type].ToString(), CultureInfo.InvariantCulture.NumberFormat);
    }

    /// <summary>
    /// Returns the raw JSON node at the clamped level, so the caller can read a value that is not a
    /// single number. A missing key throws.
    /// </summary>
    public static JsonData GetValueList(string name, string typeArray, int lvl, string type)
    {
        if (lvl > 10)
        {
            lvl = 10;
        }
        return jdList[name][typeArray][lvl][type];
    }
    public static JsonData GetValueList(string name)
    {
        return jdList[name];
    }
    /// <summary>
    /// Parses one top-level value of jd2 with the invariant culture. A missing key or non-numeric
    /// value throws.
    /// </summary>
    public static float GetData(string nameData)
    {
        return float.Parse(jd2[nameData].ToString(), CultureInfo.InvariantCulture.NumberFormat);
    }
    /// <summary>
    /// Adds a table or replaces an existing one under the same key, so the table loaded last wins.
    /// </summary>
    public static void AddDictionary(string key, JsonData jd)
    {
        if (!jdList.ContainsKey(key))
        {
            jdList.Add(key, jd);
        }
        else
        {
            jdList[key] = jd;
        }
    }
}
