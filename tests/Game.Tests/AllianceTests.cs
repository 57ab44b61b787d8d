// Alliances, their bank and chat, the leaderboards and the league, driven from the main scene's
// menu, with two players (each on a device of its own) on one server stand-in where it takes two.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetworkAsync.Alliance;
using NetworkAsync.Chat;
using NetworkAsync.Leaderboard;
using NetworkAsync.League;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every read or write of server.State in this class is done inside lock(server.State), since the
/// server answers the game's requests while a test inspects or edits the same objects.
/// </summary>
public class AllianceTests : GameTest
{
	/// <summary>
	/// Maps the four ids the tests use to the names their assertions compare against; any other id
	/// falls back to "P" plus the id, so "2003" becomes "P2003".
	/// </summary>
	static string NameOf(string id) { return new Dictionary<string, string> { ["1000"] = "Alpha", ["1001"] = "Beta", ["1002"] = "Gamma", ["1003"] = "Delta" }.GetValueOrDefault(id, "P" + id); }

	/// <summary>
	/// Player 1000 creates an open alliance through the form, then player 1001 searches, joins,
	/// sees both members and leaves, so only the creator is left on the server.
	/// </summary>
	[Fact]
	public void ACreatedAllianceIsFoundJoinedAndShowsItsMembers()
	{
		Enter("1000");
		Create("Wolves", "open", () =>
		{
			AllianceControll.instance.OpenSelectIcon(true);
			Until(() => Field<GameObject>(AllianceUI.instatnce, "panelIcon").activeSelf, 10, "icons listed");
			// The eighth icon is picked by child index 7, and the server check below expects the
			// alliance's Icon to read "7".
			Transform icon = Field<Transform>(AllianceUI.instatnce, "parentIcons").GetChild(7);
			icon.GetComponent<Select>().SelectIconAlliance();
			AllianceControll.instance.OpenSelectLocation(true);
			AllianceControll.instance.OpenNameLocation(null);
			// Single throws unless exactly one location button is named something other than
			// "ALL"; the server is then expected to hold "US" as the location.
			AllianceControll.instance.SelectLocation(AllianceUI.instatnce.panelSelectLocation.GetComponentsInChildren<ButtonLocation>().Single(b => b.nameLocation != "ALL"));
		});
		// No alliance was seeded before, so the created one is expected under the server key "1".
		lock (server.State) Assert.Equal(("Wolves", "7", "US"), (server.State.Alliances["1"].Name, server.State.Alliances["1"].Icon, server.State.Alliances["1"].Location));
		Enter("1001");
		MainMenu.instance.OpenAlliance();
		// The lowercase fragment "wol" must still list "Wolves" as exactly one row.
		Keyboard.Type(AllianceUI.instatnce.inputFindName, "wol");
		AllianceControll.instance.ChangeNameFind();
		AllianceControll.instance.FindAlliance();
		Until(() => AllianceUI.instatnce.panelList.Count == 1, 10, "alliance found");
		AllianceUI.instatnce.panelList[0].GetComponent<PanelAlliance>().OpenInfoPanel();
		Until(() => AllianceUI.instatnce.buttonJoin.activeSelf, 10, "join button");
		AllianceControll.instance.JoinAlliance();
		Until(() => PanelOk.text == Word("AllianceUI_Joined"), 10, "joined");
		Ok();
		Until(() => Members().Count == 2, 10, "members listed");
		// Sorted before comparing, because the order of the member rows is not part of the check.
		Assert.Equal(new[] { "Alpha", "Beta" }, Members().OrderBy(n => n));
		Assert.True(AllianceUI.instatnce.buttonToLeave.activeSelf);
		AllianceControll.instance.ToLeaveAlliance();
		Until(() => PanelOk.text == Word("AllianceUI_Leaved"), 10, "left");
		Ok();
		Until(() => Alliance.AllianceID == "", 10, "alliance gone from the profile");
		// Values.Single also proves the leave removed no alliance: one remains, holding only its
		// creator.
		lock (server.State) Assert.Equal(new[] { "1000" }, server.State.Alliances.Values.Single().Members);
	}

