/*
 * Drives the base-building warehouse: it lists stored furniture as buttons, lets the player pick
 * one, shows a ghost copy that follows the camera, and places the real object where the camera ray
 * meets the floor. Stored items sit in numbered slots from 0 to maxWarehouse - 1. Each slot is
 * recorded both as a PlayerSave "IdFurniture_" key and as a BaseSaveControl warehouse entry, and
 * _Open reconciles the two every time the panel opens. Use builds the ghost, Update rotates and
 * checks it each frame, and Install runs SetObject and then Create, which frees the slot. Take
 * does the reverse and sends a placed object back into the first empty slot. The sell flow
 * (OpenSalePanel, then YesSale) removes a slot's object for crypto once a connection check passes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Analytics;
using System;
using System.Globalization;
using BaseSaveSystem;

public class CreateFurniture : MonoBehaviour {

    /// <summary>
    /// Singleton handle, assigned in Awake, through which other components call into this panel.
    /// </summary>
    public static CreateFurniture instance;
    /// <summary>
    /// Number of warehouse slots; slot indices, the buttonObj array size and the fill bar's
    /// denominator all come from it.
    /// </summary>
    public static int maxWarehouse = 50;

    [SerializeField]
    Transform parent;
    [SerializeField]
    ScrollRect scroll;

    [SerializeField]
    Button buttobWarehause;
    [SerializeField]
    Button buttonTake;
    [SerializeField]
    Button buttonGraffiti;
    [SerializeField]
    GameObject imgLoad;

    /// <summary>
    /// Button components indexed by slot number, so buttonObj[a] belongs to slot a and stays null
    /// for empty slots.
    /// </summary>
    ButCreateFurniture[] buttonObj;

    /// <summary>
    /// Cache of icon prefabs loaded from Resources, keyed by prefab name so each icon is loaded
    /// only once.
    /// </summary>
    Dictionary<string, GameObject> imgButtons = new Dictionary<string, GameObject>();

    [SerializeField]
    LayerMask layerCreate;
    [SerializeField]
    LayerMask layerFloor;
    [SerializeField]
    LayerMask layerWall;

    /// <summary>
    /// indexUse is the slot whose item is being placed; Create and BoxPos use it to destroy that
    /// button and clear that slot.
    /// </summary>
    int index, indexUse;

    [SerializeField]
    GameObject imgNew;
    private bool changed;

    [SerializeField]
    GameObject badPlace;
    [SerializeField]
    GameObject butInstal;

    string namePrefab;

    /// <summary>
    /// Numeric id of the stored object being placed, parsed in Use and passed to BaseSaveControl
    /// when the real object is created.
    /// </summary>
    int id;

    /// <summary>
    /// Container for ghosts, parented to the following camera so the ghost moves with the view.
    /// </summary>
    GameObject parentGhost;

    GameObject ghost;
    GameObject lastGhost;
    ObjectImgPosition ghostImg;
    [SerializeField]
    LayerMask layerShadow;

    public GameObject panelCreate;

    [SerializeField]
    Image imgFull;
    /// <summary>
    /// Count of filled slots, rebuilt in _Open and decremented when an item leaves the warehouse;
    /// the fill bar is derived from it.
    /// </summary>
    int lenghtWarehause;

    /// <summary>
    /// Set by Use so that Update keeps calling CreateGhost until the camera ray lands on a
    /// Floor-tagged collider.
    /// </summary>
    bool create;

    GameObject butPrefab;

    [HideInInspector]
    public bool openMinig;

    /// <summary>
    /// Multiplier applied to each frame's two-finger twist, in degrees, before it turns the ghost.
    /// </summary>
    const float pinchTurnRatio = Mathf.PI / 2;
    /// <summary>
    /// With a zero threshold, any nonzero twist or pinch delta passes the filters in Calculate.
    /// </summary>
    const float minTurnAngle = 0;
    const float pinchRatio = 1;
    const float minPinchDistance = 0;
    const float panRatio = 1;
    const float minPanDistance = 0;

    /// <summary>
    /// Two-finger gesture values, reset and recomputed on every Calculate call and readable by
    /// other classes.
    /// </summary>
    public static float turnAngleDelta;
    public static float turnAngle;

    public static float pinchDistanceDelta;
    public static float pinchDistance;
    float white, green,blue,red;


    #region Level 1


    [SerializeField]
    GameObject buttonAllTake;

    #endregion


    #region Sell obj

    [Header("Sell objs"), Space(20)]
    [SerializeField]
    GameObject panelSell;
    [SerializeField]
    Text textCryptoSell;
    int idSale;
    int idObjSale;

    #endregion

    /// <summary>
    /// Each Awake overwrites the static instance, so the most recently awakened copy is the one
    /// others reach.
    /// </summary>
    void Awake () {
        instance = this;
	}

    void Start()
    {
        //Create button for warehouse
        buttonObj = new ButCreateFurniture[maxWarehouse];


        CheckNew();
    }
	
	public void CheckNew()
    {
    }

    /// <summary>
    /// Shows the loading image and hides the button list, or the reverse when value is false.
    /// </summary>
    void ImageLoad(bool value)
    {
        imgLoad.SetActive(value);
        parent.gameObject.SetActive(!value);
    }

    /// <summary>
    /// Rebuilds the warehouse list as a coroutine, one slot per frame, and informs the tutorial
    /// that the warehouse was opened.
    /// </summary>
    public void Open()
    {
        StartCoroutine(_Open());
        TutorialMainMenu.instance.OpenWarehouse();
    }


    /// <summary>
    /// Waits one frame so the layout has its final size, then scrolls the list to its left end.
    /// </summary>
    IEnumerator _Scroll()
    {
        yield return new WaitForEndOfFrame();
        scroll.horizontalNormalizedPosition = 0;
    }


    /// <summary>
    /// Rebuilds every slot button from saved data, spreading the work over frames and hiding the
    /// list behind a loading image meanwhile.
    /// </summary>
    IEnumerator _Open()
    {
        ImageLoad(true);

        butInstal.SetActive(false);


        if (butPrefab == null)
        {
            // Loaded only on the first open and reused after that.
            butPrefab = Resources.Load("UI/CreateFurniture/ButCreate") as GameObject;
        }

        Analytics.CustomEvent("Open create furniture for base", new Dictionary<string, object> { });

        // Any previous buttons are destroyed first so repeated opens do not duplicate entries.
        changed = false;
        //Delete previous buttons
        for (int a = 0; a < buttonObj.Length; a++)
        {
            if (buttonObj[a] != null)
            {
                Destroy(buttonObj[a].gameObject);
            }
        }

        imgFull.fillAmount = 0;
        yield return new WaitForEndOfFrame();

        lenghtWarehause = 0;

        //Fill buttons
        for (int a = 0; a < maxWarehouse; a++)
        {
            #region Load from old save
            // Older saves store a furniture type name under "TypeFurniture_" instead of an object
            // id; such entries are turned into new-style objects here.
            if (PlayerSave.GetString("TypeFurniture_" + a) != string.Empty && PlayerSave.GetString("TypeFurniture_" + a) != null)
            {
                // A type is migrated only while fewer buttons carry that name than the "BM_" count
                // saved for the type, which limits how many copies of one type are created.
                if (CheckWarehouseButton(PlayerSave.GetString("TypeFurniture_" + a)) < PlayerSave.GetInt("BM_" + PlayerSave.GetString("TypeFurniture_" + a)))
                {
                    //Create new types of obj
                    string id = BaseSaveSystem.BaseSaveControl.GetCurrentId().ToString();
                    List<float> list = new List<float>();
                    list = BlackMarcket.instance.ListParametr(PlayerSave.GetString("TypeFurniture_" + a));
                    // Creates a base object of that type with the market's parameters; its display
                    // name is the localized type name followed by the new id.
                    BaseSaveSystem.BaseSaveControl.SetObj(PlayerSave.GetString("TypeFurniture_" + a), LocalizationManager.GetWord("BM_" + PlayerSave.GetString("TypeFurniture_" + a)) + " " + id, list);
                    PlayerSave.SetString("IdFurniture_" + a, id);
                    // The type key is cleared so the same entry is not migrated again on the next
                    // open.
                    PlayerSave.SetString("TypeFurniture_" + a, string.Empty);
                    BaseSaveControl.SetWarehouse(a, id, true);
                    PlayerSave.Save();
                }
            }
            #endregion

            string idFur = PlayerSave.GetString("IdFurniture_" + a);
            string idWare = BaseSaveSystem.BaseSaveControl.GetWarehouse(a);

            // An id whose object has no prefab name is dropped from PlayerSave.
            if (idFur != string.Empty && BaseSaveSystem.BaseSaveControl.GetNamePrefab(idFur) == string.Empty)
            {
                PlayerSave.SetString("IdFurniture_" + a, string.Empty);
                print("Remove key from idFurniture");
            }
            //First build
            if (idFur != string.Empty && idWare != string.Empty && idFur == idWare)
            {
                CreateButtonNewVersion(idFur, butPrefab, a);
                lenghtWarehause++;
            }
            else
            {
                // When only the warehouse record holds an id, it is copied back to PlayerSave if
                // the object still has a prefab, otherwise the warehouse slot is cleared.
                if (idFur == string.Empty && idWare != string.Empty)
                {
                    if (BaseSaveSystem.BaseSaveControl.GetNamePrefab(idWare) != string.Empty)
                    {
                        Debug.Log("Warehouse have object and no object in idFurniture");
                        PlayerSave.SetString("IdFurniture_" + a, BaseSaveSystem.BaseSaveControl.GetWarehouse(a), true);
                    }
                    else
                    {
                        Debug.Log("No prefab");
                        BaseSaveSystem.BaseSaveControl.SetWarehouse(a, string.Empty, true);
                        BaseSave.Save();
                    }
                }
            }

            yield return new WaitForEndOfFrame();
        }
        print("Warehosuse: " + lenghtWarehause);
        // The fill uses one more than the item count; for example 9 stored items give (9 + 1) / 50
        // = 0.2.
        imgFull.fillAmount = (float)(lenghtWarehause + 1) / maxWarehouse;
        ImageLoad(false);
        StartCoroutine(_Scroll());
    }


    /// <summary>
    /// Builds one slot button for a stored object id: a ButCreateFurniture instance under the list
    /// parent, with the type's icon prefab as a child.
    /// </summary>
    void CreateButtonNewVersion(string id, GameObject _prefab, int index)
    {
        if (!imgButtons.ContainsKey(BaseSaveSystem.BaseSaveControl.GetNamePrefab(id)))
        {
            // The icon prefab is looked up by the object's prefab name under
            // "UI/CreateFurniture/".
            imgButtons.Add(BaseSaveSystem.BaseSaveControl.GetNamePrefab(id), Resources.Load("UI/CreateFurniture/" + BaseSaveSystem.BaseSaveControl.GetNamePrefab(id)) as GameObject);
        }
        if (BaseSaveSystem.BaseSaveControl.GetNamePrefab(id) != string.Empty)
        {
            GameObject obj2 = Instantiate(_prefab, parent);
            buttonObj[index] = obj2.GetComponent<ButCreateFurniture>();
            GameObject obj = Instantiate(imgButtons[BaseSaveSystem.BaseSaveControl.GetNamePrefab(id)], obj2.transform);
            // The button GameObject is named after the prefab name; CheckWarehouseButton counts
            // buttons by this name.
            buttonObj[index].gameObject.name = BaseSaveSystem.BaseSaveControl.GetNamePrefab(id);
            buttonObj[index].SetData(id, index);
            // Enemy and turret types replace the icon sprite with one chosen by the texture index
            // saved for this id, so the button shows the object's skin.
            if (BaseSaveSystem.BaseSaveControl.GetNamePrefab(id) == BlackMarcket.TypeShop.Enemy.ToString())
            {
                obj.GetComponent<Image>().sprite = RuntimeResources.IconEnemy(BaseSaveSystem.BaseSave.GetInt("Enemy_texture_" + id).ToString());
            }
            if (BaseSaveSystem.BaseSaveControl.GetNamePrefab(id) == BlackMarcket.TypeShop.Turret.ToString())
            {
                obj.GetComponent<Image>().sprite = RuntimeResources.IconTurret(BaseSaveSystem.BaseSave.GetInt("Turret_texture_" + id).ToString());
            }
            if (BaseSaveSystem.BaseSaveControl.GetNamePrefab(id)== BlackMarcket.TypeShop.TurretLaser.ToString())
            {
                obj.GetComponent<Image>().sprite = RuntimeResources.IconTurretLaser(BaseSaveSystem.BaseSave.GetInt("TurretLaser_texture_" + id).ToString());
            }
            if (BaseSaveSystem.BaseSaveControl.GetNamePrefab(id) == BlackMarcket.TypeShop.EnemyBig.ToString())
            {
                obj.GetComponent<Image>().sprite = RuntimeResources.IconEnemyBig(BaseSaveSystem.BaseSave.GetInt("EnemyBig_texture_" + id).ToString());
            }
        }
    }

    /// <summary>
    /// Builds a button from the type name stored in slot z, using the slot number as the button's
    /// id.
    /// </summary>
    void CreateButton(int z, GameObject _prefab)
    {
        GameObject obj2 = Instantiate(_prefab, parent);
        if (!imgButtons.ContainsKey(PlayerSave.GetString("TypeFurniture_" + z)))
        {
            imgButtons.Add(PlayerSave.GetString("TypeFurniture_" + z), Resources.Load("UI/CreateFurniture/" + PlayerSave.GetString("TypeFurniture_" + z)) as GameObject);
        }

        GameObject obj = Instantiate(imgButtons[PlayerSave.GetString("TypeFurniture_" + z)], obj2.transform);
        buttonObj[z] = obj2.GetComponent<ButCreateFurniture>();
        buttonObj[z].gameObject.name = PlayerSave.GetString("TypeFurniture_" + z);
        buttonObj[z].SetData(z.ToString(), z);
    }

    public void DeleteButton(int value)
    {
    }

    /// <summary>
    /// Writes nameType into the first slot whose "TypeFurniture_" key is empty; the work flag stops
    /// later empty slots from being filled too. If no slot is empty, nothing is written, but the
    /// save still runs.
    /// </summary>
    public void CreateWarehouse(string nameType)
    {
        bool work = true;
        for(int a=0; a< maxWarehouse; a++)
        {
            if (PlayerSave.GetString("TypeFurniture_" + a) == string.Empty && work)
            {
                PlayerSave.SetString("TypeFurniture_" + a, nameType);
                work = false;
            }
        }
        PlayerSave.Save(true);
    }

    /// <summary>
    /// Counts slots whose stored type name equals nameType.
    /// </summary>
    public int CheckWarehouse(string nameType)
    {
        int a = 0;
        for(int b=0; b< maxWarehouse; b++)
        {
            if (PlayerSave.GetString("TypeFurniture_" + b) == nameType)
            {
                a++;
            }
        }
        return a;
    }

    /// <summary>
    /// Counts existing buttons whose GameObject name equals nameType; _Open compares this with the
    /// saved count while migrating.
    /// </summary>
    public int CheckWarehouseButton(string nameType)
    {
        int a = 0;
        for(int b=0; b< buttonObj.Length; b++)
        {
            if(buttonObj[b] != null && buttonObj[b].gameObject.name == nameType)
            {
                a++;
            }
        }

        return a;
    }

    /// <summary>
    /// Returns the highest slot index holding nameType, or 0 when none does, so 0 means both slot 0
    /// and no match.
    /// </summary>
    public int CheckWarehouseValue(string nameType)
    {
        int a = 0;
        for (int b = 0; b < maxWarehouse; b++)
        {
            if (PlayerSave.GetString("TypeFurniture_" + b) == nameType)
            {
                a = b;
            }
        }

        return a;
    }

    /// <summary>
    /// Sends the object selected in PositionObject back into the warehouse: its id goes to the
    /// first free slot and the scene object is destroyed.
    /// </summary>
    public void Take()
    {
        if (PositionObject.instance.obj != null)
        {

            int lenghtT = 0;
            bool work = true;
            for (int a = 0; a < maxWarehouse; a++)
            {
                if (PlayerSave.GetString("IdFurniture_" + a, false) != string.Empty)
                {
                    lenghtT++;
                }
            }
            Debug.Log("Lenght warehouse: " + (lenghtT + 1));
            // Refuses when taking would reach the limit; with 50 slots, 49 occupied slots already
            // count as full.
            if (lenghtT + 1 >= CreateFurniture.maxWarehouse)
            {
                PanelOk.Open(LocalizationManager.GetWord("BM_FullWerehouse"));
                return;
            }
            for (int a = 0; a < CreateFurniture.maxWarehouse; a++)
            {
                if (PlayerSave.GetString("IdFurniture_" + a, false) == string.Empty && work)
                {
                    // The id comes from the selected object's ObjBase and is written to both
                    // records for the same slot.
                    string id = PositionObject.instance.obj.gameObject.GetComponent<ObjBase>().id;
                    PlayerSave.SetString("IdFurniture_" + a, id, false);
                    BaseSaveSystem.BaseSaveControl.SetWarehouse(a, id, false);

                    work = false;
                }
            }

            // A server is removed from ControlGame's server list before its object is destroyed.
            if (PositionObject.instance.obj.name == BlackMarcket.TypeShop.Server.ToString())
            {
                ControlGame.instance.server.Remove(PositionObject.instance.obj.GetComponent<ServerEnemy>());
            }

            BaseSaveControl.DestroyObj(PositionObject.instance.obj.gameObject);

            PositionObject.instance.ClosePanelInPanel(PositionObject.instance.panelSelect.GetComponent<AnimationMenu>());
     
            MaxRoomUI.instance.Move();
            PositionObject.instance.changed = true;
        }
    }

    public void CheckForTake(bool value)
    {
        buttonTake.interactable = value;
    }

    /// <summary>
    /// Enables or disables the warehouse and graffiti buttons together; WarehouseActive reads the
    /// warehouse button's state back.
    /// </summary>
    public void WarehouseButton(bool value)
    {
        buttobWarehause.interactable = value;
        buttonGraffiti.interactable = value;
    }

    public bool WarehouseActive()
    {
        return buttobWarehause.interactable;
    }

    /// <summary>
    /// Starts placement of the item in slot index: records the slot and id, highlights only that
    /// button and creates the ghost.
    /// </summary>
    public void Use(int index, object id)
    {
        indexUse = index;
        // id is converted through its string form, so a value that is not a whole number makes
        // int.Parse throw.
        this.id = int.Parse(id.ToString());
        namePrefab = BaseSaveSystem.BaseSaveControl.GetNamePrefab(id);
        for (int a = 0; a < buttonObj.Length; a++)
        {
            if (buttonObj[a] != null)
            {
                buttonObj[a].SetImg(false);
            }
        }

        // After every button has been cleared, only the chosen one is marked.
        buttonObj[index].SetImg(true);

        butInstal.SetActive(true);

        CreateGhost();
        // Set after CreateGhost, so when that attempt misses the floor, Update keeps retrying on
        // later frames.
        create = true;
        MaxRoomUI.instance.Move();
        StartCoroutine(RelayoutNextFrame());


        TutorialMainMenu.instance.CreateGhost();
    }
    /// <summary>
    /// Runs MaxRoomUI.Move again one frame later, only while this object is active.
    /// </summary>
    IEnumerator RelayoutNextFrame()
    {
        if (gameObject.activeSelf)
        {
            yield return new WaitForEndOfFrame();
            MaxRoomUI.instance.Move();
        }
    }

    /// <summary>
    /// Casts a ray from the camera along its forward direction onto the floor layer; only a
    /// Floor-tagged hit produces a ghost, at the hit point.
    /// </summary>
    void CreateGhost()
    {
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward * 200, out hit, 2000, layerFloor))
        {
            if (hit.collider.gameObject.tag == "Floor")
            {
                if (parentGhost == null)
                {
                    parentGhost = new GameObject("ParentGhost");
                    parentGhost.transform.SetParent(FallowCamera.instance.transform);
                }

                // Any existing ghost is destroyed before the new one is made.
                Close();
                Debug.Log("Ghost: " + namePrefab);
                // Keeps the install button disabled for a moment after the ghost appears.
                StartCoroutine(_ButInstall());
                // Velcro ghosts are raised by 0.42 above the floor; every other type sits on the
                // hit point.
                Vector3 hitPoint = new Vector3(hit.point.x, hit.point.y + (namePrefab == BlackMarcket.TypeShop.Velcro.ToString() ? 0.42f : 0), hit.point.z);
                // The ghost prefab is loaded from "SceneObjsGhost/" by the same prefab name as the
                // real object.
                lastGhost = ghost = Instantiate(Resources.Load("SceneObjsGhost/" + namePrefab), hitPoint, Quaternion.identity) as GameObject;
                ghost.name = namePrefab;
                ghost.transform.SetParent(parentGhost.transform);
                ghostImg = ghost.GetComponentInChildren<ObjectImgPosition>();
                ghostImg.Active(true);
                create = false;
                // While a ghost exists, placed objects that have a mesh box move to the
                // "Obstacle2" layer; SetButton(true) moves them back to "Button".
                SetButton(false);
                MaxRoomUI.instance.Move();
            }
        }
    }

   void SetButton(bool value)
    {
        for (int a = 0; a < ControlGame.instance.objsPos.Count; a++)
        {
            if (ControlGame.instance.objsPos[a]._meshBox != null)
            {
                ControlGame.instance.objsPos[a].gameObject.layer = LayerMask.NameToLayer(value ? "Button" : "Obstacle2");
            }
        }
    }

    /// <summary>
    /// Places the ghost only if its ObjectImgPosition reports a valid spot and the room limit is
    /// not reached; otherwise it shows the matching message.
    /// </summary>
    public void Install()
    {
        if (ghostImg == null || ghost == null)
        {
            return;
        }
        if (!ghostImg.saved)
        {
            StartCoroutine(BadPlace("Change_BadPlace"));
            return;
        }
        if (PositionObject.instance.limitRoom)
        {
            StartCoroutine(BadPlace("Change_LimitRoom"));
            return;
        }

        // The teleport zone is switched on for the placement raycast and switched off again at the
        // end of SetObject.
        Teleport.instance.SetZone(true);
        StartCoroutine(SetObject());
    }

    IEnumerator _ButInstall()
    {
        butInstal.GetComponent<Button>().interactable = false;
        yield return new WaitForSeconds(0.8f);
        butInstal.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Cancels placement: destroys the ghost and moves placed objects back to the "Button" layer.
    /// </summary>
    public void Close()
    {
        create = false;
        Debug.Log("Destroy close: " + ghost);
        if (ghost != null)
        {
            Destroy(ghost);
        }

        SetButton(true);
        MaxRoomUI.instance.Move();
        // Checks the parent is active before starting the relayout coroutine, because Unity cannot
        // start a coroutine on an inactive object.
        if (transform.parent.gameObject.activeSelf)
        {
            StartCoroutine(RelayoutNextFrame());
        }
    }

    /// <summary>
    /// Waits until the end of the frame, then casts the placement ray and either creates the object
    /// or shows the bad-place message.
    /// </summary>
    IEnumerator SetObject()
    {
        yield return new WaitForEndOfFrame();

        Vector3 startPos = Vector3.zero;
        Vector3 direction = Vector3.zero;
        try
        {
            if (ghost.name != "Camera")
            {
                startPos = Camera.main.transform.position;
                direction = Camera.main.transform.forward * 200;
            }
            else
            {
                // A ghost named "Camera" casts from its rayWall point along that point's down
                // direction instead of from the main camera.
                startPos = ghostImg.rayWall.position;
                direction = transform.TransformDirection(-ghostImg.rayWall.up);
            }
            RaycastHit hit;

            if (Physics.Raycast(startPos, direction, out hit, 2000, layerCreate))
            {
                // These larger types may be placed on either the floor or the teleport zone; all
                // other types accept only the floor.
                if (namePrefab == BlackMarcket.TypeShop.Generator.ToString() || namePrefab == BlackMarcket.TypeShop.ControlConsole.ToString() || namePrefab == BlackMarcket.TypeShop.Server.ToString() || namePrefab == BlackMarcket.TypeShop.CameraConsole.ToString() || namePrefab == BlackMarcket.TypeShop.BaseDrones.ToString() || namePrefab == BlackMarcket.TypeShop.Laboratory.ToString())
                {
                    if (hit.collider.gameObject.tag == "Floor" || hit.collider.gameObject.tag == "TeleportZone")
                    {
                        if (ghost.name == "Camera")
                        {
                            // A camera ghost first snaps its own position, and that position is
                            // used instead of the ray hit.
                            ghost.transform.GetComponentInChildren<ObjectImgPosition>().SetPosCamera();
                            Create(ghost.transform.position);
                        }
                        else
                        {
                            Create(hit.point);

                        }
                    }
                    else
                    {
                        Debug.LogError("Make " + hit.collider.gameObject.name + " layer IGNORE RAYCAST");
                    }
                }
                else
                {
                    if (hit.collider.gameObject.tag == "Floor")
                    {
                        if (ghost.name == "Camera")
                        {
                            ghost.transform.GetComponentInChildren<ObjectImgPosition>().SetPosCamera();
                            Create(ghost.transform.position);
                        }
                        else
                        {
                            Create(hit.point);

                        }
                    }
                    else if (hit.collider.gameObject.tag == "TeleportZone")
                    {
                        print("TeleportZone");
                        AudioManager.Play("ErrorFurniture");
                        StartCoroutine(BadPlace("Change_BadPlace"));
                    }
                }
                Debug.DrawLine(startPos, hit.point, Color.black);
            }
            else
            {
                print("Error");
                AudioManager.Play("ErrorFurniture");
                StartCoroutine(BadPlace("Change_BadPlace"));

            }
        }
        catch (Exception e)
        {
            Debug.LogError("Error instal furniture ghost: " + ghost + ";");
            Debug.LogError("Error instal furniture: " + e);
        }
        Teleport.instance.SetZone(false);
        MaxRoomUI.instance.Move();
        StartCoroutine(RelayoutNextFrame());
    }

    /// <summary>
    /// Builds the real object from the stored id and copies the ghost's rotation onto it. The slot
    /// is then cleared through BoxPos, and the ghost is closed.
    /// </summary>
    void Create(Vector3 hitPoint)
    {
        // If an object with this id is already in the scene, no copy is made: the button is
        // removed and the slot cleared anyway.
        if (!BaseSaveControl.CheckInScene(id))
        {
            FallowCamera.instance.button = true;

            Destroy(buttonObj[indexUse].gameObject);
            // Height is forced to 0, or to 0.42 for Velcro; only objects named "Camera" keep the
            // full hit point.
            Vector3 hitPoint2 = new Vector3(hitPoint.x, namePrefab == BlackMarcket.TypeShop.Velcro.ToString()?0.42f:0, hitPoint.z);
            GameObject obj = BaseSaveControl.CreateObj(id);
            obj.transform.position = obj.name != "Camera" ? hitPoint2 : hitPoint;
            obj.transform.rotation = ghost.transform.rotation;
            obj.name = namePrefab;

            Analytics.CustomEvent("Create furniture type: "+ namePrefab, new Dictionary<string, object> { });
            if (obj.name == "Server")
            {
                // Placing a server sets openMinig after half a second.
                StartCoroutine(_StartMining());
                TutorialMainMenu.instance.InstallServer();
            }

            if (obj.name == "Laboratory")
            {
                TutorialMainMenu.instance.LaboratoryInstall();
            }

            if (obj.name == "Enemy" || obj.name == "EnemyBig")
            {
                obj.GetComponent<EnemyController>().SetMoveCreate();
            }
            
            MaxRoomUI.instance.Move();

            AudioManager.Play("AddFurniture");
            StartCoroutine(BoxPos());
            Close();
            butInstal.SetActive(false);
            PositionObject.instance.buttonClose.SetActive(false);
            PositionObject.instance.buttonTest.SetActive(false);

            SetButton(true);

            TutorialMainMenu.instance.InstallGhost();
        }
        else
        {
            FallowCamera.instance.button = true;
            if (buttonObj[indexUse].gameObject != null)
            { 
                Destroy(buttonObj[indexUse].gameObject);
            }
            StartCoroutine(BoxPos());
            Close();
        }
    }

    /// <summary>
    /// Shows the localized message for two seconds with the error sound.
    /// </summary>
    IEnumerator BadPlace(string langKey)
    {
        AudioManager.Play("ErrorFurniture");
        badPlace.GetComponent<Text>().text = LocalizationManager.GetWord(langKey);
        badPlace.SetActive(true);
        yield return new WaitForSeconds(2);
        badPlace.SetActive(false);
    }

    public void OpenTextScreen(string nameKey)
    {
        AudioManager.Play("ErrorFurniture");
        StartCoroutine(BadPlace(nameKey));
    }

    /// <summary>
    /// Waits one frame, then clears the placed slot in both records, lowers the item count and
    /// refreshes the fill bar with the same formula as _Open.
    /// </summary>
    IEnumerator BoxPos()
    {
        yield return new WaitForEndOfFrame();
        PositionObject.instance.Change(false);
        PositionObject.instance.changed = true;
        PositionObject.instance.buttonTest.SetActive(false);
        PlayerSave.SetString("IdFurniture_" + indexUse, string.Empty, false);
        BaseSaveControl.SetWarehouse(indexUse, string.Empty, false);
        lenghtWarehause--;
        imgFull.fillAmount = (float)(lenghtWarehause + 1) / maxWarehouse;
        yield return new WaitForSeconds(1f);
    }

    IEnumerator _StartMining()
    {
        yield return new WaitForSeconds(0.5f);
        openMinig = true;
    }

    public ObjectImgPosition ImgGhost()
    {
        return ghostImg;

    }

    /// <summary>
    /// While a ghost exists, each frame rotates it about the Y axis and checks what lies below it;
    /// while none exists and Use requested one, it retries CreateGhost.
    /// </summary>
    void Update()
    {
        if (ghost != null)
        {
            float newRotationY = 0;
            if (ghost.name != "Camera")
            {
                // In the editor the mouse wheel turns the ghost; on devices a two-finger twist
                // from Calculate does.
                if (Application.isEditor)
                {
                    FallowCamera.editorBaseRotation = Input.mouseScrollDelta.y!=0?true:false;
                    newRotationY = ghost.transform.eulerAngles.y + Input.mouseScrollDelta.y;
                }
                else
                {
                    newRotationY = ghost.transform.eulerAngles.y + Calculate();
                    FallowCamera.editorBaseRotation = Calculate()!=0? true : false;
                }
            }
            // A "Camera" ghost keeps newRotationY at 0, so it is always reset to zero rotation.
            ghost.transform.rotation = Quaternion.Euler(0, newRotationY, 0);

            RaycastHit hitCollider;
            // Casts downward from a point 0.3 above and 0.2 ahead of the ghost; a hit on anything
            // not tagged Floor turns the ghost red and marks its spot as not valid.
            if (Physics.Raycast(ghost.transform.position + ghost.transform.TransformDirection(new Vector3(0, 0.3f, 0.2f)), -ghost.transform.up, out hitCollider, layerFloor))
            {
                if (hitCollider.collider.gameObject.tag == "Floor")
                {
                    ghostImg.floor = true;
                }
                else
                {
                    ghostImg.floor = false;
                    ghostImg.SetColor(ghostImg._red);
                    ghostImg.saved = false;
                }
            }
        }
        else
        {
            if (create)
            {
                CreateGhost();
                print("Creating a ghost from Update");
            }
        }
    }

    public void OpenPanel(GameObject obj)
    {
        obj.SetActive(true);
    }

    /// <summary>
    /// Returns the negated twist of two touches for this frame, in degrees scaled by
    /// pinchTurnRatio. With any other touch count it returns 0 and lets the camera move again.
    /// </summary>
    float Calculate()
    {
        pinchDistance = pinchDistanceDelta = 0;
        turnAngle = turnAngleDelta = 0;
        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.touches[0];
            Touch touchOne = Input.touches[1];

            if (touchZero.phase == TouchPhase.Moved || touchOne.phase == TouchPhase.Moved)
            {
                pinchDistance = Vector2.Distance(touchZero.position, touchOne.position);
                // The previous positions are rebuilt by subtracting each touch's deltaPosition.
                float prevPinchDistance = Vector2.Distance(touchZero.position - touchZero.deltaPosition,
                                                           touchOne.position - touchOne.deltaPosition);
                pinchDistanceDelta = pinchDistance - prevPinchDistance;
                if (Mathf.Abs(pinchDistanceDelta) > minPinchDistance)
                {
                    pinchDistanceDelta *= pinchRatio;
                }
                else
                {
                    pinchDistance = pinchDistanceDelta = 0;
                }

                turnAngle = Angle(touchZero.position, touchOne.position);
                float prevTurnAngle = Angle(touchZero.position - touchZero.deltaPosition, touchOne.position - touchOne.deltaPosition);
                // DeltaAngle takes the shortest signed difference, so a twist across 0 degrees,
                // from 359 to 1, gives +2 rather than -358.
                turnAngleDelta = Mathf.DeltaAngle(prevTurnAngle, turnAngle);

                if (Mathf.Abs(turnAngleDelta) > minTurnAngle)
                {
                    turnAngleDelta *= pinchTurnRatio;
                }
                else
                {
                    turnAngle = turnAngleDelta = 0;
                }
            }
            FallowCamera.move = false;
        }
        else
        {
            FallowCamera.move = true;
        }

        return -turnAngleDelta;
    }

    /// <summary>
    /// Returns the direction from pos1 to pos2 as an angle from the +x axis, 0 to 360
    /// counterclockwise. For example, (0,-1) gives Vector2.Angle 90 and cross.z = 1, so the result
    /// is 270.
    /// </summary>
    static float Angle(Vector2 pos1, Vector2 pos2)
    {
        Vector2 from = pos2 - pos1;
        Vector2 to = new Vector2(1, 0);

        float result = Vector2.Angle(from, to);
        // With to = (1,0), cross.z equals -from.y, so it is positive only when the direction
        // points below the x axis.
        Vector3 cross = Vector3.Cross(from, to);

        if (cross.z > 0)
        {
            result = 360f - result;
        }

        return result;
    }


    /// <summary>
    /// Stores the slot and object to sell and shows the price; YesSale later reads the price back
    /// from this text.
    /// </summary>
    public void OpenSalePanel(int price, int idSale, int idObj)
    {
        panelSell.SetActive(true);

        textCryptoSell.text = price.ToString();
        this.idSale = idSale;
        idObjSale = idObj;
    }

    /// <summary>
    /// Starts a connection check and completes the sale only once it reports a connection.
    /// </summary>
    public void YesSale()
    {
        CheckInternet.Connect(true);
        StartCoroutine(_connect());
    }

    IEnumerator _connect()
    {
        // Waits frame by frame until the check finishes; without a connection the sale is
        // abandoned and nothing changes.
        while (CheckInternet.load)
        {
            yield return null;
        }
        if (!CheckInternet.connect)
        {
            yield break;
        }
        // The credited amount is parsed from the displayed price text with invariant culture.
        EncriptValue.AddInt("Crypto", int.Parse(textCryptoSell.text, CultureInfo.InvariantCulture));

        UIMenu.GetCrypto();
        UIMenu.instance.SetCrypto();
        // The sold item's button, both slot records and the base object are all removed, then
        // local and cloud saves are written.
        Destroy(buttonObj[idSale].gameObject);
        PlayerSave.SetString("IdFurniture_" + idSale, string.Empty);
        BaseSaveSystem.BaseSaveControl.SetWarehouse(idSale, string.Empty, true);
        BaseSaveSystem.BaseSaveControl.RemoveObj(idObjSale, BaseSaveSystem.BaseSaveControl.GetNamePrefab(idObjSale));
        PlayerSave.Save();
        BaseSaveSystem.BaseSaveControl.Save();
        lenghtWarehause--;
        imgFull.fillAmount = (float)(lenghtWarehause + 1) / maxWarehouse;
        PlayerSaveCloud.SaveCloud(PlayerSave.GetString("PlayerID", false));
    }
}
