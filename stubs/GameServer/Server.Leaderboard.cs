// Stand-in of the game's PHP server (leaderboard host: player, shadow and alliance rankings, the
// alliance league).
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		void AddLeaderboard()
		{
			Paths["/Leaderboard/Leaderboards/getPlayer.php"] = r => Board(r, Players(r, false), r["id"]);
			Paths["/Leaderboard/Leaderboards/getShadow.php"] = r => Board(r, Players(r, true), r["id"]);
			Paths["/Leaderboard/Leaderboards/getAlliance.php"] = r =>
				Board(r, State.Alliances.Values.Where(a => r["Local"] != "true" || a.Location == r["Country"])
					.Select(a => (a.Id, a.Name, AllianceInfoSum(a), a.Icon)).OrderByDescending(x => D(x.Item3)).ToList(), r["id"]);
			Paths["/Leaderboard/League/getAlliance.php"] = r =>
			{
				string league = State.Alliances.TryGetValue(r["idAlliance"], out var mine) ? mine.League : "0";
				var data = new JsonArray();
				int place = 1;
				foreach (var a in State.Alliances.Values.Where(a => a.League == league).OrderByDescending(a => D(AllianceInfoSum(a))))
					data.Add(new JsonObject { ["place"] = (place++).ToString(), ["name"] = a.Name, ["ls_info"] = AllianceInfoSum(a), ["id"] = a.Id, ["icon"] = a.Icon });
				return Reply.Json(new JsonObject { ["id_league"] = league, ["data"] = data });
			};
		}

		static string Score(Player p, bool shadow) => shadow ? I(p.Get("Shadow")) : SumInfo(p);

		List<(string, string, string, string)> Players(Request r, bool shadow) =>
			State.Players.Values.Where(p => r["Local"] != "true" || p.Get("Country", "") == r["Country"])
				.OrderByDescending(p => D(Score(p, shadow))).ThenBy(p => p.Id)
				.Select(p => (p.Id, p.Get("Name", ""), Score(p, shadow), I(p.Get("Icon")))).ToList();

		/// <summary>The player's place in the whole info (or shadow) ranking.</summary>
		string Place(Player p, bool shadow) =>
			(State.Players.Values.OrderByDescending(x => D(Score(x, shadow))).ThenBy(x => x.Id).ToList().IndexOf(p) + 1).ToString();

		/// <summary>One page of a ranking: rows Current-Max .. Current, plus the asker's own row.</summary>
		static Reply Board(Request r, List<(string id, string name, string score, string icon)> rows, string self)
		{
			int current = Math.Max((int)D(r["Current"]), 0), from = Math.Max(current - Math.Max((int)D(r["Max"]), 0), 0);
			var page = new JsonArray();
			for (int i = from; i < current && i < rows.Count; i++)
				page.Add(new JsonObject { ["place"] = (i + 1).ToString(), ["name"] = rows[i].name, ["score"] = rows[i].score, ["id"] = rows[i].id, ["icon"] = rows[i].icon });
			int me = rows.FindIndex(x => x.id == self);
			return Reply.Json(new JsonObject
			{
				["count"] = rows.Count.ToString(), ["id_players"] = page, ["player_place"] = (me + 1).ToString(),
				["player_name"] = me < 0 ? "" : rows[me].name, ["player_score"] = me < 0 ? "0" : rows[me].score, ["player_icon"] = me < 0 ? "0" : rows[me].icon,
			});
		}
	}
}
