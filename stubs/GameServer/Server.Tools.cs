// Stand-in of the game's PHP server (developer tools): the base viewer's look-up of a player's
// scene number.
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		partial void AddTools();

		partial void AddTools()
		{
			// The player's main scene as the viewer reads it: [ { "scene": "<n>" } ]; no player, no rows.
			Paths["/Server/ProfilePlayer/getBaseData.php"] = r =>
			{
				var p = State.Find(r["idPlayer"]);
				return Reply.Json(p == null ? new JsonArray() : new JsonArray(new JsonObject { ["scene"] = I(p.Get("Scene")) }));
			};
		}
	}
}