	/// <summary>
	/// A closed alliance shows a request button; pressing it sends a request instead of a join, and
	/// the approval reaches player 1001 on its next entry.
	/// </summary>
	[Fact]
	public void AClosedAllianceTakesARequestInsteadOfAJoinAndTheCreatorAcceptsIt()
	{
		Enter("1000");
		Create("Owls", "close");
		string id = Alliance.AllianceID;
		Enter("1001");
		MainMenu.instance.OpenAlliance();
		Until(() => AllianceUI.instatnce.panelList.Count == 1, 10, "alliance listed");
		AllianceUI.instatnce.panelList[0].GetComponent<PanelAlliance>().OpenInfoPanel();
		Until(() => AllianceUI.instatnce.buttonJoin.activeSelf, 10, "join button");
		Assert.Equal(Word("AllianceUI_Request"), Label(AllianceUI.instatnce.buttonJoin));
		AllianceControll.instance.JoinAlliance();
		Until(() => PanelOk.text == Word("AllianceUI_RequesLeft"), 10, "request sent");
		Assert.Equal("", Alliance.AllianceID);
		// The requested alliance id is kept in the player's save under this key until the approval
		// arrives, when it is cleared again.
		Assert.Equal(id, PlayerSave.GetString("InvateAllianceID"));
		// Zero join requests proves the closed alliance took the request path and not the join
		// path.
		Assert.Equal(0, Requests("/Replica/Alliance/joinToAlliance.php"));
		Enter("1000");
		MainMenu.instance.OpenAlliance();
		AllianceControll.instance.OpenUserJoin(true);
		Until(() => Rows<PanelPlayer>(AllianceUI.instatnce.parentListUsers).Count == 1, 10, "request listed");
		Listed("Beta").Join(1);
		// The accept gives no UI signal to wait on, so five engine steps pass before the server's
		// member list is checked.
		Engine.Run(5);
		lock (server.State) Assert.Contains("1001", server.State.Alliances[id].Members);
		// Entering again reloads player 1001 from its own folder; the approval message is shown
		// during that entry.
		Enter("1001");
		Until(() => PanelOk.text == Word("AllianceUI_YourApproved"), 10, "approval shown");
		Assert.Equal(id, Alliance.AllianceID);
		Assert.Equal("", PlayerSave.GetString("InvateAllianceID"));
	}

	/// <summary>
	/// The creator edits type and description, invites an outside player from a profile, removes a
	/// member, and is then refused when leaving while members remain.
	/// </summary>
	[Fact]
	public void TheCreatorEditsInvitesAndRemovesButCannotLeaveWhileMembersRemain()
	{
		string id = Seed("Foxes", "open", "1000", "1001", "1002");
		// Player 1003 gets a name but no alliance, so the profile below can offer an invite.
		lock (server.State) server.State.Player("1003").Values["Name"] = "Delta";
		Enter("1000");
		MainMenu.instance.OpenAlliance();
		AllianceControll.instance.OpenTypePanel(false);
		// Opening the type panel with false loads the existing alliance's settings, which shows up
		// as the name field reading "Foxes".
		Until(() => AllianceUI.instatnce.nameGreateAlliance.text == "Foxes", 10, "settings loaded");
		// One SetType step turns the seeded "open" into "close", as the server check below
		// expects.
		AllianceControll.instance.SetType(true);
		AllianceUI.instatnce.inputDescription.text = "Night raids";
		// With an existing alliance the same create call saves the edits, answered by the changed
		// message.
		AllianceControll.instance.CreatAlliance();
		Until(() => PanelOk.text == Word("AllianceUI_Changed"), 10, "changed");
		lock (server.State) Assert.Equal(("close", "Night raids"), (server.State.Alliances[id].Type, server.State.Alliances[id].Description));

		NetworkAsync.Profile.ProfilePlayerUI.instance.OpenProfilePlayer("1003");
		Until(() => Field<GameObject>(NetworkAsync.Profile.ProfilePlayerUI.instance, "buttonInvite").activeSelf, 10, "invite button");
		NetworkAsync.Profile.ProfilePlayerUI.instance.Invite();
		Until(() => PanelOk.text == Word("AllianceUI_InviteSent"), 10, "invited");
		lock (server.State) Assert.Equal(new[] { id }, server.State.Player("1003").Invites);

		// Last seen 7230 seconds ago is 2 h 0 min 30 s, so Beta's row must show a date starting
		// "2h 0m".
		lock (server.State) server.State.Player("1001").LastSeen = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 7230;
		AllianceControll.instance.OpenUsersRemove(true);
		Until(() => Rows<PanelPlayer>(AllianceUI.instatnce.parentListUsers).Count == 3, 10, "members listed");
		Assert.StartsWith("2h 0m", Field<Text>(Listed("Beta"), "date").text);
		// The creator's own row has no remove button.
		Assert.False(Field<GameObject>(Listed("Alpha"), "buttonRemove").activeSelf);
		Listed("Gamma").Remove();
		AllianceControll.instance.RemoveYes();
		Until(() => PanelOk.text == Word("AllianceUI_RemovedUser"), 10, "removed");
		Engine.Run(1);
		lock (server.State)
		{
			Assert.Equal(new[] { "1000", "1001" }, server.State.Alliances[id].Members);
			// The chat is keyed by the alliance name, and the removal posts a line naming the
			// removed player.
			Assert.Equal("*Gamma " + Word("Chat_RemoveAlliance"), server.State.Chats["Foxes"].Last().Message);
		}

		AllianceControll.instance.ToLeaveAlliance();
		Until(() => PanelOk.text == Word("CreatorAllianceLeave"), 10, "leave refused");
		// The refusal happens in the client: no leave request reaches the server.
		Assert.Equal(0, Requests("/Replica/Alliance/leaveAlliance.php"));
	}

