// The scene table of the start program: for each scene the game loads, the objects and the
// components that the code shows the scene holds (everything else is blank content that the
// stand-in engine fills in), and the few values the scene sets beyond blank content.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;

public static class Scenes
{
	public static void Use()
	{
		Engine.SceneTable = Table;
		Engine.Arrange = Arrange;
	}

	static IEnumerable<(string, Type[])> Table(string name)
	{
		if (name == "load")
		{
			return new (string, Type[])[]
			{
				("Localization", new[] { typeof(LocalizationManager) }),
				("Audio", new[] { typeof(AudioManager) }),
				("CanvasLoad", new[] { typeof(CanvasGroup), typeof(SmothCanvas), typeof(LoadScene), typeof(LoadResources), typeof(UpdateGameInfo), typeof(RestoreSave), typeof(LoadGame) }),
				("CanvasLoad/PanelStory", new[] { typeof(AudioSource), typeof(TextEffect) }),
				("CanvasLoad/Cards", new[] { typeof(DrawningCard) }),
			};
		}
		return null;
	}

	static void Arrange(Component c)
	{
		switch (c)
		{
			case SmothCanvas smoth:
				// The fade runs only when the level has loaded (ControlGame enables it).
				smoth.enabled = false;
				break;
			case LoadGame load:
				Set(load, "panelStory", c.transform.Find("PanelStory").gameObject);
				c.transform.Find("PanelStory").gameObject.SetActive(false);
				break;
			case LoadResources res:
				res.nameAsset = new[] { "alliance_icon", "cards", "decal_base", "drone_gun", "drones", "drones_icon", "drones_texture", "enemy_big_model_icon", "enemy_big_texture", "enemy_gun", "enemy_model_icon", "enemy_texture", "flags", "icon_player", "icon_rang", "laser_model_icon", "load_game_img", "model_ui", "music", "plan_base", "player_gun", "player_model_icon", "player_texture", "riffle_model_icon", "scene_0", "scene_objs", "turret_laser_texture", "turret_riffle_texture" };
				break;
			case AudioManager audio:
				List<Sound> sounds = new List<Sound>();
				foreach (string n in new[] { "AddFurniture", "AttackBack", "BoxDown", "BoxOpen", "BoxPreOpen", "Button", "ErrorFurniture", "ErrorHacking", "FinishStat", "Hacking", "HackingEnd", "HackingTrue", "NewLevel", "PanelClose", "PanelOpen", "RpEffect", "ScoreEffect", "SlotOpen", "SlotOpenShort", "TutorialOpen", "WaitBoxOpen" })
					sounds.Add(new Sound { name = n, clip = Resources.Load<AudioClip>("Sound/" + n), nameAddiction = "" });
				audio.sounds = sounds.ToArray();
				break;
			case UpdateGameInfo info:
				Set(info, "info", new[] { new UpdateGameInfo.Info { name = "ENG", updateInfo = "Bug fixes." }, new UpdateGameInfo.Info { name = "RUS", updateInfo = "Исправления ошибок." } });
				break;
		}
	}

	/// <summary>Sets a serialized field, as the scene would hold it.</summary>
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}
}
