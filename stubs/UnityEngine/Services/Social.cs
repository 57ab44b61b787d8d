// Stand-in of Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the default
// local user never signs in; Authenticate answers false on the next frame. The Google Play Games
// stand-in sets Social.localUser to its own user (signed in as the account of the setting
// GAME_ACCOUNT, if any) when the game activates it.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		string userName { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	/// <summary>The default platform's local user, never signed in.</summary>
	public class LocalUser : ILocalUser
	{
		public string id { get { return "0"; } }
		public string userName { get { return "Uninitialised"; } }
		public bool authenticated { get { return false; } }
		public void Authenticate(Action<bool> callback) { StandIn.Engine.Post(() => callback(false)); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static SocialPlatforms.ILocalUser localUser { get; set; } = new SocialPlatforms.Impl.LocalUser();
	}
}