	/// <summary>
	/// An existing "Wolves" alliance makes the lowercase "wolves" fail the name check, so the
	/// create button stays off and nothing is sent.
	/// </summary>
	[Fact]
	public void ANameTheServerReportsBannedIsNotCreated()
	{
		Seed("Wolves", "open", "1001");
		Enter("1000");
		MainMenu.instance.OpenAlliance();
		AllianceControll.instance.OpenTypePanel(false);
		Keyboard.Type(AllianceUI.instatnce.inputName, "wolves");
		AllianceControll.instance.EndName();
		// EndName triggers exactly one name check request before the reply is processed.
		Until(() => Requests("/Replica/getBanName.php") == 1, 10, "name checked");
		Engine.Run(1);
		Assert.Equal("true", AllianceControll.instance.nameTrue);
		Assert.False(AllianceUI.instatnce.buttonGreateAlliance.interactable);
		AllianceControll.instance.CreatAlliance();
		Engine.Run(2);
		Assert.Equal(0, Requests("/Replica/Alliance/setAlliance.php"));
		Assert.Equal("", Alliance.AllianceID);
	}

	/// <summary>
	/// Player 1000 puts two of three items into the alliance bank; player 1001 then spends a take
	/// point to move them into its base.
	/// </summary>
	[Fact]
	public void AnItemPutInTheBankByOneIsTakenByTheOther()
	{
		string id = Seed("Bears", "open", "1000", "1001");
		// The save edit runs before the menu loads, so base cell 0 holds three of Item1.
		Enter("1000", () => InventaryControll.SetCell("InventaryBase_", 0, "Item1", 3));
		OpenBank();
		// The second inventory view is the bank side; the cell is the parent of the one inventory
		// item whose grandparent is that view.
		Transform bankView = Field<InventoryArray[]>(MainMenu.instance, "arrayInventaryPlayer")[1].transform;
		Transform cell = MainMenu.instance.inventary.item.Single(i => i.transform.parent.parent == bankView).transform.parent;
		Finger.Drop(cell, cell);
		AllianceBank.instance.Put();
		AllianceBank.instance.NextItem(true);
		AllianceBank.instance.NextItem(true);
		// Two NextItem steps pick two of the three items.
		Assert.Equal("2/3", Field<Text>(AllianceBank.instance, "textNumber").text);
		AllianceBank.instance.Yes();
		Until(() => Cells(Field<AllianceBankPanel>(AllianceBank.instance, "playerPanelBank")).Count == 1, 10, "own cell shown");
		// Three minus the two put in leaves one in the base cell.
		Assert.Equal(1, InventaryControll.GetCellValue("InventaryBase_", 0));
		// One occupied cell fills the bar to one over maxCell.
		Assert.Equal(1f / AllianceBank.instance.maxCell, Field<Image>(Field<AllianceBankPanel>(AllianceBank.instance, "playerPanelBank"), "imgFull").fillAmount);

		// Player 1001 gets one take point and nothing stored.
		lock (server.State) server.State.Alliances[id].Bank["1001"] = new GameServer.BankEntry { Name = "Beta", ScoreTake = 1 };
		Enter("1001");
		OpenBank();
		Until(() => OtherCells().Count == 1, 10, "the other's cell shown");
		Take(0, 2);
		Until(() => InventaryControll.GetCellName("InventaryBase_", 0) == "Item1", 10, "item in the base");
		Assert.Equal(2, InventaryControll.GetCellValue("InventaryBase_", 0));
		lock (server.State)
		{
			Assert.Empty(server.State.Alliances[id].Bank["1000"].Items);
			// The single take used the one point: ScoreTake drops from 1 to 0 and NumTake rises to
			// 1, while 1000's bank entry is emptied.
			Assert.Equal((0d, 1), (server.State.Alliances[id].Bank["1001"].ScoreTake, server.State.Alliances[id].Bank["1001"].NumTake));
		}
		// Opened twice at once, the bank shows each of the player's cells once.
		lock (server.State) server.State.Alliances[id].Bank["1001"].Items.AddRange(new[] { new GameServer.BankItem { IdItem = "Item1", Number = 1, Score = 1 }, new GameServer.BankItem { IdItem = "Item12", Number = 3, Score = 1 } });
		MainMenu.instance.OpenInventaryPlayer(2);
		OpenBank();
		// The two added items give exactly two cells, not one set per open.
		Assert.Equal(2, Cells(Field<AllianceBankPanel>(AllianceBank.instance, "playerPanelBank")).Count);
	}

