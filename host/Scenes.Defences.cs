// The defences part of the host's scene table: the parts of the base's defence prefabs of
// bundle "scene_objs" (turrets, laser, camera and its console, generator, pillar, velcro trap,
// barrel), of the grenades and timed bombs, the guards' and drones' guns, the drones, and what they hold
// beyond blank content: the layers their hit boxes and sensors sit on (Defence, Enemy, EnemyBody,
// Player, Drone, Velcro; sensors on Trigger) and the masks that find them, the guards' sight
// blocked by walls, the hero's hit capsules. A defence prefab holds only the parts named here, as
// a real prefab does: the generator and the drone's scanner ask each object they find for every
// kind of defence, which a blank placeholder would answer by growing that part.
using System;
using System.Collections.Generic;
using System.Linq;
using BaseSaveSystem;
using StandIn;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The parts of the defence prefabs: each has a collider on its root (the one the
	/// generator's blast, the grenades and the scanner find), its script and ObjBase.</summary>
	static readonly Dictionary<string, Type[]> defences = new Dictionary<string, Type[]>
	{
		{ "turret", new[] { typeof(BoxCollider), typeof(AudioSource), typeof(Turret), typeof(TargetForGun), typeof(ObjBase) } },
		{ "turretlaser", new[] { typeof(BoxCollider), typeof(AudioSource), typeof(Turret), typeof(TargetForGun), typeof(ObjBase) } },
		{ "generator", new[] { typeof(BoxCollider), typeof(Generator), typeof(Grenade), typeof(TargetForGun), typeof(ObjBase) } },
		{ "laser", new[] { typeof(BoxCollider), typeof(Laser), typeof(ObjBase) } },
		{ "pillar", new[] { typeof(BoxCollider), typeof(Pillar), typeof(ObjBase) } },
		{ "camera", new[] { typeof(BoxCollider), typeof(CameraEnemy), typeof(ObjBase) } },
		{ "cameraconsole", new[] { typeof(BoxCollider), typeof(ConsoleCamera), typeof(ObjBase) } },
		{ "velcro", new[] { typeof(SphereCollider), typeof(MeshCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(Velcro), typeof(Grenade), typeof(ObjBase) } },
		{ "barrel_explosion", new[] { typeof(Barrel), typeof(Grenade), typeof(ObjBase) } },
	};

	static partial void PrefabDefences(string name, List<Type> parts)
	{
		if (defences.ContainsKey(name)) parts.AddRange(defences[name]);
		if (name.StartsWith("Grenade_")) parts.Add(typeof(Grenade));
		// The timed bombs: TB_Sound, and TB_laser (the loading screen's preload spells it TB_Laser).
		if (name.StartsWith("TB_")) parts.AddRange(new[] { typeof(AudioSource), name == "TB_Sound" ? typeof(TimerBomb) : typeof(TimerLaser) });
	}


	static partial void ArrangeDefences(Component c)
	{
		if (!(c is ControlGame) || !RuntimeResources.assets.ContainsKey("scene_objs")) return;
		AssetBundle objs = RuntimeResources.assets["scene_objs"];
		GameObject generator = objs.LoadAsset<GameObject>("generator");
		int body = Layer("Defence"), sensor = Layer("Trigger");
		// The hero's gun aims through the sensors and the drones, its own hovering ahead of it (the
		// raid part sets its aim line at each load).
		for (int i = 0; i < 4; i++)
			Set(RuntimeResources.assets["player_gun"].LoadAsset<GameObject>("gun_" + i).GetComponent<PlayerGun>(), "layer", (LayerMask)(Physics.DefaultRaycastLayers & ~(1 << sensor) & ~(1 << Layer("Drone"))));
		if (generator.tag == "Generator") return;
		// Hit boxes of the living: the hero's capsules, the guard's body; what bullets, beams and
		// blasts stop at.
		LayerMask shots = LayerMask.GetMask("Player", "Wall", "Floor", "Defence");
		PlayerController hero = objs.LoadAsset<GameObject>("player").GetComponent<PlayerController>();
		foreach (CapsuleCollider capsule in Get<CapsuleCollider[]>(hero, "capsule"))
		{
			capsule.gameObject.tag = "PlayerCollider";
			capsule.gameObject.layer = Layer("Player");
			capsule.center = new Vector3(0, 1, 0);
		}
		Set(hero.trajectory, "maskFloor", (LayerMask)LayerMask.GetMask("Floor"));
		hero.ice.gameObject.SetActive(false);
		// The guard: its root on layer Enemy (what turrets alert and the scanner marks), its body,
		// which the hero's bullets hit, on a layer of its own; walls block its sight.
		foreach (string name in new[] { "enemy", "enemybig" })
		{
			GameObject guard = objs.LoadAsset<GameObject>(name);
			guard.layer = Layer("Enemy");
			Set(guard.GetComponent<AI>(), "obstacleMask", (LayerMask)LayerMask.GetMask("Wall"));
			GameObject hit = Engine.Placeholder("Body", guard.transform, true, true);
			hit.tag = "EnemyCollider";
			hit.layer = Layer("EnemyBody");
			hit.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
			// A metre behind it, the trigger where the hero can strike it from behind.
			GameObject back = guard.transform.Find("BackAttack").gameObject;
			back.layer = sensor;
			BoxCollider behind = back.AddComponent<BoxCollider>();
			behind.isTrigger = true;
			behind.center = new Vector3(0, 1, -1);
			back.AddComponent<BackAttackTrigger>();
		}
		// The hero's bullets hit bodies, defences and walls.
		for (int i = 0; i < 4; i++)
			Set(Get<GameObject>(RuntimeResources.assets["player_gun"].LoadAsset<GameObject>("gun_" + i).GetComponent<PlayerGun>(), "prefabBullet").GetComponent<EnemyBullet>(), "mask", (LayerMask)LayerMask.GetMask("EnemyBody", "Wall", "Floor", "Defence"));
		// The guards' guns: gun_0..3 are the riffle, shotgun, firegun and freezegun; the muzzle at
		// chest height ahead of the hand.
		for (int i = 0; i < 4; i++)
		{
			EnemyGun gun = RuntimeResources.assets["enemy_gun"].LoadAsset<GameObject>("gun_" + i).GetComponent<EnemyGun>();
			Set(gun, "_type", (EnemyGun.Type)i);
			Get<Transform>(gun, "spawn").localPosition = new Vector3(0, 1.2f, 0.6f);
			Set(Get<GameObject>(gun, "prefabBullet").GetComponent<EnemyBullet>(), "mask", shots);
		}
		// Powered defences: the root box on layer Defence, which the generator's blast finds; their
		// sensors (generator zone, sight spheres, view volumes) on layer Trigger.
		foreach (string name in defences.Keys)
		{
			GameObject prefab = objs.LoadAsset<GameObject>(name);
			// The velcro trap's root is its pull sphere, which only blasts reach.
			prefab.layer = name == "velcro" ? Layer("Velcro") : body;
			foreach (Collider collider in prefab.GetComponents<Collider>().Take(1))
				collider.isTrigger = name == "cameraconsole" || name == "velcro";
			foreach (BoxCollider box in prefab.GetComponents<BoxCollider>()) box.center = new Vector3(0, 0.5f, 0);
			Engine.Complete(prefab);
		}
		generator.tag = "Generator";
		Set(generator.GetComponent<Generator>(), "targetMask", (LayerMask)LayerMask.GetMask("Defence"));
		CapsuleCollider zone = Get<CapsuleCollider>(generator.GetComponent<Generator>(), "generatorZone");
		zone.gameObject.tag = "GeneratorZone";
		zone.gameObject.layer = sensor;
		zone.isTrigger = true;
		foreach (string name in new[] { "turret", "turretlaser" })
		{
			GameObject prefab = objs.LoadAsset<GameObject>(name);
			prefab.tag = "Turret";
			Turret turret = prefab.GetComponent<Turret>();
			turret._type = name == "turret" ? TurretUI.Type.Riffle : TurretUI.Type.Laser;
			// The head turns on its base; the two barrels at its sides, a metre up.
			Transform y = Get<Transform>(turret, "baseObjY"), x = Get<Transform>(turret, "baseObjX");
			y.localPosition = new Vector3(0, 1, 0);
			x.SetParent(y, false);
			turret.head.SetParent(x, false);
			Get<Transform>(turret, "gun1").SetParent(x, false);
			Get<Transform>(turret, "gun2").SetParent(x, false);
			Set(turret, "obstacleMask", (LayerMask)LayerMask.GetMask("Wall"));
			Set(turret, "enemyMask", (LayerMask)LayerMask.GetMask("Enemy"));
			Set(turret, "layerLaser", shots);
			SphereCollider sight = Get<SphereCollider>(turret, "aiCollider");
			sight.isTrigger = true;
			sight.gameObject.layer = sensor;
			Set(sight.gameObject.AddComponent<AICollider>(), "_type", AICollider.Type.Turret);
			if (turret._type == TurretUI.Type.Riffle) Set(Get<GameObject>(turret, "prefabBullet").GetComponent<EnemyBullet>(), "mask", shots);
		}
		Laser laser = objs.LoadAsset<GameObject>("laser").GetComponent<Laser>();
		// Flicker ranges by stability level (1..10): the steadier, the longer each beam stays on.
		Set(laser, "timeRandomStart", Enumerable.Range(0, 12).Select(i => (float)i).ToArray());
		Set(laser, "timeRandomFinish", Enumerable.Range(0, 12).Select(i => i + 1f).ToArray());
		Set(laser, "maskTarget", shots);
		// Its beams, one above another from knee to head height.
		Transform[] points = Get<Transform[]>(laser, "point");
		for (int i = 0; i < points.Length; i++) points[i].localPosition = new Vector3(0, 0.25f + 0.3f * i, 0);
		Pillar pillar = objs.LoadAsset<GameObject>("pillar").GetComponent<Pillar>();
		Set(pillar, "mask", (LayerMask)LayerMask.GetMask("Wall"));
		pillar.head.localPosition = new Vector3(0, 2, 0);
		// The camera: its head sweeps with the view volume ahead of the lens, two metres up.
		GameObject camera = objs.LoadAsset<GameObject>("camera");
		camera.tag = "CameraEnemy";
		CameraEnemy eye = camera.GetComponent<CameraEnemy>();
		eye.rotationObj.localPosition = new Vector3(0, 2, 0);
		eye.lightAnchored.SetParent(eye.rotationObj, false);
		Set(eye, "obstacleMask", (LayerMask)LayerMask.GetMask("Wall"));
		TriggerCamera view = Get<TriggerCamera>(eye, "triggerCamera");
		view.transform.SetParent(eye.rotationObj, false);
		view.gameObject.layer = sensor;
		BoxCollider volume = view.gameObject.AddComponent<BoxCollider>();
		volume.isTrigger = true;
		volume.center = new Vector3(0, -1, 3);
		volume.size = new Vector3(3, 2, 6);
		// The console: its own trigger for the hacker, a child trigger that feels the generator zones.
		GameObject console = objs.LoadAsset<GameObject>("cameraconsole");
		GameObject feel = Engine.Placeholder("TriggerCameraConsole", console.transform, true, true);
		feel.layer = sensor;
		feel.AddComponent<BoxCollider>().isTrigger = true;
		TriggerCameraConsole trigger = feel.AddComponent<TriggerCameraConsole>();
		UnityEngine.Object.DestroyImmediate(Get<ConsoleCamera>(trigger, "cc").gameObject);
		Set(trigger, "cc", console.GetComponent<ConsoleCamera>());
		// The barrel's body holds its collider, which is gone once it has blown up.
		GameObject barrel = Get<GameObject>(objs.LoadAsset<GameObject>("barrel_explosion").GetComponent<Barrel>(), "body");
		barrel.SetActive(true);
		barrel.tag = "Barrel";
		barrel.layer = body;
		barrel.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
		Engine.Complete(barrel);
		// The grenades and the blasts of the generator, barrel and velcro trap reach the living
		// and the defences.
		LayerMask blast = LayerMask.GetMask("Enemy", "EnemyBody", "Player", "Drone", "Defence", "Velcro");
		IEnumerable<Grenade> grenades = Enumerable.Range(1, 4).Select(i => RuntimeResources.Load("Grenade/Grenade_" + i).GetComponent<Grenade>());
		foreach (Grenade grenade in grenades.Concat(new[] { "generator", "barrel_explosion", "velcro" }.Select(n => objs.LoadAsset<GameObject>(n).GetComponent<Grenade>())))
			Set(grenade, "targetMask", blast);
		// The timed bombs' animators, which their countdown starts; the laser bomb's two beams, half
		// a metre up, ahead and behind, hit what the hero's bullets hit; the sound bomb alerts the
		// guards (their roots, on layer Enemy) and shows its ring with a projector.
		TimerLaser laserBomb = RuntimeResources.Load("Grenade/TB_laser").GetComponent<TimerLaser>();
		Get<Animator>(laserBomb, "_anim").enabled = false;
		Set(laserBomb, "targetMask", (LayerMask)LayerMask.GetMask("EnemyBody", "Wall", "Floor", "Defence"));
		Transform[] beams = Get<Transform[]>(laserBomb, "startPos");
		beams[0].localPosition = beams[1].localPosition = new Vector3(0, 0.5f, 0);
		beams[1].localRotation = Quaternion.Euler(0, 180, 0);
		TimerBomb soundBomb = RuntimeResources.Load("Grenade/TB_Sound").GetComponent<TimerBomb>();
		Get<Animator>(soundBomb, "_anim").enabled = false;
		Set(soundBomb, "targetMask", (LayerMask)LayerMask.GetMask("Enemy"));
		Get<Projector>(soundBomb, "effect").material = new Material(Shader.Find("Standard"));
		ArrangeDrones(blast);
	}

	/// <summary>The drones of bundle "drones" (drone_gun, drone_scan...): the root tagged Drone,
	/// its body kinematic until it is shot down, keeping within three metres of the hero (it is put
	/// half a metre from it); a gun drone aims at guards in sight; a scan drone's ability is its
	/// scan ring (eight metres, finding guards and defences); a bomb drone carries its bombs under
	/// it; a loot drone draws its loot line. The drone's guns (bundle "drone_gun": impulse, plasma,
	/// laser, electro) shoot what the hero's gun does.</summary>
	static void ArrangeDrones(LayerMask blast)
	{
		LayerMask shots = LayerMask.GetMask("EnemyBody", "Wall", "Floor", "Defence");
		for (int i = 0; i < 4; i++)
		{
			DroneGun gun = RuntimeResources.assets["drone_gun"].LoadAsset<GameObject>("gun_" + i).GetComponent<DroneGun>();
			Set(gun, "_type", (DroneGun.Type)i);
			Set(gun, "layerLaser", shots);
			Set(gun, "targetMask", (LayerMask)LayerMask.GetMask("Enemy", "Defence"));
			Set(gun, "obstacleMask", (LayerMask)LayerMask.GetMask("Wall"));
			Set(Get<GameObject>(gun, "prefabBullet").GetComponent<EnemyBullet>(), "mask", shots);
		}
		// The electro gun strikes what stands as far as the drone aims (eight metres) in a cone of
		// 120 degrees ahead: from the drone's height it reaches the feet of a guard half a metre off.
		DroneGun electro = RuntimeResources.assets["drone_gun"].LoadAsset<GameObject>("gun_3").GetComponent<DroneGun>();
		electro.length = 8;
		Set(electro, "angle", 120f);
		GameObject line = Engine.Placeholder("LootLine", null, true, true);
		line.AddComponent<LineRenderer>();
		line.AddComponent<LootLineController>();
		GameObject bomb = Engine.Placeholder("Bomb", null, true, true);
		bomb.AddComponent<Rigidbody>().isKinematic = true;
		bomb.AddComponent<MeshRenderer>();
		Set(bomb.AddComponent<Grenade>(), "targetMask", blast);
		bomb.AddComponent<BombDrone>().enabled = false;
		foreach (DroneController.Type type in Enum.GetValues(typeof(DroneController.Type)))
		{
			GameObject drone = RuntimeResources.assets["drones"].LoadAsset<GameObject>("drone_" + type);
			drone.tag = "Drone";
			drone.layer = Layer("Drone");
			drone.AddComponent<Rigidbody>().isKinematic = true;
			DroneController controller = drone.AddComponent<DroneController>();
			drone.AddComponent<DroneAbility>();
			controller._type = type;
			controller.maskScanner = LayerMask.GetMask("Enemy", "Defence");
			Set(controller, "minR", 0.3f);
			Set(controller, "maxR", 3f);
			Set(controller, "maskTarget", (LayerMask)LayerMask.GetMask("Enemy"));
			Set(controller, "maskObstacle", (LayerMask)LayerMask.GetMask("Wall"));
			UnityEngine.Object.DestroyImmediate(controller.prefabLine);
			controller.prefabLine = line;
			controller.projectorScan.orthographicSize = 8;
			if (type == DroneController.Type.scan)
			{
				UnityEngine.Object.DestroyImmediate(Get<GameObject>(controller, "objAbility"));
				Set(controller, "objAbility", controller.projectorScan.gameObject);
				controller.projectorScan.gameObject.SetActive(false);
			}
			UnityEngine.Object.DestroyImmediate(controller.prefabBomb);
			controller.prefabBomb = bomb;
		}
	}
}
