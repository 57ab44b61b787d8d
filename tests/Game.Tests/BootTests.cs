// The boot from scene "load": internet check, privacy, host choice, tables, story, getStart.php
// and the scene that follows, for a new and a returning player, and for a signed-in account's
// server copy on an empty device.
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
	/// <summary>
	/// Four of these in a row page the story panel to its end in the new player's boot.
	/// </summary>
	const string Next = "TextEffect.Next(LoadGame.panelStory)@TextEffect.button.activeSelf";

	[Fact]
	public void NewPlayerReachesTheTutorial()
	{
		Boot();
		// After the privacy accept and closing the beta panel, the four story pages are the only
		// taps needed to reach the tutorial.
		Taps.Run(new[] { "LoadGame.AcceptOk", "LoadGame.panelBeta.SetActive(false)@LoadGame.panelBeta.activeSelf", Next, Next, Next, Next }, 300);
		Until(() => Engine.ActiveScene == "Tutorial", 30, "scene Tutorial");
		Assert.Equal(1, PlayerSave.GetInt("StoryStart"));
		// Version 1, a non-empty turret table and a rifle list of 10 entries show the tables were
		// fetched and cached during the boot.
		Assert.Equal(1, ZPlayerPrefs.GetInt("version_data"));
		Assert.NotEqual("", ZPlayerPrefs.GetString("json_Turret"));
		Assert.Equal(10, UIMenu.gunFeatures.riffle.Count);
	}

	[Fact]
	public void ATapThatThrowsIsLoggedAndTheTapsAfterItRun()
	{
		// The player starts with 1000 Crypto, so the shop purchase after the throw is attempted.
		Menu(p => p.Values["Crypto"] = "1000");
		// Alone on the server, the attack screen has no rival to page to: Next throws.
		Taps.Run(new[] { "FindEnemy.Open", "FindEnemy.Next@FindEnemy.isActiveAndEnabled", "ShopLevel.Buy(1)" }, 30);
		Assert.Contains(log, l => l.StartsWith("System.ArgumentOutOfRangeException") && l.Contains("FindEnemy.Next()"));
		// The purchase still ran after the exception and reached its failure callback, proving one
		// throwing tap does not stop the rest.
		Assert.Contains(log, l => l.StartsWith("OnPurchaseFailed"));
	}

	[Fact]
	public void ReturningPlayerReachesTheMainSceneAndUsesTheCachedTables()
	{
		ReturningPlayer();
		Boot();
		Until(() => Engine.ActiveScene == "Scene_1" && ControlGame.instance != null && !ControlGame.instance.waitLoadSave, 120, "main scene loaded");
		Assert.Equal(ControlGame.TypeGame.Menu, ControlGame._typeGame);
		Until(() => PlayerSave.GetInt("LoadBaseStart") == 1, 20, "base uploaded");
		// The count of table requests made by the first boot; the second boot is measured against
		// it.
		int tables = Requests("/common/Json/");
		// The second boot starts from what the first one persisted.
		Restart();
		PlayerSave.Load();
		Boot();
		Until(() => Engine.ActiveScene == "Scene_1" && ControlGame.instance != null && !ControlGame.instance.waitLoadSave, 120, "main scene loaded again");
		Assert.Equal(1, Requests("/Replica/Saves/getBaseNew.php"));
		// Exactly one more request under /common/Json/ on the second boot, not a fresh fetch of
		// every table: the cached tables are reused.
		Assert.Equal(tables + 1, Requests("/common/Json/"));
	}

	[Fact]
	public void ABannedPlayerStopsOnTheBanPanel()
	{
		ReturningPlayer();
		// server.State is read and written under its own lock, as everywhere in these tests.
		lock (server.State) server.State.Player("1000").Ban = "true";
		Boot();
		Until(() => Panel().Contains(LocalizationManager.GetWord("YourBanned")), 60, "ban panel");
		// Five more seconds prove the boot stays on the ban panel rather than moving on.
		Engine.Run(5);
		Assert.Equal("load", Engine.ActiveScene);
		// No base download shows the ban stops the boot before the save is fetched.
		Assert.Equal(0, Requests("/Replica/Saves/getBaseNew.php"));
	}

	[Fact]
	public void AFailedInternetCheckStopsOnTheNoConnectionPanel()
	{
		// With the server stopped before the boot, the internet check fails.
		server.Stop();
		Boot();
		Until(() => Panel() == LocalizationManager.GetWord("NotConnection"), 60, "no-connection panel");
		Engine.Run(5);
		// PrivacyPolicy still 0: the boot never got as far as the privacy step.
		Assert.Equal(0, PlayerSave.GetInt("PrivacyPolicy"));
		Assert.Equal("load", Engine.ActiveScene);
	}

	[Fact]
	public void AnAccountsServerCopyIsOfferedOnAnEmptyDeviceAndYesBringsThePlayerBack()
	{
		// The environment variable stays set for the rest of the process.
		System.Environment.SetEnvironmentVariable("GAME_ACCOUNT", "alex");
		Menu(player => player.Values["idPlatform"] = "Androidalex");
		// The server copy must exist before the device is emptied, or there would be nothing to
		// offer.
		Until(() => { lock (server.State) return server.State.Player("1000").Save != null; }, 10, "player save uploaded");
		Folder(System.IO.Path.Combine(data, "new"));
		Restart();
		Boot();
		// The third tap waits on the OK panel's text before confirming the restore.
		Taps.Run(new[] { "LoadGame.AcceptOk", "RestoreSave.Restore@LoadGame.panel.activeSelf", "RestoreSave.OkSave@PanelOk.text" }, 60);
		InMenu();
		Assert.Equal("1000", PlayerSave.GetString("PlayerID"));
		Assert.Equal("Androidalex", PlayerSave.GetString("idPlatform"));
	}

	/// <summary>The text of LoadGame's message panel while it is shown.</summary>
	static string Panel()
	{
		LoadGame load = Engine.Find<LoadGame>();
		if (load == null) return "";
		// Returns "" when there is no LoadGame or its panel is hidden, so the waits above compare
		// on the text alone.
		return Field<GameObject>(load, "panel").activeSelf ? Field<UnityEngine.UI.Text>(load, "panelText").text : "";
	}
}