	/// <summary>
	/// Neither take reaches the server: the first fails for want of take points, the next two for
	/// the player's level.
	/// </summary>
	[Fact]
	public void TheBankRefusesATakeWithoutPointsAndItemsAboveThePlayersLevel()
	{
		string id = Seed("Bears", "open", "1000", "1001");
		lock (server.State) server.State.Alliances[id].Bank["1001"] = new GameServer.BankEntry { Name = "Beta", Items = { new GameServer.BankItem { IdItem = "Item1", Number = 1, Score = 1 }, new GameServer.BankItem { IdItem = "Item12", Number = 3, Score = 1 } } };
		Enter("1000");
		// Entered at the default level 6, the player is below both unlock levels, 8 and 9.
		Unlock("Item1", 0, 8);
		Unlock("Item12", 2, 9);
		OpenBank();
		Until(() => OtherCells().Count == 2, 10, "cells shown");
		Take(0, 1);
		Assert.Equal(Word("NotScoreBank"), PanelOk.text);
		// Five take points remove the points error, so the level check is reached next.
		lock (server.State) server.State.Alliances[id].Bank["1000"] = new GameServer.BankEntry { Name = "Alpha", ScoreTake = 5 };
		OpenBank();
		Until(() => OtherCells().Count == 2, 10, "cells shown again");
		Take(0, 1);
		Assert.Equal(Word("NeedLevel") + " 8", PanelOk.text);
		// A count of zero still triggers the level check on the second cell.
		Take(1, 0);
		Assert.Equal(Word("NeedLevel") + " 9", PanelOk.text);
		Assert.Equal(0, Requests("/Replica/Alliance/setBank.php"));
	}

	/// <summary>
	/// A message typed by player 1000 is read by player 1001, and a later message posted from
	/// outside shows up without reopening.
	/// </summary>
	[Fact]
	public void AChatMessageFromOneIsReadByTheOther()
	{
		Seed("Hawks", "open", "1000", "1001");
		Enter("1000");
		OpenChat();
		Keyboard.Type(UIChat.instance._input, "Raid: at dawn");
		ChatControl.instance.SendMessage();
		Engine.Run(1);
		Enter("1001");
		OpenChat();
		Until(() => Messages().Count == 1, 10, "chat loaded");
		// The typed colon does not appear in the shown text.
		Assert.Equal(("Alpha", "Raid at dawn"), (Messages()[0].namePlayer.text, Messages()[0].message.text));
		Assert.EndsWith(Word("Chat_ago"), Messages()[0].date.text);
		// Posted as another client, so the open chat must pick it up by polling; the newest row is
		// listed first.
		Post("/Replica/Chat/setMessage.php", "idPlayer", "1000", "Message", "Hold the line", "TableName", "Hawks");
		Until(() => Messages().Count == 2, 10, "the next message polled");
		Assert.Equal("Hold the line", Messages()[0].message.text);
	}

	/// <summary>
	/// Twenty-five rows page by twenty, newest first; the battle report row, sent from id "12" with
	/// a JSON body, draws both sides and a score bar.
	/// </summary>
	[Fact]
	public void TheChatPagesThroughOlderRowsAndShowsTheAdminMessageAndBattleReports()
	{
		Seed("Hawks", "open", "1000", "1001");
		lock (server.State)
		{
			server.State.Chats["Hawks"] = Enumerable.Range(0, 24).Select(i => new GameServer.ChatMessage { Time = "2024-01-01 10:00:00", Message = "m" + i, IdPlayer = "1001", Name = "Beta" }).ToList();
			server.State.Chats["Hawks"].Add(new GameServer.ChatMessage { Time = "2024-01-01 10:00:00", IdPlayer = "12", Name = "", Message = "{\"name_1\":\"Hawks\",\"name_2\":\"Crows\",\"score_1\":\"300\",\"score_2\":\"100\",\"win\":\"true\"}" });
		}
		Enter("1000");
		OpenChat();
		Until(() => Messages().Count == 20, 10, "first page");
		PanelMessage battle = Messages()[0];
		// The score bar is 300 over 300 plus 100, i.e. 0.75, and a true win shows the win word.
		Assert.Equal(("Hawks", "Crows", 0.75f, Word("WinBatlleAlliance")), (Field<Text>(battle, "nameLeft").text, Field<Text>(battle, "nameRight").text, Field<Image>(battle, "imgScore").fillAmount, battle.message.text));
		Assert.Equal("m23", Messages()[1].message.text);
		Assert.Equal("20/25", UIChat.instance.lenghtMessage.text);
		Assert.True(Field<GameObject>(UIChat.instance, "butNext").activeSelf);
		ChatControl.instance.Next(true);
		Until(() => Messages().Any(m => m.message.text == "m0"), 10, "older page");
		// The older page is the oldest twenty rows, m19 down to m0, so it overlaps the first page.
		Assert.Equal("m19", Messages()[0].message.text);
		Assert.True(Field<GameObject>(UIChat.instance, "butBack").activeSelf);

		// Player 1000 is the seeded creator, so the admin button is shown.
		Assert.True(UIChat.instance.buttonAdmin.activeSelf);
		UIChat.instance.OpenAdminMessage();
		Keyboard.Type(UIChat.instance.inputAdmin, "Meet at nine");
		UIChat.instance.SendAdminMessage();
		ChatControl.instance.ToBegin();
		// The admin message adds a row on top of the twenty: 21 rows.
		Until(() => Messages().Count == 21, 10, "admin message shown");
		Assert.Equal("Meet at nine", Messages()[0].message.text);
		UIChat.instance.RemoveAdminMessage();
		ChatControl.instance.Open();
		Until(() => Messages().Count == 20, 10, "admin message removed");
	}

