// Raids, part 2: a rival's base with its guards and defences (placed by the rival's own game and
// uploaded), raided by a hero with a gun, throwables and a drone: guards see, raise the alarm and
// fire; a generator powers and, destroyed, switches off the defences around it; grenades and the
// drone's scan and bombs act in their radius.
using System.Collections.Generic;
using System.Linq;
using BaseSaveSystem;
using StandIn;
using UnityEngine;
using Xunit;

public class DefenceTests : RaidTest
{
	[Fact]
	public void AGuardThatSeesTheHeroRaisesTheAlarmAndFires()
	{
		// The guard faces the hero from beside the hero's aim.
		Victim(("Enemy", new Vector3(1.5f, 0, -1), 211));
		Raid();
		EnemyController guard = GameControllInLevel.instance.enemyController.Single();
		Until(() => guard.ai.alarm, 10, "the alarm");
		Until(() => PlayerController.instance.live < PlayerController.instance.liveStart, 5, "the hero hit");
		Assert.NotNull(guard.gun);
		Assert.True(GameControllInLevel.instance.see > 0);
	}

	[Fact]
	public void AGuardToldToHelpGoesToTheAlarmNearIt()
	{
		alarmCommand = 3;
		// The second guard, beyond the partition, faces away from the hero.
		Victim(("Enemy", new Vector3(1.5f, 0, -1), 211), ("Enemy", new Vector3(-3, 0, 1.5f), 0));
		Raid();
		EnemyController helper = GameControllInLevel.instance.enemyController.Single(e => e.transform.position.x < 0);
		Until(() => helper.ai.alarm, 10, "the alarm");
		Vector3 hero = PlayerController.instance.transform.position;
		Assert.Equal((hero.x, hero.z), (helper.ai.targetPosition.x, helper.ai.targetPosition.z));
	}

	[Fact]
	public void ADestroyedGeneratorTurnsOffTheCamerasLasersAndTurretsInItsRadius()
	{
		// The hero's gun faces the generator ahead; a second generator far off powers a turret of
		// its own.
		Victim(("Generator", new Vector3(0, 0, -1.5f), 0), ("Turret", new Vector3(3.5f, 0, -1), 180), ("Laser", new Vector3(-2, 0, -1), 0),
			("CameraConsole", new Vector3(-3.5f, 0, -4.5f), 0), ("Camera", new Vector3(-4.5f, 0, -1), 90), ("Generator", new Vector3(0, 0, 40), 0), ("Turret", new Vector3(0, 0, 42), 0));
		Raid(gunMode: false);
		Turret near = ControlGame.instance.turret.Single(t => t.transform.position.z < 0), far = ControlGame.instance.turret.Single(t => t != near);
		Laser laser = ControlGame.instance.laser.Single();
		CameraEnemy camera = ControlGame.instance.camEnemy.Single();
		// The camera comes on when the teleport's shield drops, powered through its console.
		Until(() => Field<GameObject>(camera, "lightActive").activeSelf, 15, "the camera on");
		Assert.True(Field<GameObject>(near, "lightActive").activeSelf);
		Assert.True(laser.enabled);
		LevelMenu.instance.SetGun();
		Generator generator = ControlGame.instance.generator.Single(g => g.transform.position.z < 0);
		Until(() => !generator.enabled, 10, "the generator shot down");
		// A flicker of the laser under way when it went off does not bring its beams back.
		Engine.Run(0.5f);
		Assert.False(near.enabled);
		Assert.False(Field<GameObject>(near, "lightActive").activeSelf);
		Assert.False(laser.enabled);
		Assert.All(Field<Transform[]>(laser, "point"), p => Assert.False(p.gameObject.activeSelf));
		Assert.False(Field<GameObject>(camera, "lightActive").activeSelf);
		Assert.True(far.enabled);
		Assert.True(Field<GameObject>(far, "lightActive").activeSelf);
	}

