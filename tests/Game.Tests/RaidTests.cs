// Raids: a rival found and attacked from the menu, its base (the blob the rival's own game
// uploaded) loaded as the level, the hero, loot, the exit, the results and their upload, the
// alarm, revenge and watching a base.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Plays raids end to end, from picking a rival in the menu through the level built from that
/// rival's base to the uploaded results. Victim seeds a rival's base with guards at given points
/// and headings, and Raider enters the menu as the attacking player. Attack, Walk, Device.axes,
/// Joystik and Finger then drive the hero, while level singletons such as LevelMenu, LevelUI and
/// GameControllInLevel are read for the outcome. Server records are read under a lock on
/// server.State, as in the menu tests. RaidTaps replays the same raid as a list of call@condition
/// strings through Taps.Run, and those runs are checked only by their result upload.
/// </summary>
public class RaidTests : RaidTest
{
	[Fact]
	public void AnAttackSpendsEnergyAndLoadsTheRivalsBaseAsTheLevel()
	{
		// One guard stands at (3, 0, 3) facing heading 0; player 1000 attacks.
		Victim("2000", (new Vector3(3, 0, 3), 0));
		Raider("1000");
		FindEnemy.instance.Open();
		Engine.Run(1);
		Assert.Equal("Rival 2000", Field<UnityEngine.UI.Text[]>(FindEnemy.instance, "_text")[0].text);
		// One second lets the rival list load; the first entry shows the rival's name and "1" in
		// its first about field.
		Assert.Equal("1", Field<UnityEngine.UI.Text[]>(FindEnemy.instance, "aboutText")[0].text);
		Attack();
		// An attack costs 3 of the 20 energy points.
		Assert.Equal(20 - 3, PlayerSave.GetInt("Energy"));
		Assert.Equal("2000", ProfileBase.idEnemy);
		Assert.Equal("Scene_1", Engine.ActiveScene);
		Assert.True(LevelMenu.instance.gameObject.activeInHierarchy);
		// The guard stands where the rival's base placed it.
		Assert.Equal(new Vector3(3, 0, 3), GameControllInLevel.instance.enemyController.Single().transform.position);
		// The hero starts at the teleport, (0, 0.05, -3.5), and the camera follows him.
		Assert.Equal(new Vector3(0, 0.05f, -3.5f), PlayerController.instance.transform.position);
		Assert.Equal(PlayerController.instance.transform, FallowCamera.instance.target);
	}

	[Fact]
	public void AnAttackWithoutEnoughEnergyIsRefusedWithTheEnergyPanel()
	{
		Victim("2000");
		Raider("1000");
		// Two points is below the 3 an attack costs.
		PlayerSave.SetInt("Energy", 2);
		FindEnemy.instance.Open();
		Engine.Run(1);
		FindEnemy.instance.Attack();
		Engine.Run(3);
		Assert.True(Field<GameObject>(FindEnemy.instance, "panelEnergy").activeSelf);
		Assert.True(Field<GameObject>(Energy.instance, "panel").activeSelf);
		Assert.Equal(2, PlayerSave.GetInt("Energy"));
		Assert.Equal(ControlGame.TypeGame.Menu, ControlGame._typeGame);
		// No server time is requested, so the refusal comes before any time lookup.
		Assert.Equal(0, Requests("/Replica/ServerTime/getUTC.php"));
	}

	[Fact]
	public void PagingTheRivalsCostsCryptoAndWithoutItOpensTheCryptoShop()
	{
		Victim("2000");
		Victim("3000");
		// 200 crypto covers one paged step and not two.
		lock (server.State) server.State.Player("1000").Values["Crypto"] = "200";
		Raider("1000");
		FindEnemy.instance.Open();
		Engine.Run(1);
		UnityEngine.UI.Text name = Field<UnityEngine.UI.Text[]>(FindEnemy.instance, "_text")[0];
		string first = name.text;
		FindEnemy.instance.Next();
		// Next costs 150, which leaves 50.
		Assert.Equal(50, EncriptValue.GetInt("Crypto"));
		Assert.NotEqual(first, name.text);
		FindEnemy.instance.Back();
		Assert.Equal(50, EncriptValue.GetInt("Crypto"));
		Assert.NotEqual(first, name.text);
		// With only 50 left, Back takes nothing and stays on the second rival; it opens the crypto
		// shop instead.
		Assert.True(Field<GameObject>(UIMenu.instance, "cryptoShopPanel").activeSelf);
	}

