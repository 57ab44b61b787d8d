// The screens that wait on the server's timers, in the main scene's menu: upgrades, cards and the
// laboratory, info decoding and locking, server mining, room unlocking, the drone hangar, VIP and
// the base shield. Time passes on the server stand-in (its clock is moved on) and the game reads
// the clock again as it does on a return to the app.
using System;
using BaseSaveSystem;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TimerTests : RaidTest
{
	[Fact]
	public void AnUpgradeIsPaidRunsUntilTheServersEndAndRaisesTheSavedLevel()
	{
		Menu(p => p.Values["Crypto"] = "5000", () => PlayerSave.SetInt("CardUsePlayer_Live0", 2));
		// Level 1 costs a quarter of its card's 400 crypto, rounded up to hundreds, and 10 minutes.
		Upgrade("Player_Live").Improve();
		Until(() => Timer("Improve") > 0, 10, "upgrade timer");
		Assert.InRange(Timer("Improve") - Now(), 590, 600);
		Assert.Equal(4900, EncriptValue.GetInt("Crypto"));
		LaboratoryMenu.Open();
		Assert.True(Field<GameObject>(LaboratoryMenu.instance, "panelImprove").activeSelf);
		Assert.Equal(LocalizationManager.GetWord("Player_Live"), Field<Text>(LaboratoryMenu.instance, "labelImprove").text);
		Later(9);
		Assert.Equal(0, PlayerSave.GetInt("PlayerLiveLevel"));
		// Under a minute is left.
		Assert.Matches("^[0-9]+s$", Field<Text>(LaboratoryMenu.instance, "timeImproveText").text);
		Later(1);
		Until(() => PlayerSave.GetString("ImproveOjb") == "", 5, "upgrade finished");
		Assert.StartsWith(LocalizationManager.GetWord("FinishImprove"), PanelOk.text);
		Assert.Equal(110, Improvement.GetValue("Player", "Live", PlayerSave.GetInt("PlayerLiveLevel")));
		Assert.False(Field<GameObject>(LaboratoryMenu.instance, "panelImprove").activeSelf);
		PlayerSave.Load();
		Assert.Equal(1, PlayerSave.GetInt("PlayerLiveLevel"));
	}

	[Fact]
	public void AnUpgradeThatEndsWhileTheGameIsClosedRaisesItsGuardAtTheNextStart()
	{
		Menu(p => p.Values["Crypto"] = "5000", () => PlayerSave.SetInt("CardUseEnemy_Live0", 2));
		// Of four guards, the last one a start builds is upgraded.
		string guard = null;
		for (int i = 0; i < 4; i++)
			Place("Enemy", new Vector3(i - 2, 0, -1.5f), 0, n => guard = n.ToString());
		Engine.Run(1);
		BaseSaveControl.Save(ControlGame.instance);
		Upgrade("Enemy_Live", 2, guard).Improve();
		Until(() => Timer("Improve") > 0, 10, "upgrade timer");
		// The game is closed while the upgrade's end passes.
		lock (server.State) server.State.Clock += 11 * 60;
		MenuAgain();
		Until(() => PlayerSave.GetString("ImproveOjb") == "", 5, "upgrade finished");
		Engine.Run(2);
		Assert.Equal(1, BaseSaveControl.GetParam(guard)[0]);
		// The base the server keeps, loaded at the next start, has it too.
		MenuAgain();
		Assert.Equal(1, BaseSaveControl.GetParam(guard)[0]);
	}

	[Fact]
	public void AnUpgradeTakesOnlyTheItemOfTheLevelItNeeds()
	{
		Menu(p => p.Values["Crypto"] = "5000", () => PlayerSave.SetInt("CardUseEnemy_Live5", 2));
		string guard = null;
		Place("Enemy", new Vector3(0, 0, -1.5f), 0, n =>
		{
			guard = n.ToString();
			List<float> param = BaseSaveControl.GetParam(n);
			param[0] = 5;
			BaseSaveControl.SetParam(n, param);
		});
		// Level 6 takes one gun of level 1; the base holds one of level 3 first.
		InventaryControll.SetCell("InventaryBase_", 0, "Item24", 3, true);
		InventaryControll.SetCell("InventaryBase_", 1, "Item24", 1, true);
		Engine.Run(1);
		Upgrade("Enemy_Live", 2, guard).Improve();
		Until(() => Timer("Improve") > 0, 10, "upgrade timer");
		Assert.Equal(("Item24", 3), (InventaryControll.GetCellName("InventaryBase_", 0), InventaryControll.GetCellValue("InventaryBase_", 0)));
		Assert.Equal("", InventaryControll.GetCellName("InventaryBase_", 1));
	}

	[Fact]
	public void GoldFinishesAnUpgradeAtOnceAndTooLittleGoldIsRefused()
	{
		Menu(p => { p.Values["Crypto"] = "5000"; p.Values["Gold"] = "2"; }, () => PlayerSave.SetInt("CardUsePlayer_Live0", 2));
		PanelImprovement live = Upgrade("Player_Live");
		live.Improve();
		Engine.Run(3);
		// 10 minutes at 10 / 3 minutes a gold cost 3 gold.
		Assert.Equal("3", Field<Text>(LaboratoryMenu.instance, "goldImproveEndText").text);
		live.GoldImprove();
		Engine.Run(2);
		Assert.True(UIMenu.instance.goldShopPanel.activeSelf);
		Assert.Equal(2, EncriptValue.GetInt("Gold"));
		Assert.Equal("Player_Live", PlayerSave.GetString("ImproveOjb"));
		EncriptValue.SetInt("Gold", 10);
		live.GoldImprove();
		Until(() => PlayerSave.GetInt("PlayerLiveLevel") == 1, 5, "upgrade finished");
		Assert.Equal(7, EncriptValue.GetInt("Gold"));
		Engine.Run(3);
		lock (server.State) Assert.Equal("7", server.State.Player("1000").Get("Gold"));
		Assert.Equal("", PlayerSave.GetString("ImproveOjb"));
	}

	[Fact]
	public void OneUpgradeRunsAtATimeAndEachNeedsItsLearnedCard()
	{
		Menu(p => p.Values["Crypto"] = "5000", () => { PlayerSave.SetInt("CardUsePlayer_Live0", 2); PlayerSave.SetInt("CardUsePlayer_Hack0", 2); });
		Assert.True(Field<GameObject>(Upgrade("Player_Lenght"), "objCard").activeSelf);
		Upgrade("Player_Live").Improve();
		Engine.Run(3);
		Upgrade("Player_Hack").Improve();
		Engine.Run(2);
		Assert.Equal(LocalizationManager.GetWord("ImproveAlready"), PanelOk.text);
		Assert.Equal(4900, EncriptValue.GetInt("Crypto"));
		Assert.Equal(1, Requests("/Replica/Timer/setTimer.php"));
	}

	[Fact]
	public void ACardIsAwardedSoldAndLearnedUntilTheServersEnd()
	{
		Menu(p => p.Values["Crypto"] = "1000", Veteran);
		DrawningCard cards = DrawningCard.instance;
		cards.TypeCreate("Player_Live", 0, true);
		cards.TypeCreate("Player_Live", 0, true);
		Assert.True(cards.panel.activeSelf);
		Assert.Equal(2, PlayerSave.GetInt("Card_Player_Live_0"));
		LaboratoryMenu.Open();
		Assert.True(LaboratoryMenu.instance.buttons[0].interactable);
		// One of the two is sold for the level's 100 crypto.
		Pick(cards).But();
		cards.Sell();
		cards.NextSell();
		cards.YesSell();
		Until(() => EncriptValue.GetInt("Crypto") == 1100, 5, "card sold");
		Assert.Equal(1, PlayerSave.GetInt("Card_Player_Live_0"));
		// The other is learned: half its next level's 400 crypto and 15 minutes.
		Pick(cards).But();
		Assert.True(cards.buttonUse.activeSelf);
		cards.Use();
		cards.Learn();
		Until(() => Timer("LearnCard") > 0, 5, "learn timer");
		Assert.InRange(Timer("LearnCard") - Now(), 890, 900);
		Assert.Equal(900, EncriptValue.GetInt("Crypto"));
		Assert.Equal(0, PlayerSave.GetInt("Card_Player_Live_0"));
		Later(14);
		Assert.Equal("Player_Live", cards.GetLearnName());
		Later(1);
		Assert.Equal("", cards.GetLearnName());
		Assert.StartsWith(LocalizationManager.GetWord("FinishLearn"), PanelOk.text);
		PlayerSave.Load();
		Assert.Equal(1, PlayerSave.GetInt("Player_Livelvl"));
		Assert.Equal(2, PlayerSave.GetInt("CardUsePlayer_Live0"));
	}

	[Fact]
	public void GoldFinishesALearningAtOnceAndTooLittleGoldIsRefused()
	{
		Menu(p => { p.Values["Crypto"] = "1000"; p.Values["Gold"] = "5"; }, Veteran);
		DrawningCard cards = DrawningCard.instance;
		cards.TypeCreate("Player_Hack", 0);
		Pick(cards).But();
		cards.Use();
		cards.Learn();
		Engine.Run(3);
		// 15 minutes at 15 / 10 minutes a gold cost 10 gold.
		Assert.Equal("10", Field<Text>(LaboratoryMenu.instance, "goldLearnEndText").text);
		cards.GoldFinish();
		Engine.Run(2);
		Assert.True(UIMenu.instance.goldShopPanel.activeSelf);
		Assert.Equal(5, EncriptValue.GetInt("Gold"));
		EncriptValue.SetInt("Gold", 12);
		cards.GoldFinish();
		Until(() => cards.GetLearnName() == "", 5, "learned");
		Assert.Equal(2, EncriptValue.GetInt("Gold"));
		Assert.Equal(1, PlayerSave.GetInt("Player_Hacklvl"));
	}

	[Fact]
	public void InfoIsDecodedUntilTheServersEndDealsCardsAndIsLockedOntoAFlashDrive()
	{
		Menu(p => p.Values["InfoEncript"] = "100", () => InventaryControll.SetCell("InventaryBase_", 0, "Item20", 1));
		TranscriptInfo decode = TranscriptInfo.instance;
		decode.Open();
		decode.AllBuffer();
		decode.SetTranscript();
		// 100 units take 3 minutes each.
		Until(() => decode.currentTranscript == 100, 5, "decoding");
		Assert.Equal(0, EncriptValue.GetDouble("InfoEncripted"));
		Later(299);
		Assert.Equal(0, EncriptValue.GetDouble("Info"));
		Later(1);
		Until(() => decode.currentTranscript == 0, 5, "decoded");
		Assert.Equal(100, EncriptValue.GetDouble("Info"));
		Assert.StartsWith(LocalizationManager.GetWord("FinishTranscript"), PanelOk.text);
		// The first decoding deals two cards of level 1.
		Assert.Equal(2, DrawningCard.instance.typeCards.Sum(t => PlayerSave.GetInt("Card_" + t + "_0")));
		lock (server.State) Assert.Equal("100", server.State.Player("1000").Get("Info"));
		// The flash drive of 1K, taken from the base through the player's cells into the locked
		// info's cell, takes all 100 and locks them.
		Move(0, 0, 2, 0);
		LockedInfo locked = LockedInfo.instance;
		locked.Move();
		Until(() => Field<GameObject>(locked, "buttonLocked").activeSelf, 20, "moved");
		locked.Yes();
		Until(() => EncriptValue.GetDouble("InfoLocked") == 100, 5, "locked");
		Assert.Equal(0, EncriptValue.GetDouble("Info"));
		Assert.Equal("", InventaryControll.GetCellName("InventaryFlash_", 0));
		Assert.Equal(LocalizationManager.GetWord("InfoLockedFinish"), PanelOk.text);
		lock (server.State) Assert.Equal("100", server.State.Player("1000").Get("InfoLocked"));
	}

	[Fact]
	public void GoldFinishesADecodingAtOnceAndTooLittleGoldIsRefused()
	{
		Menu(p => { p.Values["InfoEncript"] = "100"; p.Values["Gold"] = "1"; }, () => PlayerSave.SetInt("FirstTranscript", 1));
		TranscriptInfo decode = TranscriptInfo.instance;
		decode.Open();
		decode.AllBuffer();
		decode.SetTranscript();
		Until(() => decode.currentTranscript == 100, 5, "decoding");
		Engine.Run(2);
		int gold = int.Parse(Field<Text>(decode, "goldFinish").text);
		Assert.True(gold > 1);
		decode.SetFinish();
		Engine.Run(2);
		Assert.True(UIMenu.instance.goldShopPanel.activeSelf);
		Assert.Equal(100, decode.currentTranscript);
		lock (server.State) server.State.Player("1000").Values["Gold"] = "100";
		EncriptValue.SetInt("Gold", 100);
		decode.SetFinish();
		Until(() => decode.currentTranscript == 0, 5, "decoded");
		Assert.Equal(100, EncriptValue.GetDouble("Info"));
		Assert.InRange(EncriptValue.GetInt("Gold"), 100 - gold - 1, 100 - gold);
	}

	[Fact]
	public void TheServerMinesOnItsClockAndTheMinedCryptoIsCollected()
	{
		Menu(p => { p.Values["Crypto"] = "1000"; p.Values["InfoEncript"] = "0"; });
		ServerGameMenu.instance.Open(ControlGame.instance.server[0].GetComponent<BaseSaveSystem.ObjBase>());
		Until(() => Field<GameObject>(MiningCrypto.instance, "panelMining").activeSelf, 5, "mining shown");
		// 30 minutes at 0.08 a second: 144 crypto, and info up to half the console's 200.
		Later(30);
		MiningCrypto.instance.Open();
		Until(() => Field<GameObject>(MiningCrypto.instance, "panelMining").activeSelf, 5, "mining shown again");
		Assert.Equal("144 / 200", Field<Text>(MiningCrypto.instance, "_text").text);
		Assert.Equal("100 / 100", Field<Text>(MiningCrypto.instance, "_textInfo").text);
		MiningCrypto.instance.Take();
		Until(() => EncriptValue.GetInt("Crypto") == 1144, 5, "collected");
		Assert.Equal(100, EncriptValue.GetDouble("InfoEncripted"));
		Assert.Equal("0 / 200", Field<Text>(MiningCrypto.instance, "_text").text);
		lock (server.State) Assert.Equal("1144", server.State.Player("1000").Get("Crypto"));
	}

	[Fact]
	public void ARoomIsPaidAndOpensAtTheServersEnd()
	{
		// Any item fills a room's cells; four of a kind in each is enough with one room open.
		Menu(p => p.Values["Crypto"] = "2000", () => { for (int i = 0; i < 8; i++) InventaryControll.SetCell("InventaryBase_", i, "Item0", 4); });
		BaseEditor editor = Room(1);
		for (int i = 0; i < 8; i++)
			Move(i, 0, 1, i);
		MainMenu.instance.CloseInventary();
		Assert.True(Field<Button>(editor, "buttonOpen").interactable);
		editor.SetRoom();
		// With one room open: (1 * 30)^2 crypto and (1 * 4)^2 minutes.
		Until(() => Timer("OpenRoom") > 0, 5, "room timer");
		Assert.InRange(Timer("OpenRoom") - Now(), 950, 960);
		Assert.Equal(1100, EncriptValue.GetInt("Crypto"));
		Assert.Equal(0, InventaryControll.GetCellValue("RoomOpen_1", 4));
		Later(15);
		Assert.Equal(0, BaseSaveSystem.BaseSave.GetInt("Room_1"));
		Later(1);
		Until(() => BaseSaveSystem.BaseSave.GetInt("Room_1") == 1, 5, "room open");
		Assert.Equal(LocalizationManager.GetWord("OpenedRoom"), PanelOk.text);
		Assert.True(ControlGame.instance.baseObject.room[1].activeSelf);
		Assert.Equal(Color.white, UnityEngine.Object.FindObjectOfType<PlanBase>().room[1].img.color);
		PlayerSave.Load();
		Assert.Equal(1, PlayerSave.GetInt("Room_1"));
	}

	[Fact]
	public void GoldOpensARoomAtOnceAndTooLittleGoldIsRefused()
	{
		Menu(p => { p.Values["Crypto"] = "2000"; p.Values["Gold"] = "5"; }, () => RoomParts(1));
		BaseEditor editor = Room(1);
		editor.SetRoom();
		Engine.Run(3);
		// 16 minutes at 16 / 9 minutes a gold cost 9 gold.
		Assert.Equal("9", Field<Text>(editor, "goldText").text);
		editor.SetFinish();
		Engine.Run(2);
		Assert.True(UIMenu.instance.goldShopPanel.activeSelf);
		Assert.Equal(5, EncriptValue.GetInt("Gold"));
		EncriptValue.SetInt("Gold", 20);
		editor.SetFinish();
		Until(() => BaseSaveSystem.BaseSave.GetInt("Room_1") == 1, 5, "room open");
		Assert.Equal(11, EncriptValue.GetInt("Gold"));
	}

	[Fact]
	public void TheBatteryChargesTheDronesOverServerTimeAndGoldChargesThemAtOnce()
	{
		Menu(p => p.Values["Gold"] = "15", () => { Drone("Item10", 10, 7, "InventaryBase_"); InventaryControll.SetCell("InventaryBase_", 1, "Item26", 50); });
		BaseDronesMenu.instance.Open();
		// The drone goes into the hangar, then a battery of 50%: it lasts 50 * 36 seconds.
		Move(0, 0, 3, 0);
		Move(1, 1, 4, 0);
		MainMenu.instance.CloseInventary();
		Engine.Run(2);
		Assert.Equal(1, Field<List<Image>>(BaseDronesUI.instance, "listImage").Count);
		// In 10 minutes the battery gives 600 / 36 steps of 5 energy to the one drone.
		Later(10);
		Assert.InRange(InventaryControll.GetCellValue("InventaryDrone_", 0), 92, 94);
		Assert.InRange(InventaryControll.GetCellValue("InventaryBattary_", 0), 33, 34);
		// Once it has run down, it is taken out.
		Later(20);
		Assert.Equal("", InventaryControll.GetCellName("InventaryBattary_", 0));
		// The fast charge costs 10 gold; the second finds too little.
		InventaryControll.SetCell("InventaryDrone_", 0, "Item10", 20);
		BaseDronesUI.instance.FastCharge();
		Until(() => EncriptValue.GetInt("Gold") == 5, 5, "fast charge");
		Assert.Equal(100, InventaryControll.GetCellValue("InventaryDrone_", 0));
		InventaryControll.SetCell("InventaryDrone_", 0, "Item10", 20);
		BaseDronesUI.instance.FastCharge();
		Engine.Run(2);
		Assert.True(UIMenu.instance.goldShopPanel.activeSelf);
		Assert.Equal(20, InventaryControll.GetCellValue("InventaryDrone_", 0));
		Assert.Equal(5, EncriptValue.GetInt("Gold"));
	}

	[Fact]
	public void ADronesOptionsRenameReskinAndTakeOffItsGunAndModuleAndSetItsBomb()
	{
		Menu(null, () =>
		{
			Drone("Item10", 50, 7);
			InventaryControll.SetCell("InventaryDrone_7_Gun_", 0, "Item11", 1);
			InventaryControll.SetCell("InventaryDrone_7_Modul_", 0, "Item33", 1);
			InventaryControll.SetCell("InventaryDrone_", 1, "Item27", 50);
			InventaryControll.SetParam("InventaryDrone_", 1, new List<float> { 0, 0, 0, 0, 8 });
		});
		BaseDronesMenu.instance.Open();
		BaseDronesUI ui = BaseDronesUI.instance;
		ui.OpenOption("InventaryDrone_", 0);
		Engine.Run(2);
		ui.OpenRename();
		Field<InputField>(ui, "_input").text = "Hawk";
		ui.Rename();
		InstallTexture.instance.Select(3, InstallTexture.instance.transform);
		InstallTexture.instance.Set();
		ui.TakeOffGun();
		ui.TakeOffModul();
		Assert.Equal("Hawk", Field<Text>(ui, "nameDrone").text);
		Assert.Equal(new[] { "Item11", "Item33" }, new[] { 0, 1 }.Select(i => InventaryControll.GetCellName("InventaryBase_", i)));
		Assert.Equal("", InventaryControll.GetCellName("InventaryDrone_7_Gun_", 0));
		Assert.Equal("", InventaryControll.GetCellName("InventaryDrone_7_Modul_", 0));
		ui.OpenOption("InventaryDrone_", 1);
		Field<Slider>(ui, "_sliderTimer").value = 2.5f;
		ui.SetTimerBomb();
		PlayerSave.Save();
		PlayerSave.Load();
		Assert.Equal("Hawk", PlayerSave.GetString("NameDroneCustom7"));
		Assert.Equal(3, PlayerSave.GetInt("Drone_texture_7"));
		Assert.Equal(2.5f, PlayerSave.GetFloat("BombDroneCustom8"));
		Assert.Equal("Item11", InventaryControll.GetCellName("InventaryBase_", 0));
	}

	[Fact]
	public void VipIsBoughtForGoldWarnsInItsLastHourAndEndsAtTheServersEnd()
	{
		Menu(p => p.Values["Gold"] = "60");
		Vip.instance.SetVip(0);
		Until(() => PlayerSave.GetInt("VIP") == 1, 5, "vip bought");
		Assert.Equal(10, EncriptValue.GetInt("Gold"));
		Assert.Equal(LocalizationManager.GetWord("YouBuyVip"), PanelOk.text);
		Assert.InRange(Timer("Vip") - Now(), 53990, 54000);
		Assert.True(UIMenu.instance.vipTimerText.transform.parent.gameObject.activeSelf);
		Engine.Run(3);
		lock (server.State) Assert.Equal("10", server.State.Player("1000").Get("Gold"));
		// The second tier is more than the gold left; for money, the store answers unpaid.
		Vip.instance.SetVip(1);
		Vip.instance.Buy(1);
		Engine.Run(2);
		Assert.True(UIMenu.instance.goldShopPanel.activeSelf);
		Assert.Contains("[billing] purchase of " + Purhaser.kProduct_vip_2 + " declined", log);
		Assert.Equal(1, Requests("/Replica/Timer/setTimer.php"));
		// A later start warns once in the last hour.
		MenuAgain();
		Assert.Equal("", PanelOk.text);
		Later(870);
		Assert.StartsWith(LocalizationManager.GetWord("YourVip"), PanelOk.text);
		Later(30);
		Assert.Equal(0, PlayerSave.GetInt("VIP"));
		Assert.Equal(LocalizationManager.GetWord("VipFinished"), PanelOk.text);
		Assert.False(UIMenu.instance.vipTimerText.transform.parent.gameObject.activeSelf);
		PlayerSave.Load();
		Assert.Equal(0, PlayerSave.GetInt("VIP"));
	}

	[Fact]
	public void TheBaseShieldHoldsUntilTheServersEndAndARaidersShieldGoesToTheRaidedBase()
	{
		Menu();
		Shield.instance.SetShiled("60");
		Until(() => PlayerSave.GetInt("ShieldBase") == 1, 5, "shield on");
		Assert.Equal(LocalizationManager.GetWord("BuyShieldFinish"), PanelOk.text);
		Assert.True(Field<GameObject>(Shield.instance, "panelShield").activeSelf);
		Later(59);
		Assert.Equal(1, PlayerSave.GetInt("ShieldBase"));
		Later(1);
		Assert.Equal(0, PlayerSave.GetInt("ShieldBase"));
		Assert.False(Field<GameObject>(Shield.instance, "panelShield").activeSelf);
		// After a raid the raided base gets the shield, never a shorter one than it has.
		lock (server.State) server.State.Player("2000").Timers["Shield"] = Now() + 300 * 60;
		Shield.instance.SetShiled("240", "2000");
		Shield.instance.SetShiled("240", "2001");
		Engine.Run(2);
		Assert.InRange(Timer("Shield", "2000") - Now(), 299 * 60, 300 * 60);
		Assert.InRange(Timer("Shield", "2001") - Now(), 239 * 60, 240 * 60);
		Assert.Equal(0, PlayerSave.GetInt("ShieldBase"));
	}

	[Fact]
	public void VipBoughtWhileItRunsAddsItsTimeToWhatIsLeft()
	{
		Menu(p => p.Values["Gold"] = "200");
		Vip.instance.SetVip(0);
		Until(() => PlayerSave.GetInt("VIP") == 1, 5, "vip bought");
		Later(100);
		Vip.instance.SetVip(0);
		Until(() => EncriptValue.GetInt("Gold") == 100, 5, "vip extended");
		Assert.InRange(Timer("Vip") - Now(), 1700 * 60 - 10, 1700 * 60);
		Later(1699);
		Assert.Equal(1, PlayerSave.GetInt("VIP"));
	}

	/// <summary>The cards and the materials a room asks for, put in the room's cells.</summary>
	static void RoomParts(int room)
	{
		for (int i = 0; i < 8; i++)
			InventaryControll.SetCell("RoomOpen_" + room, i, "Item19", i < 4 ? 1 : 4);
	}

	/// <summary>Opens the room plan and taps a room.</summary>
	BaseEditor Room(int room)
	{
		MainMenu.instance.OpenPanel(Field<GameObject>(MainMenu.instance, "roomEditor"));
		BaseEditor.instance.OpenPanel();
		UnityEngine.Object.FindObjectOfType<PlanBase>().room[room].img.GetComponent<ButtonRoom>().Open();
		Engine.Run(1);
		return BaseEditor.instance;
	}

	/// <summary>A drone in the hangar (or elsewhere): its energy, its levels (0) and its id.</summary>
	static void Drone(string item, int energy, int id, string inventary = "InventaryDrone_")
	{
		InventaryControll.SetCell(inventary, 0, item, energy);
		InventaryControll.SetParam(inventary, 0, new List<float> { 0, 0, 0, 0, id });
	}

	/// <summary>An item of the base's cell dragged into a player's cell, then, with the menu's
	/// grid open as its button opens it, into that grid's cell.</summary>
	static void Move(int from, int through, int grid, int to)
	{
		Inventary inventary = MainMenu.instance.inventary;
		MainMenu.instance.OpenInventary(0);
		Engine.Frame();
		Finger.Drop(inventary.cellsBox.cells[from].cell, inventary.cells.cells[through].cell);
		MainMenu.instance.OpenInventary(grid);
		Engine.Frame();
		Finger.Drop(inventary.cells.cells[through].cell, inventary.cellsBox.cells[to].cell);
	}

	/// <summary>A player past the tutorial, whose one free learning is spent.</summary>
	static void Veteran()
	{
		PlayerSave.SetInt("TutorialCardLearnX", 1);
		PlayerSave.SetInt("TutorialCardLearnCrypto", 1);
	}

	/// <summary>Opens the player's cards of level 1 and picks the first.</summary>
	ButtonCard Pick(DrawningCard cards)
	{
		cards.OpenMyCards(0);
		Engine.Run(1);
		return cards.card[0].GetComponent<ButtonCard>();
	}

	/// <summary>Opens the upgrades' tab (the player's, or 2 the guards') and gives the panel of one
	/// (of the object with this id, where given).</summary>
	PanelImprovement Upgrade(string key, int tab = 0, string id = null)
	{
		Improvement.instance.Open(tab);
		Engine.Run(2);
		return UnityEngine.Object.FindObjectsOfType<PanelImprovement>().First(p => Field<Improvement.Param>(p, "param").key == key && (id == null || Field<Improvement.Param>(p, "param").id == id));
	}

	/// <summary>Time passes on the server; the game reads its clock again, as on a return to the app.</summary>
	void Later(int minutes)
	{
		lock (server.State) server.State.Clock += minutes * 60;
		ServerTimer.instance.SendMessage("OnApplicationPause", false);
		Engine.Run(2);
	}

	long Now()
	{
		lock (server.State) return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + server.State.Clock;
	}

	long Timer(string type, string player = "1000")
	{
		lock (server.State) return server.State.Player(player).Timers.TryGetValue(type, out long end) ? end : 0;
	}
}