	[Fact]
	public void AGrenadeDamagesAndAlertsWithinItsRadiusAndNotBeyond()
	{
		// Both guards face north, away from the hero; the far one stands beyond the partition.
		Victim(("Enemy", new Vector3(-2, 0, -1), 0), ("Enemy", new Vector3(4.5f, 0, 4), 0));
		Raid(gunMode: false);
		InventaryControll.SetCell("InventaryPlayer_", 0, "Item1", 2, true);
		EnemyController near = GameControllInLevel.instance.enemyController.Single(e => e.transform.position.z < 0);
		EnemyController far = GameControllInLevel.instance.enemyController.Single(e => e != near);
		Vector3 spot = new Vector3(-2, 0, -1.5f);
		Throw(spot);
		Assert.Equal(near.startLife - 50, near.life);
		Assert.Equal(spot.x, near.ai.lastPoint.x, 1);
		Assert.Equal(far.startLife, far.life);
		Assert.Equal(Vector3.zero, far.ai.lastPoint);
		Assert.Equal(1, InventaryControll.GetCellValue("InventaryPlayer_", 0));
	}

	[Fact]
	public void TheDronesScanMarksTheEnemiesInRange()
	{
		Victim(("Enemy", new Vector3(-2, 0, -1), 0), ("Enemy", new Vector3(4.5f, 0, 4.8f), 0));
		Raid("Item28");
		EnemyController near = GameControllInLevel.instance.enemyController.Single(e => e.transform.position.z < 0);
		EnemyController far = GameControllInLevel.instance.enemyController.Single(e => e != near);
		Assert.Equal(DroneController.Type.scan, DroneController.instance._type);
		LevelMenu.instance.Ability(0);
		Engine.Run(0.5f);
		List<Transform> marked = Engine.Objects().SelectMany(g => g.GetComponents<FallowImg>()).Select(f => f.target).ToList();
		Assert.Contains(marked, t => t == near.head);
		Assert.DoesNotContain(marked, t => t == far.head);
		// The scan runs down its time (seven seconds) and switches itself off.
		Engine.Run(8);
		Assert.False(DroneController.instance.projectorScan.gameObject.activeSelf);
	}

	[Fact]
	public void TheDronesGunTurnsToAGuardInRangeAndFiresOnAutomaticFire()
	{
		gun = null;
		Victim(("Enemy", new Vector3(-3, 0, -1), 0));
		Raid("Item10", "Item11");
		EnemyController guard = GameControllInLevel.instance.enemyController.Single();
		DroneController drone = DroneController.instance;
		LevelMenu.instance.Ability(0);
		Engine.Run(1);
		Vector3 way = guard.transform.position - drone.transform.position;
		Assert.True(Vector3.Angle(drone.transform.forward, new Vector3(way.x, 0, way.z)) < 5);
		Assert.True(drone.droneGun.currentOverheat < drone.droneGun.startOverheat);
	}

	[Fact]
	public void ABombDronesBombExplodesAfterItsTimer()
	{
		Victim(("Enemy", new Vector3(1.5f, 0, -3), 0));
		Raid("Item27");
		EnemyController guard = GameControllInLevel.instance.enemyController.Single();
		// The drone's bomb timer is three seconds (BombDroneCustom of this drone).
		LevelMenu.instance.Ability(0);
		BombDrone bomb = Engine.Find<BombDrone>();
		Assert.Null(bomb.transform.parent);
		Engine.Run(2.5f);
		Assert.Equal(guard.startLife, guard.life);
		Engine.Run(1);
		Assert.Equal(guard.startLife - 70, guard.life);
		Assert.False(bomb.enabled);
		Engine.Run(3);
		Assert.True(bomb == null);
	}

	[Fact]
	public void AWallBetweenAGuardAndTheHeroHidesHim()
	{
		// The guard beyond the partition faces the hero, five metres off.
		Victim(("Enemy", new Vector3(0, 0, 1.5f), 180));
		Raid();
		Engine.Run(5);
		Assert.False(GameControllInLevel.instance.enemyController.Single().ai.alarm);
		Assert.Equal(0, GameControllInLevel.instance.see);
	}

