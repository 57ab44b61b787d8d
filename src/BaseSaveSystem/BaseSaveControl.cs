/*
 * Keeps the base's placed objects in the BaseSave key-value store and rebuilds them in the scene.
 * Each object has an integer id, and its record lives under keys made of prefab name, id and a
 * suffix, such as "Turret5pos"; "namePrefab_5" maps id 5 back to its prefab name. Live ObjBase
 * components register in objsBase through the static instance, which every static method uses, so
 * a BaseSaveControl must have woken before any call. Loading empties that list, destroys the old
 * objects and then spawns every id from 0 to BaseObjCurrentId that is flagged in scene. The async
 * path spawns enemies later, through EndBuildNavMesh, and loads decals last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BaseSaveSystem;
using BaseSaveSystem.Class;
using System.Globalization;
using TutorialGame;

namespace BaseSaveSystem
{
	public class BaseSaveControl : MonoBehaviour 
	{
		/// <summary>
		/// Used only in log messages here; prefabs come from the scene_objs bundle.
		/// </summary>
		public static string parentFolder = "SceneObjs/";
        /// <summary>
        /// Prefab cache keyed by the name as given, not lowercased. ResourcesLoad and
        /// ResourcesPreLoad fill it, and a failed lookup is stored as null too.
        /// </summary>
        public static Dictionary<string, GameObject> prefabsResources = new Dictionary<string, GameObject>();
		public static BaseSaveControl instance;
		/// <summary>
		/// Objects register here in ObjBase.Start; CheckInScene compares their ids as strings.
		/// </summary>
		public List<ObjBase> objsBase = new List<ObjBase>();

        /// <summary>
        /// Prefab names known to the save system; no method in this class reads the array.
        /// </summary>
        public static string[] namePrefabs = new string[]{ 
            "Barrel_Explosion", 
            "BaseDrones",
            "Camera",
            "CameraConsole",
            "ControlConsole",
            "Enemy",
            "Generator",
            "Laboratory",
            "Laser",
            "Pillar",
            "Server",
            "Teleport",
            "Turret",
            "Velcro",
            "TurretLaser",
            "EnemyBig"
        };

        void Awake()
		{
			// Each new component replaces the static instance, unlike SetInstance, which only
			// fills an empty one.
			instance = this;
		}

        public void SetInstance()
        {
            if(instance == null)
            {
                instance = this;
            }
        }

		public static void SetObjBase(ObjBase value)
		{
			// Throws NullReferenceException if no instance has been set yet.
			instance.objsBase.Add(value);
		}

		/// <summary>
		/// Writes only in Menu or ChangeBase mode and does nothing otherwise, so in other modes
		/// SetName and SetParam change BaseSave in memory without persisting it.
		/// </summary>
		public static void Save(ControlGame controlGame = null)
	    {
			if(ControlGame._typeGame == ControlGame.TypeGame.Menu || ControlGame._typeGame == ControlGame.TypeGame.ChangeBase)
			{
				for(int i = 0; i < instance.objsBase.Count; i++)
				{
					if(instance.objsBase[i] != null)
					{
						// Every live object writes its position and rotation into BaseSave before
						// the store itself is saved.
						instance.objsBase[i].Save();
					}
				}

				BaseSave.Save();
				// The console pose goes to PlayerSave, not BaseSave; zero vectors are stored when
				// no console exists.
				PlayerSave.SetPosition("PosControlConsole", ControlConsole.instance != null ? ControlConsole.instance.transform.position : Vector3.zero);
				PlayerSave.SetPosition("RotControlConsole", ControlConsole.instance != null ? ControlConsole.instance.transform.eulerAngles : Vector3.zero);

				PlayerSave.Save(true);

				// Both cloud saves use the stored PlayerID; ControlGame.instance is used when no
				// ControlGame is passed.
				BaseSaveCloud.SaveCloud(PlayerSave.GetString("PlayerID"), controlGame == null ? ControlGame.instance : controlGame);
				PlayerSaveCloud.SaveCloud(PlayerSave.GetString("PlayerID"));
			}
		}

		/// <summary>
		/// Unlike Save, this is not gated by game mode. Each registered object creates its first
		/// record, then BaseSave is saved once.
		/// </summary>
		public void SaveFirst()
		{
			for(int i = 0; i < objsBase.Count; i++)
			{
				if(objsBase[i] != null)
				{
					objsBase[i].FirstStart();
					objsBase[i].Save();
				}
			}

		    BaseSave.Save();
        }

		/// <summary>
		/// Synchronous load from BaseSave.Load. Ids run from 0 to BaseObjCurrentId inclusive, so a
		/// counter of 3 loads ids 0, 1, 2 and 3.
		/// </summary>
		public static void Load()
		{
			BaseSave.Load();

            ControlGame.instance.ClearAllList();

			for(int i = 0; i < instance.objsBase.Count; i++)
			{
				Destroy(instance.objsBase[i].gameObject);
			}
			// The list is emptied before spawning, so the duplicate check below sees none of the
			// old objects.
			instance.objsBase.Clear();

			for(int i = 0; i < GetCurrentId() + 1; i++)
			{
                string namePrefab = GetNamePrefab(i);

                if (CheckInScene(i))
                {
                    Debug.Log("Such an object already in the scene");
                }

				// Only records flagged inScene are spawned; a missing prefab skips that id.
				if(GetInScene(i) && !CheckInScene(i))
				{
					GameObject obj1 = ResourcesLoad(namePrefab);

					if(obj1 == null)
					{
						Debug.Log("No object: " + namePrefab + " in folder: " + parentFolder);
						continue;
					}

                    // Pose keys are prefab name + id + "pos" or "rot", for example "Turret5pos";
                    // the rot entry holds Euler angles.
                    var obj = Instantiate(obj1, BaseSave.GetPosition(namePrefab + i + "pos"), Quaternion.Euler(BaseSave.GetPosition(namePrefab + i + "rot")));
                    // Renamed to the bare prefab name, because Instantiate would add "(Clone)" and
                    // the object's own keys (name + id + suffix) would no longer match.
                    obj.name = namePrefab;
                    // The id is set right after Instantiate, before the object's Start reads its
                    // name and params by that id.
                    obj.GetComponent<ObjBase>().id = i.ToString();
                }
            }

            ControlGame.instance.EndLoadObstacle();

            LoadDecals();
        }

	    /// <summary>
	    /// Same rebuild as Load, but BaseSave is filled from bytes through BaseSaveCloud.ReadByte
	    /// and BaseSaveFile.LoadData. Any exception is logged and ends the load at that point.
	    /// </summary>
	    public static void Load(byte[] data)
	    {
	        
            try
            {
                BaseSaveCloud.ReadByte(data);
                BaseSaveFile.LoadData();

                ControlGame.instance.ClearAllList();

                for (int i = 0; i < instance.objsBase.Count; i++)
                {
                    Destroy(instance.objsBase[i].gameObject);
                }
                instance.objsBase.Clear();

                for (int i = 0; i < GetCurrentId() + 1; i++)
                {
                    string nameP = GetNamePrefab(i);
                    if (CheckInScene(i))
                    {
                        Debug.Log("Such an object already in the scene");
                    }

                    if (GetInScene(i) && !CheckInScene(i))
                    {
                        GameObject obj1 = ResourcesLoad(nameP);

                        if (obj1 == null)
                        {
                            Debug.Log("No object: " + nameP + " in folder: " + parentFolder);
                            continue;
                        }

                        var obj = Instantiate(obj1, BaseSave.GetPosition(nameP + i + "pos"), Quaternion.Euler(BaseSave.GetPosition(nameP + i + "rot")));
                        obj.name = nameP;
                        obj.GetComponent<ObjBase>().id = i.ToString();

                    }
                }

                LoadDecals();
            }
            catch(System.Exception ex)
            {
                Debug.Log("Error load base: " + ex);

                Debug.Log("Null lenght byte data map !");
            }
        }

        public static void LoadAsync(byte[] data)
        {
           
            // The coroutine runs on the instance, so that component must be active.
            instance.StartCoroutine(instance._LoadAsync(data));
        }

        /// <summary>
        /// Spreads the rebuild over time: one frame per destroyed object and 0.1 s per spawned one.
        /// Enemy records are left for _LoadAsyncEnemy.
        /// </summary>
        public IEnumerator _LoadAsync(byte[] data)
        {
            BaseSaveCloud.ReadByte(data);
            BaseSaveFile.LoadData();

            ControlGame.instance.ClearAllList();

            for (int i = 0; i < instance.objsBase.Count; i++)
            {
                if (instance.objsBase[i] != null)
                {
                    Destroy(instance.objsBase[i].gameObject);
                }

                yield return new WaitForEndOfFrame();
            }

            instance.objsBase.Clear();

            for (int i = 0; i < GetCurrentId() + 1; i++)
            {
                string nameP = GetNamePrefab(i);

                switch (nameP)
                {
                    // Both enemy prefabs are skipped in this pass.
                    case "Enemy":
                    case "EnemyBig":
                        break;
                    default:


                        if (CheckInScene(i))
                        {
                            Debug.Log("Such an object already in the scene");
                        }

                        if (GetInScene(i) && !CheckInScene(i))
                        {
                            GameObject obj1 = ResourcesLoad(nameP);

                            if (obj1 == null)
                            {
                                Debug.Log("No object: " + nameP + " in folder: " + parentFolder);
                            }
                            else
                            {
                                var obj = Instantiate(obj1, BaseSave.GetPosition(nameP + i + "pos"), Quaternion.Euler(BaseSave.GetPosition(nameP + i + "rot")));
                                obj.name = nameP;
                                obj.GetComponent<ObjBase>().id = i.ToString();

                                yield return new WaitForSeconds(0.1f);
                            }
                        }
                        break;
                }
                
            }

            // Marks the end of the non-enemy pass; enemies and decals are not loaded yet.
            ControlGame.instance.EndLoadObstacle();
        }

        /// <summary>
        /// With data, enemies spawn and decals load afterwards. With null data, only EndLoadObject
        /// is reported, so decals are not loaded on that path.
        /// </summary>
        public static void EndBuildNavMesh(byte[] data)
        {
            if (data != null)
            {
                instance.StartCoroutine(instance._LoadAsyncEnemy(data));
            }
            else
            {
                ControlGame.instance.EndLoadObject();
            }
        }

        public IEnumerator _LoadAsyncEnemy(byte[] data)
        {
            for (int i = 0; i < GetCurrentId() + 1; i++)
            {
                string nameP = GetNamePrefab(i);

                switch (nameP)
                {
                    case "Enemy":
                    case "EnemyBig":



                        if (CheckInScene(i))
                        {
                            Debug.Log("Such an object already in the scene");
                        }

                        if (GetInScene(i) && !CheckInScene(i))
                        {
                            GameObject obj1 = ResourcesLoad(nameP);

                            if (obj1 == null)
                            {
                                Debug.Log("No object: " + nameP + " in folder: " + parentFolder);
                                // A continue inside the switch moves on to the next id of the for
                                // loop.
                                continue;
                            }
                            else
                            {
                                var obj = Instantiate(obj1, BaseSave.GetPosition(nameP + i + "pos"), Quaternion.Euler(BaseSave.GetPosition(nameP + i + "rot")));
                                obj.name = nameP;
                                obj.GetComponent<ObjBase>().id = i.ToString();

                                yield return new WaitForSeconds(0.1f);
                            }
                        }
                        break;
                }

            }

            // Object loading is reported complete before decals start.
            ControlGame.instance.EndLoadObject();

            LoadDecals();
        }

        /// <summary>
        /// Decals load only when DecalController.instance exists.
        /// </summary>
        static void LoadDecals()
        {
            if (DecalController.instance != null)
            {
                DecalController.instance.LoadDecals();

                instance.StartCoroutine(instance._decalLoad());
            }
        }

        /// <summary>
        /// A slot is live when GraffitiSize is nonzero. A live slot with a nonzero type is
        /// instantiated, with 0.1 s between decals; a live slot with type 0 has its keys cleared
        /// and is flagged for saving.
        /// </summary>
        public IEnumerator _decalLoad()
        {
            for (int i = 0; i < DecalController.instance.decals.Length; i++)
            {
                if (BaseSave.GetFloat("GraffitiSize" + i) != 0)
                {
                    if (BaseSave.GetInt("GraffitiType" + i) != 0)
                    {
                        DecalController.instance.decals[i] = Instantiate(RuntimeResources.Load("DecalBase/Decal"));
                        // The decal is named by its slot index, for example "4".
                        DecalController.instance.decals[i].name = i.ToString();
                        DecalController.instance.decals[i].GetComponent<Decal>().Set();

                        yield return new WaitForSeconds(0.1f);
                    }
                    else
                    {
                        // All Graffiti keys of this slot are reset to zero or empty vectors.
                        Debug.Log("decal: " + i);

                        BaseSave.SetInt("GraffitiType" + i, 0);
                        BaseSave.SetInt("GraffitiMaterial" + i, 0);
                        BaseSave.SetInt("GraffitiIdDecal" + i, 0);
                        BaseSave.SetFloat("GraffitiSize" + i, 0);
                        BaseSave.SetFloat("GraffitiFarClip" + i, 0);
                        BaseSave.SetPosition("GraffitiPosition" + i, new Vector3());
                        BaseSave.SetPosition("GraffitiRotation" + i, new Vector3());

                        DecalController.instance.saveRemove = true;
                    }
                }
            }

            // Cleared slots are persisted with one Save after the loop; that Save still writes
            // only in Menu or ChangeBase mode.
            if (DecalController.instance.saveRemove == true)
            {
                BaseSaveControl.Save();
                DecalController.instance.saveRemove = false;
            }
        }

        public static GameObject ResourcesLoad(string name)
		{
			GameObject obj = null;

            if (prefabsResources.ContainsKey(name) == false)
            {
                // The bundle is searched by the lowercased name, while the cache key keeps the
                // original case.
                obj = RuntimeResources.assets["scene_objs"].LoadAsset<GameObject>(name.ToLower());

                // A null result is cached as well, so a missing prefab is not looked up again.
                prefabsResources.Add(name, obj);
            }

            return prefabsResources[name];
        }


	    /// <summary>
	    /// Warms the cache with the same lookup as ResourcesLoad, without returning the prefab.
	    /// </summary>
	    public static void ResourcesPreLoad(string name)
	    {
            if (prefabsResources.ContainsKey(name) == false)
            {
                prefabsResources.Add(name, RuntimeResources.assets["scene_objs"].LoadAsset<GameObject>(name.ToLower()));
            }
        }

		/// <summary>
		/// Spawns the object for an existing record at the prefab's default pose and flags it in
		/// scene. Returns null when the id is already live, the prefab is missing, or the prefab
		/// has no ObjBase.
		/// </summary>
		public static GameObject CreateObj(int id)
		{
			if(CheckInScene(id))
			{
				Debug.Log("Such an object already in the scene");
				return null;
			}

			string namePrefab = BaseSave.GetString("namePrefab_" + id);
			GameObject obj1 = ResourcesLoad(namePrefab + "");

			if(obj1 == null)
			{
				Debug.Log("No object: " + namePrefab + " in folder: " + parentFolder + namePrefab);
				return null;
			}

			GameObject obj = Instantiate(obj1);
			obj.name = namePrefab;

			if(obj.GetComponent<ObjBase>() == null)
			{
				Debug.Log("No on a object of script ObjBase");
				return null;
			}
			obj.GetComponent<ObjBase>().id = id.ToString();

			// The flag is set only after the component check, so a failed spawn leaves it
			// unchanged.
			BaseSave.SetInt(namePrefab + id + "inScene", 1);

			return obj;
		}

		/// <summary>
		/// The key is built from the object's name, so the name must still be the bare prefab name
		/// given at spawn.
		/// </summary>
		public static void DestroyObj(GameObject obj)
		{
			BaseSave.SetInt(obj.name + obj.GetComponent<ObjBase>().id + "inScene", 0);
			instance.objsBase.Remove(obj.GetComponent<ObjBase>());
			Destroy(obj);
		}

		/// <summary>
		/// Writes a fresh record for the given id, not in scene, and saves BaseSave; the id counter
		/// is left unchanged.
		/// </summary>
		public static void SetObj(int id, string namePrefab, string name, List<float> param)
		{
			BaseSave.SetString("namePrefab_" + id.ToString(), namePrefab);
			BaseSave.SetString(namePrefab + id + "name", name);
			BaseSave.SetInt(namePrefab + id + "id", id);
			BaseSave.SetInt(namePrefab + id + "inScene", 0);
			BaseSave.SetArrayFloat(namePrefab + id + "param", param);
            BaseSave.Save();
		}


        /// <summary>
        /// Takes the next id by raising the counter first, so a counter of 7 gives id 8. Then it
        /// saves BaseSave and runs the mode-gated Save.
        /// </summary>
        public static void SetObj(string namePrefab, string name, List<float> param)
        {
            SetId();
            string id = GetCurrentId().ToString();

            BaseSave.SetString("namePrefab_" + id, namePrefab);
            BaseSave.SetString(namePrefab + id + "name", name);
            BaseSave.SetInt(namePrefab + id + "id", int.Parse(id, CultureInfo.InvariantCulture.NumberFormat));
            BaseSave.SetInt(namePrefab + id + "inScene", 0);
            BaseSave.SetArrayFloat(namePrefab + id + "param", param);
            BaseSave.Save();

            BaseSaveControl.Save();
        }

        /// <summary>
        /// The highest id handed out so far; the loaders iterate up to and including it.
        /// </summary>
        public static int GetCurrentId()
		{
			return BaseSave.GetInt("BaseObjCurrentId");
		}

     

        /// <summary>
        /// Returns the lowest id whose prefab name is empty, or a new id past the counter. With a
        /// counter of 3 it checks ids 0 to 3: if id 2 is empty it returns 2 and leaves the counter
        /// unchanged; otherwise it returns 4 and stores 4 as the counter.
        /// </summary>
        public static int GetFreeId()
        {
            int id = BaseSave.GetInt("BaseObjCurrentId") + 1;

            bool search = true;

            for (int i = 0; i < id; i++)
            {
                if (search == true)
                {
                    if (GetNamePrefab(i) == string.Empty)
                    {
                        id = i;
                        search = false;
                    }
                }
            }

            if (search == true)
            {
                BaseSave.SetInt("BaseObjCurrentId", id);
            }

            return id;
        }

        public static void SetId()
		{
			BaseSave.SetInt("BaseObjCurrentId", GetCurrentId() + 1);
		}

		/// <summary>
		/// Blanks the record instead of deleting keys: empty names, id -1, inScene 0 and an empty
		/// param list. The empty namePrefab_ entry lets GetFreeId reuse this id.
		/// </summary>
		public static void RemoveObj(int id, string namePrefab)
		{
			BaseSave.SetString("namePrefab_" + id.ToString(), string.Empty);
			BaseSave.SetString(namePrefab + id + "name", string.Empty);
			BaseSave.SetInt(namePrefab + id + "id", -1);
			BaseSave.SetInt(namePrefab + id + "inScene", 0);
			BaseSave.SetArrayFloat(namePrefab + id + "param", new List<float>());
           
            BaseSave.Save();
		}

		/// <summary>
		/// Scans every registered object without stopping early; a match sets the result to true.
		/// </summary>
		public static bool CheckInScene(int id)
		{
			bool check = false;

			for(int i = 0; i < instance.objsBase.Count; i++)
			{
				if(instance.objsBase[i].id == id.ToString())
				{
					check = true;
				}
			}

			return check;
		}

		#region Static Get/Set

		/// <summary>
		/// The id is typed as object so that 5 and "5" both build the key "namePrefab_5" through
		/// string concatenation.
		/// </summary>
		public static string GetNamePrefab(object id)
		{
			return BaseSave.GetString("namePrefab_" + id);
		}

		public static bool GetInScene(object id)
		{
			// Any nonzero stored value counts as in scene.
			return (BaseSave.GetInt(GetNamePrefab(id) + id + "inScene") == 0 ? false : true);
		}

		public static string GetName(object id)
		{
			return BaseSave.GetString(GetNamePrefab(id) + id + "name");
		}

		public static List<float> GetParam(object id)
		{
			return BaseSave.GetArrayFloat(GetNamePrefab(id) + id + "param");
		}

		public static void SetName(object id, string value)
		{
			BaseSave.SetString(GetNamePrefab(id) + id + "name", value);
			Save();
		}

		/// <summary>
		/// Pass save as false to batch several updates; the final Save is still gated by game mode.
		/// </summary>
		public static void SetParam(object id, List<float> value, bool save = true)
		{
			BaseSave.SetArrayFloat(GetNamePrefab(id) + id + "param", value);
			if(save) Save();
		}

		public static void SetWarehouse(object idWarehouse, object id, bool save = true)
		{
            // Stores the object id as a string under "WarehouseId_" plus the warehouse id.
            BaseSave.SetString("WarehouseId_" + idWarehouse, id.ToString());

			if(save) Save();
		}

		public static string GetWarehouse(object idWarehouse)
		{
			return BaseSave.GetString("WarehouseId_" + idWarehouse);
		}
		#endregion
	}

	/// <summary>
	/// Each inventory slot uses one key in both the string store and the int store of BaseSave.
	/// </summary>
	public static class BaseInventary
	{
        

        public static void SetInventary(string nameInvantary, string name, int value)
		{
			// The string and int stores keep separate lists, so the name and the value sit under
			// the same key without clashing.
			BaseSave.SetString(nameInvantary, name);
			BaseSave.SetInt(nameInvantary, value);
		}

		public static string GetInventaryName(string nameInvantary)
		{
			return BaseSave.GetString(nameInvantary);
		}

		public static int GetInventaryValue(string nameInvantary)
		{
			return BaseSave.GetInt(nameInvantary);
		}

		public static void Remove(string nameInvantary)
		{
			BaseSave.SetString(nameInvantary, string.Empty);
			BaseSave.SetInt(nameInvantary, 0);
		}
	}
}