	[Fact]
	public void AShieldedRivalIsNotOfferedUntilTheShieldEnds()
	{
		Victim("2000");
		Victim("3000");
		Raider("1000");
		// The shield that the end of a raid gives its victim (LevelMenu.Next).
		Shield.instance.SetShiled(Improvement.jd2["ShieldAfterAttack"].ToString(), "2000");
		// The test waits until the shield's timer request has reached the server.
		Until(() => Requests("/Replica/Timer/setTimer.php") == 1, 10, "shield set");
		MenuAgain();
		FindEnemy.instance.Open();
		Engine.Run(1);
		Assert.Equal("Rival 3000", Field<UnityEngine.UI.Text[]>(FindEnemy.instance, "_text")[0].text);
		// While the shield lasts, rival 2000 is left out of the list, so only rival 3000 is
		// offered.
		Assert.Equal(1, Field<LitJson.JsonData>(FindEnemy.instance, "listEnemy").Count);
		// Moving the server clock on by 241 minutes is enough for the shield to end, so rival 2000
		// comes first again.
		lock (server.State) server.State.Clock += 241 * 60;
		MenuAgain();
		FindEnemy.instance.Open();
		Engine.Run(1);
		Assert.Equal("Rival 2000", Field<UnityEngine.UI.Text[]>(FindEnemy.instance, "_text")[0].text);
	}

	[Fact]
	public void TheGlobeSpinsDownAndDropsTheTargetButtonsFacingTheCamera()
	{
		Victim("2000");
		Raider("1000");
		WorldRotation.instance.Open();
		Engine.Run(1);
		WorldRotation.instance.Stop();
		// Stop slows the globe down; six seconds let it come to rest and place its buttons.
		Engine.Run(6);
		List<GameObject> buttons = Field<List<GameObject>>(WorldRotation.instance, "buttons");
		Assert.Equal(5, buttons.Count(b => b.activeSelf));
		Transform sphere = Field<Transform>(WorldRotation.instance, "sphere");
		Camera camera = Field<Camera>(WorldRotation.instance, "_camera");
		foreach (GameObject b in buttons)
		{
			Assert.Equal(sphere, b.transform.parent);
			// Every button stays parented to the sphere and faces the camera to within one degree.
			Assert.True(Vector3.Angle(b.transform.forward, camera.transform.position - b.transform.position) < 1);
		}
	}