	[Fact]
	public void AComplaintAboutAChatMessageIsMailedToSupport()
	{
		Seed("Hawks", "open", "1000", "1001");
		Post("/Replica/Chat/setMessage.php", "idPlayer", "1001", "Message", "spam spam", "TableName", "Hawks");
		Enter("1000");
		OpenChat();
		Until(() => Messages().Count == 1, 10, "chat loaded");
		Messages()[0].ComplaintPlayer();
		Assert.True(UIChat.instance.panelComplaint.activeSelf);
		UIChat.instance._dropdown.value = 1;
		ChatControl.instance.SendComplaint();
		Until(() => UIChat.instance.panelOk.activeSelf, 10, "complaint sent");
		// The mail's sender is the complainant's id plus " Chat ", its theme the reported player's
		// id, and its text the word of dropdown option 1.
		lock (server.State) Assert.Equal(("1000 Chat ", "1001", Word("Chat_dd_1")), (server.State.Mails.Last().From, server.State.Mails.Last().Theme, server.State.Mails.Last().Message));
	}

	[Fact]
	public void TheLeaderboardsPageThroughTheServersRows()
	{
		// Twelve players 2000 to 2011 get Info scores 1000 down to 890, so with player 1000 there
		// are 13 rows, 2000 first and 1000 last.
		for (int i = 0; i < 12; i++)
			lock (server.State) server.State.Player((2000 + i).ToString()).Values["Info"] = (1000 - 10 * i).ToString();
		Enter("1000");
		LeaderboardUI board = LeaderboardUI.instance;
		// The assertions below show pages of five rows.
		board.DefaultLenght();
		// A failed request takes the loading image down, and the next open shows the rows.
		System.Func<GameServer.Request, GameServer.Reply> rows = server.Paths["/Leaderboard/Leaderboards/getPlayer.php"];
		// The real handler is kept and swapped for one replying 500, then put back before the next
		// open.
		server.Paths["/Leaderboard/Leaderboards/getPlayer.php"] = r => new GameServer.Reply { Status = 500 };
		board.Open(false);
		Until(() => !Field<GameObject>(board, "imgLoad").activeSelf, 10, "loading image down");
		server.Paths["/Leaderboard/Leaderboards/getPlayer.php"] = rows;
		board.Open(false);
		Until(() => Ranks().Count == 5, 10, "first page");
		Assert.Equal(new[] { "2000", "2001", "2002", "2003", "2004" }, Ranks().Select(r => Field<string>(r, "id")));
		// The counter shows the last row shown over the total, and the player's own rank is 13.
		Assert.Equal(("5 / 13", "13"), (Field<Text>(board, "textCount").text, Field<Text>(Field<PanelRank>(board, "panelPlayer"), "rank").text));
		board.Next();
		Until(() => Field<string>(Ranks()[0], "id") == "2005", 10, "second page");
		board.Next();
		Until(() => Field<Text>(board, "textCount").text == "13 / 13", 10, "last page");
		// The last page ends at row 13 and still shows five rows, ranks 9 to 13.
		Assert.Equal(new[] { "2008", "2009", "2010", "2011", "1000" }, Ranks().Select(r => Field<string>(r, "id")));
		board.Back();
		Until(() => Field<Text>(board, "textCount").text == "8 / 13", 10, "back a page");
		// Back from a page ending at 13 ends at 8, so its first row is rank 4.
		Assert.Equal("4", Field<Text>(Ranks()[0], "rank").text);
	}

