/*
 * Sets up Google Play Games as the active social platform and signs the user in once, exposing the
 * result through static flags.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GPGModule : MonoBehaviour
{
    public static bool waitLogin;
    public static bool login;
    public static bool onceLogin = true;

    public static void SetAchivement(string id, int steps)
    {
    }

    public static void Show()
    {
    }

    public static void Activate()
    {
        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// onceLogin limits sign-in to the first call; waitLogin is raised first and lowered by the
    /// callback, which also stores the result in login.
    /// </summary>
    public static void Auth()
    {
        if (onceLogin)
        {
            waitLogin = true;
            if(!Social.localUser.authenticated)
                Social.localUser.Authenticate(success =>
                {
                    Debug.Log("Sign in google play: " + success);
                    login = success;
                    waitLogin = false;
                });
            onceLogin = false;
        }
    }

    public static string GetId()
    {
        string id = string.Empty;
        // The cast assumes Activate has made Play Games the active Social platform.
        id = ((PlayGamesLocalUser)Social.localUser).id;
        return id;
    }
    
    public static string GetName()
    {
        string id = string.Empty;
        id = ((PlayGamesLocalUser)Social.localUser).userName;
        return id;
    }
}
