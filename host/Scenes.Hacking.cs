// The hacking part of the host's scene table: the lines of the hacking mini-game as the raid
// canvas holds them, and the door from the first room to the second, whose hack time the control
// console sets.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static partial void AddHacking(string scene, List<(string, Type[])> content)
	{
		if (scene.StartsWith("Scene_")) content.Add(("Base/Door1", new[] { typeof(BoxCollider), typeof(Door) }));
	}

	static partial void ArrangeHacking(Component c)
	{
		switch (c)
		{
			case HackingGameController game:
				// The lines stand side by side, each 200 high (ten times the zone of a first-level
				// console or server); the point crosses them at their middle.
				RectTransform[] lines = Get<RectTransform[]>(game, "lines");
				for (int i = 0; i < lines.Length; i++)
				{
					lines[i].sizeDelta = new Vector2(100, 200);
					lines[i].localPosition = new Vector3(i * 100, 0, 0);
				}
				break;
			case Door door when c.name == "Door1":
				// In the north wall of the first room, east of the console; open once room 1 is.
				door.room = 1;
				c.transform.position = new Vector3(3, 0, 5);
				c.GetComponent<BoxCollider>().isTrigger = true;
				Get<GameObject>(door, "doorObj").SetActive(true);
				break;
		}
	}
}