	[Fact]
	public void AGuardStruckFromBehindDiesAndTheGuardsNearItComeToLook()
	{
		gun = null;
		Victim(("Enemy", new Vector3(-2, 0, -1), 0), ("Enemy", new Vector3(-4.5f, 0, -1), 0));
		Raid();
		EnemyController victim = GameControllInLevel.instance.enemyController.Single(e => e.transform.position.x == -2);
		EnemyController other = GameControllInLevel.instance.enemyController.Single(e => e != victim);
		// Sneaking (walking, not running) up beside it, then sideways, south of the PC, to its back,
		// clear of the gun's aim.
		LevelMenu.instance.SetWalking();
		Walk(new Vector3(0, 0, -2.65f));
		Walk(new Vector3(-2, 0, -2.65f));
		Assert.True(LevelUI.instance.buttonAttack.activeSelf);
		LevelMenu.instance.AttackPlayer();
		// The strike's animation events.
		EnemyAnimator body = victim.GetComponent<EnemyAnimator>();
		body.DeadFromBack(0);
		body.DeadFromBack(1);
		Engine.Run(0.5f);
		Assert.False(victim.enabled);
		Assert.False(victim.ai.enabled);
		Assert.True(victim.transform.Find("TriggerEvent").gameObject.activeSelf);
		Assert.Equal(victim.transform.position.x, other.ai.lastPoint.x, 1);
		Assert.False(other.ai.alarm);
	}

	[Fact]
	public void ACameraThatSeesTheHeroRaisesTheAlarmOnceTheShieldIsDown()
	{
		gun = null;
		Victim(("Generator", new Vector3(-3, 0, -1), 0), ("CameraConsole", new Vector3(-3.5f, 0, -4.5f), 0), ("Camera", new Vector3(-4.5f, 0, -3.5f), 90), ("Enemy", new Vector3(3.5f, 0, 3), 0));
		Raid();
		EnemyController guard = GameControllInLevel.instance.enemyController.Single();
		Engine.Run(5);
		Assert.False(guard.ai.alarm);
		Until(() => guard.ai.alarm, 8, "the camera's alarm");
		Assert.True(Field<GameObject>(LevelUI.instance, "panelFound").activeSelf);
	}

	[Fact]
	public void ACameraThatTheEditorSnapsToAWallFacesTheRoomAndRaisesTheAlarm()
	{
		Rival("2000", () =>
		{
			Place("Generator", new Vector3(-3, 0, -1), 0);
			Place("CameraConsole", new Vector3(-3.5f, 0, -4.5f), 0);
			MainMenu.instance.ChangeBase();
			BlackMarcket.instance.BuyItemForDebug("Camera");
			Finger.Look(new Vector3(4, 0, -2));
			CreateFurniture.instance.Open();
			Engine.Run(3);
			Find<ButCreateFurniture>().Use();
			Engine.Run(1);
			CreateFurniture.instance.Install();
			Engine.Run(1);
		});
		Raid();
		Until(() => Field<bool>(GameControllInLevel.instance, "alarm"), 20, "the camera's alarm");
	}

	[Fact]
	public void AnElectroGrenadeStunsATurretForItsTime()
	{
		Victim(("Generator", new Vector3(-3, 0, -1.5f), 0), ("Turret", new Vector3(3, 0, -1.5f), 236));
		Raid();
		InventaryControll.SetCell("InventaryPlayer_", 0, "Item3", 1, true);
		Turret turret = ControlGame.instance.turret.Single();
		Until(() => PlayerController.instance.live < PlayerController.instance.liveStart, 5, "the turret firing");
		// Let go from the gun stance, it drops at the hero's feet and goes off on its fuse.
		LevelMenu.instance.ThrowOpen(4);
		PlayerController.instance.ThrowFromGun();
		Until(() => !Flying(), 3, "the grenade gone off");
		Engine.Run(1);
		Assert.False(Field<GameObject>(turret, "lightActive").activeSelf);
		float live = PlayerController.instance.live;
		Engine.Run(5);
		Assert.Equal(live, PlayerController.instance.live);
		Until(() => Field<GameObject>(turret, "lightActive").activeSelf, 5, "the stun over");
		Until(() => PlayerController.instance.live < live, 5, "the turret firing again");
		Assert.Equal(0, InventaryControll.GetCellValue("InventaryPlayer_", 0));
	}

