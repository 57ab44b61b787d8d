// The raid part of the host's scene table: the level content of the main scene (a wardrobe and a
// PC to loot, a shadow zone), the container panel of the raid HUD, the values the raid's
// components hold beyond blank content, and the parts of the prefabs that a raid spawns: the hero
// and the base objects that the base save instantiates from bundle "scene_objs".
using System;
using System.Collections.Generic;
using System.Linq;
using BaseSaveSystem;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static (string, Type[])[] Level =
	{
		("Level/Wardrobe", new[] { typeof(BoxCollider), typeof(ItemFind) }),
		("Level/Wardrobe/Trigger", new[] { typeof(BoxCollider), typeof(ItemTrigger) }),
		("Level/PC", new[] { typeof(BoxCollider), typeof(ItemFind) }),
		("Level/PC/Trigger", new[] { typeof(BoxCollider), typeof(ItemTrigger) }),
		("Level/Shadow", new[] { typeof(BoxCollider), typeof(ShadowDetector) }),
		// The server of the default base hums while it is raided.
		("Base/Server", new[] { typeof(AudioSource) }),
	};

	static partial void AddLevel(string scene, List<(string, Type[])> content)
	{
		if (scene.StartsWith("Scene_")) content.AddRange(Level);
	}

	static partial void ArrangeLevel(Component c)
	{
		switch (c)
		{
			case ControlGame:
				if (RuntimeResources.assets.ContainsKey("scene_objs")) ArrangePrefabs(RuntimeResources.assets["scene_objs"]);
				for (int i = 0; RuntimeResources.assets.ContainsKey("player_gun") && i < 4; i++) ArrangeGun(RuntimeResources.assets["player_gun"].LoadAsset<GameObject>("gun_" + i).GetComponent<PlayerGun>());
				break;
			case ItemFind find:
				find._type = find.name == "PC" ? ItemFind.Type.PC : ItemFind.Type.Wardrobe;
				find.transform.position = find.name == "PC" ? new Vector3(-1.5f, 0, -1.5f) : new Vector3(3.5f, 0, -1.5f);
				break;
			case ItemTrigger trigger:
				Set(trigger, "itemFind", trigger.transform.parent.GetComponent<ItemFind>());
				trigger.GetComponent<BoxCollider>().isTrigger = true;
				trigger.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
				break;
			case ShadowDetector shadow:
				shadow.transform.position = new Vector3(-3.5f, 0, -1.5f);
				shadow.GetComponent<BoxCollider>().isTrigger = true;
				shadow.GetComponent<BoxCollider>().size = new Vector3(3, 2, 3);
				break;
			case LevelUI ui:
				// The container panel: the player's cells beside the one cell of the opened container.
				Inventary box = ui.panelItemEnemy.GetComponent<Inventary>();
				box.itemFind = null;
				box.cells = Cells(ui.panelItemEnemy.transform, "Player", "InventaryPlayer_", 8, false);
				box.cellsBox = Cells(ui.panelItemEnemy.transform, "Wardrobe", "ItemEnemy", 1, true);
				box.cellsBox.transform.localPosition = new Vector3(0, 1000, 0);
				Hold(ui.droneLifeImg.transform, 2);
				break;
			case Hacking hacking:
				// The retry price sits in the restart button, which Hacking finds two parents up.
				Hold(Get<Text>(hacking, "goldAttempt").transform, 2);
				break;
			case ScoreLevel score:
				// Every action of a raid is worth a hundred points, as the bonuses of StartEffect
				// (400 and 500) and its count-up by tenths imply.
				score.scoreDefault = Enumerable.Repeat(100, 12).ToArray();
				score.scoreShadowDefault = Enumerable.Repeat(100, 12).ToArray();
				break;
			case WorldRotation globe:
				// The globe's spin (30000 degrees a second) runs down in three seconds once stopped;
				// its land faces the target buttons are dropped on, around its centre.
				Set(globe, "speedStop", 10000f);
				int land = LayerMask.NameToLayer("Globe");
				Set(globe, "mask", (LayerMask)(1 << land));
				Transform sphere = Get<Transform>(globe, "sphere");
				for (int i = 0; i < 6; i++)
				{
					Vector3 side = Quaternion.Euler(i < 4 ? 0 : 90 * (i * 2 - 9), 90 * i, 0) * Vector3.forward;
					BoxCollider face = StandIn.Engine.Placeholder("Land" + i, sphere, true).GetComponent<BoxCollider>();
					face.gameObject.layer = land;
					face.transform.localPosition = side;
					face.size = Vector3.one * 2 - new Vector3(Mathf.Abs(side.x), Mathf.Abs(side.y), Mathf.Abs(side.z)) * 1.9f;
				}
				Get<Camera>(globe, "_camera").transform.localPosition = new Vector3(0, 0, -10);
				break;
			case MapController map:
				// The plan, one image a room, in the map panel that LevelMenu.OpenMap shows.
				Transform panel = StandIn.Engine.Placeholder("PanelMap", map.transform, false).transform;
				RectTransform plan = StandIn.Engine.Placeholder("Plan", panel, true).GetComponent<RectTransform>();
				Set(map, "plan", plan);
				Set(map, "rooms", Placeholders<Image>(plan, "Room", 10));
				break;
			case MenuTypeItem menu:
				Set(menu, "buttons", Placeholders<Button>(menu, "Button", 8));
				break;
			case FindEnemy find:
				Set(find, "_text", Placeholders<Text>(find, "Text", 6));
				Set(find, "aboutText", Placeholders<Text>(find, "About", 6));
				Text[] counts = new Text[9];
				for (int i = 0; i < counts.Length; i++) counts[i] = Nested<Text>(find.transform, "Item" + i + "/Panel/Count");
				Set(find, "_dataPlayer", counts);
				Set(find, "iconAlliance", Nested<Image>(find.transform, "Alliance/Panel/Icon"));
				break;
		}
	}

	/// <summary>What the bundle's prefabs hold beyond their blank parts: the tags the triggers and
	/// guards look for, the hero's body (0.3 m round, within its event trigger, so that it passes the
	/// first room's 0.8 m way), its ten ragdoll capsules (solid, as PlayerController.DragBody leaves
	/// them), the aim pivots, the guard's body and sight sphere (what it looks at is set as it
	/// sees).</summary>
	static void ArrangePrefabs(AssetBundle bundle)
	{
		GameObject hero = bundle.LoadAsset<GameObject>("player");
		if (hero.tag != "Player")
		{
			hero.tag = "Player";
			hero.GetComponent<CharacterController>().radius = 0.3f;
			PlayerController pc = hero.GetComponent<PlayerController>();
			CapsuleCollider[] capsules = new CapsuleCollider[10];
			for (int i = 0; i < capsules.Length; i++)
				capsules[i] = StandIn.Engine.Placeholder("Capsule" + i, hero.transform, true, true).GetComponent<CapsuleCollider>();
			Set(pc, "capsule", capsules);
			CapsuleCollider trigger = Get<CapsuleCollider>(pc, "playerEvent");
			trigger.gameObject.tag = "PlayerEvent";
			trigger.isTrigger = true;
			PlayerAnimator animator = hero.GetComponent<PlayerAnimator>();
			animator.aimRight.SetParent(StandIn.Engine.Placeholder("AimPivot", hero.transform, true, true).transform, false);
		}
		foreach (string name in new[] { "enemy", "enemybig" })
		{
			GameObject guard = bundle.LoadAsset<GameObject>(name);
			if (guard.tag == "Enemy") continue;
			guard.tag = "Enemy";
			guard.GetComponent<EnemyController>()._typeEnemy = name == "enemy" ? UIEnemy.Type.Enemy : UIEnemy.Type.EnemyBig;
			guard.GetComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
			SphereCollider sight = Get<SphereCollider>(guard.GetComponent<AI>(), "sphereAI");
			sight.isTrigger = true;
			sight.gameObject.AddComponent<AICollider>();
			EnemyAnimator body = guard.GetComponent<EnemyAnimator>();
			body.lookAtObj = null;
			Get<Transform>(body, "aimRight").SetParent(StandIn.Engine.Placeholder("AimPivot", guard.transform, true, true).transform, false);
		}
	}

	/// <summary>A gun's muzzle at chest height and its aim line ten metres ahead, hitting anything.</summary>
	static void ArrangeGun(PlayerGun gun)
	{
		Transform[] spawn = Get<Transform[]>(gun, "spawn");
		spawn[0].localPosition = new Vector3(0, 0.8f, 0);
		spawn[1].localPosition = new Vector3(0, 0.8f, 0.5f);
		Get<Transform>(gun, "targetLine").localPosition = new Vector3(0, 0.8f, 10);
		Set(gun, "layer", (LayerMask)Physics.DefaultRaycastLayers);
	}

	/// <summary>An inventory grid of the panel, its label the grid's name (the container's is
	/// "Wardrobe", as the code names it), its cells named by their index as the items read them
	/// (real objects: an empty cell holds no item).</summary>
	static InventoryArray Cells(Transform panel, string grid, string name, int count, bool notSave)
	{
		InventoryArray array = Plain(panel, grid).AddComponent<InventoryArray>();
		array.WordName = grid;
		array.localization = false;
		array.nameInventary = name;
		array.notSave = notSave;
		for (int i = 0; i < count; i++)
		{
			Transform cell = Plain(array.transform, i.ToString()).transform;
			cell.localPosition = new Vector3(i * 100, 0, 0);
			array.cells.Add(new InventoryArray.Cell { cell = cell, onlyName = "" });
		}
		return array;
	}

	static GameObject Plain(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>Puts a placeholder in holders of its own, as a label sits in its panel.</summary>
	static void Hold(Transform t, int depth)
	{
		for (int i = 0; i < depth; i++)
		{
			Transform holder = StandIn.Engine.Placeholder(t.name + "Panel", t.parent, true).transform;
			t.SetParent(holder, false);
		}
	}

	static T[] Placeholders<T>(Component owner, string name, int count) where T : Component
	{
		T[] list = new T[count];
		for (int i = 0; i < count; i++) list[i] = Nested<T>(owner.transform, name + i);
		return list;
	}

	/// <summary>An object at a path under root holding T, with the objects on the way.</summary>
	static T Nested<T>(Transform root, string path) where T : Component
	{
		return Path(root, path).gameObject.GetComponent<T>();
	}

	static partial void PrefabLevel(string name, List<Type> parts)
	{
		switch (name)
		{
			case "player":
				parts.AddRange(new[] { typeof(CharacterController), typeof(Animator), typeof(PlayerAnimator), typeof(PlayerController), typeof(PlayerSpawn) });
				break;
			case "teleport":
				parts.AddRange(new[] { typeof(BoxCollider), typeof(Teleport), typeof(ObjBase) });
				break;
			case "controlconsole":
				parts.AddRange(new[] { typeof(BoxCollider), typeof(ControlConsole), typeof(HackingObj), typeof(ObjBase) });
				break;
			case "server":
				parts.AddRange(new[] { typeof(BoxCollider), typeof(AudioSource), typeof(ServerEnemy), typeof(HackingObj), typeof(ObjBase) });
				break;
			case "laboratory":
				parts.AddRange(new[] { typeof(BoxCollider), typeof(Laboratory), typeof(ObjBase) });
				break;
			case "basedrones":
				parts.AddRange(new[] { typeof(BoxCollider), typeof(BaseDrones), typeof(ObjBase) });
				break;
			case "enemy":
			case "enemybig":
				parts.AddRange(new[] { typeof(CapsuleCollider), typeof(UnityEngine.AI.NavMeshAgent), typeof(Animator), typeof(AudioSource), typeof(EnemyController), typeof(EnemyAnimator), typeof(AI), typeof(TargetForGun), typeof(ObjBase) });
				break;
		}
	}
}