	/// <summary>
	/// The alliance board ranks alliances by their members' scores and the shadow board ranks by
	/// the Shadow value.
	/// </summary>
	[Fact]
	public void TheAllianceAndShadowBoardsRankTheirOwnScores()
	{
		Seed("Ants", "open", "1000");
		Seed("Crows", "open", "1001");
		lock (server.State)
		{
			server.State.Player("1001").Values["Info"] = "500";
			server.State.Player("1000").Values["Shadow"] = "70";
		}
		Enter("1000");
		LeaderboardUI board = LeaderboardUI.instance;
		board.DefaultLenght();
		board.OpenAlliance(false);
		Until(() => Ranks().Count == 2, 10, "alliance board");
		Assert.Equal(new[] { "Crows", "Ants" }, Ranks().Select(r => Field<Text>(r, "_name").text));
		Assert.True(Field<PanelRank>(board, "panelPlayer").gameObject.activeSelf);
		// Crows' 500 ranks above Ants, so the player's own alliance shows rank 2.
		Assert.Equal("2", Field<Text>(Field<PanelRank>(board, "panelPlayer"), "rank").text);
		board.OpenShadow(false);
		Until(() => Ranks().Count == 2 && Field<Text>(Ranks()[0], "_name").text == "Alpha", 10, "shadow board");
		Assert.Equal("70", Field<Text>(Ranks()[0], "info").text);
		Assert.True(Field<GameObject>(Ranks()[0], "shadowIcon").activeSelf);
	}

	[Fact]
	public void TheAllianceLeagueListsItsAlliancesWithTheAwardPlaces()
	{
		// Nine one-member alliances A0 to A8 get scores 900 down to 100; player 1000 is the member
		// of A4, the fifth row.
		for (int i = 0; i < 9; i++)
		{
			string member = i == 4 ? "1000" : (2000 + i).ToString();
			Seed("A" + i, "open", member);
			lock (server.State) server.State.Player(member).Values["Info"] = (900 - 100 * i).ToString();
		}
		Enter("1000");
		LeagueUI.instance.OpenAlliance();
		Until(() => Ranks(true).Count == 9, 10, "league rows");
		Transform list = Field<RectTransform>(LeagueUI.instance, "parentList");
		List<string> shown = new List<string>();
		foreach (Transform t in list)
		{
			// Rows are read in child order; a child counts as an award row or a rank row by the
			// components it carries.
			foreach (PanelPlace award in t.gameObject.GetComponents<PanelPlace>())
				shown.Add("award " + Field<Text>(award, "crypto").text + "/" + Field<Text>(award, "gold").text + (Field<GameObject>(award, "cupImg").activeSelf ? " cup" : ""));
			foreach (PanelRank rank in t.gameObject.GetComponents<PanelRank>())
				shown.Add(Field<Text>(rank, "rank").text);
		}
		Assert.Equal(new[] { "award 4000/40 cup", "1", "2", "3", "award 2000/20", "4", "5", "6", "7", "award 0/0", "8", "9" }, shown);
		Assert.Equal(Word("LeagueAlliance_0"), Field<Text>(LeagueUI.instance, "textNameLeagueAlliance").text);
		// Index 4 is A4, the player's alliance, drawn in the own-rank colour.
		Assert.Equal(LeagueUI.instance.colorYourRank, Ranks(true)[4].GetComponent<Image>().color);
	}

	/// <summary>
	/// A pending battle result and league place are paid into Crypto on entry and reset on the
	/// server, and the battle panel sums each side's scores.
	/// </summary>
	[Fact]
	public void TheAllianceBattleShowsBothSidesAndItsAwardsArePaid()
	{
		string ants = Seed("Ants", "open", "1000", "1001"), crows = Seed("Crows", "open", "1002");
		lock (server.State)
		{
			server.State.Battles[ants] = new GameServer.Battle { Enemy = crows, Results = { "1", "-1" } };
			server.State.Player("1000").Values["Info"] = "300";
			server.State.Player("1001").Values["Info"] = "100";
			server.State.Player("1002").Values["Info"] = "200";
			foreach ((string column, string value) in new[] { ("Batlle", "1"), ("PercentBattle", "50"), ("PlaceAlliance", "2"), ("Crypto", "1000") })
				server.State.Player("1000").Values[column] = value;
			server.State.Alliances[ants].FinishLeague = "1";
		}
		Enter("1000");
		// Crypto goes from the seeded 1000 to 3500 for the battle award.
		Until(() => EncriptValue.GetInt("Crypto") == 3500, 10, "battle award");
		Assert.Equal(Word("WinBatlleAlliance"), Field<Text>(LeagueUI.instance, "labelAward").text);
		LeagueUI.instance.OkAward();
		// Confirming the first award pays the league award, taking Crypto from 3500 to 7500.
		Until(() => EncriptValue.GetInt("Crypto") == 7500, 10, "league award");
		Engine.Run(3);
		lock (server.State) Assert.Equal(("0", "0"), (server.State.Player("1000").Values["Batlle"], server.State.Player("1000").Values["PlaceAlliance"]));

		LeagueUI.instance.OpenBatlle();
		Until(() => Field<GameObject>(LeagueUI.instance, "panelBatlle").activeSelf, 10, "battle shown");
		// Ants total 300 plus 100, i.e. 400, against Crows' 200.
		Assert.Equal(new[] { "Ants", "Crows", "400", "200" }, Field<Text[]>(LeagueUI.instance, "dataBatlle").Take(4).Select(t => t.text));
		// Player 1000's 300 of the 400 gives 75.0 %.
		Assert.Equal("75.0 %", Field<Text>(LeagueUI.instance, "yourContribution").text);
		GameObject[] days = Field<GameObject[]>(LeagueUI.instance, "winLose");
		// The first day (result "1") shows win and not lose, the second (result "-1") shows lose,
		// and a third day without a result is hidden.
		Assert.Equal(new[] { true, false, true, false }, new[] { days[0].transform.Find("Win").gameObject.activeSelf, days[0].transform.Find("Lose").gameObject.activeSelf, days[1].transform.Find("Lose").gameObject.activeSelf, days[2].activeSelf });
	}

