// The main scene's alliance screens (issue 11): what the alliance, bank, chat, leaderboard and
// league controllers hold beyond blank content (the join minimums, the location buttons, the
// complaint reasons) and the row prefabs of their lists.
using System;
using System.Collections.Generic;
using NetworkAsync.Alliance;
using NetworkAsync.Chat;
using NetworkAsync.Leaderboard;
using NetworkAsync.League;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void ArrangeAlliance(Component c)
	{
		switch (c)
		{
			case AllianceControll control:
				// The five minimum-info steps that SetMinInfo cycles through.
				Set(control, "minInfoJoin", new[] { 0, 1000, 5000, 10000, 50000 });
				break;
			case AllianceUI ui:
				Set(ui, "prefabPanel", Row("PanelAlliance"));
				Set(ui, "prefabPlayer", Row("PanelPlayer"));
				Set(ui, "prefabButtonIcon", Row("ButtonIcon"));
				// The details: name, description, type, minimums, wins, members, creator, info.
				ui.moreText = Texts(ui, "moreText", 8);
				// The location choice: the player's own country, and all countries.
				foreach (string country in new[] { "", "ALL" })
				{
					ButtonLocation b = StandIn.Engine.Placeholder("Location" + country, ui.panelSelectLocation.transform, true).AddComponent<ButtonLocation>();
					b.nameLocation = country;
					Set(b, "currentCountry", country == "");
				}
				break;
			case AllianceBank bank:
				// The bank panel sits in the menu's inventory, which looks it up by name.
				GameObject panel = StandIn.Engine.Find<MainMenu>().inventary.transform.Find("PanelAllianceBank").gameObject;
				panel.SetActive(false);
				Set(bank, "panel", panel);
				break;
			case UIChat chat:
				chat.prefabMessage = Row("PanelMessage");
				chat.prefabMesBattle = Row("PanelMessageBattle");
				chat.prefabMesWarning = Row("PanelMessageAdmin");
				// The admin message field sits in its form inside the window that opens and closes.
				Transform window = StandIn.Engine.Placeholder("PanelAdminMessage", chat.transform, false).transform;
				chat.inputAdmin.transform.SetParent(StandIn.Engine.Placeholder("Form", window, true).transform, false);
				// The complaint reasons Chat_dd_0..2.
				for (int i = 0; i < 3; i++)
					chat._dropdown.options.Add(new Dropdown.OptionData());
				break;
			case LeaderboardUI board:
				Set(board, "prefabPanel", Row("PanelRank"));
				break;
			case LeagueUI league:
				Set(league, "prefabPanel", Row("PanelRank"));
				Set(league, "prefabAward", Row("PanelPlace"));
				break;
		}
	}

	static Text[] Texts(Component owner, string name, int count)
	{
		Text[] parts = new Text[count];
		for (int i = 0; i < count; i++)
			parts[i] = StandIn.Engine.Placeholder(name + "_" + i, owner.transform, true).AddComponent<Text>();
		return parts;
	}

	static GameObject Row(string name) { return Resources.Load<GameObject>("UI/Alliance/" + name); }

	static partial void PrefabAlliance(string name, List<Type> parts)
	{
		switch (name)
		{
			case "PanelAlliance":
				parts.Add(typeof(PanelAlliance));
				break;
			case "PanelPlayer":
				parts.AddRange(new[] { typeof(Image), typeof(PanelPlayer) });
				break;
			case "ButtonIcon":
				parts.AddRange(new[] { typeof(Image), typeof(Button) });
				break;
			case "PanelMessage":
			case "PanelMessageBattle":
			case "PanelMessageAdmin":
				parts.Add(typeof(PanelMessage));
				break;
			case "PanelRank":
				parts.AddRange(new[] { typeof(Image), typeof(PanelRank) });
				break;
			case "PanelPlace":
				parts.Add(typeof(PanelPlace));
				break;
			case "PanelPlayerBank":
				parts.Add(typeof(AllianceBankPanel));
				break;
		}
	}
}
