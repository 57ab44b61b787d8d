// The base editor (ChangeBase mode of the main scene), the warehouse, guard routes, graffiti,
// the room plan, the camera and touch, the base save with its cloud copy, the player save's
// cloud copy, and the inventory with its unit panels.
using System.Linq;
using BaseSaveSystem;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class EditorTests : GameTest
{
	[Fact]
	public void TheEditorSelectsMovesTurnsAndSavesAnObject()
	{
		Editor();
		Transform lab = Obj("Laboratory");
		Finger.Tap(lab.position + Vector3.up);
		// A tap one metre above an object's position selects it.
		Assert.Equal(lab, PositionObject.instance.obj);
		PositionObject.instance.SelectType(true);
		Vector3 to = new Vector3(-3, 0, -1.5f);
		Finger.Drag(lab.position + Vector3.up, to);
		// The drag is allowed 0.3 m of slack.
		Assert.True(Vector3.Distance(lab.position, to) < 0.3f, "moved to " + lab.position);
		Finger.Twist();
		Assert.NotEqual(0, Mathf.Round(lab.eulerAngles.y));
		PositionObject.instance.CloseType(PositionObject.instance.panelSelect.GetComponent<AnimationMenu>());
		// Closing the move choice marks the layout as changed, which the save below needs.
		Assert.True(PositionObject.instance.changed);
		PositionObject.instance.OpenPanel(true);
		PositionObject.instance.Save();
		Until(() => ControlGame._typeGame == ControlGame.TypeGame.Menu, 10, "editor closed after the save");
		Assert.Equal(lab.position, BaseSave.GetPosition("Laboratory3pos"));
		Assert.Equal(lab.eulerAngles.y, BaseSave.GetPosition("Laboratory3rot").y, 2);
		// Exactly one base upload since the menu was entered, counted against uploads.
		Assert.Equal(1, Requests("/Replica/Saves/setBaseNew.php") - uploads);

		MainMenu.instance.ChangeBase();
		PositionObject.instance.TestBase();
		// Test mode reloads the scene from the save, so the lab's position there checks what was
		// stored.
		Until(() => Engine.ActiveScene == "Scene_1" && ControlGame._typeGame == ControlGame.TypeGame.TestBase && ControlGame.instance != null && !ControlGame.instance.waitLoadSave, 60, "base under test");
		Assert.Equal(BaseSave.GetPosition("Laboratory3pos"), Obj("Laboratory").position);
	}

	[Fact]
	public void TheWarehousePlacesAStoredTurretTakesItBackAndSellsIt()
	{
		Menu();
		BlackMarcket.instance.BuyItemForDebug("Turret");
		// The new turret's id is in warehouse slot 0 right after the buy.
		string id = PlayerSave.GetString("IdFurniture_0");
		MainMenu.instance.ChangeBase();
		Vector3 spot = new Vector3(2, 0, -1.5f);
		Finger.Look(spot);
		ButCreateFurniture button = Warehouse();
		button.Use();
		Engine.Run(1);
		Assert.NotNull(CreateFurniture.instance.ImgGhost());
		CreateFurniture.instance.Install();
		Engine.Run(1);
		Transform turret = Obj("Turret");
		Assert.Equal(id, turret.GetComponent<ObjBase>().id);
		Assert.True(Vector3.Distance(spot, turret.position) < 0.5f, "placed at " + turret.position);
		Assert.Equal(1, BaseSave.GetInt("Turret" + id + "inScene"));
		// Installing empties the warehouse slot.
		Assert.Equal("", PlayerSave.GetString("IdFurniture_0"));

		Finger.Tap(turret.position + Vector3.up);
		CreateFurniture.instance.Take();
		Engine.Run(1);
		// Taking the turret back returns the same id to slot 0 and clears its inScene flag.
		Assert.Equal(id, PlayerSave.GetString("IdFurniture_0"));
		Assert.Equal(0, BaseSave.GetInt("Turret" + id + "inScene"));
		Assert.DoesNotContain(BaseSaveControl.instance.objsBase, o => o != null && o.name == "Turret");

		button = Warehouse();
		// A press held for 1.5 s before release, rather than Use, leads to the sale offer.
		button.OnPointerDown(null);
		Engine.Run(1.5f);
		button.OnPointerUp(null);
		int crypto = EncriptValue.GetInt("Crypto");
		int saves = Requests("/Replica/Saves/setSave.php");
		CreateFurniture.instance.YesSale();
		// The sale pays 1500 Crypto; e.g. 1000 before gives 2500 after.
		Until(() => EncriptValue.GetInt("Crypto") == crypto + 1500, 10, "sale paid");
		Engine.Run(1);
		Assert.Equal("", PlayerSave.GetString("IdFurniture_0"));
		// A sold id has no prefab name left.
		Assert.Equal("", BaseSaveControl.GetNamePrefab(id));
		Assert.True(Requests("/Replica/Saves/setSave.php") > saves);
	}

	[Fact]
	public void APlacedAndSavedTurretComesBackAfterAReloadAndADownload()
	{
		Editor();
		Transform turret = Place("Turret", new Vector3(2, 0, -1.5f));
		string id = turret.GetComponent<ObjBase>().id;
		Vector3 at = turret.position;
		SaveEditor();
		Assert.Equal("Turret", BaseSaveControl.GetNamePrefab(id));
		Assert.Equal(at, BaseSave.GetPosition("Turret" + id + "pos"));

		// Rebuilds the base from the local save alone.
		BaseSaveControl.Load();
		Engine.Run(1);
		Assert.Equal(at, Obj("Turret").position);

		// The restart and reload make the turret come back through a fresh boot rather than the
		// live scene.
		Restart();
		PlayerSave.Load();
		Boot();
		Until(() => ControlGame.instance != null && !ControlGame.instance.waitLoadSave, 120, "menu entered again");
		Engine.Run(1);
		Assert.Equal(at, Obj("Turret").position);
		Assert.Equal(id, Obj("Turret").GetComponent<ObjBase>().id);
	}

	[Fact]
	public void DiscardingTheEditsRebuildsTheBaseFromTheServerCopy()
	{
		Editor();
		Transform lab = Obj("Laboratory");
		Vector3 saved = lab.position;
		Move(lab, new Vector3(-3, 0, -1.5f));
		// Close leaves the editor open in ChangeBase mode.
		PositionObject.instance.Close();
		Assert.Equal(ControlGame.TypeGame.ChangeBase, ControlGame._typeGame);
		// Save, with no OpenPanel(true) before it, closes the editor with the lab back at its
		// saved spot and sends no upload.
		PositionObject.instance.Save();
		Until(() => ControlGame._typeGame == ControlGame.TypeGame.Menu, 10, "editor closed after the discard");
		Assert.Equal(saved, Obj("Laboratory").position);
		Assert.Equal(saved, BaseSave.GetPosition("Laboratory3pos"));
		Assert.Equal(uploads, Requests("/Replica/Saves/setBaseNew.php"));
	}

	[Fact]
	public void AThirdGunInARoomOfTwoIsRefused()
	{
		Editor();
		Place("Turret", new Vector3(2, 0, -1.5f));
		Place("Turret", new Vector3(-1, 0, -1.5f));
		// Two turrets in the room still leave the limit unset.
		Assert.False(PositionObject.instance.limitRoom);
		BlackMarcket.instance.BuyItemForDebug("Turret");
		Finger.Look(new Vector3(-3, 0, -1.5f));
		Warehouse().Use();
		Engine.Run(1);
		// The third turret's ghost in the same room sets the limit.
		Assert.True(PositionObject.instance.limitRoom);
		CreateFurniture.instance.Install();
		Engine.Run(1);
		// The install is refused: still two turrets, and the third stays in the warehouse.
		Assert.Equal(2, BaseSaveControl.instance.objsBase.Count(o => o != null && o.name == "Turret"));
		Assert.NotEqual("", PlayerSave.GetString("IdFurniture_0"));
		Assert.Equal(LocalizationManager.GetWord("Change_LimitRoom"), ((UnityEngine.UI.Text)Field(CreateFurniture.instance, "badPlace", "Text")).text);
	}

	[Fact]
	public void AMoveThatWallsOffTheConsoleIsNotSaved()
	{
		Editor();
		// This local hides the test server field for the rest of the method.
		Transform server = Obj("Server");
		Vector3 saved = server.position;
		// The new spot, (4.5, 0, 0), is one the path check rejects.
		Move(server, new Vector3(4.5f, 0, 0));
		PositionObject.instance.OpenPanel(true);
		PositionObject.instance.Save();
		Engine.Run(1);
		// The save stops with the bad-path message, the editor stays open, the stored position is
		// unchanged and nothing is uploaded.
		Assert.Equal(LocalizationManager.GetWord("BadPathBase"), PanelOk.text);
		Assert.Equal(ControlGame.TypeGame.ChangeBase, ControlGame._typeGame);
		Assert.Equal(saved, BaseSave.GetPosition("Server2pos"));
		Assert.Equal(uploads, Requests("/Replica/Saves/setBaseNew.php"));
	}

	[Fact]
	public void AGuardsRouteIsSavedFromPointsSetInItsRoom()
	{
		Editor();
		Transform guard = Place("Enemy", new Vector3(-2, 0, -1.5f));
		string id = guard.GetComponent<ObjBase>().id;
		Finger.Tap(guard.position + Vector3.up);
		Assert.Equal(guard, PositionObject.instance.obj);
		CreatePathEnemy.instance.OpenPoint();
		// Each point is set where the camera looks when AddPoint is called.
		Finger.Look(new Vector3(-3, 0, -2));
		CreatePathEnemy.instance.AddPoint();
		Finger.Look(new Vector3(2, 0, -2));
		CreatePathEnemy.instance.AddPoint();
		CreatePathEnemy.instance.SavePoint();
		var path = BaseSave.GetArrayVector("EnemyPath_" + id);
		Assert.Equal(2, path.Count);
		// The two points, at x = -3 and x = 2, are 5 m apart, more than the 4 m checked.
		Assert.True(Vector3.Distance(path[0], path[1]) > 4);
		Assert.Equal(0, BaseSaveControl.GetParam(id)[4]);
	}

	[Fact]
	public void AGraffitiIsPaintedFromTheStockAndComesBackWithTheBase()
	{
		Editor();
		// Two of graffiti 3 in stock before painting.
		BaseSave.SetInt("TextureDecalBase3", 2);
		Select icon = OpenGraffiti();
		Finger.Look(new Vector3(3, 0, 2));
		DecalController.instance.SelectDecal(icon);
		DecalController.instance.Save();
		// Painting one takes the stock from 2 to 1.
		Assert.Equal(1, BaseSave.GetInt("TextureDecalBase3"));
		DecalController.instance.Active(false);
		SaveEditor();
		// The saved graffiti keeps its id, 3, and its wall type.
		Assert.Equal(3, BaseSave.GetInt("GraffitiIdDecal0"));
		Assert.Equal((int)Decal.Type.Wall, BaseSave.GetInt("GraffitiType0"));

		BaseSaveControl.Load();
		Engine.Run(1);
		Assert.Equal(3, DecalController.instance.decals[0].GetComponent<Decal>().idDecal);
		Assert.Equal(BaseSave.GetPosition("GraffitiPosition0"), DecalController.instance.decals[0].transform.position);
	}

	[Fact]
	public void ADragPansTheViewAndANewGraffitiGoesWithIt()
	{
		Editor();
		// A stock of one gives OpenGraffiti its single icon.
		BaseSave.SetInt("TextureDecalBase3", 1);
		Select icon = OpenGraffiti();
		Finger.Look(new Vector3(2, 0, -1.5f));
		DecalController.instance.SelectDecal(icon);
		// The new graffiti hangs under the camera's collider object, which is why it follows the
		// view.
		Transform decal = FallowCamera.instance.objCollider.GetComponentInChildren<Decal>().transform;
		Vector3 view = Camera.main.transform.position, at = decal.position;
		// The floor dragged 2 m west: the view, and the graffiti it carries, go 1.9 m east.
		Finger.Drag(new Vector3(2, 0, -1.5f), new Vector3(0, 0, -1.5f));
		Engine.Run(1);
		// Compared to one decimal place.
		Assert.Equal(view.x + 1.9f, Camera.main.transform.position.x, 1);
		Assert.Equal(at.x + 1.9f, decal.position.x, 1);
	}

	[Fact]
	public void AGraffitiWonTwiceShowsAStockOfTwo()
	{
		Menu();
		Graffiti();
		MainMenu.instance.ChangeBase();
		Select icon = OpenGraffiti();
		// The one icon in stock is graffiti 5, showing a count of 2 after the two buys.
		Assert.Equal("5", icon.name);
		Assert.Equal(2, icon.GetGraffiti());
	}

	[Fact]
	public void GraffitiPlacedAndMovedAfterAStartFromTheServersCopyOutliveTheSave()
	{
		Menu();
		Graffiti();
		MenuAgain();
		MainMenu.instance.ChangeBase();
		Select icon = OpenGraffiti();
		// One graffiti is placed at x = 3 and one at x = -3, both on z = 2.
		foreach (float x in new[] { 3f, -3f })
		{
			Finger.Look(new Vector3(x, 0, 2));
			icon.SelectGraffiti();
			DecalController.instance.Save();
		}
		// Reopened, the panel finds them: the second, on the partition, is tapped and moved east.
		DecalController.instance.Active(false);
		DecalController.instance.Active(true);
		Engine.Run(2);
		// Tapping the second graffiti where it hangs selects it for moving.
		Finger.Tap(new Vector3(-3, 1.5f, 0.2f));
		Engine.Run(1);
		// Where the camera looks when Save is called sets the new spot.
		Finger.Look(new Vector3(-2, 1.5f, 4));
		DecalController.instance.Save();
		DecalController.instance.Active(false);
		SaveEditor();
		MenuAgain();
		// After the save and a second start, the first keeps x = 3 and the moved one is at x = -2.
		Assert.Equal(3, DecalController.instance.decals[0].transform.position.x, 1);
		Assert.Equal(-2, DecalController.instance.decals[1].transform.position.x, 1);
	}

	[Fact]
	public void TheRoomPlanOffersTheRoomsNextToTheOpenOnes()
	{
		Menu();
		BaseEditor.instance.OpenPanel();
		PlanBase plan = Engine.Find<PlanBase>();
		// Room 0 is white, rooms 1, 2 and 5 green with their own numbers, and room 3 red with -1;
		// CheckRoom agrees for 5 and 3.
		Assert.Equal(Color.white, plan.room[0].img.color);
		foreach (int i in new[] { 1, 2, 5 })
		{
			Assert.Equal(Color.green, plan.room[i].img.color);
			Assert.Equal(i, plan.room[i].img.GetComponent<ButtonRoom>().number);
		}
		Assert.Equal(Color.red, plan.room[3].img.color);
		Assert.Equal(-1, plan.room[3].img.GetComponent<ButtonRoom>().number);
		Assert.True(plan.CheckRoom("Scene_1", 5));
		Assert.False(plan.CheckRoom("Scene_1", 3));
	}

	[Fact]
	public void TheMenuCameraPansWithinItsBorderAndTurnsWithTwoFingers()
	{
		Menu();
		Transform target = (Transform)Field(FallowCamera.instance, "playerTarget");
		Vector3 start = target.position;
		TouchPanel.instance.OnDrag(new PointerEventData(null) { delta = new Vector2(50, 0) });
		// A 50-pixel drag moves the target 1 m west.
		Assert.Equal(start.x - 1, target.position.x, 3);
		TouchPanel.instance.OnDrag(new PointerEventData(null) { delta = new Vector2(-1000, 0) });
		// A 1000-pixel drag east would carry the target 20 m, but it stops at x = 10.
		Assert.Equal(10, target.position.x, 3);
		float yaw = Camera.main.transform.eulerAngles.y;
		Finger.Twist();
		Assert.NotEqual(yaw, Camera.main.transform.eulerAngles.y);
	}

	[Fact]
	public void FindABuildingMovesTheCameraToTheNearestServer()
	{
		Menu();
		MainMenu.instance.OpenFind();
		UnityEngine.UI.Button[] buttons = (UnityEngine.UI.Button[])Field(MenuFind.instance, "buttons");
		// Every button but the third can be used.
		Assert.Equal(new[] { true, true, false, true, true, true }, buttons.Select(b => b.interactable).ToArray());
		// Button 3 leads the camera to the server; after 2 s its x matches the server's.
		MenuFind.instance.Click(3);
		Engine.Run(2);
		Vector3 server = Obj("Server").position;
		Transform target = (Transform)Field(FallowCamera.instance, "playerTarget");
		Assert.Equal(server.x, target.position.x, 3);
	}

	[Fact]
	public void ATapOnTheConsoleOpensTheControlCentre()
	{
		Menu();
		Finger.Tap(Obj("ControlConsole").position + Vector3.up);
		Assert.True(((GameObject)Field(ControlConsoleMenu.instance, "panelMenu")).activeSelf);
		UnityEngine.UI.Button[] buttons = (UnityEngine.UI.Button[])Field(ControlConsoleMenu.instance, "buttons");
		// The console opens with its first two buttons usable and the third not.
		Assert.Equal(new[] { true, true, false }, buttons.Select(b => b.interactable).ToArray());
	}

	[Fact]
	public void InventoryItemsSplitMoveStackAndGoToTheBaseForGold()
	{
		// The server holds 10 Gold before the menu loads the save.
		lock (server.State) server.State.Player("1000").Values["Gold"] = "10";
		InventaryControll.SetCell("InventaryPlayer_", 0, "Item0", 4);
		Menu();
		MainMenu.instance.OpenInventary(0);
		Inventary inv = MainMenu.instance.inventary;
		InventaryItem stack = Item(inv, "InventaryPlayer_", 0);
		// A drop of the item back onto its own cell leaves it in place; Divide then acts on it.
		Finger.Drop(stack.transform.parent, stack.transform.parent);
		inv.Divide();
		// The stack of 4 splits into 2 and 2, the second half going to the next cell.
		Assert.Equal(2, InventaryControll.GetCellValue("InventaryPlayer_", 0));
		Assert.Equal(2, InventaryControll.GetCellValue("InventaryPlayer_", 1));

		Finger.Drop(Item(inv, "InventaryPlayer_", 1).transform.parent, inv.cellsBox.cells[3].cell);
		Assert.Equal("", InventaryControll.GetCellName("InventaryPlayer_", 1));
		Assert.Equal("Item0", InventaryControll.GetCellName("InventaryBase_", 3));
		Assert.Equal(2, InventaryControll.GetCellValue("InventaryBase_", 3));

		// Dropping the base stack on player cell 0 merges it: 2 + 2 = 4.
		Finger.Drop(Item(inv, "InventaryBase_", 3).transform.parent, inv.cells.cells[0].cell);
		Assert.Equal(4, InventaryControll.GetCellValue("InventaryPlayer_", 0));
		Assert.Equal("", InventaryControll.GetCellName("InventaryBase_", 3));

		Finger.Drop(stack.transform.parent, stack.transform.parent);
		inv.MoveToBase();
		Assert.Equal("", InventaryControll.GetCellName("InventaryPlayer_", 0));
		Assert.Equal(4, InventaryControll.GetCellValue("InventaryBase_", 0));
		// Moving the stack of 4 to the base took 5 Gold, from 10 to 5.
		Assert.Equal(5, EncriptValue.GetInt("Gold"));
	}

	[Fact]
	public void AGunFromTheInventoryIsInstalledOnTheGuardPicked()
	{
		Editor();
		string guard = Place("Enemy", new Vector3(-2, 0, -1.5f)).GetComponent<ObjBase>().id;
		SaveEditor();
		InventaryControll.SetCell("InventaryPlayer_", 2, "Item24", 3);
		MainMenu.instance.OpenInventary(0);
		Inventary inv = MainMenu.instance.inventary;
		// The gun is dropped back on its own cell, player cell 2, before Use.
		Finger.Drop(Item(inv, "InventaryPlayer_", 2).transform.parent, inv.cells.cells[2].cell);
		inv.Use();
		PanelSelectInstall target = Engine.Find<PanelSelectInstall>();
		target.Click();
		Assert.True(target.select.activeSelf);
		InstallModul.instance.Install();
		// The guard's gun slot 0 gets all 3 of the items and player cell 2 is emptied.
		Assert.Equal("Item24", BaseInventary.GetInventaryName("InventaryEnemy_" + guard + "_Gun_0"));
		Assert.Equal(3, BaseInventary.GetInventaryValue("InventaryEnemy_" + guard + "_Gun_0"));
		Assert.Equal("", InventaryControll.GetCellName("InventaryPlayer_", 2));
	}

	[Fact]
	public void TheUnitPanelInstallsAGunFromTheBaseAndTakesItOff()
	{
		Editor();
		Transform guard = Place("Enemy", new Vector3(-2, 0, -1.5f));
		string id = guard.GetComponent<ObjBase>().id;
		SaveEditor();
		InventaryControll.SetCell("InventaryBase_", 4, "Item25", 2);
		Finger.Tap(guard.position + Vector3.up);
		Assert.Equal(BaseSaveControl.GetName(id), ((UnityEngine.UI.Text)Field(MoreUIControl.instance, "nameEnemy")).text);
		// The install button shows only while the guard has no gun; it is gone after installing.
		Assert.True(MoreUIControl.instance.buttonInstall.activeSelf);
		MoreUIControl.instance.SelectOpen();
		Engine.Run(1);
		CellSelectItem cell = Engine.Find<CellSelectItem>();
		cell.Click();
		MoreUIControl.instance.Install();
		Assert.Equal("Item25", BaseInventary.GetInventaryName("InventaryEnemy_" + id + "_Gun_0"));
		Assert.Equal("", InventaryControll.GetCellName("InventaryBase_", 4));
		Assert.False(MoreUIControl.instance.buttonInstall.activeSelf);

		MoreUIControl.instance.TakeOff();
		Assert.Equal("", BaseInventary.GetInventaryName("InventaryEnemy_" + id + "_Gun_0"));
		// Taken off, the gun lands in base cell 0, not cell 4 where it came from.
		Assert.Equal("Item25", InventaryControll.GetCellName("InventaryBase_", 0));
		Assert.Equal(2, InventaryControll.GetCellValue("InventaryBase_", 0));
	}

	[Fact]
	public void AGuardsSkinIsPickedInItsPreview()
	{
		Editor();
		Transform guard = Place("Enemy", new Vector3(-2, 0, -1.5f));
		string id = guard.GetComponent<ObjBase>().id;
		SaveEditor();
		// With this key set, the skin panel shows exactly one object named 3, which Single
		// requires.
		PlayerSave.SetInt("TextureShowenemy3", 1);
		Finger.Tap(guard.position + Vector3.up);
		Engine.Run(1.5f);
		UIEnemy preview = Engine.Find<UIEnemy>();
		InstallTexture.instance.Open(1);
		Engine.Run(2);
		Select icon = Engine.Objects().Where(o => o.name == "3").SelectMany(o => o.GetComponents<Select>()).Single();
		icon.SelectTextureDrone();
		InstallTexture.instance.Set();
		Assert.Equal(3, BaseSave.GetInt("Enemy_texture_" + id));
		// The skin is stored for the guard's id and the preview's mesh shows texture 3.
		Assert.Equal("3", ((SkinnedMeshRenderer)Field(preview, "mesh")).material.GetTexture("_MainTex").name);
	}

	[Fact]
	public void ThePreviewsShowTheUnitsGunsAndSkinsAndTurnWithADrag()
	{
		Editor();
		string guard = Place("Enemy", new Vector3(-2, 0, -1.5f)).GetComponent<ObjBase>().id;
		Transform turret = Place("Turret", new Vector3(2, 0, -1.5f));
		SaveEditor();
		BaseInventary.SetInventary("InventaryEnemy_" + guard + "_Gun_0", "Item25", 1);
		BaseSave.SetInt("Turret_texture_" + turret.GetComponent<ObjBase>().id, 4);
		InventaryControll.SetCell("InventaryPlayer_", 5, "Item41", 1);
		PlayerSave.SetInt("Player_texture_", 2);

		Finger.Tap(Obj("Enemy").position + Vector3.up);
		Engine.Run(1.5f);
		UIEnemy enemy = Engine.Find<UIEnemy>();
		Assert.Equal("gun_1(Clone)", enemy.transform.parent.GetComponentsInChildren<Transform>().Select(t => t.name).Single(n => n.StartsWith("gun_")));
		Assert.True(enemy.GetComponent<Animator>().GetBool("HaveGun"));
		// The drag reads the Mouse X axis, so setting it to 1 makes the preview turn.
		Device.axes["Mouse X"] = 1;
		MoreUIControl.instance.transform.Find("Preview").GetComponent<UIRotation>().OnDrag(new PointerEventData(null));
		Assert.NotEqual(0, Mathf.Round(enemy.transform.eulerAngles.y));

		Finger.Tap(turret.position + Vector3.up);
		Engine.Run(1.5f);
		// The turret preview's first mesh shows the stored texture 4.
		Assert.Equal("4", ((MeshRenderer[])Field(Engine.Find<TurretUI>(), "_mesh"))[0].material.GetTexture("_MainTex").name);

		ControlGame.instance.SetPlayerUI(ControlGame.instance.transform);
		Engine.Run(1);
		PlayerUI player = ControlGame.playerUIobj.GetComponent<PlayerUI>();
		Assert.Equal("gun_1(Clone)", ((Transform)Field(player, "spawn")).GetChild(0).name);
		Assert.Equal("2", ((SkinnedMeshRenderer)Field(player, "mesh")).material.GetTexture("_MainTex").name);
	}

	[Fact]
	public void TheLasersAndTheCamerasPanelsOpenWithTheirStats()
	{
		Editor();
		Transform laser = Place("Laser", new Vector3(-1, 0, -1.5f));
		Place("CameraConsole", new Vector3(-1.5f, 0, 2));
		Transform camera = Place("Camera", new Vector3(4, 0, -2));
		SaveEditor();
		// The stats array is read once; its first text changes with each object tapped.
		UnityEngine.UI.Text[] stats = (UnityEngine.UI.Text[])Field(MoreUIControl.instance, "improvementName");
		Finger.Tap(laser.position + Vector3.up);
		Assert.Equal(LocalizationManager.GetWord("Laser_Power"), stats[0].text);
		Finger.Tap(camera.position + Vector3.up);
		Assert.Equal(LocalizationManager.GetWord("Camera_Angle"), stats[0].text);
	}

	[Fact]
	public void TheMenusRestoreLoadsThePlayersServerCopy()
	{
		Menu();
		Until(() => { lock (server.State) return server.State.Player("1000").Save != null; }, 10, "player save uploaded");
		// ChipSlot is set after the server copy was made, so it shows whether the restore replaced
		// the local save.
		PlayerSave.SetInt("ChipSlot", 7, true);
		MainMenu.instance.RestoreSave();
		Assert.Equal(LocalizationManager.GetWord("YouAreRestore"), PanelOk.text);
		Ok();
		Until(() => Engine.ActiveScene == "load", 10, "restart");
		// Back in the load scene ChipSlot is 0 again: the local save was replaced by the server
		// copy before the menu returns.
		Assert.Equal(0, PlayerSave.GetInt("ChipSlot"));
		Until(() => Engine.ActiveScene == "Scene_1" && ControlGame.instance != null && !ControlGame.instance.waitLoadSave, 120, "menu entered again");
		Assert.Equal(ControlGame.TypeGame.Menu, ControlGame._typeGame);
	}

	[Fact]
	public void WithoutAServerCopyTheRestartKeepsTheLocalSave()
	{
		Menu();
		lock (server.State) server.State.Player("1000").Save = null;
		PlayerSave.SetInt("ChipSlot", 7, true);
		MainMenu.instance.RestartGame();
		Engine.Run(2);
		// With no server copy the restart stops on the no-connection message; the scene and
		// ChipSlot 7 stay as they were.
		Assert.Equal(LocalizationManager.GetWord("NotConnection"), PanelOk.text);
		Assert.Equal("Scene_1", Engine.ActiveScene);
		Assert.Equal(7, PlayerSave.GetInt("ChipSlot"));
	}

	[Fact]
	public void ACameraWithoutACameraConsoleIsRefusedAndItsGhostSnapsToTheNearestWall()
	{
		Editor();
		BlackMarcket.instance.BuyItemForDebug("Camera");
		Finger.Look(new Vector3(4, 0, -2));
		Warehouse().Use();
		Engine.Run(1);
		// Without a camera console in the base, the camera's ghost is marked as over the limit and
		// the install is refused.
		Assert.True(PositionObject.instance.limitRoom);
		CreateFurniture.instance.Install();
		Engine.Run(1);
		Assert.DoesNotContain(BaseSaveControl.instance.objsBase, o => o != null && o.name == "Camera");

		ObjectImgPosition ghost = CreateFurniture.instance.ImgGhost();
		Vector3 at = ghost.transform.parent.position;
		ghost.SetPosCamera();
		// SetPosCamera snaps the ghost to the wall at x = 4.9, keeping its z, and turns it to 270
		// degrees.
		Assert.Equal(new Vector3(4.9f, 0, at.z), ghost.transform.parent.position);
		Assert.Equal(270, ghost.transform.parent.eulerAngles.y, 1);
	}

	[Fact]
	public void AMovedTurretShowsItsZoneCutByTheWalls()
	{
		Editor();
		Transform turret = Place("Turret", new Vector3(2, 0, -1.5f));
		Finger.Tap(turret.position + Vector3.up);
		PositionObject.instance.SelectType(true);
		ObjectImgPosition img = PositionObject.instance.ImgOject();
		Assert.True(img.field.gameObject.activeSelf);
		LineRenderer zone = (LineRenderer)Field(img.field, "line");
		// The turret's cone (35 degrees, 10 m): eight rays, 5 degrees apart, between two ends at the
		// turret; ahead (north) each stops at the partition.
		Assert.Equal(10, zone.positionCount);
		// The first and last points are the turret; between them the eight ray ends all stop at z
		// = -0.1.
		Assert.Equal(turret.position, zone.GetPosition(0));
		for (int i = 1; i <= 8; i++) Assert.Equal(-0.1f, zone.GetPosition(i).z, 2);
		Assert.True(FieldOfView.instance.gameObject.activeSelf);
		// The field of view hangs under the base's Teleport object.
		Assert.Equal(Obj("Teleport"), FieldOfView.instance.transform.parent);
	}

	/// <summary>
	/// The number of base uploads when the menu was entered; tests compare later counts against it.
	/// </summary>
	int uploads;

	/// <summary>A returning player in the main scene's Menu mode, with the default base saved and
	/// uploaded once.</summary>
	void Menu()
	{
		base.Menu();
		// Taken right after the menu is reached, so a later count minus this one gives the uploads
		// the test itself caused.
		uploads = Requests("/Replica/Saves/setBaseNew.php");
	}

	/// <summary>The base editor opened from the menu.</summary>
	void Editor()
	{
		Menu();
		MainMenu.instance.ChangeBase();
		Engine.Run(1);
	}

	/// <summary>The item shown in a cell of an inventory.</summary>
	static InventaryItem Item(Inventary inv, string inventory, int cell)
	{
		// First throws if no item is shown in that cell of that inventory.
		return inv.item.Where(i => i != null).Select(i => i.GetComponent<InventaryItem>()).First(i => i.inventaryArray.nameInventary == inventory && i.cellNum == cell);
	}

	/// <summary>Buys an object at the black market and places it from the warehouse at a spot.</summary>
	Transform Place(string type, Vector3 spot)
	{
		BlackMarcket.instance.BuyItemForDebug(type);
		// The bought object's id is read from warehouse slot 0 before it is placed.
		string id = PlayerSave.GetString("IdFurniture_0");
		Finger.Look(spot);
		Warehouse().Use();
		Engine.Run(1);
		CreateFurniture.instance.Install();
		Engine.Run(1);
		// Found by id, not name, so the right object is returned even when two of the same type
		// are placed.
		return BaseSaveControl.instance.objsBase.First(o => o != null && o.id == id).transform;
	}

	/// <summary>Graffiti 5 won twice: on the year's fourth day it is the daily shop's first offer,
	/// bought twice with the 20 points that the server holds.</summary>
	void Graffiti()
	{
		lock (server.State)
		{
			// Seconds from now to noon UTC on January 4 of next year, put in the server's clock.
			server.State.Clock = (long)(new System.DateTime(System.DateTime.UtcNow.Year + 1, 1, 4, 12, 0, 0, System.DateTimeKind.Utc) - System.DateTime.UtcNow).TotalSeconds;
			server.State.Player("1000").Values["BPoints"] = "20";
		}
		UIMenu.OpenShop(UIMenu.ShopPanel.EveryDay);
		EveryDayShop.instance.Open();
		Until(() => Field<UnityEngine.UI.Text>(EveryDayShop.instance, "myPoints").text == "20", 10, "shop loaded");
		// Each buy costs 10 of the 20 points: the wait checks 10 left, then 0.
		for (int left = 10; left >= 0; left -= 10)
		{
			EveryDayShop.instance.Buy(0);
			Until(() => EveryDayShop.instance.MyPoints() == left, 10, "bought");
		}
	}

	/// <summary>Saves the editor's layout and waits for the server's answer.</summary>
	void SaveEditor()
	{
		// OpenPanel(true) must come before Save for the layout to be kept; without it Save
		// discards the edits.
		PositionObject.instance.OpenPanel(true);
		PositionObject.instance.Save();
		Until(() => ControlGame._typeGame == ControlGame.TypeGame.Menu, 10, "editor closed after the save");
	}

	/// <summary>A serialized field of a component, or a component on the object it holds.</summary>
	/// <summary>Opens the editor's graffiti panel and gives the icon of the one graffiti in stock.</summary>
	static Select OpenGraffiti()
	{
		DecalController.instance.Active(true);
		Engine.Run(2);
		// Single throws unless exactly one graffiti icon is shown.
		return ((System.Collections.Generic.List<GameObject>)Field(DecalController.instance, "icons")).Single().GetComponent<Select>();
	}

	static object Field(object target, string field, string part = null)
	{
		object value = Field<object>(target, field);
		// With a part named, the field must hold a GameObject; the first component whose type name
		// matches is returned.
		return part == null ? value : ((GameObject)value).GetComponents<Component>().First(c => c.GetType().Name == part);
	}

	/// <summary>Opens the warehouse and returns the button of its first slot.</summary>
	static ButCreateFurniture Warehouse()
	{
		CreateFurniture.instance.Open();
		Engine.Run(3);
		// Three seconds let the warehouse fill its slots before the button is looked up.
		return Engine.Find<ButCreateFurniture>();
	}

	/// <summary>Taps an object of the base, picks moving, drags it to a point and closes the
	/// choice.</summary>
	static void Move(Transform obj, Vector3 to)
	{
		Finger.Tap(obj.position + Vector3.up);
		PositionObject.instance.SelectType(true);
		Finger.Drag(obj.position + Vector3.up, to);
		// Closing the move choice is what marks the layout as changed.
		PositionObject.instance.CloseType(PositionObject.instance.panelSelect.GetComponent<AnimationMenu>());
	}

	static Transform Obj(string name)
	{
		// With several objects of one name, the first in objsBase order is returned.
		return BaseSaveControl.instance.objsBase.First(o => o != null && o.name == name).transform;
	}
}
