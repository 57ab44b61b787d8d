/*
 * Drives the in-game base editor: entering edit mode, picking a placed item, dragging and rotating
 * it, and then saving the layout or throwing the changes away. Change opens the editor and
 * SelectObject picks an item. SelectType starts move mode, in which Update moves the item each
 * frame, and CloseType or DefaultObj ends it. Close and Save route through the confirmation panel
 * into SaveLater, which either persists the base or reloads it. The fields obj, imgObj,
 * defaultPos/defaultRot, changed and savePanel carry state between these calls, and one instance
 * is kept alive across scenes through ControlGame.change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class PositionObject : MonoBehaviour
{
   /// <summary>
   /// Set in Awake only for the first instance; later copies destroy their parent before they can
   /// overwrite it.
   /// </summary>
   public static PositionObject instance;
   public GameObject panelSelect;
   [SerializeField] GameObject panel;
   [SerializeField] Button buttonSave;
   public GameObject buttonClose,buttonTest;
   /// <summary>
   /// Transform of the item currently selected for editing, or null when nothing is selected; most
   /// handlers read its name to branch per item kind.
   /// </summary>
   [HideInInspector]public Transform obj;
   /// <summary>
   /// pos is true while the move tool is active, which lets Update drag the item. limitRoom hides
   /// the OK button and blocks Save while it is set.
   /// </summary>
   public bool pos,limitRoom;
   public Color selectColor;
    /// <summary>
    /// Editor handle of the selected item; it supplies the wall-probe transform, the floor and
    /// saved flags and the colour feedback that Update reads and writes.
    /// </summary>
    ObjectImgPosition imgObj = null;
   /// <summary>
   /// layer is for picking the item under the cursor, layerPosition for the drag target surface,
   /// layerShadow for the placement probes, and layerWall with maskFloor for camera wall snapping
   /// and floor checks.
   /// </summary>
   [SerializeField] LayerMask layer,layerShadow,layerPosition,layerWall,maskFloor;
   /// <summary>
   /// Height captured at selection, so a drag changes only X and Z and the item never sinks to the
   /// hit point's height.
   /// </summary>
   float startY;
   /// <summary>
   /// Pose captured when an item is selected with pos true. DefaultObj and CheckAfterInstal use it
   /// to put the item back.
   /// </summary>
   Vector3 defaultPos,defaultRot;
   /// <summary>
   /// Parent of whatever the last mouse press hit; a drag moves obj only when this equals obj.
   /// </summary>
   Transform objTrans;
   [SerializeField] GameObject buttonOk;
   [SerializeField] GameObject[] butEnemy;
   [SerializeField] GameObject[] butCamera;
    /// <summary>
    /// Distances from a security camera to the nearest Wall hit in each of four probe directions;
    /// 200 marks a non-wall hit, and a missed ray keeps the previous frame's value.
    /// </summary>
    float white, green, blue, red;
   /// <summary>
   /// Indexes into butEnemy and butCamera, so each must stay below the matching array's length.
   /// </summary>
   int currentPatrol,cameraType;
   [Header("panelOk")]
   [SerializeField] GameObject panelSure;

   /// <summary>
   /// Records which question the confirmation panel asked: true means save, false means discard
   /// unsaved changes. Save and SaveLater branch on it.
   /// </summary>
   bool savePanel;
   [HideInInspector] public bool enemyPatrolStart=true;
  /// <summary>
  /// Set by any drag or rotation in Update; Close then asks for confirmation instead of leaving the
  /// editor at once.
  /// </summary>
  [HideInInspector] public bool changed;
  float lastRotation=0.1112121f;
   /// <summary>
   /// While true, drags are ignored; ImageClose keeps it set for half a second so the release of a
   /// panel button does not move the item.
   /// </summary>
   bool pointDown;
   /// <summary>
   /// While true, dragging is suppressed and CheckAfterInstal may call BanController.Set.
   /// CheckAfterInstal and SelectObject reset it to false.
   /// </summary>
   bool saveObj;
   [SerializeField] Text[] lang;
   /// <summary>
   /// Latch for CheckForBan so BanController.Set fires at most once per editing session; Change
   /// re-arms it.
   /// </summary>
   bool onceShadow=true;

   private void Awake()
   {
      // The first copy claims the slot and keeps its parent across scene loads. Any copy made
      // while ControlGame.change is already set removes its own parent, so only one editor
      // hierarchy survives.
      if(ControlGame.change == null)
       {
          instance = this;
          DontDestroyOnLoad(transform.parent.gameObject);
          ControlGame.change = transform.parent.gameObject;
       }
       else
       {
           Destroy(transform.parent.gameObject);
       }
   }

   public  void Change(bool updateObj = true)
   {
      // Fills the labels from localization keys Change_0, Change_1 and so on, matched to the lang
      // array by position.
      for(int i = 0; i < lang.Length; i++){lang[i].text = LocalizationManager.GetWord("Change_" + i);}
      panelLoadAnswer.GetComponent<AnimationMenu>().Close();
      ControlGame.instance.Type(ControlGame.TypeGame.ChangeBase);
      panelSelect.SetActive(false);
      panel.SetActive(false);
      // The test button is shown only when there are no pending edits and a control console
      // exists.
      if(!changed)
      buttonTest.SetActive(ControlGame.instance.controlConsole !=null);
      panelSelect.GetComponent<AnimationMenu>().reverse = false;
      panel.GetComponent<AnimationMenu>().reverse = false;
      if(imgObj != null)
      {
        imgObj.Active(false);
      }
      // Enables every item's click box and, unless updateObj is false, calls Change(false) on each
      // enemy and StartPos on each barrel.
      ObjBox(true,updateObj);
      changed=false;
      GetComponent<CreatePathEnemy>().SetButtonSave(true);
      onceShadow = true;
      CreateFurniture.instance.CheckForTake(false);
      errorSave = string.Empty;
      MaxRoomUI.instance.Move();
      CreateFurniture.instance.WarehouseButton(true);
      // A second room-limit refresh runs after the frame ends, so the layout changes made above
      // are included.
      StartCoroutine(_UpdateRooms());
      EnableButtonObjects(true);

   }

   IEnumerator _UpdateRooms()
   {
      // StartCoroutine fails on an inactive object, and this check keeps the deferred refresh from
      // running after the editor is hidden.
      if(gameObject.activeSelf)
      {
        yield return new WaitForEndOfFrame();
        MaxRoomUI.instance.Move();
      }
   }

   public void PlayButton()
    {
        AudioManager.Play("Button");
    }

   /// <summary>
   /// Resets the stored encryption and shadow levels before the test run, then shows the loading
   /// panel while _TestBase waits.
   /// </summary>
   public void TestBase()
   {
      // Five stored counters are reset to 0 before the base is loaded for a test run.
      panelLoadAnswer.SetActive(true);
      EncriptValue.SetInt("VIPInfoEncriptPC",0);
      EncriptValue.SetInt("InfoEncriptPC",0);
      EncriptValue.SetInt("CryptoLevelPC",0);
      EncriptValue.SetInt("ShadowLevel",0);
      EncriptValue.SetInt("ShadowLevelVIP",0);
     StartCoroutine( _TestBase());
   }

   IEnumerator _TestBase()
   {
     yield return new WaitForSeconds(1);
     // The scene name is built from the stored SceneGamePlayer index, for example index 3 loads
     // "Scene_3" in TestBase mode.
     MainMenu.instance.StartScene("Scene_" + PlayerSave.GetInt("SceneGamePlayer", false),ControlGame.TypeGame.TestBase);
   }

   public void ClosePanel(AnimationMenu obj)
   {
       
       obj.Close();
       // Closes drops the selection, and ObjBox(false) then disables click boxes and switches
       // enemies back from edit mode.
       Closes();
       ObjBox(false);
   }

   public void ClosePanelInPanel(AnimationMenu obj)
   {
       obj.Close();
       // Re-enables the click boxes of every item, because SelectObject disabled all items except
       // the selected one.
       ButtonActive(true);
       Closes();
   }
   public void ClosePanelInPanel_NoButton(AnimationMenu obj)
   {
       obj.Close();
       Closes();
   }

    public void Closes()
   {
      if(imgObj != null)
      {
        imgObj.Active(false);
      }
      // Clearing the selection here also stops Update from moving anything, since its edit branch
      // requires obj to be non-null.
      this.obj = null;
      imgObj = null;
      // Hands input back to the camera; SelectObject and SelectType turn this off while an item is
      // being handled.
      FallowCamera.instance.button = true;
      CreateFurniture.instance.CheckForTake(false);
    }

   public void CloseSelect(AnimationMenu obj)
   {
       obj.Close();
      
   }

   public void Close()
   {
       // With no edits the editor closes straight away; with edits the discard prompt opens and
       // the actual close happens in Save and SaveLater.
       if(!changed)
       {
        if(!changed)ControlGame.instance.CloseChange();
        Closes();
        ObjBox(false);
       }
       else
       {
         OpenPanel(false);
       }
   }

   public void OpenPanel(bool saveMap)
   {
      // The same panel serves both questions; only the text and savePanel differ, and its confirm
      // button is expected to call Save.
      panelSure.SetActive(true);
      if(saveMap)
      {
        panelSure.transform.Find("Panel").transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetWord("YourAreSure");
      }
      else
      {
        panelSure.transform.Find("Panel").transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetWord("Change_UnsavedChange");
      }

      savePanel = saveMap;
   }
    /// <summary>
    /// Static breadcrumb trail: each save step appends a marker ending in ';', and Change resets it
    /// to empty.
    /// </summary>
    public static string errorSave = string.Empty;
   public void Save()
   {
      errorSave += "Button save click;";
      // Checks run only for a real save. A discard skips straight to SaveLater, where the base is
      // reloaded.
      if(savePanel)
       {
           
        // The nav mesh is rebuilt before the path check so that CheckPath sees the current layout.
        ControlGame.instance.BuildNavMesh();
        if(!PathToTarget.instance.CheckPath())
        {
            PanelOk.Open(LocalizationManager.GetWord("BadPathBase"));
            return;
        }
             // Each limit check that fails shows its own message and returns, so the loading panel
             // never opens and nothing is written.
             if (MaxRoomUI.instance.CheckAllRooms())
        {
        
            PanelOk.Open(LocalizationManager.GetWord("Change_LimitRoomCheck"));
            return;
        }
        else if (MaxRoomUI.instance.CheckAllRoomsBarrel())
        {
            PanelOk.Open(LocalizationManager.GetWord("Change_LimitRoomCheckBarrel"));
            return;
        }
        else if (MaxRoomUI.instance.CheckAllRoomsCamera())
        {
             PanelOk.Open(LocalizationManager.GetWord("Change_LimitRoomCheckCamera"));
            return;
        }
       }
      // Reached either when all checks pass or when discarding; the real work is deferred to the
      // SaveLater coroutine.
      GetComponent<CreatePathEnemy>().ClosePoint();
      panelLoadAnswer.SetActive(true);
      StartCoroutine(SaveLater());
   }

   /// <summary>
   /// value true shows the loading panel. value false hides it, and if the panel was showing it
   /// also ends the session.
   /// </summary>
   public void LoadAnsewerServer(bool value)
   {
       // The activeSelf test makes the cleanup run once per save: after the panel closes, another
       // false call only closes the animation again.
       if(!value && panelLoadAnswer.activeSelf)
       {
           errorSave += "LoadAnsewerServer end;";
               changed=false;
             obj = null;
            if(imgObj!=null)
            {
             imgObj.Active(false);
            }
            // Each enemy and barrel is given its current pose as its new start pose, so the next
            // edit session begins from the saved layout.
            for (int i = 0;i<ControlGame.instance.enemyController.Count;i++)
            {
                if(ControlGame.instance.enemyController[i]!=null)
                ControlGame.instance.enemyController[i].SavePosition();
            }
            for(int i=0;i< ControlGame.instance.barrel.Count;i++)
            {
                if(ControlGame.instance.barrel[i] != null)
                ControlGame.instance.barrel[i].SetStartPos();
            }
            FallowCamera.instance.button = true;
            ObjBox(false);
            // The editor closes half a second later, which leaves time for the panel close
            // animation to play.
            StartCoroutine(_Close());
       }
      if(!value)
       {
        panelLoadAnswer.GetComponent<AnimationMenu>().Close();
       }
       else
       {
         panelLoadAnswer.SetActive(value);
       }


   }

   IEnumerator _Close()
   {
      // The 0.5 s delay matches the one in LoadAnsewerServer and lets the panel animations finish
      // before CloseChange.
      yield return new WaitForSeconds(0.5f);
     ControlGame.instance.CloseChange();
     
   }
   
   public void ServerSaveError()
   {
          // Both the message box and the loading panel close, and the editor stays open with all
          // edits intact.
          PanelOk.Close();
          panelLoadAnswer.GetComponent<AnimationMenu>().Close();
   }

   [SerializeField] GameObject panelLoadAnswer;
   IEnumerator SaveLater()
   {
        // A short delay lets the loading panel appear before the heavy save or reload work runs.
        yield return new WaitForSeconds(0.01f);
        // Closes the selection menu through ClosePanelInPanel, so item click boxes are restored
        // before saving.
        if(instance.panelSelect!=null)
        {
            ClosePanelInPanel(instance.panelSelect.GetComponent<AnimationMenu>());
        }     
      if(savePanel)
      {
          errorSave += "Start courutine save;";
        for(int i=0;i<ControlGame.instance.enemyController.Count;i++)
        {
            // An enemy with patrol type 2 whose saved room id no longer matches the room it stands
            // in is reset to patrol type 0 before saving.
            if(ControlGame.instance.enemyController[i]!=null && ControlGame.instance.enemyController[i].typePatrol == 2 && ControlGame.instance.enemyController[i].idRoomPoint != CreatePathEnemy.instance.GetIdRoom(ControlGame.instance.enemyController[i].transform))
            {
             ControlGame.instance.enemyController[i].SaveTypePatrol(0);
            }
        }
        DecalController.instance.SaveDecals();
        errorSave += "Load features default;";
         // The local write happens first, then TutorialMainMenu.SaveBase; any final panel cleanup
         // depends on a later LoadAnsewerServer(false) call.
         BaseSaveSystem.BaseSaveControl.Save(null);
         errorSave += "SaveLoadMenu.SaveBase();";
         print("Save editor");
         TutorialMainMenu.instance.SaveBase();

      }
      else
      {
         panelLoadAnswer.GetComponent<AnimationMenu>().Close();
         // Discard path: a LoadBaseStart of 0 reloads the local save, and any other value fetches
         // the profile base by player id.
         if(PlayerSave.GetInt("LoadBaseStart",false) == 0)
         {
            BaseSaveSystem.BaseSaveControl.Load();
         }
         else
         {
           ProfileBase.GetBase(PlayerSave.GetString("PlayerID",false));
           // Yields one frame at a time until the profile loader clears loadDefault, so the
           // cleanup below sees the restored objects.
           while(ProfileBase.instance.loadDefault){yield return null;}
         }
          StartCoroutine(_Close());
         obj = null;
        if(imgObj!=null)
        {
         imgObj.Active(false);
        }
        for (int i = 0;i<ControlGame.instance.enemyController.Count;i++)
        {
          if(ControlGame.instance.enemyController[i]!=null)
          ControlGame.instance.enemyController[i].SavePosition();
        }
        for(int i=0;i< ControlGame.instance.barrel.Count;i++)
        {
            if(ControlGame.instance.barrel[i] !=null)
            ControlGame.instance.barrel[i].SetStartPos();
        }
        FallowCamera.instance.button = true;
        ObjBox(false);
        
      }
       // Runs after both branches: item buttons are disabled and the placement check below runs
       // with value 3.
       EnableButtonObjects(false);
       CheckForBan(BanController.Type.Editor,3);
   }

   public void CheckForBan(BanController.Type _type,int value)
    {
        // Key items are gathered here: the consoles and drones when present, the teleport, and
        // every non-null server and generator.
        List<Transform> trans = new List<Transform>();
        if(ControlGame.instance.controlConsole != null)
        trans.Add(ControlGame.instance.controlConsole.transform);
        if(ControlGame.instance.consoleCamera != null)
        trans.Add(ControlGame.instance.consoleCamera.transform);
        if(ControlGame.instance.baseDrones != null)
        trans.Add(ControlGame.instance.baseDrones.transform);
        trans.Add(Teleport.instance.transform);
        for(int i = 0;i < ControlGame.instance.server.Count;i++)
        {
            if(ControlGame.instance.server[i] != null)
            trans.Add(ControlGame.instance.server[i].transform);
        }
         for(int i = 0;i < ControlGame.instance.generator.Count;i++)
        {
            if(ControlGame.instance.generator[i] != null)
            trans.Add(ControlGame.instance.generator[i].transform);
        }

        for(int i = 0;i < trans.Count;i++)
        {
         RaycastHit hit;
         // Two downward rays are cast on layerShadow, one from 0.2 above the pivot and one from a
         // local (0.2, 0.2, 0.2) offset. Both must land on a ShadowMask-tagged collider for this
         // item to count.
         if(onceShadow && Physics.Raycast(trans[i].position + trans[i].TransformDirection(new Vector3(0,0.2f,0)),-trans[i].up,out hit,Mathf.Infinity,layerShadow))
         {
            if(hit.collider.gameObject.CompareTag("ShadowMask") && Physics.Raycast(trans[i].position + trans[i].TransformDirection(new Vector3(0.2f,0.2f,0.2f)),-trans[i].up,out hit,Mathf.Infinity,layerShadow) && hit.collider.gameObject.CompareTag("ShadowMask"))
            {
               if(onceShadow)
               {
                BanController.Set(_type,value);
               print("Check shadow ban");
               }
               // onceShadow is cleared here, so later items and later calls skip the raycasts
               // until Change sets it again.
               onceShadow = false;
            }
         }
        }
   }

   /// <summary>
   /// x toggles the click boxes. The layer is set to Button whichever way x goes, unlike
   /// ButtonActive.
   /// </summary>
   void ObjBox(bool x,bool enemyUpdate=true)
   {
     for(int i = 0;i<ControlGame.instance.objsPos.Count;i++)
     {
        if(ControlGame.instance.objsPos[i]._meshBox!=null)
        {
            ControlGame.instance.objsPos[i]._meshBox.enabled=x;
            ControlGame.instance.objsPos[i].gameObject.layer = LayerMask.NameToLayer("Button");
        }
     }
     if(enemyUpdate)
     {
     for(int i = 0; i < ControlGame.instance.enemyController.Count; i++)
     {
         if(ControlGame.instance.enemyController[i] != null)
         {
           // Enemies get the inverse flag, so entering the editor (x true) calls Change(false) on
           // each one.
           ControlGame.instance.enemyController[i].Change(!x);
         }
     }

     for(int i=0; i < ControlGame.instance.barrel.Count; i++)
     {
         if(ControlGame.instance.barrel[i] != null)
         {
            ControlGame.instance.barrel[i].StartPos();
         }
     }
    }

   }

   /// <summary>
   /// With target null every item is toggled; otherwise every item except target is, so the
   /// selected item stays clickable while the rest are locked.
   /// </summary>
   public void ButtonActive(bool value,ObjectImgPosition target=null)
   {
      for(int i = 0; i<ControlGame.instance.objsPos.Count;i++)
      {
         if(target == null)
         {
          if(ControlGame.instance.objsPos[i]._meshBox !=null)
          {
            ControlGame.instance.objsPos[i]._meshBox.enabled= value;
            // Disabled items are moved to the Obstacle2 layer, and re-enabled ones go back to
            // Button.
            ControlGame.instance.objsPos[i].gameObject.layer = LayerMask.NameToLayer(value ? "Button":"Obstacle2");
          }
         }
         else if(target != ControlGame.instance.objsPos[i])
         {
            if( ControlGame.instance.objsPos[i]._meshBox !=null)
            {
             ControlGame.instance.objsPos[i]._meshBox.enabled= value;
             ControlGame.instance.objsPos[i].gameObject.layer = LayerMask.NameToLayer(value ? "Button":"Obstacle2");
            }
         }
      }
   }

    public void ImgActive(bool value)
    {
        for(int i = 0; i<ControlGame.instance.objsPos.Count;i++)
        {
            // Skips the selected item and null entries, so only the other items show or hide their
            // image.
            if(imgObj !=ControlGame.instance.objsPos[i] && ControlGame.instance.objsPos[i] != null)
            {
                ControlGame.instance.objsPos[i].ImgActive(value);
            }
        }
    }

    public void EnableButtonObjects(bool value)
    {
        for(int i = 0; i<ControlGame.instance.objsPos.Count;i++)
        {
          // Unlike ObjBox and ButtonActive, there is no null check here, so every entry in objsPos
          // must be live.
          ControlGame.instance.objsPos[i].Enable(value);
        }
    }

     public void PointnerDown()
    {
        pointDown=true;
    }


   public void SelectObject(Transform _obj,ObjectImgPosition _img,bool pos = true)
   {
      // Selection is ignored while the furniture creation panel is open.
      if(CreateFurniture.instance.panelCreate.activeSelf)
      {
         return;
      }
      saveObj=false;
      panelSelect.GetComponent<FallowImg>().target = _obj;
      panel.GetComponent<FallowImg>().target = _obj;
      panelSelect.SetActive(true);
      obj = _obj;
      imgObj = _img;
      FallowCamera.instance.button = false;
      startY = obj.position.y;
      // CloseType reselects with pos false so that the pose taken at first selection stays the one
      // to restore.
      if(pos)
      {
         defaultPos = obj.position;
         defaultRot = obj.eulerAngles;
      }
      // Enemies are matched by GameObject name. Their NavMeshAgent is turned back on here, and
      // SelectType turns it off for dragging.
      if(obj.gameObject.name == "Enemy" || obj.gameObject.name == "EnemyBig")
      {
        obj.gameObject.GetComponent<NavMeshAgent>().enabled = true;
        if(enemyPatrolStart)
        {
            currentPatrol = obj.GetComponent<EnemyController>().typePatrol;
            for(int i = 0; i < butEnemy.Length; i++)
            {
                butEnemy[i].SetActive(true);
                butEnemy[i].transform.Find("Image").GetComponent<Image>().enabled = false;
            }
            // currentPatrol must be a valid index into butEnemy; only that button's highlight is
            // left on.
            butEnemy[currentPatrol].transform.Find("Image").GetComponent<Image>().enabled = true;
        }
       
      }
      else
      {
        for(int i = 0; i < butEnemy.Length; i++)
        {
            butEnemy[i].SetActive(false);
        }
      }
      if(obj.gameObject.name == "Camera")
      {
        // Index 0 means a static camera and index 1 a rotating one, matching the order of
        // butCamera.
        cameraType = obj.GetComponent<CameraEnemy>().staticCamera ? 0 : 1;
        for(int i = 0; i < butCamera.Length; i++)
            {
                butCamera[i].SetActive(true);
                butCamera[i].transform.Find("Image").GetComponent<Image>().enabled = false;
            }
            butCamera[cameraType].transform.Find("Image").GetComponent<Image>().enabled = true;
      }
      else
      {
        for(int i = 0; i < butCamera.Length; i++)
        {
            butCamera[i].SetActive(false);
        }
      }
      ButtonActive(false,_img);
      // The teleport and the control console never get the take-to-warehouse option.
      if(obj.gameObject.name != "Teleport" && obj.gameObject.name != "ControlConsole")
      {
       CreateFurniture.instance.CheckForTake(true);
      }
   }

   public void SaveObjPosition(bool value)
   {
       saveObj = value;
   }

   void CheckAfterInstal(Transform obj)
   {
      RaycastHit hit;
      // The first ray starts 0.2 above the pivot and runs straight down along the item; a
      // ShadowMask hit puts the item back at the pose saved on selection.
      if(Physics.Raycast(obj.position + obj.TransformDirection(new Vector3(0,0.2f,0)),-obj.up,out hit,Mathf.Infinity,layerShadow))
      {
         if(hit.collider.gameObject.CompareTag("ShadowMask"))
         {
            obj.position = defaultPos;
            obj.eulerAngles = defaultRot;
            posCam = hit.point;
          // The second probe runs after the revert, from the restored pose. BanController.Set with
          // value 4 fires only if saveObj was set, and saveObj is cleared afterwards either way.
          if(Physics.Raycast(obj.position + obj.TransformDirection(new Vector3(0.2f,0.2f,0.2f)),-obj.up,out hit,Mathf.Infinity,layerShadow))
           {
              if(hit.collider.gameObject.CompareTag("ShadowMask") && saveObj)
              {
               BanController.Set(BanController.Type.Editor,4);
               print("Check shadow ban");
              }
             saveObj=false;
           }
         }
      }
   }

   public void SelectType(bool _pos)
   {
      pos = _pos;
      panel.SetActive(true);
      FallowCamera.instance.button = false;
      imgObj.Active(true);
      ImgActive(true);
      // The agent is turned off because an active NavMeshAgent drives the transform, which would
      // fight the drag.
      if(obj.gameObject.name == "Enemy" || obj.gameObject.name  == "EnemyBig")
      {
        obj.gameObject.GetComponent<NavMeshAgent>().enabled = false;
      }
      // Range previews appear while the item is edited: its own field, the shared gun view, all
      // generator zones for electro items, or its own zone for a generator.
      if(imgObj.field!=null)
      {
        imgObj.field.gameObject.SetActive(true);
        imgObj.field.GetZone();
      }
      if(imgObj.gun)
      {
          FieldOfView.instance.gameObject.SetActive(true);
          FieldOfView.instance.GetZone();
      }
      if(imgObj.electro)
      {
          for(int i = 0; i < ControlGame.instance.generator.Count; i++)
          {
              if(ControlGame.instance.generator[i] != null)
              {
                ControlGame.instance.generator[i]._projectorZone.gameObject.SetActive(true);
              }
          }
      }
       if(imgObj.generator)
      {
         imgObj.transform.parent.GetComponent<Generator>()._projectorZone.gameObject.SetActive(true);
      }
      if(obj.name== "Laser")
      {
          // The laser's line is hidden while it is moved, and ImageClose shows it again.
          obj.GetComponent<Laser>().SetLine(false);
      }
      CreateFurniture.instance.CheckForTake(false);
      CreateFurniture.instance.WarehouseButton(false);
   }

    public void CloseType(AnimationMenu obj)
   {
       // Cameras skip the shadow check, since Update already snaps them to walls.
       if(this.obj.gameObject.name != "Camera")
       {
        CheckAfterInstal(this.obj);
       }
       obj.Close();
       // Reselecting with pos false restores the select menu and button highlights without
       // overwriting defaultPos and defaultRot.
       SelectObject(this.obj,imgObj,false);
       if(this.obj.gameObject.name != "Teleport" && this.obj.gameObject.name != "ControlConsole")
       {
         CreateFurniture.instance.CheckForTake(true);
       }
       CreateFurniture.instance.WarehouseButton(true);
      ImgActive(false);
      }

       /// <summary>
       /// Undoes the previews that SelectType turned on. Only the first Active call is guarded, so
       /// imgObj must be non-null here.
       /// </summary>
       public void ImageClose()
       {
         if(imgObj!=null)
         {
          imgObj.Active(false);
         }
         if(imgObj.field != null)
         {
           imgObj.field.gameObject.SetActive(false);
         }
         if(imgObj.gun)
      {
          FieldOfView.instance.gameObject.SetActive(false);
      }
      if(imgObj.electro)
        {
            for(int i = 0; i < ControlGame.instance.generator.Count; i++)
            {
                if(ControlGame.instance.generator[i] != null)
                {
                ControlGame.instance.generator[i]._projectorZone.gameObject.SetActive(false);
                }
            }
        }
        if(imgObj.generator)
        {
           imgObj.transform.parent.GetComponent<Generator>()._projectorZone.gameObject.SetActive(false);
        }
         // Drags stay blocked for half a second after the tool closes.
         StartCoroutine(_PointDown());
         if(obj.name == "Laser")
         {
           obj.GetComponent<Laser>().SetLine(true);
         }
         FallowCamera.move = true;

       }

       IEnumerator _PointDown()
       {
           yield return new WaitForSeconds(0.5f);
         pointDown = false;
       }

       public void DefaultObj()
       {
            // Returns the item to the pose saved on its first selection, then hides the previews.
            if(obj != null)
            {
               obj.position = defaultPos;
               obj.eulerAngles = defaultRot;
            }
          ImageClose();
          print("DefaultObj");
       }
    

   public void TypePatrolEnemy(int _typePatrol)
   {
       currentPatrol = _typePatrol;
       for(int i = 0; i < butEnemy.Length; i++)
       {
          butEnemy[i].transform.Find("Image").GetComponent<Image>().enabled = false;
       }
       // The index comes from the clicked button and must be within butEnemy; the type is written
       // to the enemy only when it has an EnemyController.
       butEnemy[currentPatrol].transform.Find("Image").GetComponent<Image>().enabled = true;
       if(obj.GetComponent<EnemyController>() != null)
       {
        obj.GetComponent<EnemyController>().SaveTypePatrol(currentPatrol);
       }
   }

   public void TypeCameraEnemy(int _typeCam)
   {
       cameraType = _typeCam;
       for(int i = 0; i < butCamera.Length; i++)
       {
          butCamera[i].transform.Find("Image").GetComponent<Image>().enabled = false;
       }
       butCamera[cameraType].transform.Find("Image").GetComponent<Image>().enabled = true;
       if(obj.GetComponent<CameraEnemy>() != null)
       {
           // Type 0 makes the camera static, and the rotating part is reset to zero local rotation
           // so it faces straight ahead.
           obj.GetComponent<CameraEnemy>().staticCamera = cameraType== 0;
        obj.GetComponent<CameraEnemy>().SaveStatic();
        if(cameraType == 0)
        {
            obj.GetComponent<CameraEnemy>().rotationObj.localRotation = Quaternion.Euler(Vector3.zero);
        }

       }
   }

   /// <summary>
   /// Floor point under the item, recorded by CheckAfterInstal when its placement probe hits a
   /// ShadowMask.
   /// </summary>
   Vector3 posCam;
   /// <summary>
   /// Last frame's camera position, used to tell whether the camera moved since the previous frame.
   /// </summary>
   Vector3 lastPosCamera;

   /// <summary>
   /// Pose from the last successful wall snap, used when no single wall direction is strictly
   /// nearest.
   /// </summary>
   Vector3 lastGoodPos;
   Quaternion lastGoodRot;
private void Update()
{
    // The editor is hidden by deactivating the parent, so all per-frame work stops with it.
    if(!transform.parent.gameObject.activeSelf)
    {
        return;
    }

    if (imgObj!=null)
    {
      // OK needs the selected item to be in a valid spot and no room limit; Save also needs the
      // warehouse to be usable.
      buttonOk.SetActive(imgObj.saved && !limitRoom);
      buttonSave.interactable = imgObj.saved && !limitRoom && CreateFurniture.instance.WarehouseActive();
    }
    else
    {
      buttonOk.SetActive(!limitRoom);
      buttonSave.interactable = !limitRoom&& CreateFurniture.instance.WarehouseActive();
    }
    
    if(obj!= null && panel.activeSelf)
    {

        if(pos)
        {
                RaycastHit hit;
                // Security cameras in the base editor probe for walls in four directions each
                // frame so that a guide line can point at the nearest one.
                if(ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && imgObj._camera)
                {
                  
                  RaycastHit hit1;
                  if(Physics.Raycast(imgObj.rayWall.position,transform.TransformDirection(imgObj.rayWall.forward),out hit1,2000,layerWall))
                  {
                      if(hit1.collider.name == "Wall")
                      {
                        imgObj.posWhite = hit1.point;
                        Debug.DrawLine(imgObj.rayWall.position,hit1.point,Color.white);
                        white = (imgObj.posWhite - obj.position).magnitude;
                      }
                      else
                      {
                         white = 200;
                      }
                    }
                  if(Physics.Raycast(imgObj.rayWall.position,transform.TransformDirection(-imgObj.rayWall.forward),out hit1,2000,layerWall))
                  {
                      if(hit1.collider.name== "Wall")
                      {
                        imgObj.posGreen = hit1.point;
                        Debug.DrawLine(imgObj.rayWall.position,hit1.point,Color.green);
                        green = (imgObj.posGreen - obj.position).magnitude;
                      }
                      else
                      {
                          green = 200;
                      }
                    }

                    if(Physics.Raycast(imgObj.rayWall.position,transform.TransformDirection(imgObj.rayWall.right),out hit1,2000,layerWall))
                  {
                      if(hit1.collider.name== "Wall")
                      {
                        imgObj.posBlue = hit1.point;
                        Debug.DrawLine(imgObj.rayWall.position,hit1.point,Color.blue);
                        blue= (imgObj.posBlue - obj.position).magnitude;
                      }
                      else
                      {
                          blue = 200;
                      }
                    }
                    if(Physics.Raycast(imgObj.rayWall.position,transform.TransformDirection(-imgObj.rayWall.right),out hit1,2000,layerWall))
                    {
                      if(hit1.collider.name == "Wall")
                      {
                        imgObj.posRed = hit1.point;
                        Debug.DrawLine(imgObj.rayWall.position,hit1.point,Color.red);
                        red= (imgObj.posRed - obj.position).magnitude;
                      }
                      else
                      {
                          red = 200;
                      }
                    }

                  // The smallest distance wins. For example white 3, green 5, blue 4 and red 6
                  // draws the line to the white hit at the probe's height; ties between the
                  // smallest values draw nothing.
                  if(white < green && white < red && white < blue)
                  {
                      imgObj.SetLine(new Vector3(imgObj.posWhite.x,imgObj.rayWall.position.y,imgObj.posWhite.z));
                  }
                  else if(white > green && green < red && green < blue)
                  {
                      imgObj.SetLine(new Vector3(imgObj.posGreen.x,imgObj.rayWall.position.y,imgObj.posGreen.z));
                  }
                  else if(blue < red && blue < white && blue < green)
                  {
                      imgObj.SetLine(new Vector3(imgObj.posBlue.x,imgObj.rayWall.position.y,imgObj.posBlue.z));
                  }
                  else if(red < blue && red < white && red < green)
                  {
                      imgObj.SetLine(new Vector3(imgObj.posRed.x,imgObj.rayWall.position.y,imgObj.posRed.z));
                  }
                  // The guide line shows only while the button is held and the camera moved since
                  // the last frame.
                  if(imgObj.transform.position != lastPosCamera)
                   {
                      if(Input.GetMouseButton(0))
                     {imgObj.LineActive(true);}
                    }
                 lastPosCamera = imgObj.transform.position;
               }
             
              if(Input.GetMouseButtonUp(0))
              {

                // posCamera is set during a drag, so the snap runs once per release of a dragged
                // camera.
                if(imgObj.posCamera)
                {
                    objTrans = null;

                      
                    if(imgObj._camera)
                    {
                        if(white < green && white < red && white < blue)
                        {
                            // The camera is snapped onto the nearest wall hit at ground height. It
                            // turns 180 degrees for the back ray and +90 or -90 for the right or
                            // left ray, so it faces away from the wall.
                            obj.position = lastGoodPos = new Vector3(imgObj.posWhite.x,0,imgObj.posWhite.z);
                            lastGoodRot = obj.rotation;
                        }
                        else if(white > green && green < red && green < blue)
                        {
                            obj.rotation = lastGoodRot = Quaternion.Euler(0,obj.eulerAngles.y + 180,0);
                            obj.position = lastGoodPos =  new Vector3(imgObj.posGreen.x,0,imgObj.posGreen.z);
                        }
                        else if(blue < red && blue < white && blue < green)
                        {
                            obj.rotation = lastGoodRot = Quaternion.Euler(0,obj.eulerAngles.y + 90,0);
                            obj.position = lastGoodPos= new Vector3(imgObj.posBlue.x,0,imgObj.posBlue.z);
                        }
                        else if(red < blue && red < white && red < green)
                        {
                            obj.rotation = lastGoodRot = Quaternion.Euler(0,obj.eulerAngles.y -90,0);
                            obj.position = lastGoodPos = new Vector3(imgObj.posRed.x,0,imgObj.posRed.z);
                        }
                        else
                        {
                          // A tie, for example white and green both 3 with blue 4 and red 5,
                          // matches no branch, so the last snapped pose is used again.
                          obj.rotation = lastGoodRot;
                          obj.position = lastGoodPos;
                        }
                        imgObj.LineActive(false);
                        // Checks below the snapped spot: a Floor or Obstacle hit marks it valid
                        // and green, and anything else marks it red and unsaved.
                        if(Physics.Raycast(obj.position + obj.TransformDirection(new Vector3(0,0.3f,0.2f)),-obj.up,out hit,maskFloor + layerWall))
                        {
                            if(hit.collider.gameObject.CompareTag("Floor") || hit.collider.gameObject.CompareTag("Obstacle"))
                            {
                              imgObj.floor = true;
                              imgObj.SetColor(imgObj._green);
                              imgObj.saved = true;
                            }
                            else
                            {
                                imgObj.floor = false;
                                imgObj.SetColor(imgObj._red);
                                imgObj.saved=false;
                            }
                        }
                    }
                    imgObj.posCamera = false;

                }

                

              }

            if (Input.GetMouseButtonDown(0)) {
                // The ray runs from the camera through the point 2000 units in front of the cursor.
                // objTrans records which item the press started on, so only a drag that begins on
                // the selected item moves it.
                if (Physics.Raycast(Camera.main.transform.position, Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 2000)) - Camera.main.transform.position, out hit, 2000, layer))
                {
                    {
                     objTrans = hit.collider.transform.parent;
                    }
                }
            }


            

            if (Input.GetMouseButton(0)) {

                    // Any hit on the placement surface counts as an edit, but the item moves only
                    // when the press began on it, no cooldown is running and saveObj is clear.
                    if (Physics.Raycast(Camera.main.transform.position, Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 2000)) - Camera.main.transform.position, out hit, 2000, layerPosition))
                    {
                        if(objTrans == obj && !pointDown)
                        {
                            if(!saveObj)
                            {
                                obj.position = hit.point;
                                // The height is forced back to startY, so the item slides across
                                // the level instead of jumping to the hit's height.
                                obj.position = new Vector3(obj.position.x,startY,obj.position.z);
                                imgObj.posCamera = true;
                                FallowCamera.move = false;  
                            }  
                        }
                        changed = true;
                        if(buttonTest.activeSelf)
                        {buttonTest.SetActive(false);}
                    }
                    if (imgObj.field != null)
                    {
                        imgObj.field.GetZone();
                    }
                    // The floor ray is cast after each move. For cameras, green and saved are set
                    // only when the camera moved this frame, because the snap on release does the
                    // final validation.
                    if (Physics.Raycast(obj.position + obj.TransformDirection(new Vector3(0, 0.3f, 0.2f)), -obj.up, out hit, maskFloor))
                    {
                        if (hit.collider.gameObject.CompareTag("Floor"))
                        {
                            imgObj.floor = true;
                            if(imgObj._camera && lastPosCamera != imgObj.transform.position)
                            {
                              imgObj.SetColor(imgObj._green);
                              imgObj.saved= true;
                            }
                        }
                        else
                        {
                            imgObj.floor = false;
                            imgObj.SetColor (imgObj._red);
                            imgObj.saved = false;
                        }
                    }

                 MaxRoomUI.instance.Move();
            }

        // Cameras and the teleport cannot be rotated. Every other item turns about Y, by scroll
        // wheel in the editor and by a two-finger twist on devices.
        if (obj.gameObject.name != "Camera" && obj.gameObject.name != "Teleport")
        {
            float y = 0;

          if(Application.isEditor)
          {
            y = obj.eulerAngles.y + Input.mouseScrollDelta.y;
            FallowCamera.editorBaseRotation = Input.mouseScrollDelta.y != 0; ;
                changed = true;
                 if(buttonTest.activeSelf)
                {buttonTest.SetActive(false);}
          }
           
          else
          {
            y = obj.eulerAngles.y + Calculate();
             // Calculate is called a second time within the same frame; it reads the same touches,
             // so it returns the same delta.
             FallowCamera.editorBaseRotation = Calculate() != 0;
                changed= true;
                if(buttonTest.activeSelf)
                {buttonTest.SetActive(false);}
          }
                

              // The rotation is written, and the room display refreshed, only when the target yaw
              // differs from the last one applied.
              if (lastRotation != y)
              {
                    obj.rotation = Quaternion.Euler(0, y , 0);
                    MaxRoomUI.instance.Move();

                lastRotation = y;
              }
          
        }
        }
        // Camera movement is released on any mouse-up, whether or not an item was being handled.
        if(Input.GetMouseButtonUp(0))
        {
           FallowCamera.move = true;
        }
    }
}

        /// <summary>
        /// Turn deltas in degrees are multiplied by π/2, so a twist of 10 degrees turns the item
        /// about 15.7 degrees.
        /// </summary>
        private const float pinchTurnRatio = Mathf.PI / 2;
        /// <summary>
        /// The thresholds are zero, so any non-zero pinch or twist delta counts; pinchRatio and
        /// panRatio of 1 leave values unchanged.
        /// </summary>
        private const float minTurnAngle = 0.0f;
        private const float pinchRatio = 1;
        private const float minPinchDistance = 0;
        private const float panRatio = 1;
        private const float minPanDistance = 0;

        /// <summary>
        /// Static outputs of the last Calculate call, reset to zero at the start of each call.
        /// </summary>
        public static float turnAngleDelta;
		public static float turnAngle;
		public static float pinchDistanceDelta;
		public static float pinchDistance;

       [Space(20)]public Transform butWarehouse;
       public Transform butSave;

    float Calculate()
    {
        // Resetting first means that with any touch count other than two, or with no moving touch,
        // the result is zero.
        pinchDistance = pinchDistanceDelta = 0;
        turnAngle = turnAngleDelta = 0;
         if (Input.touchCount == 2)
         {
            Touch touch1 = Input.touches[0];
				Touch touch2 = Input.touches[1];
                 if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
                 {
                    // First pinch
					pinchDistance = Vector2.Distance(touch1.position, touch2.position);
					// The previous distance is rebuilt by subtracting each touch's deltaPosition,
					// so pinchDistanceDelta is the change since the last frame.
					float prevTouchDeltaMag = Vector2.Distance(touch1.position - touch1.deltaPosition, touch2.position - touch2.deltaPosition);
					pinchDistanceDelta = pinchDistance - prevTouchDeltaMag;

					if (Mathf.Abs(pinchDistanceDelta) > minPinchDistance)
                     {pinchDistanceDelta *= pinchRatio;}
					else
                    {pinchDistance = pinchDistanceDelta = 0;}
                    // First turn

				    turnAngle = Angle(touch1.position, touch2.position);
				    float prevTurn = Angle(touch1.position - touch1.deltaPosition, touch2.position - touch2.deltaPosition);
				    // DeltaAngle wraps across 0/360; a move from 350 to 10 degrees gives +20, not
				    // -340.
				    turnAngleDelta = Mathf.DeltaAngle(prevTurn, turnAngle);

				    if (Mathf.Abs(turnAngleDelta) > minTurnAngle)
                    {turnAngleDelta *= pinchTurnRatio;}
				    else
                     {turnAngle = turnAngleDelta = 0;}
                 }
                 // Two touches on screen always stop camera movement, even when neither finger
                 // moved.
                 FallowCamera.move = false;
         }
            // The delta is negated, so a counter-clockwise twist on screen lowers the item's yaw.
            return -turnAngleDelta;
    }

    /// <summary>
    /// Returns the counter-clockwise angle, from 0 to 360, of the vector pos1→pos2 measured from
    /// +X.
    /// </summary>
    private static float Angle(Vector2 pos1, Vector2 pos2)
	{
		Vector2 from = pos2 - pos1;
		Vector2 to = new Vector2(1, 0);

		float result = Vector2.Angle(from, to);
		// The z of from × (1, 0) equals -from.y, so it is positive when the vector points
		// downward. For example (0, -1) gives 90 from Vector2.Angle, which becomes 270.
		Vector3 cross = Vector3.Cross(from, to);

		if (cross.z > 0)
		{
			result = 360f - result;
		}

		return result;
	}

    public ObjectImgPosition ImgOject()
    {
        return imgObj;
    }

    public void CheckAllFurnitures()
    {
        // Runs once per player, because the flag is set right after. It is skipped while Tutorial
        // is 0 or 2.
        if(PlayerSave.GetInt("CheckAllFurnitures",false) == 1 || PlayerSave.GetInt("Tutorial",false) == 0 || PlayerSave.GetInt("Tutorial",false) == 2)
        {
            return;
        }
        print("CheckAllFurniture");
        PlayerSave.SetInt("CheckAllFurnitures",1,true);
        // Enum values are visited by index from 0 up to the name count; this assumes TypeShop
        // values run 0, 1, 2 and so on with no gaps.
        for(int i = 0; i < System.Enum.GetNames(typeof(BlackMarcket.TypeShop)).Length; i++)
        {
            string type = ((BlackMarcket.TypeShop)i).ToString();
            // Consumables and equipment types are skipped, since they are never placed in the
            // base.
            if(type == BlackMarcket.TypeShop.Consumable.ToString() || type == BlackMarcket.TypeShop.ShieldBase.ToString() || type == BlackMarcket.TypeShop.FlashData.ToString()
               || type == BlackMarcket.TypeShop.EnemyGun.ToString() || type == BlackMarcket.TypeShop.DroneGun.ToString() || type == BlackMarcket.TypeShop.Drone.ToString()
               || type == BlackMarcket.TypeShop.Battary.ToString())
            {
                continue;
            }
            bool bought = PlayerSave.GetInt("BM_" + type,false) == 1;

            // Single-instance items that are bought but neither placed nor stored each get one
            // warehouse entry.
            if(bought && type == BlackMarcket.TypeShop.BaseDrones.ToString() && ControlGame.instance.baseDrones == null && CreateFurniture.instance.CheckWarehouse(type) == 0)
            {
                CreateFurniture.instance.CreateWarehouse(type);
            }
            if(bought && type == BlackMarcket.TypeShop.Laboratory.ToString() && ControlGame.instance.laboratory == null && CreateFurniture.instance.CheckWarehouse(type) == 0)
            {
                CreateFurniture.instance.CreateWarehouse(type);
            }
            // A control console that is placed and also stored loses one stored entry, by clearing
            // its TypeFurniture_ key.
            if(type == BlackMarcket.TypeShop.ControlConsole.ToString() && ControlGame.instance.controlConsole != null && CreateFurniture.instance.CheckWarehouse(type) >= 1)
            {
                PlayerSave.SetString("TypeFurniture_" + CreateFurniture.instance.CheckWarehouseValue(type),string.Empty,false);
            }
            if(bought && type == BlackMarcket.TypeShop.CameraConsole.ToString() && ControlGame.instance.consoleCamera == null && CreateFurniture.instance.CheckWarehouse(type) == 0)
            {
                CreateFurniture.instance.CreateWarehouse(type);
            }

            // Multi-instance items compare stored plus placed counts against the owned count; the
            // lambdas re-read the live list sizes at each use.
            if(type == BlackMarcket.TypeShop.Camera.ToString())
                SyncWarehouse(type,() => ControlGame.instance.camEnemy.Count);
            if(type == BlackMarcket.TypeShop.Server.ToString())
                SyncWarehouse(type,() => ControlGame.instance.server.Count);
            if(type == BlackMarcket.TypeShop.Turret.ToString() || type == BlackMarcket.TypeShop.TurretLaser.ToString())
                SyncWarehouse(type,() => ControlGame.instance.turret.Count);
            if(type == BlackMarcket.TypeShop.Velcro.ToString())
                SyncWarehouse(type,() => ControlGame.instance.velcro.Count);
            if(type == BlackMarcket.TypeShop.Pillar.ToString())
                SyncWarehouse(type,() => ControlGame.instance.pillar.Count);
            if(type == BlackMarcket.TypeShop.Generator.ToString())
                SyncWarehouse(type,() => ControlGame.instance.generator.Count);
            if(type == BlackMarcket.TypeShop.Laser.ToString())
                SyncWarehouse(type,() => ControlGame.instance.laser.Count);
            if(type == BlackMarcket.TypeShop.Enemy.ToString())
                SyncWarehouse(type,() => ControlGame.instance.enemyController.Count);
            if(type == BlackMarcket.TypeShop.Barrel_Explosion.ToString())
                SyncWarehouse(type,() => ControlGame.instance.barrel.Count);
        }
    }

    void SyncWarehouse(string type,System.Func<int> placed)
    {
        // When fewer are placed than owned and the warehouse holds less than the gap, owned minus
        // placed new entries are created.
        if(placed() < PlayerSave.GetInt("BM_" + type,false) && CreateFurniture.instance.CheckWarehouse(type) < PlayerSave.GetInt("BM_" + type,false) - placed())
        {
            for(int i = 0; i < PlayerSave.GetInt("BM_" + type,false) - placed(); i++)
            {
                CreateFurniture.instance.CreateWarehouse(type);
            }
        }
        // Surplus is removed one entry at a time by clearing a TypeFurniture_ key. For example
        // warehouse 4 plus placed 2 against owned 5 gives extra 1.
        if(CreateFurniture.instance.CheckWarehouse(type) + placed() > PlayerSave.GetInt("BM_" + type,false))
        {
            int extra = CreateFurniture.instance.CheckWarehouse(type) + placed() - PlayerSave.GetInt("BM_" + type,false);
            for(int i = 0; i < extra; i++)
            {
                PlayerSave.SetString("TypeFurniture_" + CreateFurniture.instance.CheckWarehouseValue(type),string.Empty,false);
            }
        }
    }
}
