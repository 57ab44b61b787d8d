// The tutorial's part of the scene table: the first tutorial level (scene "Tutorial", where a new
// player learns to move, fight and hack, then registers) with the name entry, the mini-tutorial
// levels ("Tutorial_1" and "Tutorial_2", loaded by the main-menu tutorial; nothing loads
// "Tutorial_3"), and the tooltip prefab that every tutorial hint is made from.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using TutorialGame;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>Where the tutorials' trigger volumes stand on the way from the teleport to the console.</summary>
	static readonly Dictionary<string, Vector3> triggers = new Dictionary<string, Vector3>
	{
		{ "TriggerShadowWalk", new Vector3(4.5f, 0, 1) }, { "TriggerOpenMap", new Vector3(4.5f, 0, -2) },
		{ "TriggerDisableCameras", new Vector3(4.5f, 0, 1) }, { "TriggerUseScaner", new Vector3(2, 0, 3) }, { "TriggerUseInvisible", new Vector3(-2, 0, 3) },
	};

	static partial void AddTutorial(string scene, List<(string, Type[])> content)
	{
		if (scene.StartsWith("Scene_"))
		{
			// The attack screen's list, which the main-menu tutorial hides when it sends the player
			// to a mini-tutorial instead, and the map button of the item panel on the game canvas
			// (kept from scene to scene) that a mini-tutorial points at.
			content.Add(("CanvasMenu/Attack/FindEnemy", Type.EmptyTypes));
			content.Add(("CanvasGame/CanvasSelectItem/PanelTypeGrenade/ButtonType_MAP", new[] { typeof(Button) }));
		}
		if (scene != "Tutorial" && !scene.StartsWith("Tutorial_")) return;
		// A tutorial scene is the main scene (its controllers, canvases and default base, entered
		// in Game mode as a raid level) with the tutorial's own objects.
		content.AddRange(Table("Scene_0"));
		if (scene == "Tutorial")
		{
			// The first tutorial turns the joystick canvas on and off beside the HUD (LevelUI's parent).
			string hud = content.First(e => e.Item2.Contains(typeof(LevelUI))).Item1;
			for (int i = 0; i < content.Count; i++)
				if (content[i].Item1.EndsWith("/CanvasJoysctic"))
					content[i] = (hud.Substring(0, hud.LastIndexOf('/')) + "/CanvasJoysctic", content[i].Item2);
		}
		// The level's console is hacked as a raid's is.
		content.Add(("Base/ControlConsole", new[] { typeof(HackingObj) }));
		if (scene == "Tutorial")
		{
			content.Add(("Tutorial", new[] { typeof(FirstTutorial) }));
			content.Add(("Tutorial/Door", new[] { typeof(BoxCollider), typeof(Door) }));
			content.Add(("Tutorial/Door2", new[] { typeof(BoxCollider), typeof(Door) }));
			content.Add(("Tutorial/TriggerShadowWalk", new[] { typeof(BoxCollider), typeof(TriggerTutorial) }));
			content.Add(("CanvasName", new[] { typeof(EnterName) }));
		}
		else
		{
			content.Add(("Tutorial", new[] { typeof(MiniTutorial) }));
			content.Add(("Tutorial/ConsoleCamera", new[] { typeof(BoxCollider), typeof(ConsoleCamera) }));
			// The console is powered by a generator beside it, whose zone its own trigger feels.
			content.Add(("Tutorial/ConsoleCamera/TriggerCameraConsole", new[] { typeof(BoxCollider), typeof(TriggerCameraConsole) }));
			content.Add(("Tutorial/Generator", new[] { typeof(Generator) }));
			foreach (string trigger in new[] { "OpenMap", "DisableCameras", "UseScaner", "UseInvisible" })
				content.Add(("Tutorial/Trigger" + trigger, new[] { typeof(BoxCollider), typeof(TriggerTutorial) }));
		}
	}

	static partial void ArrangeTutorial(Component c)
	{
		switch (c)
		{
			case FirstTutorial first:
				// The player comes in at the teleport (south); the first door is the way through the
				// partition, two guards wait behind it, the big one and the second door by the console.
				Tooltip();
				Set(first, "door", c.transform.Find("Door"));
				Set(first, "door2", c.transform.Find("Door2"));
				Transform[] enemies = Get<Transform[]>(first, "startPosEnemy").Take(3).ToArray();
				enemies[0].position = new Vector3(-1, 0, 1.5f);
				enemies[1].position = new Vector3(2, 0, 1.5f);
				enemies[2].position = new Vector3(-3.5f, 0, 4);
				Set(first, "startPosEnemy", enemies);
				Get<Transform>(first, "checkPoint").position = new Vector3(2, 0, -2);
				break;
			case MiniTutorial mini:
				Tooltip();
				Get<Transform>(mini, "spawnEnemy").position = new Vector3(-2, 0, 2);
				Set(mini, "wardrobe", GameObject.Find("Level").transform.Find("Wardrobe"));
				break;
			case TutorialMainMenu:
				Tooltip();
				break;
			case HackingObj hacking when Tutorial.Check() || Tutorial.MiniTutorial():
				// A tutorial's consoles are not of a saved base: they keep their own settings. The
				// first tutorial's console pays for the first guard (3136 crypto) and the first
				// defences.
				Set(hacking, "loadFeatures", false);
				if (Tutorial.Check()) hacking.Set(25000, 500);
				break;
			case ControlConsole console when Tutorial.Check() || Tutorial.MiniTutorial():
				Set(console, "loadFeatures", false);
				Set(console, "tutorial", true);
				if (Tutorial.Check()) (console.crypto, console.info) = (25000, 500);
				break;
			case ConsoleCamera console:
				Set(console, "loadFeatures", false);
				c.transform.position = new Vector3(3, 0, 4);
				c.GetComponent<BoxCollider>().isTrigger = true;
				break;
			case TriggerCameraConsole feel:
				Set(feel, "cc", c.transform.parent.GetComponent<ConsoleCamera>());
				c.GetComponent<BoxCollider>().isTrigger = true;
				c.gameObject.layer = Layer("Trigger");
				break;
			case Generator generator when Tutorial.MiniTutorial():
				Set(generator, "loadFeatures", false);
				generator.radius = 3;
				c.transform.position = new Vector3(1.5f, 0, 4);
				CapsuleCollider zone = Get<CapsuleCollider>(generator, "generatorZone");
				zone.gameObject.tag = "GeneratorZone";
				zone.gameObject.layer = Layer("Trigger");
				zone.isTrigger = true;
				break;
			case ItemFind find when Tutorial.MiniTutorial():
				find.tutorial = true;
				break;
			case Door door when c.transform.parent != null && c.transform.parent.name == "Tutorial":
				// The tutorial's doors are open to hacking once their step unlocks them.
				door.close = false;
				door.locked = true;
				c.transform.position = c.name == "Door" ? new Vector3(4.5f, 0, 0) : new Vector3(-2, 0, 3);
				c.GetComponent<BoxCollider>().isTrigger = true;
				c.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
				break;
			case TriggerTutorial trigger:
				Set(trigger, "_type", Enum.Parse(typeof(TriggerTutorial).GetNestedType("Type", BindingFlags.NonPublic), c.name.Substring("Trigger".Length)));
				c.transform.position = triggers[c.name];
				c.GetComponent<BoxCollider>().isTrigger = true;
				c.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
				break;
			case EnterName name:
				// The name panel, hidden until opened, holds the field, the age list and the OK button.
				GameObject panel = Get<GameObject>(name, "panelName");
				foreach (string part in new[] { "inputName", "age", "buttonOk" })
					Get<Component>(name, part).transform.SetParent(panel.transform, false);
				Dropdown age = Get<Dropdown>(name, "age");
				for (int years = 6; years <= 99; years++)
					age.options.Add(new Dropdown.OptionData { text = years.ToString() });
				age.captionText.text = age.options[0].text;
				// OK is dimmed until a name long enough is typed (WriteName).
				Get<Button>(name, "buttonOk").interactable = false;
				break;
		}
	}

	static partial void PrefabTutorial(string name, List<Type> parts)
	{
		if (name == "CanvasTutorial")
			parts.AddRange(new[] { typeof(Animator), typeof(AnimationMenu), typeof(TutObj) });
	}

	/// <summary>The tooltip prefab as it is made: the hint (hidden until shown) holds its text four
	/// levels down, and the UI arrow is hidden until it points at something.</summary>
	static void Tooltip()
	{
		GameObject prefab = RuntimeResources.Load("Tutorial/CanvasTutorial");
		TutObj tut = prefab.GetComponent<TutObj>();
		if (tut.text.transform.parent != prefab.transform) return;
		Transform t = Engine.Placeholder("Hint", prefab.transform, false, true).transform;
		foreach (string part in new[] { "Panel", "Frame", "Back" })
			t = Engine.Placeholder(part, t, true, true).transform;
		tut.text.transform.SetParent(t, false);
		Get<Transform>(tut, "arrowUI").gameObject.SetActive(false);
	}
}
