// Stand-in of the game's PHP server (its database): what the client posted, kept in memory per
// player and per alliance, plus the server-wide settings that tests may change.
namespace GameServer
{
	public partial class State
	{
		public string Version = "1.0";
		public string NextVersion = "1.0";
		/// <summary>"false" means maintenance.</summary>
		public string ServerWorking = "true";
		public string SecretKey = Guid.NewGuid().ToString("N");
		/// <summary>The country code that geoip answers.</summary>
		public string Country = "US";

		public Dictionary<string, Player> Players = new Dictionary<string, Player>();
		public Dictionary<string, Alliance> Alliances = new Dictionary<string, Alliance>();
		/// <summary>Chat rows by table name (the alliance name), newest last.</summary>
		public Dictionary<string, List<ChatMessage>> Chats = new Dictionary<string, List<ChatMessage>>();
		/// <summary>The pinned admin message by table name.</summary>
		public Dictionary<string, string> ChatAdmin = new Dictionary<string, string>();
		/// <summary>Every request, in order; read it under lock (State) while the server runs.</summary>
		[System.Text.Json.Serialization.JsonIgnore]
		public List<Request> Received = new List<Request>();
		public List<Mail> Mails = new List<Mail>();
		public int NextPlayerId = 1000;
		public int NextAllianceId = 1;

		/// <summary>The player with this id, or null if none was created.</summary>
		public Player Find(string id) => id != null && Players.TryGetValue(id, out var p) ? p : null;

		/// <summary>The player with this id, created if missing.</summary>
		public Player Player(string id)
		{
			if (!Players.TryGetValue(id, out var p))
				Players[id] = p = new Player { Id = id };
			return p;
		}

		/// <summary>Keeps the state in a file, so that separate runs of the start program share one
		/// server (a player's base stays there for the next run, or for another player's raid).</summary>
		public void Save(string file) => File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(this, FileFormat));

		public static State Load(string file) => File.Exists(file) ? System.Text.Json.JsonSerializer.Deserialize<State>(File.ReadAllText(file), FileFormat) : new State();

		static System.Text.Json.JsonSerializerOptions FileFormat = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };

		public Alliance AllianceOf(Player p) => p != null && p.AllianceId != "" && Alliances.TryGetValue(p.AllianceId, out var a) ? a : null;
	}

	public partial class Player
	{
		public string Id;
		/// <summary>Profile columns by the names the client sends to setValue.php (Gold, Crypto, Name,
		/// Icon, Level, Info, InfoEncript, ...); a missing one reads as its default.</summary>
		public Dictionary<string, string> Values = new Dictionary<string, string>();
		/// <summary>"false", "true" (banned) or "time" (banned until TimeBan).</summary>
		public string Ban = "false";
		public string TimeBan = "";
		/// <summary>getStart "status": "true" with a device_id other than the client's means online elsewhere.</summary>
		public string Online = "false";
		public string device_id = "";
		/// <summary>"true" means the base is under attack now.</summary>
		public string CurrentAttack = "false";
		public string AllianceId = "";
		/// <summary>The base save blob (setBaseNew.php) and the player save (setSave.php).</summary>
		public byte[] Base;
		public byte[] Save;
		public string SaveTime = "";
		/// <summary>Raids on this player's base: id, name, name_alliance, info, crypto, status, attack.</summary>
		public List<Dictionary<string, string>> Attacks = new List<Dictionary<string, string>>();
		/// <summary>Ids of the alliances that invited this player.</summary>
		public List<string> Invites = new List<string>();
		public long LastSeen;

		public string Get(string column, string fallback = "0") => Values.TryGetValue(column, out var v) ? v : fallback;
	}

	public class Alliance
	{
		public string Id, Name, IdCreator, Description = " ", Icon = "0", Location = "ALL", Type = "open";
		public string MinInfo = "0", MinLevel = "0", AllWin = "0", League = "0", FinishLeague = "0";
		public List<string> Members = new List<string>();
		/// <summary>Players asking to join a closed alliance.</summary>
		public List<string> Requests = new List<string>();
		/// <summary>Bank entries by member id (and "other").</summary>
		public Dictionary<string, BankEntry> Bank = new Dictionary<string, BankEntry>();
	}

	public class BankEntry
	{
		public string Name = "";
		public double ScoreTake;
		public int NumAdd, NumTake;
		public List<BankItem> Items = new List<BankItem>();
	}

	public class BankItem
	{
		public string IdItem;
		public int Number;
		public double Score;
	}

	public class ChatMessage
	{
		public string Time, Message, IdPlayer, Name;
	}

	public class Mail
	{
		public string From, Theme, Message;
	}
}
