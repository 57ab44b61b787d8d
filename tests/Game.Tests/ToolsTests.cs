// The developer tools and small helpers: a loop scroll list fills and recycles its cells by index,
// the movement recorder's file holds the recorded positions, the base viewer builds the base of
// the id typed in, the photo camera's hotkeys, and the time formatting and request hash helpers.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using BaseSaveSystem;
using BaseSaveSystem.Class;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Exercises the developer tools and small helpers outside the game's menus. Three tests load the
/// Developers scene and find its tool component, then drive it frame by frame: the loop scroll
/// list, the movement recorder and the base viewer. The base viewer test first puts a base file
/// under another player's id on the server, so the viewer must fetch and build it. The photo camera
/// test builds its own camera object and presses keys through Device. The last two tests are plain
/// checks of UtcToTime's formatting and Hash.Md5Sum.
/// </summary>
public class ToolsTests : GameTest
{
	[Fact]
	public void ALoopScrollListFillsAndRecyclesItsCellsByIndex()
	{
		SceneManager.LoadScene("Developers");
		// One frame lets the scene start. The next one, after Find, lets the list build its first
		// cells.
		Engine.Frame();
		LoopVerticalScrollRect list = Find<LoopVerticalScrollRect>();
		Engine.Frame();
		Assert.Equal(new[] { "Cell 0", "Cell 1", "Cell 2" }, Cells(list).Take(3));
		for (int i = 0; i < 30; i++)
		{
			// Each frame the content moves 100 units further, 30 times in all, and the list
			// recycles cells as they leave the view.
			list.content.anchoredPosition += new Vector2(0, 100);
			Engine.Frame();
		}
		string[] cells = Cells(list);
		int first = int.Parse(cells[0].Substring(5));
		// After 30 steps the first visible cell is index 29 or 30, and the cells that follow run
		// on without gaps.
		Assert.InRange(first, 29, 30);
		Assert.Equal(Enumerable.Range(first, cells.Length).Select(i => "Cell " + i), cells);
		Assert.Equal("Cell " + first, list.content.GetChild(0).GetComponent<ScrollIndexCallback1>().text.text);
		// At most two pooled objects beyond the visible cells exist, so cells are reused and not
		// made anew.
		Assert.True(Object.FindObjectsOfType<SG.PoolObject>().Count(p => p.poolName == list.prefabPoolName) <= cells.Length + 2, "cells are recycled");
	}

	static string[] Cells(LoopScrollRect list)
	{
		return Enumerable.Range(0, list.content.childCount).Select(i => list.content.GetChild(i).name).ToArray();
	}

	[Fact]
	public void ARecordingHoldsTheRecordedPositionsInOrder()
	{
		SceneManager.LoadScene("Developers");
		Engine.Frame();
		RecordController recorder = Find<RecordController>();
		Transform mover = Find<RecordMove>().transform;
		// The recorder writes its positions to record.dat in the app's persistent data folder once
		// it stops.
		string file = Application.persistentDataPath + "/record.dat";
		List<Vector3> moves = new List<Vector3>();
		Until(() =>
		{
			// Each frame, while the recorder records and has room, the mover gets a new position
			// and the test keeps a copy of it.
			if (recorder.record && recorder.frame < recorder.maxLenghtArray)
			{
				moves.Add(new Vector3(moves.Count, 1, -0.5f * moves.Count));
				mover.position = moves[moves.Count - 1];
			}
			return File.Exists(file);
		}, 5, "record.dat");
		RecordController.ArrayPosition saved;
		using (FileStream f = File.OpenRead(file))
			saved = (RecordController.ArrayPosition)new BinaryFormatter().Deserialize(f);
		Assert.Equal(moves, saved.arrayPos.Single().position.Select(p => new Vector3(p.x, p.y, p.z)));
		// Recording stops after 20 frames, and the file matches those 20 positions in order.
		Assert.Equal(20, moves.Count);
	}

