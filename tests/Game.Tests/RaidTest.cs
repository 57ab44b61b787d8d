// The frame of the raid tests: a rival's base as its own game uploaded it, the raider in the menu
// of its own base, the attack up to the loaded level, and the hero's walk.
using System;
using System.Collections.Generic;
using System.IO;
using BaseSaveSystem;
using StandIn;
using UnityEngine;

public abstract class RaidTest : GameTest
{
	/// <summary>A rival whose own game, on its first Menu-mode visit (in a data folder of its own),
	/// made these changes to its base and uploaded it.</summary>
	protected void Rival(string id, Action changes = null)
	{
		Folder(Path.Combine(data, id));
		Menu(p => p.Values["Scene"] = "1", null, id, settle: 1);
		changes?.Invoke();
		Engine.Run(0.5f);
		int uploads = Requests("/Replica/Saves/setBaseNew.php");
		BaseSaveControl.Save(ControlGame.instance);
		Until(() => Requests("/Replica/Saves/setBaseNew.php") > uploads, 10, "base uploaded");
		lock (server.State) server.State.Player(id).Values["Name"] = "Rival " + id;
		Restart();
		Folder(data);
	}

	/// <summary>An object the rival's game ships and places as its editor does, set up (by its
	/// number) before it is built.</summary>
	protected static void Place(string prefab, Vector3 at, float heading, Action<int> setUp = null)
	{
		int n = BaseSaveControl.GetFreeId();
		BaseSaveControl.SetObj(n, prefab, prefab + " " + n, BlackMarcket.instance.ListParametr(prefab));
		setUp?.Invoke(n);
		GameObject obj = BaseSaveControl.CreateObj(n);
		obj.transform.position = at;
		obj.transform.rotation = Quaternion.Euler(0, heading, 0);
	}

	/// <summary>The raiding player, with a gun, in the menu of its own base.</summary>
	protected void Raider(string id)
	{
		Menu(p => p.Values["Scene"] = "1", null, id, settle: 1);
		InventaryControll.SetCell("InventaryPlayer_", 5, "Item40", 1, true);
	}

	/// <summary>Attacks the rival the browser shows first, up to the loaded level.</summary>
	protected void Attack(bool loot = false)
	{
		FindEnemy.instance.Open();
		Engine.Run(1);
		FindEnemy.instance.Attack();
		Until(() => ControlGame._typeGame == ControlGame.TypeGame.Game && Find<GameControllInLevel>() != null, 60, "level scene");
		if (loot)
		{
			// The containers roll two seconds into the level: these hold loot and PCs pay crypto.
			GameControllInLevel.instance.chanceItem = new List<float> { 1, 0 };
			GameControllInLevel.instance.chacnePC = new List<float> { 1, 0, 0 };
		}
		Until(() => Level(), 60, "level loaded");
		Engine.Run(1);
	}

	protected static bool Level()
	{
		return ControlGame._typeGame == ControlGame.TypeGame.Game && ControlGame.instance != null && !ControlGame.instance.waitLoadSave && PlayerController.instance != null;
	}

	/// <summary>Holds the stick toward the point until the hero stands on it.</summary>
	protected void Walk(Vector3 to)
	{
		Until(() =>
		{
			Vector3 way = to - PlayerController.instance.transform.position;
			way.y = 0;
			Device.axes["Horizontal"] = Mathf.Clamp(way.x * 4, -1, 1);
			Device.axes["Vertical"] = Mathf.Clamp(way.z * 4, -1, 1);
			return way.magnitude < 0.1f;
		}, 20, "hero at " + to);
		Device.axes.Clear();
		Engine.Run(0.5f);
	}
}
