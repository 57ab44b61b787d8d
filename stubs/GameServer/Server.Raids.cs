// Stand-in of the game's PHP server (raids: the enemy list, the result of a raid, revenge).
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		void AddRaids()
		{
			// idPlayer is the raided base, Enemy the raider; Info and Crypto are what was taken.
			Paths["/Replica/Attack/setAfterHacking_new.php"] = r =>
			{
				if (!Signed(r, "Info"))
					return Reply.Text("bad_hash");
				var raider = State.Player(r["Enemy"]);
				raider.Values["Crypto"] = I(r["MyCrypto"]);
				raider.Values["InfoEncript"] = N(D(r["InfoEncript"]));
				raider.Values["Shadow"] = N(D(raider.Get("Shadow")) + D(r["MyShadow"]) + D(r["VipShadow"]));
				var target = State.Find(r["idPlayer"]);
				if (target == null)
					return Reply.Text("true");
				double info = Math.Min(D(r["Info"]), D(target.Get("Info"))), crypto = Math.Min(D(r["Crypto"]), D(target.Get("Crypto")));
				target.Values["Info"] = N(D(target.Get("Info")) - info);
				target.Values["Crypto"] = N(D(target.Get("Crypto")) - crypto);
				if (info > 0)
					target.Values["InfoStole"] = "1";
				target.Values["ViewAttack"] = "1";
				target.CurrentAttack = "false";
				target.Attacks.Add(new Dictionary<string, string>
				{
					["id"] = raider.Id, ["name"] = raider.Get("Name", ""), ["name_alliance"] = State.AllianceOf(raider)?.Name ?? "",
					["info"] = N(info), ["crypto"] = N(crypto), ["status"] = r["See"], ["attack"] = "0",
				});
				return Reply.Text("true");
			};
			// One rival's record, as the enemy list has it (revenge opens the raider's base).
			Paths["/Replica/Saves/getBaseData.php"] = r =>
			{
				var p = State.Find(r["idPlayer"]);
				return Reply.Json(p?.Base == null ? new JsonArray() : new JsonArray(Record(p)));
			};
			Paths["/Replica/Attack/setTakeRevenge.php"] = r =>
			{
				var p = State.Find(r["id"]);
				foreach (var a in p?.Attacks ?? new List<Dictionary<string, string>>())
					if (a["id"] == r["idEnemy"])
						a["attack"] = "1";
				return Reply.Text("true");
			};
		}

		/// <summary>The enemy records offered to a player: every other player who has a base, is not
		/// under attack and whose shield timer is not running.</summary>
		JsonArray Enemies(string id)
		{
			var list = new JsonArray();
			long now = Now;
			foreach (var p in State.Players.Values.Where(x => x.Id != id && x.Base != null && x.CurrentAttack != "true"
				&& !(x.Timers.TryGetValue("Shield", out long end) && end > now)))
				list.Add(Record(p));
			return list;
		}

		/// <summary>A rival's record; about_base holds the counts of guards and defences that the
		/// base's last upload gave (ControlGame.AboutBase).</summary>
		JsonObject Record(Player p)
		{
			var a = State.AllianceOf(p);
			var rooms = new JsonArray();
			for (int i = 0; i < 10; i++)
				rooms.Add(p.Get("Room_" + i) == "1" ? "1" : "0");
			var about = new JsonArray();
			foreach (var n in p.Get("AboutBase", "").Split(',', StringSplitOptions.RemoveEmptyEntries))
				about.Add(n);
			return new JsonObject
			{
				["id_player"] = p.Id, ["name"] = p.Get("Name", ""), ["name_alliance"] = a?.Name ?? "", ["level"] = I(p.Get("Level")),
				["id_alliance"] = a?.Id ?? "-1", ["icon_alliance"] = a?.Icon ?? "0", ["scene"] = I(p.Get("Scene")),
				["energy"] = I(p.Get("Energy", "3")), ["icon"] = I(p.Get("Icon")), ["crypto"] = I(p.Get("Crypto")),
				["info"] = D(p.Get("Info")) > 0 ? I(p.Get("Info")) : "-1", ["data_room"] = rooms, ["about_base"] = about,
			};
		}
	}
}
