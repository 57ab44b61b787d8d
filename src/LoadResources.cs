/*
 * On the first game start, once load becomes true, the Start coroutine preloads resources in a
 * fixed order, with most steps one frame apart. It instantiates effect prefabs at z = 100 with
 * their effects switched on, registers inventory item prefabs, opens the asset bundles named in
 * nameAsset, and fills static fields in RuntimeResources, InventaryControll, Improvement and
 * UIMenu from them. Later steps read bundles such as cards, enemy_gun and model_ui by name, so
 * those names must be in nameAsset. load is set back to false when everything is done.
 */
using UnityEngine;
using System.Collections;

public class LoadResources : MonoBehaviour {
	public bool load;
	[Space(10)]
	public string urlCheck;
	public string urlDownload;
	public string[] nameAsset;
	// Use this for initialization
	IEnumerator Start () {
		if (LoadGame.firstStart) {
			// Polls once per frame; nothing is loaded until load is set.
			while (!load) {
				yield return null;
			}
			GameObject obj;
			obj = Instantiate(RuntimeResources.Load("Grenade/Grenade_" + 1), new Vector3(0, 0, 100), Quaternion.identity);
			yield return new WaitForEndOfFrame();
			obj = Instantiate(RuntimeResources.Load("Grenade/Grenade_" + 2), new Vector3(0, 0, 100), Quaternion.identity);
			obj.GetComponent<Grenade>().particleEffect.SetActive(true);
			yield return new WaitForEndOfFrame();
			obj = Instantiate(RuntimeResources.Load("Grenade/Grenade_" + 3), new Vector3(0, 0, 100), Quaternion.identity);
			yield return new WaitForEndOfFrame();
			obj = Instantiate(RuntimeResources.Load("Grenade/Grenade_" + 4), new Vector3(0, 0, 100), Quaternion.identity);
			obj.GetComponent<Grenade>().electroEffect.SetActive(true);
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			RuntimeResources.Load("Grenade/TB_Sound");
			obj = Instantiate(RuntimeResources.Load("Grenade/TB_Laser"), new Vector3(0, 0, 100), Quaternion.identity);
			obj.GetComponent<TimerLaser>().enabled = false;
			obj.GetComponent<TimerLaser>().effectPoint[0].SetActive(true);
			obj.GetComponent<TimerLaser>().effectPoint[1].SetActive(true);
			yield return new WaitForEndOfFrame();
			RuntimeResources.Load("Grenade/TB_laser");
			yield return new WaitForEndOfFrame();
			obj = Instantiate(RuntimeResources.Load("Destroy_generator"), new Vector3(0, 0, 100), Quaternion.identity);
			yield return new WaitForEndOfFrame();
			obj = Instantiate(RuntimeResources.Load("DestroyLaser"), new Vector3(0, 0, 100), Quaternion.identity);
			yield return new WaitForEndOfFrame();
			obj = Instantiate(RuntimeResources.Load("DestroyRiffle"), new Vector3(0, 0, 100), Quaternion.identity);  
			yield return new WaitForEndOfFrame();
			obj = Instantiate(RuntimeResources.Load("ElectroEffect"), new Vector3(0, 0, 100), Quaternion.identity);
			yield return new WaitForEndOfFrame();
			RuntimeResources.Load("UI/TimerElectro");
			Improvement.prefabButton = RuntimeResources.Load("UI/Imp/PanelList");
			// Registers Item0 to Item43; names already present are left alone, so a repeated run
			// adds no duplicates.
			for (int i = 0; i < 44; i++) {
				if (!InventaryControll.prefabs.ContainsKey("Item" + i)) {
					InventaryControll.prefabs.Add("Item" + i, RuntimeResources.Load("UI/ItemInventary/Item" + i));
				}
			}
			for (int i = 0; i < nameAsset.Length; i++) {
				// scene_0 is skipped here; each other name is read from AssetData under
				// persistentDataPath with the .is extension and stored under its own name.
				if (nameAsset[i] != "scene_0") {
					AssetBundleCreateRequest bundle = AssetBundle.LoadFromFileAsync(Application.persistentDataPath + "/AssetData/" + nameAsset[i] + ".is");
					yield return bundle;
					RuntimeResources.assets.Add(nameAsset[i], bundle.assetBundle);
				}
			}
			yield return new WaitForEndOfFrame();
			GameObject g1, g2;
			g1 = g2 = null;
			// Any exception here is swallowed, leaving the gun null if it was not created; both
			// guns are destroyed at the end.
			try {
				g1 = Instantiate(RuntimeResources.assets["enemy_gun"].LoadAsset<GameObject>("gun_2"), new Vector3(0, 0, 100), Quaternion.identity);
				g1.GetComponent<EnemyGun>().Particle(true);
			} catch {}
			yield return new WaitForEndOfFrame();
			try {
				g2 = Instantiate(RuntimeResources.assets["enemy_gun"].LoadAsset<GameObject>("gun_3"), new Vector3(0, 0, 100), Quaternion.identity);
				g2.GetComponent<EnemyGun>().Particle(true);
			} catch {}
			yield return new WaitForEndOfFrame();
			// In the editor only, each renderer's and projector's shader in scene_objs is replaced
			// by the shader of the same name found at runtime; names not found are logged and left
			// as they are.
			if (Application.isEditor) {
				GameObject[] l = RuntimeResources.assets["scene_objs"].LoadAllAssets<GameObject>();
				for (int n = 0; n < l.Length; n++) {
					Renderer[] lr = l[n].GetComponentsInChildren<Renderer>();
					Projector[] lpr = l[n].GetComponentsInChildren<Projector>();
					foreach (Renderer r in lr) {
						try {
							string n2 = r.sharedMaterial.shader.name;
							Shader s = Shader.Find (n2);
							if (s != null) {
								r.sharedMaterial.shader = s;
							} else {
								Debug.Log ("unable to refresh shader: " + n2 + " in material " + r.name);
							}
						}  catch {}
					}
					foreach (Projector r in lpr) {
						try {
							string n2 = r.material.shader.name;
							Shader s = Shader.Find (n2);
							if (s != null) {
								r.material.shader = s;
							} else {
								Debug.Log ("unable to refresh shader: " + n2 + " in material " + r.name);
							}
						} catch {}
					}
				}
			}
			// Base prefabs are preloaded one per frame, in the order of namePrefabs.
			for (int i = 0; i < BaseSaveSystem.BaseSaveControl.namePrefabs.Length; i++) {
				BaseSaveSystem.BaseSaveControl.ResourcesPreLoad(BaseSaveSystem.BaseSaveControl.namePrefabs[i]);
				yield return new WaitForEndOfFrame();
			}
			for (int i = 0; i < DrawningCard.instance.typeCards.Length; i++) {
				// Card sprites are keyed by the card type's name; the icons below are keyed "0" to
				// "10".
				RuntimeResources.imgCard.Add(DrawningCard.instance.typeCards[i].ToString(), RuntimeResources.assets["cards"].LoadAsset<Sprite>(DrawningCard.instance.typeCards[i].ToString()));
				yield return new WaitForEndOfFrame();
			}
			for (int i = 0; i < 11; i++) {
				RuntimeResources.iconCard.Add(i.ToString(), RuntimeResources.assets["cards"].LoadAsset<Sprite>(i.ToString()));
				yield return new WaitForEndOfFrame();
			}
			RuntimeResources.prefabs.Add("UI/ModelUI/PlayerUI", RuntimeResources.assets["model_ui"].LoadAsset<GameObject>("playerui"));
			UIMenu.gunFeatures = RuntimeResources.assets["player_gun"].LoadAsset<GunFeatures>("gunfeatures");
			UIMenu.enemyGunFeatures = RuntimeResources.assets["enemy_gun"].LoadAsset<EnemyGunFeatures>("enemygunfeatures");
			UIMenu.droneGunFeatures = RuntimeResources.assets["drone_gun"].LoadAsset<DroneGunFeatures>("dronegunfeatures");
			Destroy(g1);
			Destroy(g2);
			Debug.Log("End load resources");
			load = false;
		}
	}
}
