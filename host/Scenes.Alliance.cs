// The main scene's alliance screens: what the alliance, bank, chat, leaderboard and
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
				Set(ui, "prefabPanel", AllianceRow("PanelAlliance"));
				Set(ui, "prefabPlayer", AllianceRow("PanelPlayer"));
				Set(ui, "prefabButtonIcon", AllianceRow("ButtonIcon"));
				// The details: name, description, type, minimums, wins, members, creator, info.
				ui.moreText = new Text[8];
				for (int i = 0; i < 8; i++)
					ui.moreText[i] = StandIn.Engine.Placeholder("moreText_" + i, ui.transform, true).AddComponent<Text>();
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
				MainMenu main = StandIn.Engine.Find<MainMenu>();
				GameObject panel = main.inventary.transform.Find("PanelAllianceBank").gameObject;
				panel.SetActive(false);
				Set(bank, "panel", panel);
				// The bank view (MainMenu.OpenInventaryPlayer(2)) shows the base storage in the
				// player grid's place: the second player-side grid, unless the menu holds one.
				InventoryArray[] players = Get<InventoryArray[]>(main, "arrayInventaryPlayer");
				if (players.Length == 1)
					Set(main, "arrayInventaryPlayer", new[] { players[0], BankGrid(main.inventary.transform) });
				break;
			case UIChat chat:
				chat.prefabMessage = AllianceRow("PanelMessage");
				chat.prefabMesBattle = AllianceRow("PanelMessageBattle");
				chat.prefabMesWarning = AllianceRow("PanelMessageAdmin");
				// The admin message field sits in its form inside the window that opens and closes.
				Transform window = StandIn.Engine.Placeholder("PanelAdminMessage", chat.transform, false).transform;
				chat.inputAdmin.transform.SetParent(StandIn.Engine.Placeholder("Form", window, true).transform, false);
				// The complaint reasons Chat_dd_0..2.
				for (int i = 0; i < 3; i++)
					chat._dropdown.options.Add(new Dropdown.OptionData());
				break;
			case LeaderboardUI board:
				Set(board, "prefabPanel", AllianceRow("PanelRank"));
				break;
			case LeagueUI league:
				Set(league, "prefabPanel", AllianceRow("PanelRank"));
				Set(league, "prefabAward", AllianceRow("PanelPlace"));
				break;
		}
	}

	/// <summary>The base storage's 12 cells, named by their index as the items read them.</summary>
	static InventoryArray BankGrid(Transform inventary)
	{
		InventoryArray grid = new GameObject("BaseBank").AddComponent<InventoryArray>();
		grid.transform.SetParent(inventary, false);
		grid.nameInventary = "InventaryBase_";
		grid.WordName = "Base";
		grid.localization = false;
		for (int i = 0; i < 12; i++)
		{
			Transform cell = new GameObject(i.ToString()).transform;
			cell.SetParent(grid.transform, false);
			cell.localPosition = new Vector3(i * 100, -600, 0);
			grid.cells.Add(new InventoryArray.Cell { cell = cell, onlyName = "" });
		}
		return grid;
	}

	/// <summary>A row prefab of the alliance screens' lists.</summary>
	static GameObject AllianceRow(string name) { return Resources.Load<GameObject>("UI/Alliance/" + name); }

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
				parts.AddRange(new[] { typeof(Image), typeof(Button), typeof(Select) });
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
