/*
 * Runs startup for a scene that can be the main menu, base editor, attack level, base test, base
 * viewer or a mini game, with the mode held in the static _typeGame. Awake sets the singleton,
 * settles the mode and writes starting save values on first launch. Start finds the UI roots,
 * loads the base save in a way that depends on the editor, debug, tutorial and mini game flags,
 * and then calls _start to switch on the objects for the mode. EndLoadObstacle opens the saved
 * rooms and schedules a navmesh bake, and BuildNavMesh passes on to
 * BaseSaveControl.EndBuildNavMesh. EndLoadObject spawns the player and drone and shows the loading
 * canvas only once the first surface holds baked data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BaseSaveSystem;
using LitJson;
using NetworkAsync.Alliance;
using NetworkAsync.Base;
using NetworkAsync.GGBase;
using NetworkAsync.Profile;
using TutorialGame;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Analytics;

public class ControlGame : MonoBehaviour
{

	public enum TypeGame{Menu = 0,  ChangeBase =1, Game = 2, TestBase =3, WatchBase = 4, Result = 5, TestShip = 6 };
	/// <summary>
	/// Set in Awake; AboutBase reads the lists through this reference rather than through this.
	/// </summary>
	public static ControlGame instance;
	[SerializeField]
	TypeGame typeGame = 0;
	/// <summary>
	/// Static, so it keeps its value across scene loads. The serialized typeGame is copied in only
	/// when editor is true; otherwise the value set before loading (for example by Type) is used.
	/// </summary>
	public static TypeGame _typeGame = 0;
	[SerializeField]
	bool _miniGame = false;
	public static bool miniGame;

	[SerializeField]
	GameObject mapPathEnemy;
	[SerializeField] GameObject mapBase;
	/// <summary>
	/// Static roots are found in Start only when null, and Unity's null check also treats destroyed
	/// objects as null, so a reloaded scene looks them up again.
	/// </summary>
	public static GameObject menu,game, change, watch, canvasLoadLevel;
	/// <summary>
	/// Both are instantiated in EndLoadObject only while null, so calling it again does not spawn a
	/// second player or drone.
	/// </summary>
	GameObject player,drone;

	public bool editor = true;
	[SerializeField]
	NavMeshSurface[] surfaces;

	[HideInInspector] public ControlConsole controlConsole;
	[HideInInspector] public Laboratory laboratory;
	/// <summary>
	/// This list and those below are filled by the Set methods as scene objects register, and
	/// ClearAllList empties most of them.
	/// </summary>
	public List<EnemyController> enemyController = new List<EnemyController>();
	[HideInInspector] public List<Generator> generator = new List<Generator>();
	[HideInInspector] public List<ControlConsole> cc_list = new List<ControlConsole>();
	[HideInInspector] public BaseDrones baseDrones;
	[HideInInspector] public ConsoleCamera consoleCamera;
	[HideInInspector] public List<ConsoleCamera> consoleCameraList = new List<ConsoleCamera>();
	[HideInInspector] public List<Door> door = new List<Door>();
	[HideInInspector] public List<CameraEnemy> camEnemy = new List<CameraEnemy>();
	[HideInInspector] public List<Laser> laser = new List<Laser>();
	[HideInInspector] public List<Turret> turret = new List<Turret>();
	[HideInInspector] public List<ServerEnemy> server = new List<ServerEnemy>();
	[HideInInspector] public List<Velcro> velcro = new List<Velcro>();
	[HideInInspector] public List<Pillar> pillar = new List<Pillar>();
	[HideInInspector] public List<Barrel> barrel = new List<Barrel>();
	[HideInInspector] public List<ObjectImgPosition> objsPos = new List<ObjectImgPosition>();
	public BaseObject baseObject;
	[HideInInspector] public Teleport teleport;

	int current;

	public static GameObject playerUIobj;

	GameObject consoleGame;

	float attempts = 10f;
	float chance = 5f;

    //Only editor
    [Header("Only editor")]
	[SerializeField] Material[] materialScene;

	void Awake()
    {
		instance = this;
		LoadGame.load = false;
		// In the editor with editor on, the data files are read from the project folder. Keys
		// already in jdList are skipped, so entering the scene again does not add them twice.
		if(Application.isEditor) {
			if(editor) {
				Improvement.jd2 = JsonMapper.ToObject(System.IO.File.ReadAllText(Application.dataPath + "/Server system/Server/Json/data.json"));
				for(int i = 0; i < Improvement.keyData.Length; i++) {
					if(!Improvement.jdList.ContainsKey(Improvement.keyData[i])) {
						Improvement.AddDictionary(Improvement.keyData[i] , JsonMapper.ToObject(System.IO.File.ReadAllText(Application.dataPath + "/Server system/Server/Json/" + Improvement.keyData[i] + ".json")));
					}
				}
				LoadCanvas loadCanvas = new LoadCanvas();
				loadCanvas.Create();
				ServerData.secretKey = "YOUR_SECRET_KEY";
			}
		} else {
			// Outside the editor the serialized typeGame is always ignored.
			editor = false;
		}


		if(editor) {
			_typeGame = typeGame;
		}

		miniGame = _miniGame;
		// The tutorial forces Game mode and skips the first-launch writes and the base save setup.
		if(Tutorial.Check()) {
			_typeGame = TypeGame.Game;
		} else {
			// Room_0 being 0 marks a first launch. The starting resources and settings are written
			// once, and then Room_0 is set to 1 so they are not granted again.
			if(PlayerSave.GetInt("Room_0") == 0) {
				PlayerSave.SetInt("CryptoItemValue" , 16);
				PlayerSave.SetInt("InfoItemValue" , 25);
				PlayerSave.SetInt("Energy" , 20);
				PlayerSave.SetInt("MaxEnergy" , 20);
				PlayerSave.SetInt("EnergyGuard" , 3);
				PlayerSave.SetFloat("ShadowDistance" , 2);
				PlayerSave.SetFloat("SensivityGameCamera" , 5);
				PlayerSave.SetInt("Room_0" , 1);
                PlayerSave.Save();
			}

            // The flag is set to 1 even when SaveFirst is skipped in debug, so the first save is
            // not tried on later launches.
            if (PlayerSave.GetInt("NewSaveBase") == 0)
            {
                GetComponent<BaseSaveControl>().SetInstance();
                if (!LoadGame.debug)
                {
                    GetComponent<BaseSaveControl>().SaveFirst();
                }
                
                PlayerSave.SetInt("NewSaveBase", 1, true);
            }
		}
	}

	public static int cell = 6;
	public static int cellVip = 8;

	System.Collections.IEnumerator Start()
    {
		// Each scene material gets back the shader found under its own name, and keeps its current
		// shader when none is found.
		if(Application.isEditor)
        {
			foreach(var m in materialScene) {
				var _name = m.shader.name;
				var sh = Shader.Find(_name);
				if(sh != null)
					m.shader = sh;
			}
		}

		if(_typeGame == TypeGame.Menu)
			ProfilePlayer.GetAllData();

		// Each root is the parent of a menu singleton, so those singletons must already exist when
		// Start runs.
		if(menu == null) menu = MainMenu.instance.transform.parent.gameObject;
		if(change == null) change = PositionObject.instance.transform.parent.gameObject;
		if(game == null) game = LevelMenu.instance.transform.parent.gameObject;
		if(watch == null) watch = WatchBase.instance.gameObject;


		// Waits until the end of the first frame before loading.
		yield return new WaitForEndOfFrame();
		if(!miniGame)
        {
			if(!editor)
            {
				if(!LoadGame.debug)
                {
					// With LoadBaseStart at 0, room 0 is marked open in both saves, the base is
					// saved, and it is loaded back locally 0.2 s later. Otherwise the cloud data
					// is loaded.
					if(_typeGame == TypeGame.Menu || _typeGame == TypeGame.ChangeBase)
                    {
						ProfileBase.SetDefault();
						if(PlayerSave.GetInt("LoadBaseStart") == 0)
                        {
							BaseSave.SetInt("Room_" + 0 , 1);
							PlayerSave.SetInt("Room_" + 0 , 1);
                              PlayerSave.SetInt("NewBaseOpenRoom" , 1 , true);
							BaseSaveControl.Save(this);
							yield return new WaitForSeconds(0.2f);
							BaseSaveControl.Load();
						}
                        else
                        {
							BaseSaveControl.LoadAsync(ProfileBase.cloudData);
						}
						ProfileBase.idEnemy = string.Empty;
					}
                    else if(_typeGame == TypeGame.Game)
                    {
						ProfileBase.SetDefault();
						// Outside the tutorials the cloud base is loaded. Inside them nothing is
						// loaded and the navmesh is baked at once.
						if(!Tutorial.Check() && !Tutorial.MiniTutorial()) 
                        {
							BaseSaveControl.LoadAsync(ProfileBase.cloudData);
							Analytics.CustomEvent("Level: Attack" , new Dictionary<string , object> { });
						} 
                        else
                        {
							BuildNavMesh();
						}
					} 
                    else if(_typeGame == TypeGame.TestBase)
                    {
						// The two cloud branches load the same way and differ only in the
						// analytics event. An empty idTestBase marks the player's own base.
						if(PlayerSave.GetInt("LoadBaseStart") == 0) {
							BaseSaveControl.Load();
						} 
                        else if(ProfileBase.idTestBase == String.Empty) 
                        {
							BaseSaveControl.LoadAsync(ProfileBase.cloudData);
							Analytics.CustomEvent("Level: Test base" , new Dictionary<string , object> { });
							Debug.Log("My base test ");
						} else 
                        {
							BaseSaveControl.LoadAsync(ProfileBase.cloudData);
							Analytics.CustomEvent("Level: Test base friend" , new Dictionary<string , object> { });
							Debug.Log($"the base test Friend");
						}
						ProfileBase.idEnemy = string.Empty;
					}

					// This is a separate check, not part of the chain above, and it runs for
					// WatchBase only.
					if(_typeGame == TypeGame.WatchBase)
                    {
						BaseSaveControl.LoadAsync(ProfileBase.cloudData);
					}
				} 
                else
                {
					// In debug every mode loads the cloud data.
					BaseSaveControl.LoadAsync(ProfileBase.cloudData);
				}
			} 
            else
            {
				if(!Tutorial.Check())
                {
					BaseSaveControl.Load();
				}
			}
		} 
        else 
        {
			// The mini game tests the serialized typeGame, not _typeGame, and loads no save.
			if(typeGame == TypeGame.Game || typeGame == TypeGame.TestBase) {
				Teleport.instance.SetShield(true);
			}
		}
		if(LoadGame.debug) 
        {
			BaseSave.Save();
			Debug.Log("Base save in debug");
		}

		_start();


		
		// One second after _start, outside the tutorial and mini game, the furniture is checked
		// and the achievement is reported.
		yield return new WaitForSeconds(1f);
		if(!Tutorial.Check() && !miniGame) 
        {
			PositionObject.instance.CheckAllFurnitures();
			GPGModule.SetAchivement("YOUR_ACHIEVEMENT_ID" , 1);

		}

	}

	public void EndLoadObstacle()
    {
		// Normal play opens the rooms. The mini tutorial skips room opening and baking and goes
		// straight to EndLoadObject. The full tutorial and the mini game do nothing here.
		if(!Tutorial.Check() && !miniGame && !Tutorial.MiniTutorial())
        {
			OpenRooms();
		}
		else 
        {
			if(Tutorial.MiniTutorial())
            {
				EndLoadObject();
			}
		}
	}

	public void OpenRooms()
    {
		// Room i is open only when BaseSave Room_i is 1. For example, Room_0 = 1 and Room_1 = 0
		// show room 0, hide room 1, and set close = false only on the doors of room 0. Doors of
		// closed rooms keep their state.
		for(int i = 0; i < baseObject.room.Length; i++)
        {
			bool room = (BaseSave.GetInt("Room_" + i) == 1);
			baseObject.room[i].SetActive(room);
			if(_typeGame == TypeGame.Game || _typeGame == TypeGame.TestBase)
            {
				MapController.instance.SetActiveRooms(i , room);
			}
			if(room)
            {
				for(int d = 0; d < door.Count; d++)
                {
					if(door[d].room == i)
                    {
						door[d].close = false;
					}
				}
			}
		}

		// The bake runs half a second later through BuildMesh rather than in this call.
		StartCoroutine(BuildMesh());

	}


	System.Collections.IEnumerator BuildMesh()
    {
		yield return new WaitForSeconds(0.5f);
		 BuildNavMesh();


	}


	public void BuildNavMesh()
    {
		// In the mini game the bake does not run, and EndBuildNavMesh is never reached from here.
		// The start's server copy goes on to its guards and graffiti only while the start's load
		// runs; a later bake (the editor's save) keeps what the scene holds.
		if(!miniGame)
        {
			for(int surf = 0; surf < surfaces.Length; surf++)
            {
				surfaces[surf].BuildNavMesh();
			}
			// waitLoadSave stays true until EndLoadObject sees a successful bake, so only bakes up
			// to that point pass cloudData.
			BaseSaveControl.EndBuildNavMesh(waitLoadSave ? ProfileBase.cloudData : null);
		}
	}

	public void EndLoadObject()
    {
		AssetGPULoader.PreLoadObject(null);

		if(_typeGame == TypeGame.Game || _typeGame == TypeGame.TestBase)
        {
			GetComponent<AudioListener>().enabled = false;
			// A drone is spawned only when slot 4 of the player inventory holds an item. Its
			// prefab name is "drone_" plus the item's lowercased name, placed 0.5 further along z
			// than the teleport at height 0.91.
			if(drone == null && InventaryControll.GetCellName("InventaryPlayer_" , 4) != String.Empty)
            {
				Vector3 position = new Vector3(Teleport.instance.transform.position.x , 0.91f , Teleport.instance.transform.position.z + 0.5f);
				drone = Instantiate(RuntimeResources.assets["drones"].LoadAsset<GameObject>("drone_" + BaseDronesUI.instance.GetNameFromItem(InventaryControll.GetCellName("InventaryPlayer_" , 4)).ToLower()) , position , Quaternion.identity);
			}

			// The player spawns at the teleport's x and z, at height 0.05.
			if(player == null)
            {
				Vector3 position;
				position = new Vector3();
				position.x = Teleport.instance.transform.position.x;
				position.y = 0.05f;
				position.z = Teleport.instance.transform.position.z;
				player = Instantiate(RuntimeResources.assets["scene_objs"].LoadAsset<GameObject>("player") , position , Quaternion.identity);
			}

			FallowCamera.instance._Start();
			LevelMenu.instance._Start();

			LevelUI.instance._Start();
		}
		// On a failed bake the player may already exist, but the shield and canvas stay off and
		// waitLoadSave stays true, so the next bake still passes cloudData.
		if(surfaces[0].navMeshData != null)
        {
			Debug.Log("Build nav mesh: Succesful");
			Teleport.instance.SetShield(true);
			// When the static canvas reference is unset, the first SmothCanvas found in the scene
			// is used if there is one.
			if(canvasLoadLevel != null)
            {
				canvasLoadLevel.GetComponent<SmothCanvas>().SetActive(true);
			} 
            else
            {
				Debug.Log("SmothCanvas: NULL");
				var sm = FindObjectOfType<SmothCanvas>();
				if(sm != null)
                {
					sm.SetActive(true);
				}
			}
			waitLoadSave = false;
		} 
        else
        {
			Debug.Log("Build nav mesh: don`t baked");
		}
	}

	public void SmothCanvas()
    {
	}

	[HideInInspector] public bool waitLoadSave = true;

	/// <summary>
	/// Joins the counts in a fixed order: enemies, turrets, cameras, lasers, velcro, pillars. For
	/// example, 3 enemies, 2 turrets and 4 pillars give "3,2,0,0,0,4". Generators, servers, doors
	/// and barrels are not counted.
	/// </summary>
	public string AboutBase()
    {
		return instance.enemyController.Count + "," + instance.turret.Count + "," + instance.camEnemy.Count + "," + instance.laser.Count + "," + instance.velcro.Count + "," + instance.pillar.Count;
	}

	void _start()
    {
		
		// Result and TestShip switch on none of the four roots. The enemy path map keeps its state
		// during the mini tutorial.
		menu.SetActive(_typeGame == TypeGame.Menu);
		game.SetActive(_typeGame == TypeGame.Game || _typeGame == TypeGame.TestBase);
		change.SetActive(_typeGame == TypeGame.ChangeBase);
		watch.SetActive(_typeGame == TypeGame.WatchBase);
		mapBase.SetActive(_typeGame == TypeGame.Game || _typeGame == TypeGame.TestBase);
		if(!Tutorial.MiniTutorial())
        {
			mapPathEnemy.SetActive(_typeGame == TypeGame.ChangeBase);
		}

		if(_typeGame == TypeGame.Game || _typeGame == TypeGame.TestBase)
        {
			GameControllInLevel.instance._Start();

			Hacking.instance._Start();

			CanvasFallow.instance.ClearCanvas();
			HackingGameController.instance._Start();

		}
		if(_typeGame == TypeGame.Menu)
        {
			Vip.instance._Start();
			if(DrawningCard.instance.GetLearnName() != string.Empty)
            {
				DrawningCard.openPanelFinish = true;
			}
			Shield.instance._Start();
			UIMenu.instance._Start();
			TranscriptInfo.instance._Start();
			TutorialMainMenu.instance._Start();
			Alliance.GetMyInvite(false);
			Improvement.instance._Start();
			FindEnemy.instance._Start();
			ManagerNotifications._Start();
		}
		// Purhaser starts in every mode.
		Purhaser.instance._Start();
	}

	/// <summary>
	/// Switches the mode without reloading the scene and reruns _start. The mode persists through
	/// the static field.
	/// </summary>
	public void Type(TypeGame _type)
    {
		_typeGame = _type;
		_start();
	}

	public void CloseChange()
    {
		Type(TypeGame.Menu);
		// Menu data is refetched only when the editor was opened with openMinig set, and the flag
		// is then cleared.
		if(CreateFurniture.instance.openMinig)
        {
			MainMenu.instance.GetAllData();
		}
		CreateFurniture.instance.openMinig = false;
		PositionObject.instance.EnableButtonObjects(false);

	}

	#region LIST_GAME
	/// <summary>
	/// Each Set method on a list appends without checking for duplicates, so an object that
	/// registers twice is counted twice.
	/// </summary>
	public void SetEnemyController(EnemyController enemy)
    {
		enemyController.Add(enemy);
	}

	public void SetGenerator(Generator value)
    {
		generator.Add(value);
	}

	public void SetControlConsole(ControlConsole value)
    {
		controlConsole = value;
	}

	public void AddControlConsole(ControlConsole value)
    {
		cc_list.Add(value);
	}

	/// <summary>
	/// The camera becomes the current one and is also appended to the list.
	/// </summary>
	public void SetConsoleCamera(ConsoleCamera value)
    {
		consoleCamera = value;
		consoleCameraList.Add(value);
	}

	public void SetBaseObject(BaseObject value)
    {
	}

	public void SetDoor(Door value)
    {
		door.Add(value);
	}

	public void SetCamera(CameraEnemy value)
    {
		camEnemy.Add(value);
	}

	public void SetLaser(Laser value)
    {
		laser.Add(value);
	}

	public void SetTurret(Turret value)
    {
		turret.Add(value);
	}

	public void SetServer(ServerEnemy value)
    {
		server.Add(value);
	}

	public void SetVelcro(Velcro value)
    {
		velcro.Add(value);

	}

	public void SetPillar(Pillar value)
    {
		pillar.Add(value);
	}

	public void SetBarrel(Barrel value)
    {
		barrel.Add(value);
	}

	public void SetObjImgPos(ObjectImgPosition value)
    {
		objsPos.Add(value);
	}

	public void SetBaseDrones(BaseDrones value)
    {
		baseDrones = value;
	}

	public void SetLaboratory(Laboratory value)
    {
		laboratory = value;
	}

	/// <summary>
	/// Doors, barrels, the console camera list and the single references (controlConsole,
	/// laboratory, baseDrones, teleport) are left as they are.
	/// </summary>
	public void ClearAllList()
    {
		enemyController.Clear();
		generator.Clear();
		camEnemy.Clear();
		laser.Clear();
		turret.Clear();
		server.Clear();
		velcro.Clear();
		objsPos.Clear();
		pillar.Clear();
		cc_list.Clear();
	}
	#endregion
	public void SetPlayerUI(Transform _parent)
    {
		// Each call replaces the static reference, so PlayerUIDestroy removes only the most
		// recently created instance.
		playerUIobj = Instantiate(RuntimeResources.Load("UI/ModelUI/PlayerUI") , _parent);
		playerUIobj.name = "PlayerUI";
	}
	public void PlayerUIDestroy()
    {
		if(playerUIobj != null)
			Destroy(playerUIobj);
	}

}
