// Stand-in for the Google Play Games plugin, written for this project: Activate makes the Play
// Games user (one per run, as the plugin's instance) the Social API's local user. That user signs
// in as the account that the setting GAME_ACCOUNT names (the start program's --account), its id
// and user name being the account's name; without the setting it never signs in (authenticated
// stays false, Authenticate answers false on the next frame, id and userName are empty), so the
// game's own no-sign-in path runs. No key is made and no check passed.
using System;
using StandIn;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesLocalUser user;
		public static void Activate() { Social.localUser = user ?? (user = new PlayGamesLocalUser()); }
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		string account = "";
		public string id { get { return account; } }
		public string userName { get { return account; } }
		public bool authenticated { get { return account != ""; } }
		public void Authenticate(Action<bool> callback)
		{
			Engine.Post(() =>
			{
				account = Environment.GetEnvironmentVariable("GAME_ACCOUNT") ?? "";
				callback?.Invoke(authenticated);
			});
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	// The game imports this namespace and uses nothing from it.
	internal static class BasicApiMarker { }
}