	[Fact]
	public void ARaidLootsAContainerLeavesByTheTeleportAndBanksAndSendsTheResult()
	{
		Victim("2000");
		Raider("1000");
		int crypto = EncriptValue.GetInt("Crypto");
		Attack(true);
		LevelMenu.instance.SetGun();
		Walk(new Vector3(-1.5f, 0, -2.5f));
		// The PC container's ItemFind holds the crypto this search finds.
		ItemFind pc = GameObject.Find("PC").GetComponent<ItemFind>();
		int found = pc.crypto;
		Last<ButtonItem>().Click();
		// The click moves the find into the level's CryptoLevelPC; it reaches Crypto only when the
		// raid is banked.
		Assert.Equal(found, EncriptValue.GetInt("CryptoLevelPC"));
		Walk(new Vector3(3.5f, 0, -2.5f));
		ItemFind wardrobe = GameObject.Find("Wardrobe").GetComponent<ItemFind>();
		string item = wardrobe.nameItem;
		Last<ButtonItem>().Click();
		Engine.Run(0.5f);
		Inventary panel = LevelUI.instance.panelItemEnemy.GetComponent<Inventary>();
		Assert.True(panel.gameObject.activeSelf);
		Assert.DoesNotContain(log, l => l.StartsWith("Not key language"));
		InventaryItem loot = panel.cellsBox.cells[0].cell.GetComponentInChildren<InventaryItem>();
		// The wardrobe's item appears in the first cell of the enemy-item panel's box.
		Assert.Equal(item, loot.name);
		int free = InventaryControll.FreeCellNumber("InventaryPlayer_");
		Finger.Drop(loot.transform.parent, panel.cells.cells[free].cell);
		// Dropping the item on the player's first free cell stores it in the inventory under that
		// cell number.
		Assert.Equal(item, InventaryControll.GetCellName("InventaryPlayer_", free));
		LevelMenu.instance.ItemEnemy(false);
		Walk(new Vector3(0, 0, -2.6f));
		// Standing back on the teleport at (0, 0, -2.6) shows the finish button; its click ends
		// the raid.
		Last<UnityEngine.UI.Button>("ButtonFinish(Clone)").onClick.Invoke();
		Engine.Run(1);
		Assert.True(LevelUI.instance.panelFinish.activeSelf);
		// Finishing shows the results panel and turns the hero off.
		Assert.False(PlayerController.instance.gameObject.activeSelf);
		// The wardrobe's find scores; the results count it up once their intro ends, and a watched
		// video doubles it.
		Assert.Equal(100, ScoreLevel.instance.totalScore);
		// The count-up starts only after the results' intro has ended.
		Find<FinishAnimationEvent>().TotalScoreFinish();
		ScoreLevel.instance.WatchVideo();
		Engine.Run(6);
		// The 100 points are doubled by the video to 200.
		Assert.Equal("200", Field<UnityEngine.UI.Text>(ScoreLevel.instance, "totalScoreText").text);
		int score = PlayerSave.GetInt("LvlPlayerScore");
		LevelMenu.instance.Next();
		// Next adds the doubled 200 to the player's level score.
		Assert.Equal(score + 200, PlayerSave.GetInt("LvlPlayerScore"));
		// Only now is the PC's find added to Crypto.
		Assert.Equal(crypto + found, EncriptValue.GetInt("Crypto"));
		// The results are uploaded on the way back to the menu, so the test waits until the menu
		// has loaded and saved.
		Until(() => ControlGame._typeGame == ControlGame.TypeGame.Menu && ControlGame.instance != null && !ControlGame.instance.waitLoadSave, 30, "back in the menu");
		GameServer.Request sent;
		lock (server.State) sent = server.State.Received.Last(r => r.Path == "/Replica/Attack/setAfterHacking_new.php");
		// The upload names the victim as idPlayer and the raider as Enemy, carries the raider's
		// new crypto total, and reports See "0" because the hero was not seen.
		Assert.Equal(("2000", "1000", (crypto + found).ToString(), "0"), (sent["idPlayer"], sent["Enemy"], sent["MyCrypto"], sent["See"]));
		// The victim's list of attacks gains one entry that names the raider.
		lock (server.State) Assert.Equal("1000", server.State.Player("2000").Attacks.Single()["id"]);
	}

	[Fact]
	public void BeingSeenRaisesTheAlarmToTheOtherGuards()
	{
		// The near guard at (0, 0, -1) faces heading 180, toward the teleport; the far guard at
		// (3, 0, 3) faces away.
		Victim("2000", (new Vector3(0, 0, -1), 180), (new Vector3(3, 0, 3), 0));
		Raider("1000");
		Attack();
		// The two guards are told apart by their side of z 0.
		EnemyController near = GameControllInLevel.instance.enemyController.Single(e => e.transform.position.z < 0);
		EnemyController far = GameControllInLevel.instance.enemyController.Single(e => e != near);
		// In gun mode the hero stands in the open (its body collider stays on while it stands still).
		LevelMenu.instance.SetGun();
		Until(() => near.ai.alarm, 10, "the guard in front raises the alarm");
		// The far guard is alarmed too, although it never saw the hero.
		Assert.True(far.ai.alarm);
		// The level's see counter and the found panel both record the sighting.
		Assert.True(GameControllInLevel.instance.see > 0);
		Assert.True(Field<GameObject>(LevelUI.instance, "panelFound").activeSelf);
	}

	[Fact]
	public void RevengeAttacksTheRaiderFromTheListOfAttacks()
	{
		Victim("1000");
		lock (server.State)
			server.State.Player("2000").Attacks.Add(new Dictionary<string, string> { ["id"] = "1000", ["name"] = "Rival 1000", ["name_alliance"] = "", ["info"] = "0", ["crypto"] = "5", ["status"] = "1", ["attack"] = "0" });
		Raider("2000");
		ListAttack.instance.Open();
		Engine.Run(1);
		// Revenge opens the rival browser on the raider from the list, skipping the normal search.
		Find<PanelAttack>().Revenge();
		Engine.Run(1);
		Assert.Equal("Rival 1000", Field<UnityEngine.UI.Text[]>(FindEnemy.instance, "_text")[0].text);
		FindEnemy.instance.Attack();
		Until(() => Level(), 60, "level loaded");
		Assert.Equal("1000", ProfileBase.idEnemy);
		// The level knows it was entered from the list of attacks.
		Assert.True(GameControllInLevel.afterListAttack);
		// The entry's "attack" becomes "1" once the revenge has been made.
		lock (server.State) Assert.Equal("1", server.State.Player("2000").Attacks.Single()["attack"]);
	}

