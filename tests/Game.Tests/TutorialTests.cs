// The tutorials: a new player's first tutorial level and registration, the name entry, the
// what's-new panel, the mini-tutorial levels and the main-menu tutorial with its saved stage.
using System;
using System.Linq;
using StandIn;
using TutorialGame;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : GameTest
{
	/// <summary>
	/// An entry holds an action and, after @, a state that must hold before it runs; this one turns
	/// a story page once its button shows.
	/// </summary>
	const string Next = "TextEffect.Next(LoadGame.panelStory)@TextEffect.button.activeSelf";
	/// <summary>
	/// Accepts the terms, closes the beta panel and turns the four story pages.
	/// </summary>
	static readonly string[] Story = { "LoadGame.AcceptOk", "LoadGame.panelBeta.SetActive(false)@LoadGame.panelBeta.activeSelf", Next, Next, Next, Next };

	/// <summary>The first tutorial's steps: the player's taps and the handlers that the level's
	/// triggers and events call (the door triggers, the shadow-walk volume, the guard's death clip,
	/// the hacking game's win).</summary>
	static readonly string[] Steps =
	{
		"FirstTutorial.CloseRotate@FirstTutorial.canvasRotate.activeSelf",
		"Device.axes.set_Item('Vertical',1)@Joystik.isActiveAndEnabled",
		"FirstTutorial.CloseDoor@FirstTutorial.playerRun",
		"FirstTutorial.OpenDoor@FirstTutorial.closeDoor",
		"FirstTutorial.EnterTrigger(0)@FirstTutorial.doorOpen",
		"LevelMenu.SetWalking@FirstTutorial.triggerOne",
		"Device.axes.set_Item('Vertical',1)@FirstTutorial.clickWalk",
		"Device.axes.set_Item('Vertical',0.5)@FirstTutorial.speedJoystic",
		"PlayerController.TargetAttack(EnemyController.transform)@FirstTutorial.joystic",
		"LevelMenu.AttackPlayer",
		"EnemyAnimator.DeadFromBack(1)",
		"FirstTutorial.ExitDoor@FirstTutorial.deadEnemy",
		"LevelMenu.SetGun@FirstTutorial.closeDoor2",
		"Hacking.Open(HackingObj)@FirstTutorial.selectGun",
		"Hacking.Finish@HackingGameController.move",
		"Teleport.Finish@Teleport.fin",
	};

	[Fact]
	public void ANewPlayerPlaysTheFirstTutorialRegistersAndReachesTheMainScene()
	{
		lock (server.State) server.State.Country = "DE";
		Boot();
		// The whole tutorial has 300 s to finish.
		Taps.Run(Story.Concat(Steps).ToArray(), 300);
		Until(() => PlayerSave.GetString("PlayerID") != "", 30, "registration");
		Until(() => Find<UpdateGameInfo>() != null && Find<UpdateGameInfo>().panel.activeSelf, 60, "what's new");
		Find<UpdateGameInfo>().panel.SetActive(false);
		Until(() => Engine.ActiveScene.StartsWith("Scene_") && ControlGame.instance != null, 60, "main scene");
		Assert.Equal(1, PlayerSave.GetInt("StoryStart"));
		// The server gives the first player the id 1000, and the country is also stored with the
		// registration.
		Assert.Equal("1000", PlayerSave.GetString("PlayerID"));
		Assert.Equal("DE", PlayerSave.GetString("CountryCode"));
		// The main scene loaded is the one the save names in SceneGamePlayer.
		Assert.Equal("Scene_" + PlayerSave.GetInt("SceneGamePlayer"), Engine.ActiveScene);
		Assert.Equal(ControlGame.TypeGame.Menu, ControlGame._typeGame);
		lock (server.State) Assert.Equal("DE", server.State.Find("1000").Values["Country"]);
		// The console's hack paid for the menu tutorial's first guard.
		Until(() => !ControlGame.instance.waitLoadSave && NetworkAsync.Profile.ProfilePlayer.allData != null, 60, "menu entered");
		Engine.Run(3);
		// After the first tutorial the player holds 25000 crypto, enough for the menu tutorial's
		// first guard.
		Assert.Equal(25000, EncriptValue.GetInt("Crypto"));
		BlackMarcket bm = BlackMarcket.instance;
		bm.Open();
		bm.OpenType(1);
		Engine.Run(1);
		ItemBlackMarcket guard = bm.itemList.First(i => i.type == BlackMarcket.TypeShop.Enemy);
		guard.button.GetComponent<Button>().onClick.Invoke();
		bm.Buy();
		Until(() => bm.shippingItem == bm.itemList.IndexOf(guard), 10, "the guard shipping");
		// 25000 - 3136 is taken for the guard.
		Assert.Equal(25000 - 3136, EncriptValue.GetInt("Crypto"));
	}

	[Fact]
	public void RegistrationAsksAgainAfterAServerErrorAndKeepsASavedCountry()
	{
		ToTheTutorial();
		PlayerSave.SetString("CountryCode", "FR");
		// failures-- > 0 is true once (1 becomes 0), so only the first getId call gets a 500 and
		// the second reaches the real handler.
		int failures = 1;
		lock (server.State)
		{
			Func<GameServer.Request, GameServer.Reply> getId = server.Paths["/Replica/Registration/getId.php"];
			server.Paths["/Replica/Registration/getId.php"] = r => failures-- > 0 ? new GameServer.Reply { Status = 500 } : getId(r);
		}
		Teleport.instance.Finish();
		Until(() => Engine.ActiveScene == "load", 30, "registration");
		Assert.Equal("1000", PlayerSave.GetString("PlayerID"));
		Assert.Equal(1, PlayerSave.GetInt("Tutorial"));
		lock (server.State)
		{
			Assert.Equal(2, server.State.Received.Count(r => r.Path == "/Replica/Registration/getId.php"));
			// The saved FR is sent in place of any country the server would give.
			Assert.Equal("FR", server.State.Find("1000").Values["Country"]);
		}
	}

	[Fact]
	public void ANameShorterThanTheGameAllowsIsRefused()
	{
		ToTheTutorial();
		EnterName name = Find<EnterName>();
		InputField field = Field<InputField>(name, "inputName");
		Button ok = Field<Button>(name, "buttonOk");
		name.PanelOpen();
		Assert.False(ok.interactable);
		// WriteName strips the ! and leaves Al. Two letters are too few, so Ok stays disabled.
		Keyboard.Type(field, "A!l");
		name.WriteName();
		Assert.Equal("Al", field.text);
		Assert.False(ok.interactable);
		// Typing ex after Al makes Alex, which is long enough to enable Ok.
		Keyboard.Type(field, "ex");
		name.WriteName();
		Assert.True(ok.interactable);
		name.OkData();
		// OkData sets the analytics birth year six years back from now.
		Assert.Equal(DateTime.Now.Year - 6, Analytics.userBirthYear);
	}

	[Fact]
	public void ANewPlayerIsRegisteredUnderTheTypedName()
	{
		ToTheTutorial();
		EnterName name = Find<EnterName>();
		name.PanelOpen();
		Keyboard.Type(Field<InputField>(name, "inputName"), "Zoltan");
		name.WriteName();
		name.OkData();
		Teleport.instance.Finish();
		Until(() => Engine.ActiveScene == "load", 30, "registration");
		// The name typed before the teleport finishes is the name the server registers.
		lock (server.State) Assert.Equal("Zoltan", server.State.Find("1000").Values["Name"]);
	}

	[Fact]
	public void WhatsNewIsShownOnceForEachNewVersion()
	{
		// The save names an older version, so the what's-new panel has something to show.
		ReturningPlayer(save: () => PlayerSave.SetString("AplicationVersion", "0.9"));
		Boot();
		UpdateGameInfo info = Find<UpdateGameInfo>();
		Until(() => info.panel.activeSelf, 60, "what's new");
		// The label is the localized update word followed by the running app's version.
		Assert.Equal(LocalizationManager.GetWord("UpdateLabel") + " " + Application.version, Field<Text>(info, "textLabel").text);
		Assert.Equal("Bug fixes.", Field<Text>(info, "_text").text);
		info.StartTime();
		info.panel.SetActive(false);
		InMenu();
		MenuAgain();
		// After the panel was seen and the menu entered twice, the save holds the current version.
		Assert.Equal(Application.version, PlayerSave.GetString("AplicationVersion"));
	}

	[Fact]
	public void TheMainMenuTutorialResumesAtItsSavedStage()
	{
		Menu(tutorialMenu: 3);
		// Stage 3 opens with the server hint, and the attack button stays hidden.
		Until(() => Tutorial.GetOpen(LocalizationManager.GetWord("Tutorial_24")), 10, "the server hint of stage 3");
		Assert.False(Field<Transform>(TutorialMainMenu.instance, "buttonAtack").gameObject.activeSelf);
		TutorialMainMenu.instance.OpenCC();
		// Opening the console points the tutorial's arrow at the black-market button.
		Assert.Equal(Field<Transform>(TutorialMainMenu.instance, "buttonBlackmarcket"), Field<Transform>(Tutorial.panelArrow.GetComponent<TutObj>(), "arrowUI").parent);
		TutorialMainMenu.instance.BuyServer();
		Restart();
		PlayerSave.Load();
		// Buying the server moves the stage to 4 and saves it, so a restart resumes with the
		// install hint.
		Assert.Equal(4, PlayerSave.GetInt("TutorialMenu"));
		Boot();
		InMenu();
		Until(() => Tutorial.GetOpen(LocalizationManager.GetWord("Tutorial_25")), 10, "the install hint of stage 4");
	}

	[Fact]
	public void AGuardDeliveredWhileTheGameWasClosedResumesAtTheBaseEditorHint()
	{
		// Stage 0 with enough crypto for the tutorial's guard.
		Menu(p => p.Values["Crypto"] = "5000", tutorialMenu: 0);
		BlackMarcket.instance.Open();
		BlackMarcket.instance.OpenType(1);
		Engine.Run(1);
		BlackMarcket.instance.itemList.First(i => i.type == BlackMarcket.TypeShop.Enemy).button.GetComponent<Button>().onClick.Invoke();
		BlackMarcket.instance.Buy();
		// TutorialMenuBuyEnemy is 1 while the tutorial's guard ships.
		Until(() => PlayerSave.GetInt("TutorialMenuBuyEnemy") == 1 && BlackMarcket.instance.shippingItem != -1, 10, "the tutorial's guard shipping");
		// Away from the game until the shipping has ended on the server's clock.
		PlayerSave.SetString("UtcTimeBlackMarcketTime", (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1).ToString());
		PlayerSave.Save();
		Restart();
		PlayerSave.Load();
		Boot();
		InMenu();
		// At boot the ended shipping delivers the guard and sets BuyEnemy to 2, and the tutorial
		// moves to stage 1 with the base-editor hint.
		Until(() => Tutorial.GetOpen(LocalizationManager.GetWord("Tutorial_14")), 10, "the base-editor hint of stage 1");
		Assert.Equal(1, PlayerSave.GetInt("TutorialMenu"));
		Assert.Equal(2, PlayerSave.GetInt("TutorialMenuBuyEnemy"));
		Assert.Equal("Enemy", BaseSaveSystem.BaseSaveControl.GetNamePrefab(PlayerSave.GetString("IdFurniture_0")));
	}

	[Fact]
	public void AMiniTutorialStepAdvancesOnTheActionItWaitsForAndIsSaved()
	{
		// Stage 2 sends the player to mini-tutorial 1 through FindEnemy.
		Menu(tutorialMenu: 2);
		Find<FindEnemy>().Open();
		Until(() => Engine.ActiveScene == "Tutorial_1" && PlayerController.instance != null, 60, "mini-tutorial 1");
		LevelMenu.instance.ThrowSelectType(true);
		// This action does nothing while the map hint is not open, so the step cannot be skipped.
		Assert.False(Tutorial.GetOpen(LocalizationManager.GetWord("TutorialMini_2")));
		// Moving the player into the map trigger opens the map hint. The same action then advances
		// to TutorialMini_2.
		PlayerController.instance.transform.position = GameObject.Find("Tutorial").transform.Find("TriggerOpenMap").position;
		Until(() => Tutorial.GetOpen(LocalizationManager.GetWord("TutorialMini_1")), 5, "the map hint");
		LevelMenu.instance.ThrowSelectType(true);
		Assert.True(Tutorial.GetOpen(LocalizationManager.GetWord("TutorialMini_2")));
		LevelMenu.instance.Next();
		Until(() => Engine.ActiveScene == "Scene_1", 30, "back to the menu");
		Restart();
		PlayerSave.Load();
		// Leaving the mini-tutorial saves stage 3.
		Assert.Equal(3, PlayerSave.GetInt("TutorialMenu"));
	}

	[Fact]
	public void MiniTutorialOnesCameraStepEndsAtThePoweredCameraConsole()
	{
		Menu(tutorialMenu: 2);
		Find<FindEnemy>().Open();
		Until(() => Engine.ActiveScene == "Tutorial_1" && PlayerController.instance != null, 60, "mini-tutorial 1");
		Transform tutorial = GameObject.Find("Tutorial").transform;
		PlayerController.instance.transform.position = tutorial.Find("TriggerOpenMap").position;
		Engine.Run(1);
		// The map step is passed by its action, by opening the map and by closing it through the
		// mini-tutorial.
		LevelMenu.instance.ThrowSelectType(true);
		LevelMenu.instance.OpenMap();
		MiniTutorial.instance.CloseMap();
		PlayerController.instance.transform.position = tutorial.Find("TriggerDisableCameras").position;
		ConsoleCamera console = ControlGame.instance.consoleCamera;
		Until(() => Tutorial.GetOpen(LocalizationManager.GetWord("TutorialMini_6")), 5, "the camera console's hint");
		// The generator beside it powers the console.
		Assert.True(console.active);
		PlayerController.instance.transform.position = console.transform.position;
		// Reaching the console sets hacked, and the console's hint then closes.
		Until(() => Field<bool>(MiniTutorial.instance, "hacked"), 5, "camera console reached");
		Until(() => !Tutorial.GetOpen(LocalizationManager.GetWord("TutorialMini_6")), 3, "the hint closed");
	}

	/// <summary>
	/// Boots a fresh game, plays the story taps and waits in the first tutorial scene, one second
	/// after its controller exists.
	/// </summary>
	void ToTheTutorial()
	{
		Boot();
		Taps.Run(Story, 300);
		Until(() => Engine.ActiveScene == "Tutorial" && FirstTutorial.instance != null, 60, "scene Tutorial");
		Engine.Run(1);
	}
}
