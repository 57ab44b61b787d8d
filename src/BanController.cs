/*
 * Counts ban attempts per type in the player save and, once a count reaches a threshold, reports
 * the ban to the server and sends the game back through the loading scene. Set always logs its
 * caller, but only the Shop type is counted; every other type returns after the log line.
 * RemoveBan resets the counter of every type and clears the profile's Ban field.
 */
using NetworkAsync.Profile;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BanController : MonoBehaviour
{
    public enum Type { Shop, Editor, StartGameEditor, Player_high, Player_shadow }
    /// <summary>
    /// Применение бана.
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="attempt"></param>
    public static void Set (Type _type, int attempt = 4)
    {
        // Frame 1 is the method that called Set, so the log names the caller, its file and its
        // line.
        System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
        System.Diagnostics.StackFrame stackFrame = stackTrace.GetFrame(1);
        string methodName = stackFrame.GetMethod().Name;
        string fileName = stackFrame.GetFileName();
        int line = stackFrame.GetFileLineNumber();
        Debug.Log("BAN: " + methodName + "()\n" + fileName + ":" + line);

        // Only Shop is counted. The other four types stop here after logging.
        if (_type != Type.Shop)
        {
            return;
        }

        // In the editor the counter is zeroed before it is incremented, so it reads 1 after this
        // call and reaches the threshold only when attempt is 1 or less.
        if (Application.isEditor)
        {
            PlayerSave.SetInt("TypeBane" + _type, 0, false);
        }

        // The key is "TypeBane" plus the enum name, for example "TypeBaneShop". Save(true) is
        // called straight after the increment.
        PlayerSave.SetInt("TypeBane" + _type, PlayerSave.GetInt("TypeBane" + _type, false) + 1, false);
        PlayerSave.Save(true);

        Debug.Log("Set ban: " + PlayerSave.GetInt("TypeBane" + _type, false) + ", Type: " + _type);

        // With the default attempt of 4, a counter that starts at 0 triggers on the fourth counted
        // call.
        if (PlayerSave.GetInt("TypeBane" + _type, false) >= attempt)
        {
            Debug.Log("BAN!!!");
            WWWForm form = new WWWForm ();
            form.AddField ("idPlayer", PlayerSave.GetString ("PlayerID", false));
            form.AddField ("Type", _type.ToString ());
            WWW w = new WWW (ServerData.hosts[ServerData.valueHost] + "/Replica/ProfilePlayer/setBan.php?", form);

            // The game type is reset to Menu and the load scene is given "Scene_" plus the saved
            // scene number before the "load" scene opens.
            ControlGame._typeGame = ControlGame.TypeGame.Menu;
            LoadScene.nameLoad = "Scene_" + PlayerSave.GetInt ("SceneGamePlayer", false);
            SceneManager.LoadSceneAsync ("load");
        }
    }

    /// <summary>
    /// Снять бан.
    /// Этот метод необходимо использовать после открытия премиум покупки.
    /// </summary>
    /// <param name="value"></param>
    public static void RemoveBan (int value)
    {
        // A value of 0 leaves every counter and the profile unchanged.
        if (value != 0)
        {
            // Casting each index with Enum.ToObject works because the five Type values run from 0
            // to 4 without gaps.
            for (int i = 0; i < Enum.GetNames(typeof(BanController.Type)).Length; i++)
                PlayerSave.SetInt("TypeBane" + (BanController.Type)Enum.ToObject(typeof(BanController.Type), i), 0, false);

            PlayerSave.Save(true);
            ProfilePlayer.Set("Ban", "0", string.Empty);
        }
    }
}
