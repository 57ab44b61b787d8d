// Stand-in of the game's PHP server (profile values, the all-data snapshot, rank, rename, ban,
// purchases, account removal).
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>Info a player needs to reach the next rank (the stand-in's own rule).</summary>
		public static int NeedInfo(int rang) => 1000 * (rang + 1);

		void AddProfile()
		{
			Paths["/Replica/getAllData_v2.php"] = r =>
			{
				// A player id the stand-in has not seen (it keeps nothing between runs) reads as a
				// new player's blank record.
				if (r["idPlayer"] == "")
					return Reply.Json(Flag("false", "no_player"));
				var p = State.Find(r["idPlayer"]) ?? new Player { Id = r["idPlayer"] };
				p.LastSeen = Now;
				return Reply.Json(AllData(p));
			};
			Paths["/Replica/Value/setValue.php"] = r => SetValues(r, false);
			Paths["/Replica/Value/addValue.php"] = r => SetValues(r, true);
			Paths["/Replica/ProfilePlayer/getProfile.php"] = r =>
			{
				var p = State.Find(r["idPlayer"]);
				if (p == null)
					return Reply.Json(Flag("false", "no_player"));
				return Reply.Json(new JsonObject
				{
					["id"] = p.Id, ["name"] = p.Get("Name", ""), ["icon"] = I(p.Get("Icon")), ["level"] = I(p.Get("Level")),
					["rang"] = I(p.Get("Rang")), ["sum_info"] = SumInfo(p), ["country"] = p.Get("Country", ""),
					["place_info"] = Place(p, false), ["place_shadow"] = Place(p, true), ["alliance"] = AllianceInfo(State.AllianceOf(p)),
				});
			};
			Paths["/Replica/ProfilePlayer/Rang/getRang.php"] = r =>
			{
				var p = State.Find(r["idPlayer"]) ?? new Player();
				int rang = (int)D(p.Get("Rang"));
				return Reply.Json(new JsonObject { ["rang"] = rang.ToString(), ["sum_info"] = SumInfo(p), ["need_info"] = NeedInfo(rang).ToString() });
			};
			Paths["/Replica/ProfilePlayer/Rang/setRang.php"] = r =>
			{
				var p = State.Find(r["idPlayer"]);
				if (p == null)
					return Reply.Json(Flag("bad_key", "no_player"));
				int rang = (int)D(p.Get("Rang"));
				if (rang >= 18)
					return Reply.Json(Flag("max_rang"));
				if (D(SumInfo(p)) < NeedInfo(rang))
					return Reply.Json(Flag("no_info"));
				p.Values["Rang"] = (rang + 1).ToString();
				return Reply.Json(new JsonObject { ["rang"] = p.Values["Rang"] });
			};
			Paths["/Replica/ProfilePlayer/rename.php"] = r =>
			{
				string name = r["Name"].Trim();
				bool taken = name == "" || State.Players.Values.Any(x => x.Id != r["idPlayer"] && string.Equals(x.Get("Name", ""), name, StringComparison.OrdinalIgnoreCase));
				if (!taken)
					State.Player(r["idPlayer"]).Values["Name"] = name;
				return Reply.Json(new JsonObject { ["check"] = taken ? "false" : "true" });
			};
			Paths["/Replica/ProfilePlayer/setBan.php"] = r =>
			{
				var p = State.Player(r["idPlayer"]);
				p.Ban = "true";
				if (r["Type"] != "")
					p.Values["BanType"] = r["Type"];
				return Reply.Text("true");
			};
			Paths["/Replica/ProfilePlayer/Stat/setPurchase.php"] = r =>
			{
				var p = State.Player(r["idPlayer"]);
				p.Values["FullPurchase"] = N(D(p.Get("FullPurchase")) + D(r["Sum"]));
				p.Values["LastPurchase"] = r["idPurchase"];
				return Reply.Text("true");
			};
			Paths["/Replica/ProfilePlayer/Stat/setLevelCard.php"] = r =>
			{
				State.Player(r["idPlayer"]).Values["LevelCard"] = r["Array"];
				return Reply.Text("true");
			};
			Paths["/Replica/ProfilePlayer/RequestCode/setMail.php"] = r =>
			{
				var p = State.Player(r["idPlayer"]);
				p.Values["Mail"] = r["Mail"];
				p.Values["CodeMail"] = Random.Shared.Next(1000, 10000).ToString();
				return Reply.Text("true");
			};
			Paths["/Replica/ProfilePlayer/remove.php"] = r =>
			{
				if (!Signed(r, "idPlayer"))
					return Reply.Text("bad_hash");
				var p = State.Find(r["idPlayer"]);
				if (p == null)
					return Reply.Text("false");
				State.AllianceOf(p)?.Members.Remove(p.Id);
				State.Players.Remove(p.Id);
				return Reply.Text("true");
			};
		}

		/// <summary>setValue.php / addValue.php: "name,value;name,value;" signed with Hash; the GPS
		/// country call sends one NameTable/Value pair unsigned.</summary>
		Reply SetValues(Request r, bool add)
		{
			if (r["idPlayer"] == "")
				return Reply.Text("false");
			var p = State.Player(r["idPlayer"]);
			if (r.Form.ContainsKey("NameTable"))
			{
				p.Values[Column(r["NameTable"])] = r["Value"];
				return Reply.Text("true");
			}
			if (!Signed(r, "Data"))
				return Reply.Text("bad_hash");
			foreach (var pair in r["Data"].Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				int comma = pair.IndexOf(',');
				if (comma <= 0)
					continue;
				string name = Column(pair.Substring(0, comma)), value = pair.Substring(comma + 1);
				p.Values[name] = add ? N(D(p.Get(name)) + D(value)) : value;
			}
			return Reply.Text("true");
		}

		/// <summary>Both spellings the client uses name the one invite column.</summary>
		static string Column(string name) => name == "InvateAlliance" ? "InviteAlliance" : name;

		static string SumInfo(Player p) => N(Math.Floor(D(p.Get("Info")) + D(p.Get("InfoLocked"))));

		JsonObject AllData(Player p)
		{
			var attacks = new JsonArray();
			foreach (var a in p.Attacks)
				attacks.Add(Obj(a));
			return new JsonObject
			{
				["gold"] = I(p.Get("Gold")),
				["crypto"] = I(p.Get("Crypto")),
				["ban"] = I(p.Get("Ban")),
				["invite_alliance"] = p.Get("InviteAlliance"),
				["beginner"] = p.Get("StatusInAlliance"),
				["alliance"] = AllianceInfo(State.AllianceOf(p)),
				["day_year"] = Utc.DayOfYear.ToString(),
				["utc_time"] = Now.ToString(),
				["crypto_restart"] = I(p.Get("CryptoRestart")),
				["rang"] = I(p.Get("Rang")),
				["name"] = p.Get("Name", ""),
				["icon"] = I(p.Get("Icon")),
				["crypto_safe"] = I(p.Get("CryptoSafe")),
				["info_encript"] = N(D(p.Get("InfoEncript"))),
				["info"] = N(D(p.Get("Info"))),
				["info_trans"] = I(p.Get("InfoTrans")),
				["info_locked"] = N(D(p.Get("InfoLocked"))),
				["info_stole"] = I(p.Get("InfoStole")),
				["view_attack"] = p.Get("ViewAttack"),
				["attack"] = attacks,
				["sum_info"] = SumInfo(p),
				["place_info"] = Place(p, false),
				["place_shadow"] = Place(p, true),
				["country"] = p.Get("Country", ""),
				["text_sale"] = p.Get("TextSale", ""),
				["percent_sale"] = p.Get("PercentSale"),
				["battle"] = p.Get("Batlle"),
				["percent_battle"] = p.Get("PercentBattle"),
				["place_alliance"] = I(p.Get("PlaceAlliance")),
				["bm_shipping"] = p.Get("NameItemBM", ""),
				["code_mail"] = p.Get("CodeMail", ""),
				["list_enemy"] = Enemies(p.Id),
			};
		}

		JsonObject AllianceInfo(Alliance a) => a == null
			? new JsonObject { ["id"] = "0", ["name"] = "not_all", ["icon"] = "0", ["creator"] = "0", ["type"] = "0", ["count_player"] = "0", ["finish_league"] = "0" }
			: new JsonObject { ["id"] = a.Id, ["name"] = a.Name, ["icon"] = a.Icon, ["creator"] = a.IdCreator, ["type"] = a.Type, ["count_player"] = a.Members.Count.ToString(), ["finish_league"] = a.FinishLeague };
	}
}
