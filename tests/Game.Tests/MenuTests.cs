// The main scene in Menu mode: the entry with its top bar, the profile sync with the server
// stand-in, and the meta screens of the menu (level, energy, rank, profile, quests, attacks,
// refund, survey, push, reports, settings, control layout, help, sound, tooltips, quit).
using System;
using System.Collections.Generic;
using System.Linq;
using NetworkAsync.Profile;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void AReturningPlayerEntersTheMenuAndTheTopBarShowsTheServerValues()
	{
		// Each value set here must come back from the server's reply and land in the top bar. The
		// rank "2" shows as the rank image's sprite named "2".
		Menu(p => { p.Values["Gold"] = "120"; p.Values["Crypto"] = "3400"; p.Values["Name"] = "Shadow"; p.Values["Rang"] = "2"; });
		Assert.Equal(ControlGame.TypeGame.Menu, ControlGame._typeGame);
		Assert.True(ControlGame.menu.activeSelf && !ControlGame.game.activeSelf && !ControlGame.change.activeSelf);
		Assert.Equal("120", UIMenu.instance.goldText[0].text);
		Assert.Equal("3400", UIMenu.instance.cryptoText[0].text);
		// No energy is seeded, so the bar shows the full 20 of 20, and the level text reads 0.
		Assert.Equal("20/20", UIMenu.instance.energyText.text);
		Assert.Equal("0", UIMenu.instance.lvlPlayerText.text);
		Assert.Equal("2", UIMenu.instance.imgRang.sprite.name);
		Assert.Equal("Shadow", UIMenu.instance.namePlayer.text);
		// Entering the menu asks the server for the profile exactly once.
		Assert.Equal(1, Requests("/Replica/getAllData_v2.php"));
		// The loading canvas has faded out.
		Assert.True(ControlGame.canvasLoadLevel == null);
		// The log must hold no exception and no missing-key or failed-load message from the whole
		// entry.
		Assert.DoesNotContain(log, l => l.Contains("Exception") || l.Contains("Not key") || l.Contains("couldn't"));
		// The menu's buttons: a panel opens and holds the camera; the refresh asks the server again.
		GameObject panel = Engine.Placeholder("Panel", ControlGame.menu.transform, false);
		MainMenu.instance.OpenPanel(panel);
		// Opening a panel through the menu also stops the following camera, so FallowCamera.move
		// must read false.
		Assert.True(panel.activeSelf && !FallowCamera.move);
		MainMenu.instance.GetAllData();
		Engine.Run(0.5f);
		// The refresh button sends a second getAllData request, taking the count from 1 to 2.
		Assert.Equal(2, Requests("/Replica/getAllData_v2.php"));
		// A reply that fails to parse is asked for once more, and no more.
		Func<GameServer.Request, GameServer.Reply> data = server.Paths["/Replica/getAllData_v2.php"];
		server.Paths["/Replica/getAllData_v2.php"] = r => GameServer.Reply.Text("<html>");
		MainMenu.instance.GetAllData();
		Engine.Run(1);
		// The count goes from 2 to 4: one request for the call and exactly one retry after the
		// unparsable reply. A further retry within the second would have pushed it past 4.
		Assert.Equal(4, Requests("/Replica/getAllData_v2.php"));
		server.Paths["/Replica/getAllData_v2.php"] = data;
		MainMenu.instance.GetAllData();
		Engine.Run(0.5f);
		// With the handler restored, a good reply costs one request (4 to 5) and is not retried.
		Assert.Equal(5, Requests("/Replica/getAllData_v2.php"));
	}

	[Fact]
	public void ProfileValuesReachTheServerSignedInOneBatchAndAMailIsSent()
	{
		Menu();
		// Other code may already have sent setValue requests during entry, so only the increase is
		// checked.
		int before = Requests("/Replica/Value/setValue.php");
		ProfilePlayer.Set("Icon", "3");
		ProfilePlayer.Set("Sex", "Male");
		ProfilePlayer.Add("BPoints", "100");
		ProfilePlayer.Add("BPoints", "100");
		ProfilePlayer.SetMail("1000", "Theme", "Text");
		Engine.Run(2.2f);
		// An Add after its batch went out makes a new batch.
		ProfilePlayer.Add("BPoints", "50");
		Engine.Run(3);
		// Both Set calls go out together in a single setValue request. The Add calls are not
		// counted here, since they do not travel through setValue.
		Assert.Equal(before + 1, Requests("/Replica/Value/setValue.php"));
		GameServer.Request set = Last("/Replica/Value/setValue.php");
		// Pairs are written as "key,value;" in the order the Set calls were made.
		Assert.Equal("Icon,3;Sex,Male;", set["Data"]);
		lock (server.State)
		{
			// The signature is the MD5 of the Data string followed by the server's secret key.
			Assert.Equal(GameServer.Server.Md5(set["Data"] + server.State.SecretKey), set["Hash"]);
			Assert.Equal("3", server.State.Player("1000").Get("Icon"));
			// 250 is 100 + 100 + 50, so every Add reached the server exactly once, including the
			// one made after the first batch went out.
			Assert.Equal("250", server.State.Player("1000").Get("BPoints"));
			Assert.Contains(server.State.Mails, m => m.From == "1000" && m.Theme == "Theme" && m.Message == "Text");
		}
	}

	[Fact]
	public void ALevelUpPaysItsRewardOnceAndSavesIt()
	{
		// Score 9604 = (2 * 49)^2 is level 2: sqrt(2 * 3500000) = 2645 crypto, sqrt(2 * 300) = 24 gold.
		Menu(p => { p.Values["Crypto"] = "1000"; p.Values["Gold"] = "10"; }, () => PlayerSave.SetInt("LvlPlayerScore", 9604));
		Engine.Run(1);
		Assert.Equal("2", UIMenu.instance.lvlPlayerText.text);
		// 1000 seeded + 2645 reward = 3645.
		Assert.Equal(3645, EncriptValue.GetInt("Crypto"));
		// 10 seeded + 24 reward = 34.
		Assert.Equal(34, EncriptValue.GetInt("Gold"));
		lock (server.State)
		{
			Assert.Equal("2", server.State.Player("1000").Get("Level"));
			Assert.Equal("3645", server.State.Player("1000").Get("Crypto"));
		}
		// A fresh profile sync after the reward must not pay it again, so crypto stays at 3645.
		MainMenu.instance.GetAllData();
		Engine.Run(3);
		Assert.Equal(3645, EncriptValue.GetInt("Crypto"));
		// After a restart, the saved level is 2 and the new-level award panel flag is 0, so the
		// reward is not offered again.
		Restart();
		PlayerSave.Load();
		Assert.Equal(2, PlayerSave.GetInt("LevelPlayer"));
		Assert.Equal(0, PlayerSave.GetInt("PanelAwardNewLevel"));
	}

	[Fact]
	public void EnergyComesBackOverTheServersTimeAndTheEmptyPanelOpens()
	{
		// 35 minutes at one point in 10 minutes: 3 points, the stamp moves on by 30 minutes.
		long stamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 35 * 60;
		// Room_0 is marked open and the cap is 20. Energy starts at 5 with a stamp 35 minutes old.
		Menu(null, () => { PlayerSave.SetInt("Room_0", 1); PlayerSave.SetInt("Energy", 5); PlayerSave.SetInt("MaxEnergy", 20); PlayerSave.SetString("EnergyTime", stamp.ToString()); });
		// 5 + 3 regained points = 8.
		Assert.Equal(8, PlayerSave.GetInt("Energy"));
		// Only whole 10-minute steps move the stamp: 30 of the 35 minutes. The remaining 5 minutes
		// still count toward the next point.
		Assert.Equal((stamp + 30 * 60).ToString(), PlayerSave.GetString("EnergyTime"));
		Assert.Equal("8/20", UIMenu.instance.energyText.text);
		Energy.instance.OpenPanel();
		Assert.True(Field<GameObject>(Energy.instance, "panel").activeSelf);
	}

	[Fact]
	public void EnoughInfoRaisesTheRank()
	{
		// The server holds 1500 info for the player.
		Menu(p => p.Values["Info"] = "1500");
		RangController rang = RangController.instance;
		rang.Open();
		Engine.Run(0.5f);
		Assert.Equal("1500", Field<Text>(rang, "textInfo").text);
		// The next rank needs 1000. Since 1500 is at least that, the raise button is enabled.
		Assert.Equal("1000", Field<Text>(rang, "textNeedInfo").text);
		Assert.True(Field<Button>(rang, "buttonSet").interactable);
		rang.Set();
		// Until polls for up to 10 seconds until the confirmation panel shows the next-rank word.
		Until(() => PanelOk.text == LocalizationManager.GetWord("NextRang"), 10, "next rank");
		Engine.Run(0.5f);
		// The rank is raised on the server to 1, and the rank image's sprite changes to match.
		lock (server.State) Assert.Equal("1", server.State.Player("1000").Get("Rang"));
		Assert.Equal("1", UIMenu.instance.imgRang.sprite.name);
	}

	[Fact]
	public void RenameSendsTheNameAndATakenNameIsRefused()
	{
		Menu(p => p.Values["Name"] = "Shadow");
		// Another player already holds the name "Taken".
		lock (server.State) server.State.Player("1001").Values["Name"] = "Taken";
		Statistic stat = Statistic.instance;
		stat.Open();
		Engine.Run(1.5f);
		stat.OpenPanelRename();
		InputField input = Field<InputField>(stat, "_input");
		Assert.Equal("Shadow", input.text);
		input.text = "Ghost";
		// ChangeName checks the typed text; "Ghost" passes, so the rename button is enabled.
		stat.ChangeName();
		Assert.True(Field<Button>(stat, "buttonRename").interactable);
		stat.OkRename();
		Until(() => PanelOk.text == LocalizationManager.GetWord("Successfully"), 10, "renamed");
		Assert.Equal("Ghost", UIMenu.instance.namePlayer.text);
		// "taken" differs from "Taken" only in case, and it is still refused.
		input.text = "taken";
		stat.OkRename();
		Until(() => PanelOk.text == LocalizationManager.GetWord("AllianceUI_Nameemployed"), 10, "name taken");
		// The request with "taken" did reach the server, so the refusal comes from the server's
		// reply rather than a local check.
		Assert.Equal("taken", Last("/Replica/ProfilePlayer/rename.php")["Name"]);
		// The server keeps the earlier accepted name.
		lock (server.State) Assert.Equal("Ghost", server.State.Player("1000").Get("Name"));
	}

	[Fact]
	public void ANameShorterThanAllowedIsRefused()
	{
		Menu();
		int before = Requests("/Replica/Value/setValue.php");
		SettingMenu.Settings settings = SettingMenu.Settings.instance;
		InputField name = Field<InputField>(settings, "inputName");
		// "ab" is shorter than the settings field allows, so its text turns red.
		name.text = "ab";
		settings.SetNameInput();
		Engine.Run(0.5f);
		Assert.Equal(Color.red, name.textComponent.color);
		Statistic.instance.OpenPanelRename();
		// In the rename panel even "abc" is too short, and the rename button stays disabled.
		Field<InputField>(Statistic.instance, "_input").text = "abc";
		Statistic.instance.ChangeName();
		Assert.False(Field<Button>(Statistic.instance, "buttonRename").interactable);
		Engine.Run(3);
		// Neither refused name causes a setValue request.
		Assert.Equal(before, Requests("/Replica/Value/setValue.php"));
	}

	[Fact]
	public void AFinishedDailyQuestGivesAFreeBox()
	{
		Menu();
		// The day's quest is one of 24, numbered 0 to 23.
		int quest = PlayerSave.GetInt("NumberDailyQuest");
		Assert.InRange(quest, 0, 23);
		// Progress is set straight to the quest's goal, which finishes it.
		DailyQuest.Set(quest, DailyQuest.instance.quests[quest].valueToEnd);
		MainMenu.instance.GetAllData();
		Engine.Run(0.5f);
		// After a sync the number reads -2: finished, with the award not yet taken.
		Assert.Equal(-2, PlayerSave.GetInt("NumberDailyQuest"));
		DailyQuest.instance.SetUI();
		Assert.True(Field<GameObject>(DailyQuest.instance, "panelAward").activeSelf);
		DailyQuest.instance.Take();
		Engine.Run(0.5f);
		// Taking the award moves the number to -1 and draws one free box from the server's gatcha.
		Assert.Equal(-1, PlayerSave.GetInt("NumberDailyQuest"));
		Assert.Equal(1, Requests("/Replica/Gatcha/getItem.php"));
	}

	[Fact]
	public void ADoneQuestPaysItsAwardAndIsReplaced()
	{
		Menu();
		Quest.instance.OpenQuest();
		List<QuestPanel> panels = Field<List<QuestPanel>>(Quest.instance, "objQuest");
		// The quest screen always shows three slots.
		Assert.Equal(3, panels.Count);
		// QuestListDraw_0 holds the index into listQuest of the quest in the first slot.
		int drawn = PlayerSave.GetInt("QuestListDraw_0", false);
		TypeQuest quest = Quest.instance.listQuest[drawn];
		Quest.Set(quest._type, quest.target);
		Quest.instance.Open();
		// Open rebuilds the panels, so the list is read again.
		panels = Field<List<QuestPanel>>(Quest.instance, "objQuest");
		Assert.True(Field<GameObject>(panels[0], "panelTakeAward").activeSelf);
		int crypto = EncriptValue.GetInt("Crypto"), gold = EncriptValue.GetInt("Gold");
		panels[0].Take();
		Engine.Run(0.5f);
		// A Gold award adds to gold; a BPoints award adds to crypto; otherwise both stay
		// unchanged.
		Assert.Equal(quest._typeAward == TypeQuest.TypeAward.Gold ? gold + quest.award : gold, EncriptValue.GetInt("Gold"));
		Assert.Equal(quest._typeAward == TypeQuest.TypeAward.BPoints ? crypto + quest.award : crypto, EncriptValue.GetInt("Crypto"));
		// The paid quest is marked -1 as used.
		Assert.Equal(-1, PlayerSave.GetInt("QuestIndexArray" + drawn, false));
		// Its slot is refilled with a different quest.
		Assert.NotEqual(drawn, PlayerSave.GetInt("QuestListDraw_0", false));
		// Once every quest is used up, the slots stay empty and progress has nowhere to go.
		for (int a = 0; a < Quest.instance.listQuest.Count; a++) PlayerSave.SetInt("QuestIndexArray" + a, -1, false);
		for (int a = 0; a < 3; a++) PlayerSave.SetInt("QuestListDraw_" + a, -1, false);
		Quest.instance.Open();
		Quest.Set(quest._type, quest.target);
		Assert.All(Field<List<QuestPanel>>(Quest.instance, "objQuest"), p => Assert.False(p.gameObject.activeSelf));
	}

	[Fact]
	public void TheAttacksOnMyBaseListTheRaiderWhoseProfileOpens()
	{
		Menu(p =>
		{
			// ViewAttack "1" means an unseen attack, so the new-attack mark must show in the menu.
			p.Values["ViewAttack"] = "1";
			// One raid by player 1001 that took 300 crypto.
			p.Attacks.Add(new Dictionary<string, string> { ["id"] = "1001", ["name"] = "Rival", ["name_alliance"] = "", ["info"] = "50", ["crypto"] = "300", ["status"] = "0", ["attack"] = "0" });
			GameServer.Player rival = server.State.Player("1001");
			rival.Values["Name"] = "Rival";
			rival.Values["Level"] = "3";
		});
		Assert.True(Field<GameObject>(ListAttack.instance, "imgNew").activeSelf);
		ListAttack.instance.Open();
		Engine.Run(3);
		PanelAttack row = Field<List<GameObject>>(ListAttack.instance, "objList").Single().GetComponent<PanelAttack>();
		Assert.Equal("Rival", Field<Text>(row, "namePlayer").text);
		Assert.Equal("300", Field<Text>(row, "crypto").text);
		Assert.False(Field<GameObject>(row, "imgSeen").activeSelf);
		Assert.True(Field<GameObject>(row, "buttonRevenge").activeSelf);
		// Opening the list clears ViewAttack on the server.
		lock (server.State) Assert.Equal("0", server.State.Player("1000").Get("ViewAttack"));
		// The row's profile button loads the raider's profile from the server, and it shows their
		// name and level.
		row.Profile();
		Engine.Run(0.5f);
		ProfilePlayerUI profile = ProfilePlayerUI.instance;
		Assert.True(Field<GameObject>(profile, "content").activeSelf);
		Assert.Equal("Rival", Field<Text[]>(profile, "dataPlayer")[0].text);
		Assert.Equal("3", Field<Text>(profile, "levelText").text);
		// The alliance invite button stays hidden for this raider.
		Assert.False(Field<GameObject>(profile, "buttonInvite").activeSelf);
	}

	[Fact]
	public void ACryptoRefundIsTakenOnce()
	{
		// 500 crypto wait to be refunded on top of the 100 held.
		Menu(p => { p.Values["Crypto"] = "100"; p.Values["CryptoRestart"] = "500"; });
		Text amount = Field<Text>(CryptoRestart.instance, "crypto");
		Assert.Equal("500", amount.text);
		Assert.True(amount.transform.parent.gameObject.activeSelf);
		CryptoRestart.instance.GetCrypto();
		// 100 + 500 = 600. The refund row then hides.
		Assert.Equal(600, EncriptValue.GetInt("Crypto"));
		Assert.False(amount.transform.parent.gameObject.activeSelf);
		Engine.Run(3);
		lock (server.State)
		{
			Assert.Equal("600", server.State.Player("1000").Get("Crypto"));
			// The server's refund is set to 0, so a later sync cannot pay it again.
			Assert.Equal("0", server.State.Player("1000").Get("CryptoRestart"));
		}
	}

	[Fact]
	public void TheSurveyOfALaterVisitIsAnsweredOnce()
	{
		// The main scene was shown before in this session.
		Interview.firstOpen = true;
		Menu();
		CanvasInterview survey = Find<CanvasInterview>();
		int id = Field<int>(survey, "questionId");
		Assert.Equal(LocalizationManager.GetWord("Feedback_" + id), Field<Text>(survey, "textQuestion").text);
		// SetRaiting takes a zero-based star index, so 2 is stored as a rating of 3.
		survey.SetRaiting(2);
		Assert.Equal(3, Field<int>(survey, "raiting"));
		survey.Ok();
		Engine.Run(0.5f);
		// The answer is saved under the question's id, the survey canvas is destroyed, and
		// Interview.once marks it as answered for the session.
		Assert.Equal(1, PlayerSave.GetInt("Feedback_" + id));
		Assert.Null(Find<CanvasInterview>());
		Assert.True(Interview.once);
	}

	[Fact]
	public void PushIsSetUpOnceAndItsIdReachesTheProfile()
	{
		Menu();
		// The first entry has already set up push notifications and sent their id to the profile.
		OneSignal.Builder push = OneSignal.builder;
		Assert.True(push.initialized);
		lock (server.State) Assert.NotEqual("0", server.State.Player("1000").Get("id_Push"));
		// Starting the notification manager again keeps the same builder and leaves the
		// initialization flag false.
		ManagerNotifications._Start();
		Assert.Same(push, OneSignal.builder);
		Assert.False(StatusPlayer.inizializeNotifications);
	}

	[Fact]
	public void AnErrorIsReportedToSupportOnce()
	{
		Menu();
		// The same error is logged twice, but only one support mail is sent.
		Debug.LogError("Broken menu");
		Debug.LogError("Broken menu");
		Engine.Run(1);
		lock (server.State) Assert.Single(server.State.Mails, m => m.Theme == "Auto report: Error" && m.Message.StartsWith("Broken menu"));
	}

	[Fact]
	public void ChangedSettingsAreSavedAndReadBack()
	{
		Menu();
		SettingMenu.Settings settings = SettingMenu.Settings.instance;
		// Each control's value is written first, and then its handler is called, as the UI would
		// do.
		Field<Slider>(settings, "musicSlider").value = 0.4f;
		settings.VolumeMusic();
		Field<Toggle>(settings, "_fps").isOn = true;
		settings.SetFps();
		Field<Toggle>(settings, "notification").isOn = false;
		settings.SetNotification();
		settings.SetLang("RUS");
		// The localized text at index 46 switches to Russian right away.
		Assert.Equal("Удалить", Field<Text[]>(UIMenu.instance, "_lang")[46].text);
		settings.WriteToUs();
		// Writing to support opens a mailto: address.
		Assert.StartsWith("mailto:", Application.openedUrls.Last());
		Engine.Run(3);
		// With notifications turned off, the server's push_resolution reads "1".
		lock (server.State) Assert.Equal("1", server.State.Player("1000").Get("push_resolution"));
		// The menu is entered again, so every setting below is read back from storage.
		MenuAgain();
		settings = SettingMenu.Settings.instance;
		settings.Open();
		Assert.Equal(0.4f, Field<Slider>(settings, "musicSlider").value);
		Assert.True(Field<Toggle>(settings, "_fps").isOn);
		Assert.False(Field<Toggle>(settings, "notification").isOn);
		Assert.Equal("RUS", LocalizationManager.instance.lang);
		Assert.Equal("Удалить", Field<Text[]>(UIMenu.instance, "_lang")[46].text);
	}

	[Fact]
	public void RemovingTheAccountDeletesItOnTheServerAndHere()
	{
		Menu();
		SettingMenu.Settings.instance.OpenRemoveAccount();
		// Ok confirms the removal dialog, and the game returns to the load scene.
		Ok();
		Until(() => Engine.ActiveScene == "load", 10, "back to load");
		GameServer.Request remove = Last("/Replica/ProfilePlayer/remove.php");
		lock (server.State)
		{
			// The removal is signed with the MD5 of the player id followed by the secret key. The
			// player no longer exists on the server.
			Assert.Equal(GameServer.Server.Md5("1000" + server.State.SecretKey), remove["Hash"]);
			Assert.Null(server.State.Find("1000"));
		}
		// The local player id is cleared as well.
		Assert.Equal("", PlayerSave.GetString("PlayerID"));
	}

	[Fact]
	public void TheControlLayoutMovesAndScalesAButtonAndKeepsIt()
	{
		Menu();
		SettingButton layout = SettingButton.instance;
		ButtonPosition button = Field<ButtonPosition[]>(layout, "button")[0];
		RectTransform rect = button.GetComponent<RectTransform>();
		layout.OpenSetting();
		// Pressing a button selects it, and the scale slider shows its current scale of 1.
		button.OnPointerDown(new PointerEventData(null));
		Slider slider = Field<Slider>(ScaleButton.instance, "slider");
		Assert.Equal(1f, slider.value);
		// The slider applies its value to the selected button while the drag moves it.
		slider.value = 1.5f;
		button.OnDrag(new PointerEventData(null) { position = new Vector2(300, 200) });
		button.OnPointerUp(new PointerEventData(null));
		Assert.Equal(new Vector2(300, 200), rect.anchoredPosition);
		Assert.Equal(1.5f, rect.localScale.x);
		// Save confirms with the saved-settings message, and the layout survives re-entering the
		// menu.
		layout.Save();
		Assert.Equal(LocalizationManager.GetWord("SetinngSave"), PanelOk.text);
		MenuAgain();
		button = Field<ButtonPosition[]>(SettingButton.instance, "button")[0];
		rect = button.GetComponent<RectTransform>();
		Assert.Equal(new Vector2(300, 200), rect.anchoredPosition);
		Assert.Equal(1.5f, rect.localScale.x);
		// Default puts the button back where the scene holds it.
		SettingButton.instance.Default();
		Assert.Equal(new Vector2(150, 150), rect.anchoredPosition);
		Assert.Equal(1f, rect.localScale.x);
		Assert.Equal(150f, PlayerSave.GetFloat("Button0position.x"));
	}

	[Fact]
	public void HelpLeadsFromASectionToATopicAndInfoButtonsExplain()
	{
		Menu();
		Help help = Help.instance;
		help.Open();
		List<GameObject> buttons = Field<List<GameObject>>(help, "listPanels");
		// The top level lists two sections in this order.
		Assert.Equal(new[] { "Raids", "Base" }, buttons.Select(b => Field<Text>(b.GetComponent<HelpButton>(), "_name").text));
		// Clicking the Raids section replaces the list with its single topic.
		Field<Button>(buttons[0].GetComponent<HelpButton>(), "but").onClick.Invoke();
		buttons = Field<List<GameObject>>(help, "listPanels");
		Assert.Equal("Staying unseen", Field<Text>(buttons.Single().GetComponent<HelpButton>(), "_name").text);
		Field<Button>(buttons[0].GetComponent<HelpButton>(), "but").onClick.Invoke();
		Assert.Equal(LocalizationManager.GetWord("Help_RaidText0"), Field<Text>(help, "titleText").text);
		// Answering "yes" (1) about section 0, topic 0 sends an analytics event with those
		// numbers.
		help.InfoHelped(1);
		Assert.Contains(UnityEngine.Analytics.Analytics.events, e => e.Key == "Info helped: 0 0 : Yes");
		// An info button shows its description key's word in the OK panel.
		Engine.Placeholder("Info", ControlGame.menu.transform, true).AddComponent<ButtonInfo>().OpenInfo("Teleport_MaxEnergy_des");
		Assert.Equal(LocalizationManager.GetWord("Teleport_MaxEnergy_des"), PanelOk.text);
	}

	[Fact]
	public void TheMenuPlaysItsMusicAndButtonSounds()
	{
		Menu();
		AudioSource music = ControlGame.instance.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		// The menu music is a clip whose name starts with "one".
		Assert.StartsWith("one", music.clip.name);
		AudioManager.Play("Button");
		// Play starts the source of the sound named "Button".
		Assert.True(AudioManager.instance.sounds.First(s => s.name == "Button").source.isPlaying);
	}

	[Fact]
	public void ALongPressShowsATooltipAndAShortOneDoesNot()
	{
		Menu();
		Reference.CallReference call = Engine.Placeholder("Item", ControlGame.menu.transform, true).AddComponent<Reference.CallReference>();
		call.Set("Teleport", "Teleport_MaxEnergy_des");
		// One frame lets the new tooltip component start before it is pressed.
		Engine.Frame();
		GameObject panel = Reference.Reference.instance.panelReference.gameObject;
		call.OnPointerDown(new PointerEventData(null) { position = new Vector2(100, 100) });
		Engine.Run(0.5f);
		// Releasing after 0.5 s stops the tooltip, and it does not appear even 1.5 s later.
		call.OnPointerUp(new PointerEventData(null));
		Engine.Run(1.5f);
		Assert.False(panel.activeSelf);
		call.OnPointerDown(new PointerEventData(null) { position = new Vector2(100, 100) });
		Engine.Run(1.5f);
		// Holding for 1.5 s opens the tooltip with the label and description words given to Set.
		Assert.True(panel.activeSelf);
		Assert.Equal(LocalizationManager.GetWord("Teleport"), Reference.Reference.instance.textLabel.text);
		Assert.Equal(LocalizationManager.GetWord("Teleport_MaxEnergy_des"), Reference.Reference.instance.textReference.text);
		call.OnPointerUp(new PointerEventData(null));
		// Releasing clears the press flag.
		Assert.False(call.click);
	}

	[Fact]
	public void EscapeAsksWhetherToQuit()
	{
		Menu();
		Device.Press("Escape");
		// Two frames pass so that the key press is read and the quit panel opens.
		Engine.Frame();
		Engine.Frame();
		GameObject quit = Field<GameObject>(MainMenu.instance, "quit");
		Assert.True(quit.activeSelf);
		// The quit panel's first text shows the Quit_0 word.
		Assert.Equal(LocalizationManager.GetWord("Quit_0"), Field<Text[]>(quit.GetComponent<QuitPanel>(), "lang")[0].text);
	}
}