	[Fact]
	public void WatchingABaseShowsItWithoutAHeroAndCloseReturnsToTheMenu()
	{
		Victim("2000", (new Vector3(3, 0, 3), 0));
		Raider("1000");
		ProfileBase.idWatchBase = "2000";
		ControlGame._typeGame = ControlGame.TypeGame.WatchBase;
		// Watch mode, the watched base and the target scene are set by hand, then the load scene
		// is started to carry them over.
		LoadScene.nameLoad = "Scene_1";
		UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("load");
		Until(() => Engine.ActiveScene == "load", 5, "loading");
		Until(() => Engine.ActiveScene == "Scene_1" && ControlGame.instance != null && !ControlGame.instance.waitLoadSave, 60, "base shown");
		Assert.True(WatchBase.instance.gameObject.activeSelf);
		Assert.False(LevelMenu.instance.gameObject.activeInHierarchy);
		// In watch mode no hero is spawned and the raid HUD stays hidden; only the base's single
		// guard is loaded.
		Assert.Null(PlayerController.instance);
		Assert.Single(ControlGame.instance.enemyController);
		WatchBase.instance.Close();
		Until(() => Engine.ActiveScene == "load", 5, "leaving");
		Until(() => ControlGame._typeGame == ControlGame.TypeGame.Menu && ControlGame.instance != null && !ControlGame.instance.waitLoadSave, 60, "menu again");
		// Back in the menu, the watched base's guards are gone.
		Assert.Empty(ControlGame.instance.enemyController);
		Assert.True(ControlGame.menu.activeSelf);
	}

	[Fact]
	public void TheHeroTurnsAndWalksWithTheStickAndTheCameraFollows()
	{
		Victim("2000");
		Raider("1000");
		Attack();
		// From the west end of the way south of the containers, clear to the east wall (walked in
		// gun mode).
		LevelMenu.instance.SetGun();
		Walk(new Vector3(-3, 0, -2.5f));
		LevelMenu.instance.SetGun();
		// A finger on the stick, half its width to the right of its centre: full speed east.
		Joystik.instance.OnPointerDown(new PointerEventData(null) { position = new Vector2(50, 0) });
		Engine.Run(1);
		// After one second the hero faces east to within five degrees, at full animation speed.
		Assert.True(Vector3.Angle(Vector3.right, PlayerController.instance.transform.forward) < 5);
		Assert.Equal(1, PlayerAnimator.instance._animator.GetFloat("Speed"));
		LevelMenu.instance.SetGun();
		Vector3 from = PlayerController.instance.transform.position;
		Engine.Run(1);
		// One more second at full speed carries the hero about 4 metres east.
		Assert.InRange(PlayerController.instance.transform.position.x - from.x, 3.9f, 4.1f);
		// Walking has drawn the walk gauge below full.
		Assert.True(LevelUI.instance.filledWalk.fillAmount < 1);
		// The camera has followed the hero more than 3 metres east.
		Assert.True(FallowCamera.instance.transform.position.x > from.x + 3);
		Joystik.instance.OnPointerUp(new PointerEventData(null));
		Engine.Run(0.5f);
		// Lifting the finger returns the stick's input to zero.
		Assert.Equal(Vector3.zero, Joystik.InputJoystik());
	}

	[Fact]
	public void TheHeroStopsAtThePartitionAndStillEntersTheWardrobesTrigger()
	{
		Victim("2000");
		Raider("1000");
		Attack();
		LevelMenu.instance.SetGun();
		// North from the teleport into the partition, whose south face is at z -0.1: the hero's
		// body, 0.3 m round, stops against it.
		Device.axes["Vertical"] = 1;
		Engine.Run(2);
		// -0.1 minus the 0.3 body gives -0.4, checked to two decimals.
		Assert.Equal(-0.4f, PlayerController.instance.transform.position.z, 2);
		// Along it east, in front of the wardrobe, within its trigger.
		Walk(new Vector3(3.5f, 0, -0.4f));
		// Only the wardrobe's item button is listed, so the hero is inside its trigger and no
		// other.
		Assert.Equal("Wardrobe", Field<List<GameObject>>(CanvasFallow.instance, "listItemButton").Single().GetComponent<ButtonItem>().itemFind.name);
	}

