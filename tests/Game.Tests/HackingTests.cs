// Hacking in a raid: the console and the server of a rival's base hacked through the mini-game
// that the action button over them opens, its payout, its restarts for gold or one video.
using System.Collections.Generic;
using System.Linq;
using BaseSaveSystem;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HackingTests : RaidTest
{
	[Fact]
	public void AWonHackOfTheServerPaysItsCryptoAndInfoIntoTheRaidAndTheHud()
	{
		// The rival holds 400 crypto and 60 info: the raid's loot is half of it, and the server
		// holds its percent (50) of that.
		Raid(0, null, () => { server.State.Player("2000").Values["Crypto"] = "400"; server.State.Player("2000").Values["Info"] = "60"; });
		ServerEnemy box = GameObject.Find("Server").GetComponent<ServerEnemy>();
		Assert.Contains(box, GameControllInLevel.instance.server);
		HackingObj obj = Open("Server");
		Assert.True(Field<GameObject>(Hacking.instance, "panel").activeSelf);
		Win(obj);
		Assert.True(obj.hacked);
		Assert.Equal((100, 15), (GameControllInLevel.instance.CryptoLevel, GameControllInLevel.instance.InfoEncripted));
		Assert.Equal(("100", "15"), (Field<Text>(LevelUI.instance, "textCrypto").text, Field<Text>(LevelUI.instance, "textInfo").text));
		// Opened again, it shows what it paid and plays no more.
		Button(obj.transform).Click();
		Engine.Run(1);
		Assert.True(Field<GameObject>(Hacking.instance, "panelInfoAndCrypto").activeSelf);
		HackingGameController.instance.Click(false);
		Assert.Equal(Lines - 1, obj.currentLine);
		Assert.Equal(100, GameControllInLevel.instance.CryptoLevel);
	}

	[Fact]
	public void ALostHackPaysNothingAndEachRestartCostsDoubleTheGoldOfTheLast()
	{
		Raid(100);
		HackingObj obj = Open("ControlConsole");
		Lose(obj);
		Assert.Equal(0, GameControllInLevel.instance.CryptoLevel + GameControllInLevel.instance.InfoEncripted);
		// The first restart costs the balance table's HackingStart (10 gold).
		Assert.Equal((1, 10, "10"), (obj.attempt, obj.goldRestart, Field<Text>(Hacking.instance, "goldAttempt").text));
		Hacking.instance.Restart();
		Assert.Equal(90, EncriptValue.GetInt("Gold"));
		Assert.Equal(0, obj.currentLine);
		Lose(obj);
		Assert.Equal(20, obj.goldRestart);
		Hacking.instance.Restart();
		Assert.Equal(70, EncriptValue.GetInt("Gold"));
		Win(obj);
		Assert.True(obj.hacked);
	}

	[Fact]
	public void OneRewardedVideoRestartsALostHackForFree()
	{
		Raid(100);
		HackingObj obj = Open("Server");
		Lose(obj);
		GameObject video = Field<GameObject>(Hacking.instance, "buttonVideo");
		Assert.True(video.activeSelf);
		Hacking.instance.WatchVideo();
		Engine.Run(0.5f);
		Assert.Equal((100, 0, false), (EncriptValue.GetInt("Gold"), obj.currentLine, obj.lose));
		Lose(obj);
		Assert.False(video.activeSelf);
	}

	[Fact]
	public void WithTooLittleGoldTheRestartIsRefused()
	{
		Raid(5);
		HackingObj obj = Open("ControlConsole");
		Lose(obj);
		Hacking.instance.Restart();
		Assert.Equal((5, true), (EncriptValue.GetInt("Gold"), obj.lose));
		Assert.True(Field<Text>(Hacking.instance, "goldAttempt").transform.parent.parent.gameObject.activeSelf);
	}

	[Fact]
	public void TheControlConsoleGivesTheDoorsTheHackTimeOfItsDoorUpgrade()
	{
		// The rival's console has its Door upgrade (parameter 1) at level 2: 7 seconds.
		Raid(0, () =>
		{
			string id = ControlGame.instance.controlConsole.GetComponent<ObjBase>().id;
			List<float> param = BaseSaveControl.GetParam(id);
			param[1] = 2;
			BaseSaveControl.SetParam(id, param);
		});
		Assert.Equal(7, ControlConsole.instance.timeHackingDoor);
		Assert.Equal(7f, Field<float>(GameObject.Find("Door1").GetComponent<Door>(), "startTime"));
	}

	[Fact]
	public void AHackedCameraConsoleSwitchesTheCamerasOffForGood()
	{
		// The console, powered by the generator beside it, powers the camera across the room.
		Raid(0, () =>
		{
			Place("Generator", new Vector3(3.5f, 0, 2), 0);
			Place("CameraConsole", new Vector3(3.5f, 0, -1), 0);
			Place("Camera", new Vector3(-4.5f, 0, -1), 90);
		});
		CameraEnemy camera = ControlGame.instance.camEnemy.Single();
		GameObject light = Field<GameObject>(camera, "lightActive");
		Until(() => light.activeSelf, 15, "the camera on");
		GameObject console = ControlGame.instance.consoleCamera.gameObject;
		Walk(new Vector3(4.5f, 0, -2.5f));
		Walk(new Vector3(4.5f, 0, -0.5f));
		Walk(console.transform.position + new Vector3(0, 0, 0.5f));
		// Five seconds of hacking (its Time upgrade at level 0), counted down over the console.
		List<GameObject> timers = Field<List<GameObject>>(CanvasFallow.instance, "timerPanelTarget");
		HackingDraw draw = Field<List<HackingDraw>>(CanvasFallow.instance, "timerPanel")[timers.IndexOf(console)];
		Assert.InRange(Field<Image>(draw, "imgOpenDoor").fillAmount, 0.2f, 0.95f);
		Until(() => !light.activeSelf, 5, "the camera off");
		Assert.True(Field<bool>(camera, "off"));
		Assert.DoesNotContain(console, timers);
	}

	/// <summary>A rival's default base (a control console and a server), as its game uploaded it
	/// after the given changes, with what the server then holds for it, raided by a player holding
	/// the given gold.</summary>
	void Raid(int gold = 0, System.Action rival = null, System.Action holdings = null)
	{
		Rival("2000", rival);
		lock (server.State) holdings?.Invoke();
		Raider("1000");
		EncriptValue.SetInt("Gold", gold);
		Attack();
		LevelMenu.instance.SetGun();
	}

	/// <summary>Walks the hero round the partition by its east way up to the object's south face
	/// and presses the action button over it.</summary>
	HackingObj Open(string name)
	{
		Transform target = GameObject.Find(name).transform;
		Walk(new Vector3(4.5f, 0, -2.5f));
		Walk(new Vector3(4.5f, 0, 1.5f));
		Walk(target.position - new Vector3(0, 0, 0.9f));
		Button(target).Click();
		Engine.Run(0.5f);
		return target.GetComponent<HackingObj>();
	}

	static ButtonItem Button(Transform target)
	{
		return Engine.Objects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<ButtonItem>()).Last(b => b != null && b.hackingObj != null && b.hackingObj.transform == target);
	}

	/// <summary>The zone of a line of the game, and how far a zone can move in a frame.</summary>
	static Transform Zone(int line) { return Field<RectTransform[]>(HackingGameController.instance, "lines")[line].Find("Zone"); }
	static float Step { get { return HackingGameController.instance.speed * 1.5f * Engine.Step; } }
	static int Lines { get { return Field<RectTransform[]>(HackingGameController.instance, "lines").Length; } }

	/// <summary>Waits on the first line until no zone will stand on the point as it passes, then taps
	/// right once a frame up to the last line.</summary>
	void Win(HackingObj obj)
	{
		Until(() => Enumerable.Range(1, Lines - 2).All(i => Mathf.Abs(Zone(i).localPosition.y) > obj.heightZone / 2 + (i + 1) * Step), 10, "a clear way");
		for (int i = 1; i < Lines; i++)
		{
			HackingGameController.instance.Click(true);
			Engine.Frame();
		}
		Assert.False(obj.lose);
	}

	/// <summary>Taps onto the first middle line while its zone covers the point.</summary>
	void Lose(HackingObj obj)
	{
		Until(() => Mathf.Abs(Zone(1).localPosition.y) < obj.heightZone / 2 - 1, 10, "the zone on the point");
		HackingGameController.instance.Click(true);
		Engine.Frame();
		Assert.True(obj.lose);
	}
}
