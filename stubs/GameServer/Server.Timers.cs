// Stand-in of the game's PHP server (server timers): each player's countdowns by type (room
// opening, card learning, upgrade, base shield, ad slot, VIP), kept as end times in UTC seconds
// since 1970 and answered with the server's clock.
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class State
	{
		/// <summary>Seconds the server's clock runs ahead of the wall clock: a test moves it on
		/// to let time pass on the server.</summary>
		public long Clock;
	}

	public partial class Player
	{
		/// <summary>Timer ends by type name; a VIP award adds to "Vip".</summary>
		public Dictionary<string, long> Timers = new Dictionary<string, long>();
	}

	public partial class Server
	{
		partial void AddTimers()
		{
			// minutes from now; with current != 0 the timer is running and the minutes are added to
			// what is left. A timer set on another player (own = 0) never shortens theirs.
			Paths["/Replica/Timer/setTimer.php"] = r =>
			{
				long now = Now;
				if (!Signed(r, "minutes") || r["idPlayer"] == "")
					return Reply.Json(new JsonObject { ["false"] = "bad_hash", ["utc_now"] = now.ToString() });
				var p = State.Player(r["idPlayer"]);
				string type = r["type"] == "VipAward" ? "Vip" : r["type"];
				p.Timers.TryGetValue(type, out long end);
				long add = (long)(D(r["minutes"]) * 60);
				end = r["own"] == "0" ? Math.Max(end, now + add) : (D(r["current"]) != 0 ? Math.Max(end, now) : now) + add;
				p.Timers[type] = end;
				return Reply.Json(new JsonObject { ["type"] = type, ["time"] = end.ToString(), ["utc_now"] = now.ToString() });
			};
			Paths["/Replica/Timer/getAll.php"] = r =>
			{
				var o = new JsonObject { ["utc_now"] = Now.ToString() };
				foreach (var t in State.Find(r["idPlayer"])?.Timers ?? new Dictionary<string, long>())
					o[t.Key] = t.Value.ToString();
				return Reply.Json(o);
			};
		}
	}
}
