// The main scene in Menu mode: what the menu canvas, its top bar and its meta screens
// hold beyond blank content, and the prefabs they make.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void AddMenu(string scene, List<(string, Type[])> content)
	{
		if (!scene.StartsWith("Scene_")) return;
		content.AddRange(new (string, Type[])[]
		{
			// The menu is a canvas (the layout editor scales by it); AudioAmbient plays the music
			// through the source beside it; the route editor draws the path with the line beside it.
			("CanvasMenu", new[] { typeof(Canvas) }),
			("GameControl", new[] { typeof(AudioSource) }),
			("CanvasChange/PositionObject", new[] { typeof(LineRenderer) }),
			// The survey comes with the scene, outside the menu that is kept across scenes.
			("Interview", new[] { typeof(Interview) }),
		});
	}

	static partial void ArrangeMenu(Component c)
	{
		switch (c)
		{
			case UIMenu menu:
				// The menu's labels take "UIMenu_<index>"; those the game names elsewhere are the
				// ones known, the others are left out (null), which SetLang skips.
				Text[] labels = new Text[229];
				foreach (int i in new[] { 46, 67, 128, 147, 150, 153, 165, 228 })
					labels[i] = StandIn.Engine.Placeholder("Label_" + i, c.transform, true).AddComponent<Text>();
				Set(menu, "_lang", labels);
				Nest(menu, "vipTimerText");
				break;
			case NetworkAsync.Profile.ProfilePlayer sync:
				// The batches of Set and Add are made when needed.
				sync.setValue = sync.addValue = null;
				break;
			case Statistic stat:
				// Seven rows: name, alliance, info, shadow place, info place, level, level points.
				Grow<Text>(stat, "dataPlayer", 7);
				Nest(stat, "dataPlayer", 1, 1);
				Nest(stat, "iconAlliance", 2);
				Nest(stat, "parentIcon", 2);
				Nest(stat, "_input", 2);
				// One row a statistic (Statistic.ListStat), each with its name and value texts.
				Grow<Transform>(stat, "listStat", Enum.GetValues(typeof(Statistic.ListStat)).Length);
				break;
			case NetworkAsync.Profile.ProfilePlayerUI profile:
				Nest(profile, "dataPlayer", 1, 1);
				break;
			case CryptoRestart refund:
				Nest(refund, "crypto");
				break;
			case Quest quest:
				// One quest of each kind; the one-off ones (mail: address then code, subscriptions,
				// gender) come first.
				foreach (TypeQuest.Type t in Enum.GetValues(typeof(TypeQuest.Type)))
				{
					bool once = t <= TypeQuest.Type.SubscribeYoutube || t == TypeQuest.Type.SetSex;
					quest.listQuest.Add(new TypeQuest { name = t.ToString(), decription = "", _type = t, target = t == TypeQuest.Type.EnterMail ? 2 : once ? 1 : 5,
						_typeAward = once ? TypeQuest.TypeAward.Gold : TypeQuest.TypeAward.BPoints, award = once ? 10 : 100, category = once ? 0 : 1 });
				}
				// A quest's row asks for the gender from a list: none chosen, then the two.
				Dropdown sex = Get<Dropdown>(((GameObject)Resources.Load("UI/QuestPanel")).GetComponent<QuestPanel>(), "dropdown");
				if (sex.options.Count == 0)
					for (int i = 0; i < 3; i++)
						sex.options.Add(new Dropdown.OptionData());
				break;
			case DailyQuest daily:
				// The quests DailyQuest.Set numbers: 0-16 finds, 17-20 destroys, 21-23 hacks;
				// crypto (7) and info (8) count amounts.
				daily.quests = Enumerable.Range(0, 24).Select(i => new DailyQuest.Quest
				{
					typeQuest = i < 17 ? DailyQuest.Quest.TypeQuest.Find : i < 21 ? DailyQuest.Quest.TypeQuest.Destroy : DailyQuest.Quest.TypeQuest.Hacking,
					name = "", valueToEnd = i == 7 || i == 8 ? 100 : 3,
				}).ToArray();
				break;
			case MainMenu main:
				// The quit question shown on Escape.
				QuitPanel quit = Get<GameObject>(main, "quit").AddComponent<QuitPanel>();
				Set(quit, "lang", Get<Text[]>(quit, "lang").Take(3).ToArray());
				break;
			case SettingMenu.Settings settings:
				Nest(settings, "soundSlider");
				break;
			case ScaleButton scale:
				// The size slider, from half to twice a button's size.
				Slider size = Get<Slider>(scale, "slider");
				size.minValue = 0.5f;
				size.maxValue = 2f;
				break;
			case SettingButton layout:
				// The buttons of the layout, each keeping its place under its own name, in a row
				// along the bottom of the screen.
				foreach (ButtonPosition blank in Get<ButtonPosition[]>(layout, "button"))
					UnityEngine.Object.DestroyImmediate(blank.gameObject);
				ButtonPosition[] buttons = new ButtonPosition[5];
				for (int i = 0; i < buttons.Length; i++)
				{
					buttons[i] = StandIn.Engine.Placeholder("Button" + i, c.transform, true).AddComponent<ButtonPosition>();
					Set(buttons[i], "nameButton", "Button" + i);
					buttons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(150 + 200 * i, 150);
				}
				Set(layout, "button", buttons);
				break;
			case Help help:
				// Two sections (raids, base), each with one topic without a picture.
				Set(help, "listMenu", new HelpString { name = "Menu", buttonLenght = 2, imgPath = "" });
				Set(help, "listSubTitle", new[] { new HelpString { name = "Raid", buttonLenght = 1, imgPath = "" }, new HelpString { name = "Base", buttonLenght = 1, imgPath = "" } });
				Set(help, "listTitle", new ListHelpString { list = new[] { new HelpTitle { name = "RaidText", imgPath = new[] { "" } }, new HelpTitle { name = "BaseText", imgPath = new[] { "" } } } });
				break;
			// Screens of other parts that Menu mode starts: the sizes their start needs, and their
			// labels in panels of their own (code shows or hides a label's panel through .parent).
			case Purhaser shop:
				// The five crypto and gold packs (their prices are the shop's).
				Set(shop, "priceDollar", new int[5]);
				Nest(shop, "textUpKitJunior");
				break;
			case ShopLevel level:
				// The level shop shows the packs 2-5 of Purhaser's five.
				foreach (string f in new[] { "textPrice", "textFree", "saleText" })
					Set(level, f, Get<Text[]>(level, f).Take(4).ToArray());
				for (int i = 0; i < 4; i++)
					Nest(level, "saleText", 1, i);
				break;
			case GatchaController gatcha:
				Nest(gatcha, "timerFreeText");
				break;
			case TranscriptInfo transcript:
				// One price a card level, from the table PriceInfoForCard.
				Set(transcript, "drawingPrice", new int[10]);
				Nest(transcript, "imgTopTrans");
				break;
			case NetworkAsync.Chat.UIChat chat:
				Set(chat, "_lang", Get<Text[]>(chat, "_lang").Take(3).ToArray());
				break;
		}
	}

	static partial void PrefabMenu(string name, List<Type> parts)
	{
		switch (name)
		{
			case "QuestPanel": parts.Add(typeof(QuestPanel)); break;
			case "ButtonHelp": parts.Add(typeof(HelpButton)); break;
			case "CanvasInterview": parts.Add(typeof(CanvasInterview)); break;
		}
	}

	/// <summary>Puts a field's placeholder (or one element of an array field) in a nest of its own
	/// holders, as a scene's label sits in its panel: code that shows or hides the label's panel
	/// through .parent then reaches that panel, not the object that holds the whole screen.</summary>
	static void Nest(Component owner, string field, int depth = 1, int index = -1)
	{
		object value = Get<object>(owner, field);
		if (index >= 0) value = ((Array)value).GetValue(index);
		Transform t = value is GameObject go ? go.transform : ((Component)value).transform;
		Transform holder = t.parent;
		if (holder != owner.transform) return;
		for (int i = depth; i > 0; i--)
			holder = StandIn.Engine.Placeholder(t.name + "Panel" + i, holder, true).transform;
		t.SetParent(holder, false);
	}

	/// <summary>Lengthens an array field of blank parts to count, with more placeholders.</summary>
	static void Grow<T>(Component owner, string field, int count) where T : Component
	{
		List<T> parts = Get<T[]>(owner, field).ToList();
		while (parts.Count < count)
			parts.Add(StandIn.Engine.Placeholder(field + "_" + parts.Count, owner.transform, true).GetComponent<T>());
		Set(owner, field, parts.ToArray());
	}
}
