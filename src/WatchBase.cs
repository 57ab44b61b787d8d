/*
 * Keeps a single persistent watch object registered in ControlGame.watch; Close plays the button
 * sound, resets ProfileBase and loads the player's saved scene in menu mode.
 */
using UnityEngine;

public class WatchBase : MonoBehaviour
{
    public static WatchBase instance;

    private void Awake()
    {
        if (ControlGame.watch == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            ControlGame.watch = gameObject;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Close()
    {
        AudioManager.Play("Button");
        ProfileBase.SetDefault();
        // Scene name is Scene_ plus the saved index, e.g. 3 gives Scene_3.
        MainMenu.instance.StartScene("Scene_" + PlayerSave.GetInt("SceneGamePlayer"), ControlGame.TypeGame.Menu);
    }
}
