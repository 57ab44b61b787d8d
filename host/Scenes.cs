// The scene table of the start program: for each scene the game loads, the objects and the
// components that the code shows the scene holds (everything else is blank content that the
// stand-in engine fills in), the few values the scene sets beyond blank content, and the
// components that the code shows each prefab holds. Parts of the game add theirs in their own
// Scenes.<Part>.cs file through the partial methods below.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Each part's hooks are partial methods, so a part whose file gives no body for one of them
	/// leaves that call doing nothing, and a part need only write the hooks it uses.
	/// </summary>
	static partial void AddMenu(string scene, List<(string, Type[])> content);
	static partial void AddTimers(string scene, List<(string, Type[])> content);
	static partial void AddEditor(string scene, List<(string, Type[])> content);
	static partial void AddLevel(string scene, List<(string, Type[])> content);
	static partial void AddShop(string scene, List<(string, Type[])> content);
	static partial void AddAlliance(string scene, List<(string, Type[])> content);
	static partial void AddTutorial(string scene, List<(string, Type[])> content);
	static partial void AddTools(string scene, List<(string, Type[])> content);
	static partial void AddDefences(string scene, List<(string, Type[])> content);
	static partial void AddHacking(string scene, List<(string, Type[])> content);
	/// <summary>
	/// Every component the engine arranges goes through all ten of these hooks, so each part picks
	/// its own components by matching their type.
	/// </summary>
	static partial void ArrangeMenu(Component c);
	static partial void ArrangeTimers(Component c);
	static partial void ArrangeEditor(Component c);
	static partial void ArrangeLevel(Component c);
	static partial void ArrangeShop(Component c);
	static partial void ArrangeAlliance(Component c);
	static partial void ArrangeTutorial(Component c);
	static partial void ArrangeTools(Component c);
	static partial void ArrangeDefences(Component c);
	static partial void ArrangeHacking(Component c);
	/// <summary>
	/// Each part appends the component types it knows for a prefab name to one shared list.
	/// </summary>
	static partial void PrefabMenu(string name, List<Type> parts);
	static partial void PrefabTimers(string name, List<Type> parts);
	static partial void PrefabEditor(string name, List<Type> parts);
	static partial void PrefabLevel(string name, List<Type> parts);
	static partial void PrefabShop(string name, List<Type> parts);
	static partial void PrefabAlliance(string name, List<Type> parts);
	static partial void PrefabTutorial(string name, List<Type> parts);
	static partial void PrefabTools(string name, List<Type> parts);
	static partial void PrefabDefences(string name, List<Type> parts);
	static partial void PrefabHacking(string name, List<Type> parts);

	/// <summary>
	/// The scene table, the arranging and the prefab table take effect only once these three engine
	/// delegates are set here.
	/// </summary>
	public static void Use()
	{
		Engine.SceneTable = Table;
		Engine.Arrange = Arrange;
		Engine.PrefabTable = Prefab;
	}

	/// <summary>
	/// Builds a scene's content in a fixed order: the boot entries, then the main scene's entries
	/// for any "Scene_" name, then each part's additions. For example, "Developers" gets only the
	/// tools' entries, and a name that no part knows gets null.
	/// </summary>
	static IEnumerable<(string, Type[])> Table(string name)
	{
		List<(string, Type[])> content = new List<(string, Type[])>();
		// Only the exact name "load" gets the boot canvas; the main scene's entries are shared by
		// every name that starts with "Scene_".
		if (name == "load") content.AddRange(Load);
		if (name.StartsWith("Scene_")) content.AddRange(Main);
		AddMenu(name, content);
		AddTimers(name, content);
		AddEditor(name, content);
		AddLevel(name, content);
		AddShop(name, content);
		AddAlliance(name, content);
		// The tutorial part calls Table("Scene_0") again, so a tutorial scene holds the main
		// scene's entries plus every part's additions for "Scene_0", with its own entries after
		// them.
		AddTutorial(name, content);
		AddTools(name, content);
		AddDefences(name, content);
		AddHacking(name, content);
		// An empty result becomes null, not an empty list, so a scene with no entries is told
		// apart from one whose entries are all blank.
		return content.Count > 0 ? content : null;
	}

	/// <summary>
	/// Gathers the component types that all parts give for one prefab name. The list is not
	/// deduplicated, so a type that two parts add appears twice; a name that no part claims gives
	/// null.
	/// </summary>
	static Type[] Prefab(string name)
	{
		List<Type> parts = new List<Type>();
		PrefabMenu(name, parts);
		PrefabTimers(name, parts);
		PrefabEditor(name, parts);
		PrefabLevel(name, parts);
		PrefabShop(name, parts);
		PrefabAlliance(name, parts);
		PrefabTutorial(name, parts);
		PrefabTools(name, parts);
		PrefabDefences(name, parts);
		PrefabHacking(name, parts);
		return parts.Count > 0 ? parts.ToArray() : null;
	}

	/// <summary>The first scene: the loading canvas with the boot.</summary>
	static (string, Type[])[] Load =
	{
		("Localization", new[] { typeof(LocalizationManager) }),
		("Audio", new[] { typeof(AudioManager) }),
		("CanvasLoad", new[] { typeof(CanvasGroup), typeof(SmothCanvas), typeof(LoadScene), typeof(LoadResources), typeof(UpdateGameInfo), typeof(RestoreSave), typeof(LoadGame) }),
		("CanvasLoad/PanelStory", new[] { typeof(AudioSource), typeof(TextEffect) }),
		("CanvasLoad/Cards", new[] { typeof(DrawningCard) }),
	};

	/// <summary>The main scene: one scene for every mode (menu, base editor, raid, test, watch), holding
	/// the menu, editor and raid canvases, the camera, the game controller and the default base.</summary>
	static (string, Type[])[] Main =
	{
		("Main Camera", new[] { typeof(Camera), typeof(AudioListener), typeof(FallowCamera), typeof(UnityEngine.PostProcessing.PostProcessingBehaviour) }),
		("GameControl", new[] { typeof(AudioListener), typeof(BaseSaveSystem.BaseSaveControl), typeof(ControlGame), typeof(ServerTimer), typeof(PathToTarget), typeof(SettingGame), typeof(AudioAmbient), typeof(ProfileBase) }),
		("Localization", new[] { typeof(LocalizationManager) }),
		("Base", new[] { typeof(BaseObject) }),
		("Base/Teleport", new[] { typeof(BoxCollider), typeof(Teleport), typeof(BaseSaveSystem.ObjBase) }),
		("Base/ControlConsole", new[] { typeof(BoxCollider), typeof(ControlConsole), typeof(BaseSaveSystem.ObjBase) }),
		("Base/Laboratory", new[] { typeof(BoxCollider), typeof(Laboratory), typeof(BaseSaveSystem.ObjBase) }),
		("Base/BaseDrones", new[] { typeof(BoxCollider), typeof(BaseDrones), typeof(BaseSaveSystem.ObjBase) }),
		("Base/Server", new[] { typeof(BoxCollider), typeof(ServerEnemy), typeof(BaseSaveSystem.ObjBase) }),
		("CanvasTouch", new[] { typeof(TouchPanel) }),
		("CanvasMenu/UIMenu", new[] { typeof(UIMenu), typeof(Energy) }),
		("CanvasMenu/MainMenu", new[] { typeof(MainMenu) }),
		("CanvasMenu/Profile", new[] { typeof(NetworkAsync.Profile.ProfilePlayer), typeof(NetworkAsync.Profile.ProfilePlayerUI), typeof(Statistic), typeof(RangController), typeof(LvlManager), typeof(ListAttack), typeof(CryptoRestart) }),
		("CanvasMenu/Quests", new[] { typeof(DailyQuest), typeof(Quest), typeof(TutorialMainMenu), typeof(Reference.Reference) }),
		("CanvasMenu/Settings", new[] { typeof(SettingMenu.Settings), typeof(SettingButton), typeof(ScaleButton), typeof(Help) }),
		("CanvasMenu/Shop", new[] { typeof(Purhaser), typeof(ShopLevel), typeof(Vip), typeof(Shield), typeof(BlackMarcket), typeof(GatchaController), typeof(NetworkAsync.Gatcha.Gatcha), typeof(EveryDayShop) }),
		("CanvasMenu/Laboratory", new[] { typeof(DrawningCard), typeof(LaboratoryMenu), typeof(Improvement), typeof(TranscriptInfo), typeof(LockedInfo) }),
		("CanvasMenu/Buildings", new[] { typeof(MiningCrypto), typeof(ServerGameMenu), typeof(BaseDronesMenu), typeof(BaseDronesUI), typeof(ControlConsoleMenu), typeof(MenuFind), typeof(BaseEditor) }),
		("CanvasMenu/Attack", new[] { typeof(FindEnemy), typeof(WorldRotation) }),
		("CanvasMenu/Units", new[] { typeof(InstallModul), typeof(InstallTexture), typeof(MoreUIControl) }),
		("CanvasMenu/Alliance", new[] { typeof(NetworkAsync.Alliance.Alliance), typeof(NetworkAsync.Alliance.AllianceControll), typeof(NetworkAsync.Alliance.AllianceUI), typeof(AllianceBank), typeof(NetworkAsync.Chat.Chat), typeof(NetworkAsync.Chat.ChatControl), typeof(NetworkAsync.Chat.UIChat), typeof(NetworkAsync.Leaderboard.Leaderboard), typeof(NetworkAsync.Leaderboard.LeaderboardUI), typeof(NetworkAsync.League.League), typeof(NetworkAsync.League.LeagueUI) }),
		("CanvasChange/PositionObject", new[] { typeof(PositionObject), typeof(CreateFurniture), typeof(CreatePathEnemy), typeof(DecalController), typeof(MaxRoomUI) }),
		("CanvasGame/LevelMenu", new[] { typeof(LevelMenu), typeof(LevelUI) }),
		// The raid's singletons that each scene load sets anew (their Awake takes the instance
		// unconditionally) live on a canvas of the scene, not on the kept game canvas.
		("CanvasLevel", new[] { typeof(ScoreLevel), typeof(CanvasFallow), typeof(Hacking), typeof(HackingGameController) }),
		("CanvasGame/CanvasSelectItem", new[] { typeof(MenuTypeItem), typeof(MapController) }),
		("CanvasLevel/CanvasJoysctic", new[] { typeof(Joystik) }),
		("WatchBase", new[] { typeof(WatchBase) }),
		("Level", new[] { typeof(GameControllInLevel) }),
	};

	/// <summary>
	/// The parts' hooks run first and the shared cases below run last, so a value set below
	/// replaces anything a part set on the same component.
	/// </summary>
	static void Arrange(Component c)
	{
		ArrangeMenu(c);
		ArrangeTimers(c);
		ArrangeEditor(c);
		ArrangeLevel(c);
		ArrangeShop(c);
		ArrangeAlliance(c);
		ArrangeTutorial(c);
		ArrangeTools(c);
		ArrangeDefences(c);
		ArrangeHacking(c);
		switch (c)
		{
			// Every camera gets this tag, and Camera.main finds a camera only by this tag.
			case Camera cam:
				cam.gameObject.tag = "MainCamera";
				break;
			case SmothCanvas smoth:
				// The fade runs only when the level has loaded (ControlGame enables it).
				smoth.enabled = false;
				break;
			// The panel is stored in the field first and only then hidden, because Find still
			// finds an inactive child but the lookup must not fail. It relies on "PanelStory"
			// being a child, as the boot table lays it out.
			case LoadGame load:
				Set(load, "panelStory", c.transform.Find("PanelStory").gameObject);
				c.transform.Find("PanelStory").gameObject.SetActive(false);
				// The message panel's button rows: the sixth is the restore offer's Yes and No.
				GameObject[] rows = Get<GameObject[]>(load, "buttonPanel");
				// Resize keeps the rows that are already there and pads with null. For example,
				// five rows become six, with the new placeholder at index 5; an array longer than
				// six is cut down to six.
				Array.Resize(ref rows, 6);
				rows[5] = Engine.Placeholder("buttonPanel_5", c.transform, true);
				Set(load, "buttonPanel", rows);
				break;
			case LoadResources res:
				// The names of the asset bundles the loader reads. Other code here looks bundles
				// up by name in RuntimeResources.assets (for example "plan_base" and "model_ui"),
				// so each of those names must appear in this list.
				res.nameAsset = new[] { "alliance_icon", "cards", "decal_base", "drone_gun", "drones", "drones_icon", "drones_texture", "enemy_big_model_icon", "enemy_big_texture", "enemy_gun", "enemy_model_icon", "enemy_texture", "flags", "icon_player", "icon_rang", "laser_model_icon", "load_game_img", "model_ui", "music", "plan_base", "player_gun", "player_model_icon", "player_texture", "riffle_model_icon", "scene_0", "scene_objs", "turret_laser_texture", "turret_riffle_texture" };
				break;
			case AudioManager audio:
				List<Sound> sounds = new List<Sound>();
				// Each sound is loaded from Resources under "Sound/" plus its name, and the sound
				// keeps that same name. The suffix is blank for all of them.
				foreach (string n in new[] { "AddFurniture", "AttackBack", "BoxDown", "BoxOpen", "BoxPreOpen", "Button", "ErrorFurniture", "ErrorHacking", "FinishStat", "Hacking", "HackingEnd", "HackingTrue", "NewLevel", "PanelClose", "PanelOpen", "RpEffect", "ScoreEffect", "SlotOpen", "SlotOpenShort", "TutorialOpen", "WaitBoxOpen" })
					sounds.Add(new Sound { name = n, clip = Resources.Load<AudioClip>("Sound/" + n), nameAddiction = "" });
				audio.sounds = sounds.ToArray();
				break;
			case UpdateGameInfo info:
				// One entry for each language name, each with its text for the update panel.
				Set(info, "info", new[] { new UpdateGameInfo.Info { name = "ENG", updateInfo = "Bug fixes." }, new UpdateGameInfo.Info { name = "RUS", updateInfo = "Исправления ошибок." } });
				break;
		}
	}

	/// <summary>A serialized field, as the scene holds it.</summary>
	static T Get<T>(object target, string field)
	{
		// Looks up an instance field, public or not, on the object's runtime type; a private field
		// declared on a base class is not found this way. A missing field makes the lookup null
		// and throws, and the cast throws if the field holds another type.
		return (T)target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(target);
	}

	/// <summary>Placeholder objects along a path under a scene object; the last one is returned.</summary>
	static Transform Path(Transform root, string path)
	{
		// Makes one placeholder for each segment, each under the one before it. For example, "A/B"
		// makes A under root and B under A, and returns B.
		foreach (string part in path.Split('/'))
			root = Engine.Placeholder(part, root, true).transform;
		return root;
	}

	/// <summary>The layer of this name.</summary>
	static int Layer(string name) { return LayerMask.NameToLayer(name); }

	/// <summary>Sets a serialized field, as the scene would hold it.</summary>
	static void Set(object target, string field, object value)
	{
		// Writes through the same lookup as Get, with the same rules for which fields are found.
		// The value must be assignable to the field's type, or the reflection call throws.
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}
}
