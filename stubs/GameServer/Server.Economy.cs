// Stand-in of the game's PHP server (info decoding, locked info, black market, mining, loot boxes,
// daily shop).
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		static readonly string[] Cards = { "Player_Live", "Player_Hack", "Drone_Speed", "Enemy_Live", "Camera_Angle" };

		void AddEconomy()
		{
			// Decoding: Info units of encrypted info take Info * CourceMinute minutes; gold can end it early.
			Paths["/Replica/Info/set.php"] = r =>
			{
				var p = State.Player(r["idPlayer"]);
				double info = D(r["Info"]), minute = info * D(r["CourceMinute"]);
				string now = Now.ToString();
				if (!Signed(r, "Info"))
					return Reply.Json(new JsonObject { ["false"] = "bad_hash", ["utc_time"] = now, ["utc_now"] = now });
				if (info <= 0 || D(p.Get("InfoTrans")) > 0 || D(p.Get("InfoEncript")) < info)
					return Reply.Json(new JsonObject { ["false"] = "info", ["utc_time"] = now, ["utc_now"] = now });
				double delta = minute > 0 && D(r["CourceGold"]) > 0 ? minute / Math.Sqrt(D(r["CourceGold"]) * minute) : 0;
				p.Values["InfoEncript"] = N(D(p.Get("InfoEncript")) - info);
				p.Values["InfoTrans"] = N(info);
				p.Values["InfoTransEnd"] = (Now + (long)(minute * 60)).ToString();
				return Reply.Json(new JsonObject
				{
					["info_trans"] = N(info), ["minute"] = N(minute), ["utc_time"] = p.Values["InfoTransEnd"], ["utc_now"] = now,
					["delta_gold"] = N(delta), ["info_encript"] = p.Values["InfoEncript"],
				});
			};
			Paths["/Replica/Info/setAllInfo_new.php"] = r =>
			{
				var p = State.Player(r["idPlayer"]);
				double trans = D(p.Get("InfoTrans")), gold = D(r["gold"]);
				if (trans <= 0)
					return Reply.Json(Flag("false", "no_transcript"));
				if (gold > 0)
				{
					if (D(p.Get("Gold")) < gold)
						return Reply.Json(Flag("gold_error", p.Get("Gold")));
					p.Values["Gold"] = N(D(p.Get("Gold")) - gold);
				}
				else if (Now < (long)D(p.Get("InfoTransEnd")))
					return Reply.Json(Flag("time", ((long)D(p.Get("InfoTransEnd")) - Now).ToString()));
				p.Values["Info"] = N(D(p.Get("Info")) + trans);
				p.Values["InfoTrans"] = "0";
				return Reply.Json(new JsonObject
				{
					["info_encript"] = N(D(p.Get("InfoEncript"))), ["info"] = p.Values["Info"], ["info_trans"] = "0",
					["info_locked"] = N(D(p.Get("InfoLocked"))), ["gold"] = I(p.Get("Gold")), ["info_stole"] = I(p.Get("InfoStole")),
				});
			};
			// Locking moves decoded info into the safe part that raids cannot take.
			Paths["/Replica/Info/setLocked.php"] = r =>
			{
				if (!Signed(r, "Info"))
					return Reply.Json(Flag("bad_hash"));
				var p = State.Player(r["idPlayer"]);
				double info = D(r["Info"]);
				if (info <= 0 || D(p.Get("Info")) < info)
					return Reply.Json(Flag("false", "info"));
				p.Values["Info"] = N(D(p.Get("Info")) - info);
				p.Values["InfoLocked"] = N(D(p.Get("InfoLocked")) + info);
				return Reply.Json(new JsonObject { ["info_locked"] = p.Values["InfoLocked"], ["info"] = p.Values["Info"] });
			};

			// Black market: a crypto purchase, shipped after Time minutes unless paid off in gold.
			Paths["/Replica/BM/setBuyCrypto.php"] = r =>
			{
				var p = State.Player(r["idPlayer"]);
				double price = D(r["Crypto"]);
				string now = Now.ToString();
				if (!Signed(r, "Crypto"))
					return Reply.Json(new JsonObject { ["false"] = "bad_hash", ["utc_time"] = now, ["utc_now"] = now });
				if (price < 0 || D(p.Get("Crypto")) < price)
					return Reply.Json(new JsonObject { ["false"] = "crypto", ["utc_time"] = now, ["utc_now"] = now });
				p.Values["Crypto"] = N(D(p.Get("Crypto")) - price);
				long end = Now;
				if (D(r["Time"]) > 0)
				{
					end += (long)(D(r["Time"]) * 60);
					p.Values["NameItemBM"] = r["IndexItem"];
				}
				return Reply.Json(new JsonObject { ["crypto"] = I(p.Values["Crypto"]), ["utc_time"] = end.ToString(), ["utc_now"] = now, ["item"] = r["IndexItem"] });
			};
			Paths["/Replica/BM/setGold.php"] = r =>
			{
				if (!Signed(r, "Gold"))
					return Reply.Json(Flag("false", "bad_hash"));
				var p = State.Player(r["idPlayer"]);
				double gold = D(r["Gold"]);
				if (gold < 0 || D(p.Get("Gold")) < gold)
					return Reply.Json(Flag("false", "gold"));
				p.Values["Gold"] = N(D(p.Get("Gold")) - gold);
				string item = p.Get("NameItemBM", "");
				p.Values["NameItemBM"] = "";
				return Reply.Json(new JsonObject { ["gold"] = I(p.Values["Gold"]), ["item"] = item });
			};

			// Mining: the control console fills 0.08 crypto and 0.08 info a second, up to its space.
			Paths["/Replica/Mining/getMining.php"] = r => Mining(r, false);
			Paths["/Replica/Mining/setMining.php"] = r => Mining(r, true);

			Paths["/Replica/Gatcha/getItem.php"] = r =>
			{
				var p = State.Player(r["id"]);
				double price = r["video"] == "true" ? 0 : D(r["price"]);
				if (price < 0 || D(p.Get("Gold")) < price)
					return Reply.Json(Flag("error", "gold"));
				p.Values["Gold"] = N(D(p.Get("Gold")) - price);
				var o = new JsonObject { ["attempt"] = N(D(r["attempt"]) + 1), ["gold"] = I(p.Values["Gold"]), ["crypto"] = I(p.Get("Crypto")) };
				for (int i = 0; i < 3; i++)
					o[i.ToString()] = Prize(r["type"] == "1", Random.Shared);
				return Reply.Json(o);
			};
			// The daily shop offers three cosmetics and a card, the same for everyone all day.
			Paths["/Replica/Gatcha/getShop.php"] = r =>
			{
				var p = State.Player(r["id"]);
				var rnd = new Random(Utc.DayOfYear);
				var data = new JsonArray { Prize(true, rnd, "basic"), Prize(true, rnd, "midlle"), Prize(true, rnd, "premium") };
				data.Add(new JsonObject { ["type"] = "card", ["category"] = "basic", ["lang"] = "no", ["item"] = Cards[rnd.Next(Cards.Length)], ["count"] = rnd.Next(3).ToString() });
				long midnight = new DateTimeOffset(Utc.Date.AddDays(1)).ToUnixTimeSeconds();
				return Reply.Json(new JsonObject { ["points"] = I(p.Get("BPoints")), ["data"] = data, ["time_now"] = Now.ToString(), ["time"] = midnight.ToString() });
			};
			Paths["/Replica/Gatcha/buyShop.php"] = r =>
			{
				var p = State.Player(r["id"]);
				double price = D(r["price"]);
				if (price <= 0 || D(p.Get("BPoints")) < price)
					return Reply.Json(Flag("error", "points"));
				p.Values["BPoints"] = N(D(p.Get("BPoints")) - price);
				return Reply.Json(new JsonObject { ["true"] = I(p.Values["BPoints"]) });
			};
		}

		Reply Mining(Request r, bool take)
		{
			var p = State.Player(r["idPlayer"]);
			if (!p.Values.ContainsKey("MiningFrom"))
				p.Values["MiningFrom"] = Now.ToString();
			double space = Space((int)D(r["Level"])), seconds = Now - D(p.Get("MiningFrom"));
			double crypto = Math.Floor(Math.Min(seconds * 0.08, space)), info = Math.Floor(Math.Min(seconds * 0.08, space / 2));
			if (!take)
				return Reply.Json(new JsonObject { ["crypto"] = N(crypto), ["info"] = N(info) });
			p.Values["MiningFrom"] = Now.ToString();
			p.Values["Crypto"] = N(D(p.Get("Crypto")) + crypto);
			p.Values["InfoEncript"] = N(D(p.Get("InfoEncript")) + info);
			return Reply.Json(new JsonObject { ["crypto"] = I(p.Values["Crypto"]), ["info"] = p.Values["InfoEncript"] });
		}

		/// <summary>The console's crypto space at a level, from Data/ControlConsole.json ("Space"), else 200.</summary>
		static double Space(int level)
		{
			try
			{
				var file = Path.Combine(AppContext.BaseDirectory, "Data", "ControlConsole.json");
				var table = JsonNode.Parse(File.ReadAllText(file));
				return D(table["Space"][Math.Clamp(level, 0, 10)]["step"].ToString());
			}
			catch (Exception)
			{
				return 200;
			}
		}

		/// <summary>One loot-box prize: an inventory item that the game stores as a prize in a cell
		/// (GatchaItem: battery, flash data, invisibility; no drone, which needs its parameters),
		/// or a cosmetic (icon, texture, decal).</summary>
		static JsonObject Prize(bool cosmetic, Random rnd, string category = null)
		{
			category ??= new[] { "basic", "basic", "midlle", "premium" }[rnd.Next(4)];
			if (!cosmetic)
			{
				var items = new[] { ("Item26", "100"), ("Item20", "100"), ("Item5", "1") };
				var (item, count) = items[rnd.Next(items.Length)];
				return new JsonObject { ["type"] = "inventory", ["category"] = category, ["lang"] = "no", ["item"] = item, ["count"] = count };
			}
			var kinds = new[] { ("icon", "icon_player"), ("texture", "enemy"), ("texture", "turret"), ("decal", "decal") };
			var (type, name) = kinds[rnd.Next(kinds.Length)];
			return new JsonObject { ["type"] = type, ["category"] = category, ["lang"] = "no", ["item"] = name, ["count"] = (1 + rnd.Next(5)).ToString() };
		}
	}
}