	/// <summary>
	/// Seven players already sit in league "0"; entering at level 5 places player 1000 there too,
	/// making eight.
	/// </summary>
	[Fact]
	public void ThePlayerEntersTheLeagueAtItsLevelAndPagesThroughIt()
	{
		for (int i = 0; i < 7; i++)
			lock (server.State) server.State.Player((2000 + i).ToString()).League = "0";
		Enter("1000", level: 5);
		Until(() => PlayerSave.GetInt("LevelSetToLeague") == 1, 10, "league opened");
		lock (server.State) Assert.Equal("0", server.State.Player("1000").League);
		LeagueUI.instance.DefaultLenght();
		LeagueUI.instance.Open();
		Until(() => League.instance.count == 8, 10, "league page");
		LeagueUI.instance.Next();
		Engine.Run(1);
		// The first page request carries Current "5" and the Next request carries "8".
		lock (server.State) Assert.Equal(new[] { "5", "8" }, server.State.Received.Where(r => r.Path == "/Leaderboard/League/getPlayer.php").Select(r => r["Current"]));
	}

	void OpenChat()
	{
		// The chat panel is made active before the menu opens the chat.
		UIChat.instance.panelChat.SetActive(true);
		MainMenu.instance.OpenChat();
	}

	/// <summary>
	/// Index 0 is the newest message in these tests.
	/// </summary>
	static List<PanelMessage> Messages() { return Rows<PanelMessage>(UIChat.instance.parentPanel); }

	static List<PanelRank> Ranks(bool league = false)
	{
		// With league set, rows come from the league list; otherwise from the leaderboard list.
		return Rows<PanelRank>(league ? Field<RectTransform>(LeagueUI.instance, "parentList") : Field<RectTransform>(LeaderboardUI.instance, "parentList"));
	}