	[Fact]
	public void TheGunFiresAtAGuardUnderItsAimLine()
	{
		// The guard at (0, 0, -1) faces heading 0, away from the teleport.
		Victim("2000", (new Vector3(0, 0, -1), 0));
		Raider("1000");
		Attack();
		TargetForGun guard = GameControllInLevel.instance.targetForGun.Single();
		LevelMenu.instance.SetGun();
		// Within three seconds the guard is marked as aimed at.
		Until(() => Field<GameObject>(guard, "select").activeSelf, 3, "the guard is aimed at");
		// The reload gauge below full shows that a shot was fired.
		Assert.True(Field<UnityEngine.UI.Image>(LevelUI.instance, "imgReload").fillAmount < 1);
	}

	[Fact]
	public void ADragAcrossTheScreenTurnsTheHeroToShootAGuardToTheEast()
	{
		// The guard stands 2 metres east of the hero's start, on the same z line.
		Victim("2000", (new Vector3(2, 0, -3.5f), 0));
		Raider("1000");
		Attack();
		EnemyController guard = GameControllInLevel.instance.enemyController.Single();
		LevelMenu.instance.SetGun();
		Engine.Run(1);
		// 561 pixels at the first start's sensitivity (5) turn the view 93.5 degrees.
		Finger.Drag(new Vector3(-4.5f, 0, -3.5f), new Vector3(4.5f, 0, -3.5f));
		// The camera's yaw is checked to zero decimals.
		Assert.Equal(93.5f, Camera.main.transform.eulerAngles.y, 0);
		// Once facing east, the gun hits the guard.
		Until(() => guard.life < guard.startLife, 3, "the guard shot");
		Engine.Run(1);
		// The hero's body turns to the same yaw as the camera.
		Assert.Equal(93.5f, PlayerController.instance.transform.eulerAngles.y, 0);
	}

	[Fact]
	public void AShadowZoneHidesTheHeroAtItsCentreAndNotOutsideIt()
	{
		Victim("2000");
		Raider("1000");
		Attack();
		// Within the first start's ShadowDistance (2 m) of a zone's centre counts as hidden.
		LevelMenu.instance.SetGun();
		Walk(new Vector3(0, 0, -2.6f));
		Walk(new Vector3(-3.5f, 0, -2.6f));
		Walk(new Vector3(-3.5f, 0, -1.5f));
		// The hero reaches the zone's centre by way of the corridor, so the walls do not block
		// him.
		Assert.True(PlayerController.instance.shadow);
		Walk(new Vector3(-3.5f, 0, -2.6f));
		Walk(new Vector3(0, 0, -2.6f));
		// Back at the teleport, more than 2 metres from the zone, the hero is no longer hidden.
		Assert.False(PlayerController.instance.shadow);
	}

	[Fact]
	public void TheHudPausesHealsSendsAComplaintShowsTheMapAndRestarts()
	{
		Victim("2000");
		Raider("1000");
		// Two of Item19 in the player's first cell are the first-aid kits that the HUD counts.
		InventaryControll.SetCell("InventaryPlayer_", 0, "Item19", 2, true);
		Attack();
		LevelMenu.instance.Pause(true);
		// Pause(true) stops time by setting timeScale to 0.
		Assert.Equal(0, Time.timeScale);
		LevelMenu.instance.Pause(false);
		PlayerController.instance.PlayerLive(70);
		LevelMenu.instance.UseFirstAidKit();
		// After PlayerLive(70) and one kit, live is liveStart minus 20, and one kit is left.
		Assert.Equal(PlayerController.instance.liveStart - 20, PlayerController.instance.live);
		Assert.Equal("1", LevelUI.instance.numberFirstAidKit.text);
		LevelMenu.instance.Complaint();
		LevelUI.instance._input.text = "Unfair base";
		LevelMenu.instance.SendComplaint();
		// The complaint panel closes once the complaint has been sent.
		Until(() => !Field<GameObject>(LevelUI.instance, "panelComplaint").activeSelf, 10, "complaint sent");
		LevelMenu.instance.OpenMap();
		Assert.True(MenuTypeItem.instance.transform.Find("PanelMap").gameObject.activeSelf);
		LevelMenu.instance.Restart();
		Until(() => Engine.ActiveScene == "load", 10, "restarting");
		Until(() => Level(), 60, "level loaded again");
		Assert.Equal(1, GameControllInLevel.numRestart);
		// Restart loads the same rival's base again and counts one restart.
		Assert.Equal("2000", ProfileBase.idEnemy);
	}

