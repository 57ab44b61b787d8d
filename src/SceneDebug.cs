/*
 * Debug loader that fetches the base data for the player id typed into the input field, then opens
 * that base in watch mode through the "load" scene.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneDebug : MonoBehaviour
{
    public static SceneDebug instance;
    [SerializeField]
    InputField input;
    public string host;
    public static string hostMain;

    private void Awake()
    {
        instance = this;
    }

    public void Go()
    {
        StartCoroutine(_Start(input.text));
    }

    IEnumerator _Start(string id)
    {
        if (id == string.Empty)
        {
            Debug.Log("Dont id!!!");
            yield break;
        }

        // Replaces the first entry of ServerData.hosts before the request is made.
        ServerData.hosts[0] = "eu1.game-server.example";

        WWWForm form = new WWWForm();
        form.AddField("idPlayer", id);

        WWW get_id = new WWW(host + "/Server/ProfilePlayer/getBaseData.php?", form);

        yield return get_id;

        // An error is only logged; the response text is still parsed below.
        if (get_id.error != null)
        {
            Debug.Log("There was an error getting the base debug: " + get_id.error);
        }

        Debug.Log(get_id.text);

		LoadGame.debug = true;
        ProfileBase.idWatchBase = id;
        GameControllInLevel.numRestart = 0;
        ControlGame._typeGame = ControlGame.TypeGame.WatchBase;
		// The scene name is "Scene_" plus the scene field of the first element in the JSON reply.
		LoadScene.nameLoad = "Scene_"+JsonMapper.ToObject(get_id.text)[0]["scene"].ToString();
		SceneManager.LoadSceneAsync("load");
    }
}