	/// <summary>A request that another player's client makes.</summary>
	void Post(string path, params string[] fields)
	{
		// Sends a form post to the server directly, outside the game.
		using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
		{
			List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
			// Fields alternate name and value, so "idPlayer","1000" becomes one field; an odd
			// count throws on the missing value.
			for (int i = 0; i < fields.Length; i += 2)
				form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
			// Result blocks until the reply, and EnsureSuccessStatusCode throws on a non-success
			// status, failing the test.
			http.PostAsync(server.Url + path, new System.Net.Http.FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();
		}
	}

	/// <summary>Opens the base inventory beside the alliance bank, as the bank button does.</summary>
	void OpenBank()
	{
		MainMenu.instance.OpenInventaryPlayer(2);
		// Waits until the bank's loading image is hidden, then one more engine step lets the rows
		// settle.
		Until(() => !Field<GameObject>(AllianceBank.instance, "imgLoad").activeSelf, 10, "bank loaded");
		Engine.Run(1);
	}

	/// <summary>Takes this many of the other members' bank cell (a single item moves whole).</summary>
	static void Take(int cell, int count)
	{
		// The index counts across all other members' panels in order, as flattened by OtherCells.
		OtherCells()[cell].Click();
		AllianceBank.instance.Take();
		for (int i = 0; i < count; i++)
			AllianceBank.instance.NextItem(true);
		AllianceBank.instance.Yes();
	}

	/// <summary>The black market's item (of this gun level) that opens at this player level.</summary>
	static void Unlock(string item, int levelGun, int level)
	{
		ItemBlackMarcket market = new GameObject(item).AddComponent<ItemBlackMarcket>();
		// nameItem is set by reflection, the other two fields directly.
		Set(market, "nameItem", item);
		market.levelGun = levelGun;
		market.unlockedLevel = level;
		// Appending to the market list is what lets the bank find the item's unlock level.
		BlackMarcket.instance.itemList.Add(market);
	}

	static List<AllianceBankItem> Cells(AllianceBankPanel panel)
	{
		return Rows<AllianceBankItem>(Field<Transform>(panel, "parent"));
	}

	/// <summary>The cells of the other members' bank panels.</summary>
	static List<AllianceBankItem> OtherCells()
	{
		// Each member panel under the bank's parent is expanded into its own cells.
		return Rows<AllianceBankPanel>(Field<Transform>(AllianceBank.instance, "parent")).SelectMany(Cells).ToList();
	}

	/// <summary>The creator makes an alliance of this name and type from the create form.</summary>
	void Create(string name, string type, System.Action form = null)
	{
		MainMenu.instance.OpenAlliance();
		Engine.Run(1);
		AllianceControll.instance.OpenTypePanel(false);
		Keyboard.Type(AllianceUI.instatnce.inputName, name);
		AllianceControll.instance.EndName();
		// The create button becomes interactable only once the name check succeeds.
		Until(() => AllianceUI.instatnce.buttonGreateAlliance.interactable, 10, "name checked");
		// SetType is stepped until the label shows the wanted word: open maps to 1, close to 2,
		// anything else to 3.
		while (AllianceUI.instatnce.type.text != Word("TypeAllianceCreate_" + (type == "open" ? 1 : type == "close" ? 2 : 3)))
			AllianceControll.instance.SetType(true);
		// The optional form step runs after the type is set and must leave the create button
		// usable, as the next line asserts.
		form?.Invoke();
		Assert.True(AllianceUI.instatnce.buttonGreateAlliance.interactable);
		AllianceControll.instance.CreatAlliance();
		Until(() => PanelOk.text == Word("AllianceUI_Created"), 10, "alliance created");
		Ok();
		Engine.Run(2);
	}

	/// <summary>An alliance the server already holds: the first member is its creator.</summary>
	string Seed(string name, string type, params string[] members)
	{
		lock (server.State)
		{
			// Ids come from NextAllianceId, incremented after use; members[0] becomes the creator,
			// so an empty member list throws.
			GameServer.Alliance a = new GameServer.Alliance { Id = (server.State.NextAllianceId++).ToString(), Name = name, IdCreator = members[0], Type = type };
			server.State.Alliances[a.Id] = a;
			foreach (string m in members)
			{
				// Each member gets its test name and the alliance id on the server.
				GameServer.Player p = server.State.Player(m);
				p.Values["Name"] = NameOf(m);
				p.AllianceId = a.Id;
				a.Members.Add(m);
			}
			return a.Id;
		}
	}

	/// <summary>The player of this id enters the main scene in Menu mode on a device of its own
	/// (the first player on the test's own folder) and the all-data reply is read.</summary>
	void Enter(string id, System.Action save = null, int level = 6)
	{
		// Player 1000 uses the test's data folder and others a subfolder named by their id, so
		// each keeps its own saved data across Enter calls.
		Folder(id == "1000" ? data : Path.Combine(data, id));
		Restart();
		PlayerSave.Load();
		// The server-side edit sets the player's name; the save edit writes level values and then
		// runs the caller's edit.
		Menu(p => p.Values["Name"] = NameOf(id), () =>
		{
			PlayerSave.SetInt("LevelPlayer", level);
			// The level score is level squared times 49 squared, e.g. level 6 gives 36 × 2401 =
			// 86436.
			PlayerSave.SetInt("LvlPlayerScore", level * level * 49 * 49);
			save?.Invoke();
		}, id);
	}

	static string Word(string key) { return LocalizationManager.GetWord(key); }

	/// <summary>The row of this player in the list of members or requests.</summary>
	static PanelPlayer Listed(string name)
	{
		// Single throws unless exactly one row carries this name.
		return Rows<PanelPlayer>(AllianceUI.instatnce.parentListUsers).Single(p => Field<Text>(p, "namePlayer").text == name);
	}

	/// <summary>The names on the member rows of the alliance details.</summary>
	static List<string> Members()
	{
		return Rows<PanelPlayer>(AllianceUI.instatnce.parentPanelPlayer).Select(p => Field<Text>(p, "namePlayer").text).ToList();
	}

	/// <summary>
	/// Only direct children are searched; a child carrying several T adds all of them and one
	/// without adds none, which lets mixed rows be filtered by type.
	/// </summary>
	static List<T> Rows<T>(Transform parent) where T : Component
	{
		List<T> rows = new List<T>();
		for (int i = 0; i < parent.childCount; i++)
			rows.AddRange(parent.GetChild(i).gameObject.GetComponents<T>());
		return rows;
	}

	static void Set(object target, string field, object value)
	{
		// GetField with these flags finds public or private instance fields of the object's
		// runtime type; a name it cannot find leaves null and the SetValue call throws.
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}
}