	/// <summary>The start program's taps of a raid (README.md): the rival browser and Attack, the
	/// stick to the wardrobe, its button, the stick back to the teleport, its finish button, the
	/// results' intro and Next.</summary>
	public static readonly string[] RaidTaps =
	{
		"FindEnemy.Open@ProfilePlayer.allData", "FindEnemy.Attack@FindEnemy.isActiveAndEnabled", "LevelMenu.SetGun@Teleport.startTimer",
		"Device.axes.set_Item('Horizontal',0.87)@PlayerController.instance.haveGun", "Device.axes.set_Item('Vertical',0.5)@PlayerController.instance.haveGun",
		"Device.axes.Clear()@ButtonItem.isActiveAndEnabled", "ButtonItem.Click@ButtonItem.isActiveAndEnabled",
		"LevelMenu.ItemEnemy(false)@LevelUI.instance.panelItemEnemy.activeSelf",
		"Device.axes.set_Item('Horizontal',-0.87)@ButtonItem.isActiveAndEnabled", "Device.axes.set_Item('Vertical',-0.5)@ButtonItem.isActiveAndEnabled",
		"Device.axes.Clear()@CanvasFallow.finishButton.activeSelf", "Teleport.Finish@CanvasFallow.finishButton.activeSelf",
		"FinishAnimationEvent.TotalScoreFinish@LevelUI.instance.panelFinish.activeSelf", "LevelMenu.Next@LevelUI.instance.panelFinish.activeSelf",
	};

	[Fact]
	public void TheStartProgramsRaidTapsRunFromTheMenuToTheResults()
	{
		Victim("2000");
		Raider("1000");
		Taps.Run(RaidTaps, 200);
		// The taps reach the results, and the results are uploaded exactly once.
		Assert.Equal(1, Requests("/Replica/Attack/setAfterHacking_new.php"));
		Until(() => ControlGame._typeGame == ControlGame.TypeGame.Menu && ControlGame.instance != null && !ControlGame.instance.waitLoadSave, 60, "back in the menu");
	}

	[Fact]
	public void APausedRaidStillEndsAndTheLootIsDraggedToTheInventory()
	{
		Victim("2000");
		Raider("1000");
		List<string> taps = RaidTaps.ToList();
		// The pause and resume go in at index 3, right after SetGun and before the stick moves.
		taps.InsertRange(3, new[] { "LevelMenu.Pause(true)@PlayerController.instance.haveGun", "LevelMenu.Pause(false)" });
		// The drop goes in just before the loot panel is closed, moving the box's first cell to
		// the player's first cell.
		taps.Insert(taps.IndexOf("LevelMenu.ItemEnemy(false)@LevelUI.instance.panelItemEnemy.activeSelf"),
			"Finger.Drop(Inventary[panelItemEnemy].cellsBox.cells[0].cell,Inventary[panelItemEnemy].cells.cells[0].cell)@LevelUI.instance.panelItemEnemy.activeSelf");
		Taps.Run(taps, 200);
		Assert.Equal(1, Requests("/Replica/Attack/setAfterHacking_new.php"));
		// The dragged loot sits in the player's first inventory cell.
		Assert.StartsWith("Item", InventaryControll.GetCellName("InventaryPlayer_", 0));
	}

	/// <summary>A rival with a guard at each given point and heading.</summary>
	void Victim(string id, params (Vector3 at, float heading)[] guards)
	{
		// Each guard is placed in the rival's base with its position and heading; with no guards
		// given, the base has none.
		Rival(id, () =>
		{
			foreach ((Vector3 at, float heading) in guards)
				Place("Enemy", at, heading);
		});
	}

	static T Last<T>(string name = null) where T : Component
	{
		// Gathers every T on the active objects, limited to those whose name matches exactly when
		// a name is given, and returns the last one in Engine.Objects order; LINQ's Last throws
		// when none is found.
		return Engine.Objects().Where(g => g.activeInHierarchy && (name == null || g.name == name)).SelectMany(g => g.GetComponents<T>()).Last();
	}
}