	[Fact]
	public void ABarrelSetOffByAGrenadeHurtsWhatItsBlastReaches()
	{
		gun = null;
		// The guard stands beyond the grenade's three metres, within the barrel's four.
		Victim(("Barrel_Explosion", new Vector3(-3.5f, 0, -1.5f), 0), ("Enemy", new Vector3(-4.5f, 0, -4.5f), 0));
		Raid(gunMode: false);
		InventaryControll.SetCell("InventaryPlayer_", 0, "Item1", 2, true);
		EnemyController guard = GameControllInLevel.instance.enemyController.Single();
		Barrel barrel = ControlGame.instance.barrel.Single();
		Throw(new Vector3(-2, 0, -1.5f));
		Engine.Run(1);
		Assert.Equal(guard.startLife - 70, guard.life);
		Assert.False(Field<GameObject>(barrel, "body").activeSelf);
	}

	[Fact]
	public void AGuardsFreezeGunFreezesTheHeroUntilItOverheats()
	{
		gun = "Item39";
		Victim(("Enemy", new Vector3(1.5f, 0, -1), 211));
		Raid();
		FreezeObject ice = PlayerController.instance.ice;
		Until(() => ice.gameObject.activeSelf, 5, "the hero frozen");
		Assert.Equal(0, PlayerAnimator.instance._animator.speed);
		// Three seconds of spraying overheat the gun; the ice thaws three seconds after the last hit.
		Until(() => !ice.gameObject.activeSelf, 8, "the hero thawed");
		Assert.Equal(1, PlayerAnimator.instance._animator.speed);
		Until(() => ice.gameObject.activeSelf, 5, "frozen again once the gun has cooled");
	}

	[Fact]
	public void TheElectroDroneGunHurtsAGuardAndTurnsAPoweredTurretOffForItsTime()
	{
		DroneRaid("Item14", "LevelMenu.Ability(0)", "LevelMenu.SetTargetCamera(true)", "Device.axes.set_Item('Horizontal',-1)", "Device.axes.Clear()",
			"LevelMenu.FireDrone(true)@Turret.lightActive.activeSelf", "Debug.Log(Time.time)@!Turret.lightActive.activeSelf",
			"LevelMenu.FireDrone(false)", "Debug.Log(Time.time)@Turret.lightActive.activeSelf");
		// Off for the TimeElectro of the balance table (10 s).
		Assert.Equal(10, Logged("Debug.Log(Time.time)@Turret.lightActive.activeSelf") - Logged("Debug.Log(Time.time)@!Turret.lightActive.activeSelf"), 0);
	}

	[Fact]
	public void TheLaserDroneGunHurtsAGuard()
	{
		DroneRaid("Item13");
	}

	/// <summary>The start program's taps of a drone raid (README.md): the rival browser and Attack,
	/// the guard's life before and after the drone's automatic fire.</summary>
	static readonly string[] DroneRaidTaps =
	{
		"FindEnemy.Open@ProfilePlayer.allData", "FindEnemy.Attack@FindEnemy.isActiveAndEnabled",
		"Debug.Log(EnemyController.life)@Teleport.startTimer", "LevelMenu.Ability(0)", "Debug.Log(EnemyController.life)",
	};

	/// <summary>README.md's player W (an unarmed guard east of the teleport, a turret west of it,
	/// their generator beyond the partition) raided with the gun drone holding this gun, by the
	/// start program's taps and these more: the drone's automatic fire hurts the guard.</summary>
	void DroneRaid(string droneGun, params string[] more)
	{
		gun = null;
		Victim(("Enemy", new Vector3(3, 0, -2), 0), ("Generator", new Vector3(-3, 0, 1.5f), 0), ("Turret", new Vector3(-2, 0, -2.5f), 0));
		Raider("1000");
		Drone("Item10", droneGun);
		Taps.Run(DroneRaidTaps.Concat(more).ToList(), 120);
		Assert.Equal(100, Logged("Debug.Log(EnemyController.life)@Teleport.startTimer"));
		Assert.InRange(Logged("Debug.Log(EnemyController.life)"), 90, 99.5f);
	}

