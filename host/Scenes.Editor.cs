// The base editor's part of the scene table: the default base of the main scene (its
// ten rooms with floors, the walls of the first room, the room boxes that count the guns), the
// layers the editor casts against, the inventory grids of the menu, and what the prefabs of the
// base objects, their placement ghosts, the inventory items and the unit previews hold.
using System;
using System.Collections.Generic;
using System.Linq;
using BaseSaveSystem;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The first room, 10 x 10 m around the origin: a partition across it leaves a 0.8 m way
	/// on the east side from the teleport (south) to the console and the server (north).</summary>
	static readonly Dictionary<string, (Vector3 center, Vector3 size)> walls = new Dictionary<string, (Vector3, Vector3)>
	{
		{ "North", (new Vector3(0, 1.5f, 5), new Vector3(10, 3, 0.2f)) },
		{ "South", (new Vector3(0, 1.5f, -5), new Vector3(10, 3, 0.2f)) },
		{ "East", (new Vector3(5, 1.5f, 0), new Vector3(0.2f, 3, 10)) },
		{ "West", (new Vector3(-5, 1.5f, 0), new Vector3(0.2f, 3, 10)) },
		{ "Middle", (new Vector3(-0.45f, 1.5f, 0), new Vector3(9.1f, 3, 0.2f)) },
	};

	/// <summary>Where the scene's default base stands in the first room.</summary>
	static readonly Dictionary<string, Vector3> basePlaces = new Dictionary<string, Vector3>
	{
		{ "Teleport", new Vector3(0, 0, -3.5f) }, { "ControlConsole", new Vector3(0, 0, 3.5f) }, { "Server", new Vector3(-3, 0, 3.5f) },
		{ "Laboratory", new Vector3(-3, 0, -3.5f) }, { "BaseDrones", new Vector3(2.5f, 0, -3.5f) },
	};

	/// <summary>The hit box of each base object: its name (the taps of FallowCamera go by it) and the
	/// kind flags of its ObjectImgPosition: a gun counted against the room limit, a barrel, a wall
	/// camera, one that shows the spawn zone, one on power, a generator.</summary>
	static readonly Dictionary<string, (string button, bool limit, bool barrel, bool camera, bool gun, bool electro, bool generator)> hitBoxes =
		new Dictionary<string, (string, bool, bool, bool, bool, bool, bool)>(StringComparer.OrdinalIgnoreCase)
	{
		{ "Barrel_Explosion", ("BarExButton", false, true, false, false, false, false) },
		{ "BaseDrones", ("BaseDronesButton", false, false, false, false, false, false) },
		{ "Camera", ("CameraButton", false, false, true, false, true, false) },
		{ "CameraConsole", ("CameraConBut", false, false, false, false, false, false) },
		{ "ControlConsole", ("ButtonConsole", false, false, false, false, false, false) },
		{ "Enemy", ("EnemyButton", true, false, false, true, false, false) },
		{ "EnemyBig", ("EnemyButton", true, false, false, true, false, false) },
		{ "Generator", ("GeneratorButton", false, false, false, false, false, true) },
		{ "Laboratory", ("LaboratoryButton", false, false, false, false, false, false) },
		{ "Laser", ("LaserButton", true, false, false, false, true, false) },
		{ "Pillar", ("PillarButton", false, false, false, false, false, false) },
		{ "Server", ("ServerButton", false, false, false, false, false, false) },
		{ "Teleport", ("TeleportButton", false, false, false, false, false, false) },
		{ "Turret", ("TurretButton", true, false, false, true, true, false) },
		{ "TurretLaser", ("TurretButton", true, false, false, true, true, false) },
		{ "Velcro", ("BarExButton", false, false, false, false, false, false) },
	};

	static LayerMask Mask(params string[] names) { return LayerMask.GetMask(names); }

	static partial void AddEditor(string scene, List<(string, Type[])> content)
	{
		if (!scene.StartsWith("Scene_")) return;
		for (int i = 0; i < 10; i++)
		{
			content.Add(("Base/Rooms/" + i, new[] { typeof(MaxRoom) }));
			content.Add(("Base/Rooms/" + i + "/Floor", new[] { typeof(BoxCollider) }));
		}
		foreach (string wall in walls.Keys)
			content.Add(("Base/Rooms/0/" + wall + "/Wall", new[] { typeof(BoxCollider) }));
		// The inventory of the menu: the player's cells and the base's.
		content.Add(("CanvasMenu/Inventary", new[] { typeof(Inventary) }));
		content.Add(("CanvasMenu/Inventary/PanelAllianceBank", new Type[0]));
		// CreatePathEnemy draws the guard's route with the line beside it.
		content.Add(("CanvasChange/PositionObject", new[] { typeof(LineRenderer) }));
	}

	static partial void ArrangeEditor(Component c)
	{
		switch (c)
		{
			case BaseObject baseObject:
				baseObject.room = Enumerable.Range(0, 10).Select(i => c.transform.Find("Rooms/" + i).gameObject).ToArray();
				baseObject.listMaxRoom = baseObject.room.Select(r => r.GetComponent<MaxRoom>()).ToArray();
				break;
			case MaxRoom room:
				// A room holds two guns and two barrels; its box covers the room up to 2 m. It finds the
				// hit boxes (on layer Button, or Obstacle2 while another object is placed) and the
				// camera's collider, which marks the room in view.
				room.id = int.Parse(c.name);
				room.maxRoom = 2;
				room.targetMask = Mask("Button", "Obstacle2", "Ignore Raycast");
				room.center = room.center2 = new Vector3(0, 1, room.id * 10);
				room.size = room.size2 = new Vector3(5, 1, 5);
				break;
			case BoxCollider box when c.name == "Floor":
				int n = int.Parse(c.transform.parent.name);
				c.transform.position = new Vector3(0, -0.05f, n * 10);
				box.size = new Vector3(10, 0.1f, 10);
				c.gameObject.tag = "Floor";
				c.gameObject.layer = Layer("Floor");
				break;
			case BoxCollider box when c.name == "Wall":
				c.transform.position = walls[c.transform.parent.name].center;
				box.size = walls[c.transform.parent.name].size;
				c.gameObject.layer = Layer("Wall");
				break;
			case ObjBase obj when c.transform.parent != null && c.transform.parent.name == "Base":
				// The default base is saved as the first objects of a new player's base.
				obj.id = Array.IndexOf(basePlaces.Keys.ToArray(), c.name).ToString();
				obj.save = true;
				c.transform.position = basePlaces[c.name];
				break;
			case ControlGame game:
				ArrangeEditorPrefabs();
				break;
			case BaseSaveControl control:
				control.objsBase = basePlaces.Keys.Select(k => UnityEngine.Object.FindObjectOfType<BaseObject>().transform.Find(k).GetComponent<ObjBase>()).ToList();
				break;
			case PositionObject position:
				Set(position, "layer", Mask("Button"));
				Set(position, "layerShadow", Mask("ShadowMask"));
				Set(position, "layerPosition", Mask("Floor"));
				Set(position, "layerWall", Mask("Wall"));
				Set(position, "maskFloor", Mask("Default", "Floor", "Wall"));
				// The editor's labels Change_0..3.
				Set(position, "lang", Get<Text[]>(position, "lang").Take(4).ToArray());
				break;
			case CreateFurniture furniture:
				Set(furniture, "layerCreate", Mask("Floor", "TeleportZone"));
				Set(furniture, "layerFloor", Mask("Floor"));
				Set(furniture, "layerWall", Mask("Wall"));
				Set(furniture, "layerShadow", Mask("ShadowMask"));
				break;
			case FallowCamera camera:
				Set(camera, "layerButton", Mask("Button"));
				// The camera makes its collider itself (SetObjCollider) when the editor first asks.
				UnityEngine.Object.DestroyImmediate(camera.objCollider);
				camera.objCollider = null;
				// The view pans over the ten rooms, which run north from the first, 2 cm a pixel
				// of drag: the floor under the finger follows it.
				Set(camera, "border", new Vector4(-10, 10, 100, -15));
				Set(camera, "speed", 0.02f);
				break;
			case CreatePathEnemy path:
				Set(path, "floorMask", Mask("Floor"));
				Set(path, "pointMask", Mask("PathPoint"));
				Set(path, "roomMask", Mask("Floor"));
				// The route point: a sphere to tap, with its selection mark.
				UnityEngine.Object.DestroyImmediate(Get<GameObject>(path, "prefab"));
				GameObject point = Engine.Placeholder("PathPoint", null, true, true);
				point.layer = Layer("PathPoint");
				point.AddComponent<SphereCollider>().isTrigger = true;
				point.AddComponent<MeshRenderer>();
				Engine.Placeholder("Select", point.transform, false, true);
				Set(path, "prefab", point);
				break;
			case MainMenu main:
				Transform inventary = c.transform.parent.Find("Inventary");
				InventoryArray player = Grid(inventary, "Player", "InventaryPlayer_", ControlGame.cellVip, 0);
				InventoryArray stock = Grid(inventary, "Base", "InventaryBase_", 12, -300);
				main.inventary = inventary.GetComponent<Inventary>();
				main.inventary.cells = player;
				main.inventary.cellsBox = stock;
				// The other box grids, each opened by its index in the base grid's place: a room's
				// parts (1; the room panel names them after its room), the flash drive that info is
				// locked onto (2), the hangar's drones (3) and its battery (4).
				Transform lab = c.transform.parent.Find("Laboratory"), buildings = c.transform.parent.Find("Buildings");
				InventoryArray parts = Grid(inventary, "RoomOpen", "RoomOpen_", 8, -300);
				InventoryArray flash = Grid(inventary, "LockedFlash", "InventaryFlash_", 1, -300);
				InventoryArray drones = Grid(inventary, "Drone", "InventaryDrone_", 9, -300);
				InventoryArray battery = Grid(inventary, "Battary", "InventaryBattary_", 1, -300);
				foreach (InventoryArray box in new[] { parts, flash, drones, battery }) box.gameObject.SetActive(false);
				Set(buildings.GetComponent<BaseEditor>(), "inventary", parts);
				// The locked info and the hangar take the item out of their cell; the locked info
				// clears the menu's selection.
				Set(lab.GetComponent<LockedInfo>(), "inventary", main.inventary);
				Set(lab.GetComponent<LockedInfo>(), "parentCell", flash.cells[0].cell);
				Set(buildings.GetComponent<BaseDronesUI>(), "parentCell", battery.cells[0].cell);
				Set(main, "arrayInventary", new[] { stock, parts, flash, drones, battery });
				Set(main, "arrayInventaryPlayer", new[] { player });
				break;
			case MoreUIControl more:
				Set(more, "inventary", c.transform.parent.Find("Inventary").GetComponent<Inventary>());
				// Seven stat rows, as many as a rifle turret shows.
				Set(more, "improvementName", Enumerable.Range(0, 7).Select(i => Engine.Placeholder("Stat" + i, c.transform, true).AddComponent<Text>()).ToArray());
				Set(more, "improvementValue", Enumerable.Range(0, 7).Select(i => Engine.Placeholder("Value" + i, c.transform, true).AddComponent<Text>()).ToArray());
				// The previews of a guard, a rifle turret, a laser turret and a big guard; the drag
				// turns the one shown, which is named after its unit.
				Transform[] spawns = Enumerable.Range(0, 4).Select(i => new GameObject("Spawn" + i).transform).ToArray();
				UIRotation rotation = Engine.Placeholder("Preview", c.transform, true).AddComponent<UIRotation>();
				foreach (Transform spawn in spawns) spawn.SetParent(rotation.transform, false);
				Set(more, "spawnObjUI", spawns);
				rotation.spawn = spawns;
				Set(rotation, "nameChild", "");
				Set(rotation, "namesChild", new[] { "Enemy", "Turret", "TurretLaser", "EnemyBig" });
				break;
			case InstallTexture skins:
				// The skin icons lie in a scroll list whose view is hidden while they load.
				Set(skins, "parent", Path(c.transform, "Skins/Scroll/View/Content"));
				break;
			case MenuFind find:
				// Console, laboratory, (none), nearest server, drone base, and one more.
				Set(find, "groupButtons", Buttons(c, 6));
				Set(find, "nameKey", new[] { "BM_ControlConsole", "BM_Laboratory", "", "BM_Server", "BM_BaseDrones", "" });
				break;
			case ControlConsoleMenu console:
				// Index 2 is the alliance's button.
				Set(console, "groupButtons", Buttons(c, 3));
				Set(console, "nameKey", new[] { "BM_ControlConsole", "Cards", "AllianceUI_MyAlliance" });
				break;
			case DecalController decals:
				Set(decals, "layerFloor", Mask("Floor"));
				Set(decals, "layerDecal", Mask("Water"));
				// The icons lie in a list whose container is hidden while they load.
				Set(decals, "parent", Path(c.transform, "Graffiti/List/Content"));
				break;
		}
	}

	/// <summary>A row of menu buttons, each dimmed through its AlphaGroup, with its label "Text".</summary>
	static AlphaGroup[] Buttons(Component menu, int count)
	{
		return Enumerable.Range(0, count).Select(i => Engine.Placeholder("Button" + i, menu.transform, true).AddComponent<AlphaGroup>()).ToArray();
	}

	static partial void PrefabEditor(string name, List<Type> parts)
	{
		switch (name)
		{
			case "ButCreate":
				parts.Add(typeof(ButCreateFurniture));
				break;
			case "Decal":
				parts.AddRange(new[] { typeof(Projector), typeof(BoxCollider), typeof(Decal) });
				break;
			case "PrefabGraffiti":
			case "PrefabIconTexture":
				parts.AddRange(new[] { typeof(Image), typeof(Select) });
				break;
		}
		if (name.StartsWith("planbase_")) parts.Add(typeof(PlanBase));
		if (System.Text.RegularExpressions.Regex.IsMatch(name, "^Item[0-9]+$")) parts.AddRange(new[] { typeof(Image), typeof(InventaryItem), typeof(Reference.CallReference) });
		switch (name)
		{
			case "SelectInstall":
				parts.Add(typeof(PanelSelectInstall));
				break;
			case "playerui":
				parts.Add(typeof(PlayerUI));
				break;
			case "enemyui":
			case "enemybigui":
				parts.AddRange(new[] { typeof(Animator), typeof(UIEnemy) });
				break;
			case "turretui":
			case "turretlaserui":
				parts.Add(typeof(TurretUI));
				break;
		}
	}

	/// <summary>What the prefabs of the base objects (bundle scene_objs) and of their placement
	/// ghosts (SceneObjsGhost/<name>) hold beyond their parts: the editor's hit box, and the
	/// teleport's spawn zone.</summary>
	static void ArrangeEditorPrefabs()
	{
		foreach (string name in BaseSaveControl.namePrefabs)
		{
			foreach (GameObject prefab in new[] { RuntimeResources.assets["scene_objs"].LoadAsset<GameObject>(name.ToLower()), (GameObject)Resources.Load("SceneObjsGhost/" + name) })
			{
				if (prefab.transform.Cast<Transform>().Any(t => t.name == hitBoxes[name].button)) continue;
				HitBox(prefab.transform, hitBoxes[name]);
				if (name == "Teleport") Zone(prefab.transform, "FieldOfView", true);
			}
		}
		// The graffiti: it is found on layer Water while the graffiti panel is open.
		GameObject decal = (GameObject)Resources.Load("DecalBase/Decal");
		decal.layer = Layer("Ignore Raycast");
		Decal d = decal.GetComponent<Decal>();
		Set(d, "layerFloor", Mask("Floor"));
		Set(d, "layerWall", Mask("Wall"));
		Set(d, "ignoreFloor", Mask("Wall"));
		Set(d, "ignoreWall", Mask("Floor"));
		// The inventory items: what each kind is (the cell value of a gun is its level).
		for (int i = 0; i < 44; i++)
		{
			InventaryItem item = RuntimeResources.Load("UI/ItemInventary/Item" + i).GetComponent<InventaryItem>();
			item.nameItem = i == 24 || i == 25 || i == 38 || i == 39 ? "EnemyGun" : i >= 11 && i <= 14 ? "DroneGun" : i >= 33 && i <= 37 ? "DroneModul" : "";
			item.use = item.nameItem != "";
			item.gun = item.nameItem != "" && item.nameItem != "DroneModul" || i >= 40 || i == 20 || i == 26;
			item.drone = i == 10 || i >= 27 && i <= 32;
			Set(item, "flash", i == 20);
			Set(item, "battary", i == 26);
		}
		UIEnemy big = RuntimeResources.assets["model_ui"].LoadAsset<GameObject>("enemybigui").GetComponent<UIEnemy>();
		big._type = UIEnemy.Type.EnemyBig;
		// The room plans of the four bases, ten rooms each.
		for (int n = 0; n < 4; n++)
		{
			PlanBase plan = RuntimeResources.assets["plan_base"].LoadAsset<GameObject>("planbase_" + n + "_f").GetComponent<PlanBase>();
			if (plan.room.Length > 0) continue;
			plan.room = Enumerable.Range(0, 10).Select(i => new PlanBase.RoomData { img = Engine.Placeholder("Room" + i, plan.transform, true, true).AddComponent<Image>(), limitRoom = Engine.Placeholder("Limit" + i, plan.transform, true, true).AddComponent<Text>() }).ToArray();
			System.Reflection.FieldInfo type = typeof(PlanBase).GetField("planType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			type.SetValue(plan, Enum.ToObject(type.FieldType, n));
		}
	}

	/// <summary>The hit box: the trigger that taps and the room boxes find, on layer Button, with the
	/// object's ObjectImgPosition and the editor's mesh box beside it.</summary>
	static void HitBox(Transform obj, (string button, bool limit, bool barrel, bool camera, bool gun, bool electro, bool generator) kind)
	{
		GameObject box = Engine.Placeholder(kind.button, obj, true, true);
		box.tag = "ButtonObj";
		box.layer = Layer("Button");
		BoxCollider collider = box.AddComponent<BoxCollider>();
		collider.isTrigger = true;
		collider.size = new Vector3(1, 2, 1);
		collider.center = new Vector3(0, 1, 0);
		ObjectImgPosition img = box.AddComponent<ObjectImgPosition>();
		img._meshBox.isTrigger = true;
		((BoxCollider)img._meshBox).size = collider.size;
		((BoxCollider)img._meshBox).center = collider.center;
		img.limit = kind.limit;
		img.barrel = kind.barrel;
		img._camera = kind.camera;
		img.gun = kind.gun;
		img.electro = kind.electro;
		img.generator = kind.generator;
		img.rayWall.localPosition = new Vector3(0, 1, 0);
		// A camera's wall rays look back from its lens: the wall its forward ray hits is behind it.
		if (kind.camera) img.rayWall.localRotation = Quaternion.Euler(0, 180, 0);
		Set(img, "layerWall", Mask("Wall"));
		// A turret shows its own fire zone while it is moved; other objects have none.
		UnityEngine.Object.DestroyImmediate(img.field.gameObject);
		img.field = kind.button == "TurretButton" ? Zone(box.transform, "Zone", false) : null;
	}

	/// <summary>An inventory grid: its cells, named by their index as the items read them, in a row
	/// 100 units apart.</summary>
	static InventoryArray Grid(Transform root, string name, string inventory, int count, float y)
	{
		GameObject grid = new GameObject(name);
		grid.transform.SetParent(root, false);
		InventoryArray array = grid.AddComponent<InventoryArray>();
		array.WordName = name;
		array.nameInventary = inventory;
		array.localization = false;
		for (int i = 0; i < count; i++)
		{
			Transform cell = new GameObject(i.ToString()).transform;
			cell.SetParent(grid.transform, false);
			cell.localPosition = new Vector3(i * 100, y, 0);
			array.cells.Add(new InventoryArray.Cell { cell = cell, onlyName = "" });
		}
		return array;
	}

	static FieldOfView Zone(Transform parent, string name, bool active)
	{
		GameObject zone = Engine.Placeholder(name, parent, active, true);
		FieldOfView field = zone.AddComponent<FieldOfView>();
		Set(field, "obstacleMask", Mask("Wall"));
		return field;
	}
}
