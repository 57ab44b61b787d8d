// Stand-in for the Google Play Games plugin, written for this project: Activate makes the Play
// Games user the Social API's local user, and that user never signs in (authenticated stays
// false, Authenticate answers false on the next frame, id and userName are empty), so the game's
// own no-sign-in path runs.
using System;
using StandIn;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static void Activate() { Social.localUser = new PlayGamesLocalUser(); }
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		public string id { get { return ""; } }
		public string userName { get { return ""; } }
		public bool authenticated { get { return false; } }
		public void Authenticate(Action<bool> callback) { Engine.Post(() => callback?.Invoke(false)); }
	}
}

namespace GooglePlayGames.BasicApi
{
	// The game imports this namespace and uses nothing from it.
	internal static class BasicApiMarker { }
}
