/*
 * Loads other players' base summaries and saves from the server and posts the result of an attack.
 * LoadData passes a parsed summary to FindEnemy and opens its panel. GetBase downloads raw save
 * bytes into cloudData and hands them to BaseSaveSystem.BaseSaveControl.Load. SetAfter reports the
 * attack outcome, then returns to the main menu or, on failure, lets a ping check choose the next
 * step. Every static entry point starts a coroutine on instance, which Awake must have set.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class ProfileBase : MonoBehaviour
{
    public static ProfileBase instance;

    public static string idEnemy = string.Empty;
    public static string idTestBase = string.Empty;
    public static string idWatchBase = string.Empty;
	/// <summary>
	/// Raw bytes of the last base downloaded by LoadSave, kept after loading.
	/// </summary>
	public static byte[] cloudData;

	public static int info;
	public static int crypto;

    string saveError;

	/// <summary>
	/// True from the start of LoadSave until the downloaded save has been passed to Load. It stays
	/// true while retries continue.
	/// </summary>
	public bool loadDefault;

    void Awake ()
    {
        instance = this;
    }

    /// <summary>
    /// Clears the test and watch ids but leaves idEnemy as it is.
    /// </summary>
    public static void SetDefault ()
    {
        idTestBase = string.Empty;
        idWatchBase = string.Empty;
    }

    public static void LoadData(string id)
    {
        instance.StartCoroutine(instance._LoadData (id));
    }

    public IEnumerator _LoadData (string _id)
    {
        WWWForm form = new WWWForm();
        form.AddField("idPlayer", _id);

        WWW hs_blob = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Saves/getBaseData.php?", form);
        yield return hs_blob;

        if (hs_blob.error != null)
        {
            Debug.Log("There was an error getting the base data: " + hs_blob.error);
            yield break;
        }

        // The parsed summary is handed over before the panel opens, so FindEnemy has its data when
        // the panel shows.
        FindEnemy.instance.SetData(LitJson.JsonMapper.ToObject(hs_blob.text));
        FindEnemy.instance.OpenPanel();
    }

    public static void GetBase(string id)
    {
        instance.StartCoroutine(instance.LoadSave(id));
    }

    public IEnumerator LoadSave (string _id)
    {
		loadDefault = true;
        WWWForm form = new WWWForm();
        form.AddField("idPlayer", _id);
        form.AddField("attack", "1");

        WWW hs_blob = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Saves/getBaseNew.php?", form);
        yield return hs_blob;

        // On a network error it waits two seconds and starts a new LoadSave with the same id,
        // repeating until a request succeeds.
        if (hs_blob.error != null)
        {
            Debug.Log("There was an error getting the blob base save: " + hs_blob.error);
            yield return new WaitForSeconds(2);
            StartCoroutine(LoadSave (_id));
            yield break;
        }

        cloudData = hs_blob.bytes;

        BaseSaveSystem.BaseSaveControl.Load(cloudData);
		loadDefault = false;
		print("Default base loaded");
		hs_blob.Dispose();
    }

    /// <summary>
    /// Integer arguments become strings here, while infoVip, shadowVip and numrestart stay objects
    /// and are converted with ToString in the coroutine.
    /// </summary>
    public static void SetAfter (string id, int info, int crypto, int see, string cryptoMy, int myShadow, string infoEncript, object infoVip, object shadowVip, object numrestart)
    {
        instance.StartCoroutine(instance._SetAfter(id, info.ToString(), crypto.ToString(), see.ToString(), cryptoMy, myShadow.ToString(), infoEncript, infoVip, shadowVip, numrestart));
    }

    public IEnumerator _SetAfter(string id, string info, string crypto, string see, string cryptoMy, string myShadow, string infoEncript, object infoVip, object shadowVip, object numrestart)
    {
		print("Start set after game");
        WWWForm form = new WWWForm();
        form.AddField("idPlayer", id);
        form.AddField("Info", info);
        form.AddField("Crypto", crypto);
        form.AddField("See", see);
        form.AddField("Enemy", PlayerSave.GetString ("PlayerID"));

        form.AddField("MyCrypto", cryptoMy);
        form.AddField("MyShadow", myShadow);
        form.AddField("InfoEncript", infoEncript);
        form.AddField("VipInfo", infoVip.ToString());
        form.AddField("VipShadow", shadowVip.ToString ());
        form.AddField("Restart", numrestart.ToString ());

        // Only the Info value joined with the secret key is hashed.
        form.AddField("Hash", Hash.Md5Sum(info + ServerData.secretKey));

        WWW hs_post = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Attack/setAfterHacking_new.php?", form);
        yield return hs_post;

        // On failure the next step is left to CheckPing_SetAfter through ServerData.CheckPing; on
        // success the main menu opens.
        if (hs_post.error != null)
        {
            Debug.Log("There was an error posting the after hacking: " + hs_post.error);
            ServerData.CheckPing (CheckPing_SetAfter);
        }
        else
        {
            Debug.Log("After hacking record: " + hs_post.text);
            LevelMenu.instance.MainMenu ();
        }
    }

    /// <summary>
    /// Reads ServerData.error after the ping. If it is set, the ErrorPurchase message is shown and
    /// the loading panel closes; otherwise LevelMenu.Next continues.
    /// </summary>
    void CheckPing_SetAfter ()
    {
        if (ServerData.error)
        {
            PanelOk.Open (LocalizationManager.GetWord ("ErrorPurchase"));
            LevelUI.instance.panelLoadAnswer.GetComponent<AnimationMenu> ().Close ();
        }
        else
            LevelMenu.instance.Next ();
    }
}
