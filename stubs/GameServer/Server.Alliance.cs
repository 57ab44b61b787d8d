// Stand-in of the game's PHP server (alliances, their bank and chat, the alliance battle, the
// player league).
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class State
	{
		/// <summary>The running alliance battle by alliance id.</summary>
		public Dictionary<string, Battle> Battles = new Dictionary<string, Battle>();
	}

	public partial class Player
	{
		/// <summary>The player league ("" until the player enters it).</summary>
		public string League = "";
	}

	public class Battle
	{
		public string Enemy;
		/// <summary>The results so far: "1" won, "-1" lost.</summary>
		public List<string> Results = new List<string>();
	}

	public partial class Server
	{
		void AddAlliance()
		{
			Paths["/Replica/Alliance/setAlliance.php"] = r =>
			{
				var creator = State.Player(r["idCreator"]);
				string name = r["nameAlliance"].Trim();
				if (name == "" || ByName(name) != null)
					return Reply.Json(new JsonObject { ["check"] = "false_name" });
				if (State.AllianceOf(creator) != null)
					return Reply.Json(new JsonObject { ["check"] = "false" });
				var a = new Alliance { Id = (State.NextAllianceId++).ToString(), Name = name, IdCreator = creator.Id };
				Change(a, r);
				State.Alliances[a.Id] = a;
				Join(a, creator);
				return Reply.Json(new JsonObject { ["check"] = a.Id });
			};
			Paths["/Replica/Alliance/changeAlliance.php"] = r =>
			{
				if (State.Alliances.TryGetValue(r["idAlliance"], out var a))
					Change(a, r);
				return Reply.Text("true");
			};
			Paths["/Replica/Alliance/get.php"] = r =>
			{
				string key = r["Location"];
				var list = new JsonArray();
				foreach (var a in State.Alliances.Values)
					if (r["TableName"] == "Name" ? a.Name.Contains(key, StringComparison.OrdinalIgnoreCase) : key == "ALL" || a.Location == "ALL" || a.Location == key)
						list.Add(new JsonObject { ["id"] = a.Id, ["icon"] = a.Icon, ["name"] = a.Name, ["count"] = a.Members.Count.ToString(), ["info"] = AllianceInfoSum(a) });
				return Reply.Json(list);
			};
			Paths["/Replica/Alliance/getDataAlliance.php"] = r =>
			{
				if (!State.Alliances.TryGetValue(r["idAlliance"], out var a))
					return Reply.Json(Flag("false", "no_alliance"));
				return Reply.Json(new JsonObject
				{
					["name"] = a.Name, ["id_creator"] = a.IdCreator, ["description"] = a.Description, ["type"] = a.Type,
					["min_info"] = a.MinInfo, ["min_lvl"] = a.MinLevel, ["all_win"] = a.AllWin, ["count"] = a.Members.Count.ToString(),
					["name_creator"] = State.Find(a.IdCreator)?.Get("Name", "") ?? "", ["info"] = AllianceInfoSum(a),
					["location"] = a.Location, ["icon"] = a.Icon, ["id_players"] = Rows(a.Members),
				});
			};
			Paths["/Replica/Alliance/getListToJoin.php"] = r =>
				Reply.Json(new JsonObject { ["id_players"] = Rows(State.Alliances.TryGetValue(r["idAlliance"], out var a) ? a.Requests : new List<string>()) });
			Paths["/Replica/Alliance/joinToAlliance.php"] = r =>
			{
				var p = State.Player(r["idPlayer"]);
				if (!State.Alliances.TryGetValue(r["idAlliance"], out var a))
					return Reply.Json(new JsonObject { ["check"] = "false" });
				if (D(SumInfo(p)) < D(a.MinInfo))
					return Reply.Json(new JsonObject { ["check"] = "info" });
				if (D(p.Get("Level")) < D(a.MinLevel))
					return Reply.Json(new JsonObject { ["check"] = "level" });
				Join(a, p);
				return Reply.Json(new JsonObject { ["check"] = a.Type });
			};
			Paths["/Replica/Alliance/setRequest.php"] = r =>
			{
				if (State.Alliances.TryGetValue(r["idAlliance"], out var a))
				{
					a.Requests.Remove(r["idPlayer"]);
					if (r["invite"] == "0")
						a.Requests.Add(r["idPlayer"]);
				}
				return Reply.Text("true");
			};
			Paths["/Replica/Alliance/setInvite.php"] = r =>
			{
				var p = State.Player(r["idPlayer"]);
				if (State.Alliances.ContainsKey(r["idAlliance"]) && !p.Invites.Contains(r["idAlliance"]))
					p.Invites.Add(r["idAlliance"]);
				return Reply.Text("true");
			};
			Paths["/Replica/Alliance/getListInvite.php"] = r =>
			{
				var list = new JsonArray();
				foreach (var id in State.Find(r["id"])?.Invites ?? new List<string>())
					if (State.Alliances.TryGetValue(id, out var a))
						list.Add(new JsonObject { ["id"] = a.Id, ["icon"] = a.Icon, ["name"] = a.Name, ["count"] = a.Members.Count.ToString(), ["info"] = AllianceInfoSum(a) });
				return list.Count == 0 ? Reply.Text("null") : Reply.Json(list);
			};
			Paths["/Replica/Alliance/setListInvite.php"] = r =>
			{
				State.Find(r["id"])?.Invites.Remove(r["idAlliance"]);
				return Reply.Text("true");
			};
			Paths["/Replica/Alliance/leaveAlliance.php"] = r =>
			{
				Leave(State.Find(r["idPlayer"]));
				return Reply.Text("true");
			};
			Paths["/Replica/Alliance/setRemoveUser.php"] = r =>
			{
				var p = State.Find(r["idPlayer"]);
				if (p != null && p.AllianceId == r["idAlliance"])
				{
					Leave(p);
					p.Values["StatusInAlliance"] = "-1";
				}
				return Reply.Text("true");
			};
			Paths["/Replica/getBanName.php"] = r => Reply.Json(new JsonObject { ["check"] = ByName(r["Name"].Trim()) != null ? "true" : "false" });

			// Bank: a deposit earns its member one bank point; every take spends one.
			Paths["/Replica/Alliance/getBank.php"] = r => Reply.Json(State.Alliances.TryGetValue(r["idAlliance"], out var a) ? Bank(a) : new JsonObject());
			Paths["/Replica/Alliance/setBank.php"] = r =>
			{
				if (!Signed(r, "NumItem"))
					return Reply.Json(Flag("bad_hash"));
				if (!State.Alliances.TryGetValue(r["idAlliance"], out var a))
					return Reply.Json(new JsonObject());
				int n = (int)D(r["NumItem"]);
				if (r["Take"] != "true")
				{
					var me = Entry(a, r["idPlayer"]);
					me.Items.Add(new BankItem { IdItem = r["idItem"], Number = n, Score = 1 });
					me.ScoreTake += 1;
					me.NumAdd++;
					return Reply.Json(Bank(a));
				}
				int cell = (int)D(r["idCell"]);
				if (!a.Bank.TryGetValue(r["idPlayerTake"], out var from) || cell < 0 || cell >= from.Items.Count || n <= 0)
					return Reply.Json(Bank(a));
				if (!a.Bank.TryGetValue(r["idPlayer"], out var taker) || taker.ScoreTake < 1)
					return Reply.Json(Flag("not_score"));
				var item = from.Items[cell];
				item.Number -= n;
				if (item.Number <= 0)
					from.Items.RemoveAt(cell);
				taker.ScoreTake -= 1;
				taker.NumTake++;
				return Reply.Json(Bank(a));
			};

			// Chat by table name; sender "11" pins the admin message, "10" with "null" removes it.
			Paths["/Replica/Chat/setMessage.php"] = r =>
			{
				string table = r["TableName"];
				if (r["idPlayer"] == "11" || r["idPlayer"] == "10" && r["Message"] == "null")
				{
					if (r["idPlayer"] == "11")
						State.ChatAdmin[table] = r["Message"];
					else
						State.ChatAdmin.Remove(table);
					return Reply.Text("true");
				}
				if (!State.Chats.TryGetValue(table, out var chat))
					State.Chats[table] = chat = new List<ChatMessage>();
				chat.Add(new ChatMessage { Time = Date(Now), Message = r["Message"], IdPlayer = r["idPlayer"], Name = State.Find(r["idPlayer"])?.Get("Name", "") ?? "" });
				return Reply.Text("true");
			};
			Paths["/Replica/Chat/get.php"] = r =>
			{
				var chat = State.Chats.TryGetValue(r["TableName"], out var c) ? c : new List<ChatMessage>();
				int current = Math.Max((int)D(r["Current"]), 0), from = Math.Max(current - Math.Max((int)D(r["Max"]), 0), 0);
				var data = new JsonArray();
				for (int i = from; i < current && i < chat.Count; i++)
				{
					var m = chat[chat.Count - 1 - i];
					data.Add(new JsonObject { ["time"] = m.Time, ["message"] = m.Message, ["id_player"] = m.IdPlayer, ["name"] = m.Name });
				}
				var o = new JsonObject { ["data"] = data, ["time"] = Date(Now), ["count"] = chat.Count.ToString() };
				if (State.ChatAdmin.TryGetValue(r["TableName"], out var admin))
					o["admin"] = new JsonObject { ["message"] = admin };
				return Reply.Json(o);
			};

			// The alliance's battle as State.Battles holds it; without one, enemy_id "0" means none.
			Paths["/Replica/League/getDataBattle.php"] = r =>
			{
				State.Alliances.TryGetValue(r["idAlliance"], out var a);
				State.Battles.TryGetValue(r["idAlliance"], out var b);
				Alliance e = b != null && State.Alliances.TryGetValue(b.Enemy, out var x) ? x : null;
				var results = new JsonArray();
				foreach (var result in b?.Results ?? new List<string>())
					results.Add(result);
				return Reply.Json(new JsonObject
				{
					["my_name"] = a?.Name ?? "", ["enemy_name"] = e?.Name ?? "", ["my_info"] = a == null ? "0" : AllianceInfoSum(a), ["enemy_info"] = e == null ? "0" : AllianceInfoSum(e),
					["my_icon"] = a?.Icon ?? "0", ["enemy_icon"] = e?.Icon ?? "0", ["enemy_id"] = e?.Id ?? "0", ["my_players"] = Rows(a?.Members ?? new List<string>()), ["list_battle"] = results,
				});
			};

			// The player league (leaderboard host): a player enters the first league when it opens.
			Paths["/Leaderboard/League/setPlayer.php"] = r =>
			{
				var p = State.Player(r["idPlayer"]);
				if (p.League == "")
					p.League = "0";
				return Reply.Json(new JsonObject { ["id_league"] = p.League });
			};
			Paths["/Leaderboard/League/getPlayer.php"] = r =>
			{
				var p = State.Player(r["idPlayer"]);
				var rows = State.Players.Values.Where(x => x.League != "" && x.League == p.League).OrderByDescending(x => D(SumInfo(x))).ThenBy(x => x.Id).ToList();
				int current = Math.Max((int)D(r["Current"]), 0), from = Math.Max(current - Math.Max((int)D(r["Max"]), 0), 0);
				var data = new JsonArray();
				for (int i = from; i < current && i < rows.Count; i++)
					data.Add(new JsonObject { ["place"] = (i + 1).ToString(), ["name"] = rows[i].Get("Name", ""), ["ls_info"] = SumInfo(rows[i]), ["id"] = rows[i].Id, ["icon"] = I(rows[i].Get("Icon")) });
				return Reply.Json(new JsonObject { ["id_league"] = p.League == "" ? "0" : p.League, ["count"] = rows.Count.ToString(), ["data"] = data });
			};
		}

		Alliance ByName(string name) => State.Alliances.Values.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));

		static void Change(Alliance a, Request r)
		{
			a.Description = r["description"];
			a.Icon = I(r["symbol"]);
			a.Location = r["location"] == "" ? "ALL" : r["location"];
			a.Type = r["type"] == "" ? "open" : r["type"];
			a.MinInfo = I(r["minInfo"]);
			a.MinLevel = I(r["minLevel"]);
		}

		void Join(Alliance a, Player p)
		{
			if (p.AllianceId != a.Id)
				Leave(p);
			if (!a.Members.Contains(p.Id))
				a.Members.Add(p.Id);
			p.AllianceId = a.Id;
			p.Values["StatusInAlliance"] = "0";
			p.Invites.Remove(a.Id);
			a.Requests.Remove(p.Id);
		}

		/// <summary>A leaving member's bank items go to "other"; the last one out closes the alliance.</summary>
		void Leave(Player p)
		{
			var a = State.AllianceOf(p);
			if (a == null)
				return;
			a.Members.Remove(p.Id);
			p.AllianceId = "";
			if (a.Bank.Remove(p.Id, out var entry) && entry.Items.Count > 0)
				Entry(a, "other").Items.AddRange(entry.Items);
			if (a.Members.Count == 0)
				State.Alliances.Remove(a.Id);
			else if (a.IdCreator == p.Id)
				a.IdCreator = a.Members[0];
		}

		BankEntry Entry(Alliance a, string id)
		{
			if (!a.Bank.TryGetValue(id, out var e))
				a.Bank[id] = e = new BankEntry { Name = id == "other" ? "" : State.Find(id)?.Get("Name", "") ?? "" };
			return e;
		}

		static JsonObject Bank(Alliance a)
		{
			var o = new JsonObject();
			foreach (var (id, e) in a.Bank)
			{
				var items = new JsonArray();
				foreach (var it in e.Items)
					items.Add(new JsonObject { ["id_item"] = it.IdItem, ["number"] = it.Number.ToString(), ["score"] = N(it.Score) });
				o[id] = new JsonObject { ["name"] = e.Name, ["score_take"] = N(e.ScoreTake), ["num_add"] = e.NumAdd.ToString(), ["num_take"] = e.NumTake.ToString(), ["items"] = items };
			}
			return o;
		}

		string AllianceInfoSum(Alliance a) => N(a.Members.Sum(id => D(SumInfo(State.Find(id) ?? new Player()))));

		/// <summary>Member rows, best info first.</summary>
		JsonArray Rows(List<string> ids)
		{
			var rows = new JsonArray();
			int place = 1;
			foreach (var p in ids.Select(id => State.Find(id)).Where(p => p != null).OrderByDescending(p => D(SumInfo(p))))
				rows.Add(new JsonObject
				{
					["place"] = (place++).ToString(), ["name"] = p.Get("Name", ""), ["info"] = SumInfo(p), ["id"] = p.Id,
					["last"] = p.LastSeen == 0 ? "0000-00-00 00:00:00" : Date(p.LastSeen), ["status_alliance"] = p.Get("StatusInAlliance"),
					["utc_status"] = (p.LastSeen + 300).ToString(), ["icon_player"] = I(p.Get("Icon")),
				});
			return rows;
		}
	}
}