	/// <summary>The number that the tap logged.</summary>
	float Logged(string tap)
	{
		return float.Parse(log[log.IndexOf("[host] tap " + tap) + 1], System.Globalization.CultureInfo.InvariantCulture);
	}

	[Fact]
	public void AVelcroTrapWalkedIntoGoesOffOnceAndTakesItsPower()
	{
		// Two metres ahead: the first of the hero's ten solid capsules to touch it sets it off.
		Victim(("Velcro", new Vector3(0, 0, -1.5f), 0));
		Raid();
		Device.axes["Vertical"] = 1;
		Engine.Run(1);
		Device.axes.Clear();
		Engine.Run(1);
		Assert.Equal(PlayerController.instance.liveStart - 20, PlayerController.instance.live);
		Assert.False(Engine.Find<Velcro>().enabled);
	}

	[Fact]
	public void ATurretBehindTheHeroShootsHimDeadOnce()
	{
		// Behind him when he stands at the partition, its generator east of his aim line.
		Victim(("Generator", new Vector3(3, 0, -2), 0), ("Turret", new Vector3(0.5f, 0, -4.5f), 0));
		Raid();
		Device.axes["Vertical"] = 1;
		Engine.Run(2);
		Device.axes.Clear();
		Until(() => !PlayerController.instance.enabled, 120, "the hero dead");
		Engine.Run(5);
		Assert.Single(log, l => l == "Dead player");
	}

	[Fact]
	public void TheHerosGunShootsPastHisOwnDrone()
	{
		// The drone hovers half a metre ahead of him, in his aim line at the guard.
		gun = null;
		Victim(("Enemy", new Vector3(0, 0, -1.5f), 0));
		Raid("Item10");
		Until(() => !GameControllInLevel.instance.enemyController.Single().enabled, 20, "the guard shot dead");
	}

	[Fact]
	public void TimedBombsCountDownThenTheLaserBombHurtsTheGuardAhead()
	{
		gun = null;
		Victim(("Enemy", new Vector3(0, 0, -1.5f), 0));
		Raid(gunMode: false);
		InventaryControll.SetCell("InventaryPlayer_", 0, "Item22", 1, true);
		EnemyController guard = GameControllInLevel.instance.enemyController.Single();
		TimerLaser laser = SetDown<TimerLaser>(6);
		Engine.Run(3.5f);
		Assert.False(Field<Animator>(laser, "_anim").enabled);
		Until(() => Field<Animator>(laser, "_anim").enabled, 1, "the countdown over");
		// The events of its animation: the beams on, then the dissolve.
		laser.Fire(true);
		Engine.Run(0.5f);
		Assert.True(guard.life < guard.startLife);
		laser.End();
		Until(() => laser == null, 3, "the laser bomb gone");
		Assert.Equal("", InventaryControll.GetCellName("InventaryPlayer_", 0));
	}