	[Fact]
	public void TheBaseViewerBuildsTheBaseOfTheIdTypedIn()
	{
		BaseSave.SetInt("Room_1", 1);
		BaseSave.SetString("NameBase", "Watched");
		// The base is saved locally only to get its bytes for player 2000's entry on the server.
		// The local file is then deleted, so the viewer has to fetch it.
		BaseSaveFile.SaveFile();
		lock (server.State)
		{
			server.State.Player("2000").Base = File.ReadAllBytes(BaseSaveFile.saveFile);
			server.State.Player("2000").Values["Scene"] = "2";
		}
		BaseSaveFile.Delete();
		Restart();
		Menu();
		SceneManager.LoadScene("Developers");
		Engine.Frame();
		SceneDebug debug = Find<SceneDebug>();
		Field<InputField>(debug, "input").text = "2000";
		debug.Go();
		// Scene "2" on the server leads to Scene_2, and the watch is ready once the save is no
		// longer awaited.
		Until(() => Engine.ActiveScene == "Scene_2" && ControlGame.instance != null && !ControlGame.instance.waitLoadSave, 120, "watched base loaded");
		Assert.Equal(ControlGame.TypeGame.WatchBase, ControlGame._typeGame);
		Assert.Equal("Watched", BaseSave.GetString("NameBase"));
		Assert.True(ControlGame.instance.baseObject.room[1].activeSelf);
		lock (server.State) Assert.Contains(server.State.Received, r => r.Path == "/Replica/Saves/getBaseNew.php" && r["idPlayer"] == "2000");
	}

	[Fact]
	public void ThePhotoCameraFreesTheCameraAndTakesAShotOnItsHotkeys()
	{
		Menu();
		// Build makes a Main Camera object with a PhotoCamera, and the test keeps that component.
		PhotoCamera photo = (PhotoCamera)Engine.Build(new[] { ("Main Camera", new[] { typeof(PhotoCamera) }) }).Single(c => c is PhotoCamera);
		Engine.Frame();
		// The o key frees the camera from FallowCamera. Holding w for one frame then moves it
		// forward by exactly speed.
		Device.Press("o");
		Device.keysHeld.Add("w");
		Vector3 start = photo.transform.position;
		Engine.Frame();
		Device.keysHeld.Remove("w");
		Assert.False(photo.GetComponent<FallowCamera>().enabled);
		Assert.Equal(start + photo.transform.forward * photo.speed, photo.transform.position);
		Device.Press("space");
		Engine.Run(0.2f);
		// The space key saves path plus the shot number (0) as a PNG and raises PhotoNumber to 1.
		Assert.True(File.Exists(photo.path + "0.png"));
		Assert.Equal(1, PlayerSave.GetInt("PhotoNumber"));
		// The p key hands the camera back to FallowCamera.
		Device.Press("p");
		Engine.Frame();
		Assert.True(photo.GetComponent<FallowCamera>().enabled);
	}

	[Fact]
	public void TimesAreWrittenInTheirLargestUnits()
	{
		Engine.Build(new[] { ("Localization", new[] { typeof(LocalizationManager) }) });
		Assert.Equal("45m", UtcToTime.Minute(45));
		// 150 minutes is 2h 30m; the true flag keeps only the largest unit.
		Assert.Equal("2h 30m", UtcToTime.Minute(150));
		Assert.Equal("2h", UtcToTime.Minute(150, true));
		// 1505 minutes is 1440 + 60 + 5, giving 1d 1h 5m.
		Assert.Equal("1d 1h 5m", UtcToTime.Minute(1505));
		Assert.Equal("1m 5s", UtcToTime.Seconds(65));
		// 3725 seconds is 3600 + 120 + 5.
		Assert.Equal("1h 2m 5s", UtcToTime.Seconds(3725));
		Assert.Equal("2d 3h 4m 5s", UtcToTime.Seconds(2 * 86400 + 3 * 3600 + 4 * 60 + 5));
		// The gap from 1000 to 1100 is 100 s, shown as 1m 40s followed by three spaces and ago.
		// With the times reversed, the negative gap reads just now.
		Assert.Equal("1m 40s   ago", UtcToTime.TimeReverse(1000, 1100));
		Assert.Equal("just now", UtcToTime.TimeReverse(1100, 1000));
		// Going through ToDate and back drops the fraction of 1000.6.
		Assert.Equal(1000, UtcToTime.Timestamp(UtcToTime.ToDate(1000.6)));
	}

	[Fact]
	public void TheRequestHashIsTheLowercaseMd5OfTheText()
	{
		// Gives a 32-digit lowercase hex digest. The int overload gives the same form for the
		// number.
		Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Hash.Md5Sum(""));
		Assert.Equal("c20ad4d76fe97759aa27a0c99bff6710", Hash.Md5Sum(12));
	}
}
