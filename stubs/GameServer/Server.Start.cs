// Stand-in of the game's PHP server (start-up, registration, saves, static tables, asset bundles,
// support mail).
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		void AddStart()
		{
			Paths["/"] = r => r.Path == "/" ? Reply.Text("OK") : Reply.NotFound();
			Paths["/master/hosts.json"] = r => Reply.Json(new JsonObject { ["eu"] = Url, ["leaderboard"] = Url });
			Paths["/src/geoip/index.php"] = r => Reply.Text(State.Country);
			Paths["/Replica/Registration/getId.php"] = r =>
			{
				while (State.Find(State.NextPlayerId.ToString()) != null)
					State.NextPlayerId++;
				return Reply.Json(new JsonObject { ["check"] = (State.NextPlayerId++).ToString() });
			};
			Paths["/Replica/Registration/setCreatePlayer.php"] = r =>
			{
				if (r["idPlayer"] == "")
					return Reply.Json(Flag("false", "idPlayer"));
				var p = State.Player(r["idPlayer"]);
				p.Values["Country"] = r["CountryCode"];
				foreach (var f in new[] { "Device", "LangDevice", "Name", "Age", "InfoEncript", "Scene", "idPlatform" })
					p.Values[f] = r[f];
				p.Values["Crypto"] = I(r["Crypto"]);
				p.Values["MiningFrom"] = Now.ToString();
				p.LastSeen = Now;
				return Reply.Json(new JsonObject { ["check"] = "true" });
			};
			Paths["/Replica/getStart.php"] = r =>
			{
				var p = State.Find(r["id"]) ?? new Player { Id = r["id"] };
				p.LastSeen = Now;
				return Reply.Json(new JsonObject
				{
					["secret_key"] = State.SecretKey,
					["Country"] = p.Get("Country", "") != "" ? p.Get("Country") : State.Country,
					["Ban"] = p.Ban,
					["TimeBan"] = p.TimeBan,
					["Version"] = State.Version,
					["NextVersion"] = State.NextVersion,
					["Server"] = State.ServerWorking,
					["status"] = p.Online,
					["device_id"] = p.device_id,
					["CurrentAttack"] = p.CurrentAttack,
				});
			};
			Paths["/Replica/ServerTime/getUTC.php"] = r => Reply.Json(new JsonObject { ["date"] = Now.ToString() });

			// Saves: the base blob and the player save, each a base64 form field kept as raw bytes.
			Paths["/Replica/Saves/setBaseNew.php"] = r =>
			{
				var data = Blob(r["data"]);
				if (r["idPlayer"] == "" || data == null)
					return Reply.Text("false");
				State.Player(r["idPlayer"]).Base = data;
				State.Player(r["idPlayer"]).Values["AboutBase"] = r["AboutBase"];
				return Reply.Text("true");
			};
			Paths["/Replica/Saves/getBaseNew.php"] = r => Reply.Bytes(State.Find(r["idPlayer"])?.Base);
			Paths["/Replica/Saves/setSave.php"] = r =>
			{
				var data = Blob(r["data"]);
				if (r["idPlayer"] == "" || data == null)
					return Reply.Text("false");
				var p = State.Player(r["idPlayer"]);
				p.Save = data;
				p.SaveTime = r["time"];
				if (r["idPlatform"] != "")
					p.Values["idPlatform"] = r["idPlatform"];
				return Reply.Text("true");
			};
			Paths["/Replica/Saves/getSave.php"] = r => Reply.Bytes(State.Find(r["id"])?.Save);
			Paths["/Replica/Saves/getDataRestoreSave.php"] = r =>
			{
				var p = r["idPlatform"] == "" ? null : State.Players.Values.FirstOrDefault(x => x.Get("idPlatform", "") == r["idPlatform"]);
				return Reply.Json(new JsonObject { ["check"] = p == null ? "false" : p.Id, ["time"] = p == null ? "" : p.SaveTime });
			};

			// Balance tables, written beside the server into Data/.
			Paths["/common/Json/"] = r =>
			{
				var file = Path.Combine(AppContext.BaseDirectory, "Data", Path.GetFileName(r.Path));
				return File.Exists(file) ? new Reply { Type = "application/json; charset=utf-8", Body = File.ReadAllBytes(file) } : Reply.NotFound();
			};
			// Asset bundles: every asked name is at version 1, and each bundle is a blank payload (the art is missing).
			Paths["/AssetBundle/checkDownload.php"] = r =>
			{
				var o = new JsonObject();
				foreach (var name in r["names"].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
					o[name] = "1";
				return Reply.Json(o);
			};
			// Bundles hold no art: a bundle is blank, unless a data file of that name (a JSON
			// object of data assets, such as weapon stats tables) is kept in Data/AssetBundle/.
			Paths["/AssetBundle/"] = r =>
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Data", "AssetBundle", Path.GetFileName(r.Path));
				return Reply.Bytes(File.Exists(file) ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes("BLANK"));
			};

			Paths["/Replica/ProfilePlayer/setMailSupport.php"] = r =>
			{
				State.Mails.Add(new Mail { From = r["from"], Theme = r["theme"], Message = r["message"] });
				return Reply.Text("true");
			};
		}

		static byte[] Blob(string base64)
		{
			try { return Convert.FromBase64String(base64); }
			catch (FormatException) { return null; }
		}
	}
}