	[Fact]
	public void ASoundBombSendsTheGuardsInItsRingToSearchItsSpotAndNotThoseBeyond()
	{
		// Set down in the south-west corner: one guard 6 m off behind the partition (a guard that
		// sees the spot only turns to it), the other in the far corner, beyond the ring's 10 m (the
		// upgrade's first level).
		gun = null;
		Victim(("Enemy", new Vector3(-3, 0, 1.5f), 0), ("Enemy", new Vector3(4.5f, 0, 4.5f), 0));
		Raid();
		InventaryControll.SetCell("InventaryPlayer_", 1, "Item21", 1, true);
		EnemyController near = GameControllInLevel.instance.enemyController.Single(e => e.transform.position.x < 0);
		EnemyController far = GameControllInLevel.instance.enemyController.Single(e => e != near);
		Walk(new Vector3(0, 0, -0.45f));
		Walk(new Vector3(-4.3f, 0, -0.45f));
		Walk(new Vector3(-4.3f, 0, -4.3f));
		LevelMenu.instance.SetGun();
		TimerBomb sound = SetDown<TimerBomb>(5);
		Vector3 spot = sound.transform.position;
		Until(() => Field<Animator>(sound, "_anim").enabled, 5, "the countdown over");
		sound.Fire();
		Until(() => Field<bool>(near.ai, "soundFind"), 5, "the near guard searching");
		float before = Vector3.Distance(near.transform.position, spot);
		Engine.Run(1);
		Assert.True(Vector3.Distance(near.transform.position, spot) < before - 1);
		Assert.False(Field<bool>(far.ai, "soundFind"));
		Assert.Equal(10, Field<float>(sound, "radius"));
	}

	/// <summary>Sets a timed bomb down at the hero's feet with the item panel's button of its type
	/// and the place button (pressed, then released).</summary>
	static T SetDown<T>(int type) where T : Component
	{
		MenuTypeItem.instance.Click(type - 1);
		LevelMenu.instance.ThrowSetTarget();
		LevelMenu.instance.Throw();
		return Engine.Find<T>();
	}

	/// <summary>The gun the rival gives its guards (none: unarmed).</summary>
	string gun = "Item24";

	/// <summary>What the rival's guards do on alarm (1: hold the post).</summary>
	int alarmCommand = 1;

	/// <summary>A rival that placed these objects as its editor does (a guard with the gun given).</summary>
	void Victim(params (string prefab, Vector3 at, float heading)[] objs)
	{
		Rival("2000", () =>
		{
			foreach ((string prefab, Vector3 at, float heading) in objs)
				Place(prefab, at, heading, n =>
				{
					if (prefab == "Enemy" && gun != null) BaseInventary.SetInventary("InventaryEnemy_" + n + "_Gun_0", gun, 1);
					// Its commands, as the editor sets them: on alarm the one given, after losing sight
					// hold the post.
					BaseSave.SetInt("EnemyCommandAlarm_" + n, alarmCommand);
					BaseSave.SetInt("EnemyCommandSee_" + n, 1);
				});
		});
	}

	/// <summary>The raider, with a gun (and the drone and its gun given), attacks the rival up to the
	/// loaded level; in gun mode the hero stands in the open.</summary>
	void Raid(string drone = null, string droneGun = null, bool gunMode = true)
	{
		Raider("1000");
		if (drone != null) Drone(drone, droneGun);
		Attack();
		if (gunMode) LevelMenu.instance.SetGun();
	}

	/// <summary>The drone (and its gun) in the hero's drone slot.</summary>
	static void Drone(string drone, string droneGun)
	{
		InventaryControll.SetCell("InventaryPlayer_", 4, drone, 150, true);
		InventaryControll.SetParam("InventaryPlayer_", 4, new List<float> { 0, 0, 0, 0, 7 }, true);
		PlayerSave.SetFloat("BombDroneCustom7", 3);
		if (droneGun != null) InventaryControll.SetCell("InventaryDrone_7_Gun_", 0, droneGun, 1, true);
	}

	/// <summary>Throws a combat grenade at the spot: aimed with a tap on the floor, thrown, let go by
	/// the throw's animation, until it has gone off.</summary>
	void Throw(Vector3 spot)
	{
		LevelMenu.instance.ThrowOpen(2);
		Engine.Run(0.5f);
		Device.mousePosition = Camera.main.WorldToScreenPoint(spot);
		Device.mouseDown[0] = true;
		Engine.Run(0.5f);
		LevelMenu.instance.Throw();
		PlayerController.instance.ThrowEvent();
		Until(() => !Flying(), 5, "the grenade gone off");
	}

	static bool Flying()
	{
		return Engine.Objects().Any(g => g.name.StartsWith("Grenade_"));
	}
}
