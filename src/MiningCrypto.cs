/*
 * Shows and collects server-side crypto mining. Open requests getMining.php with the player id and
 * console level and fills two bars from the reply; Take waits for a connection check, then
 * requests setMining.php, whose reply is stored as the player's crypto and info totals while the
 * bars reset to zero. Both requests share the _Open coroutine, which picks its handling by URL.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Globalization;

public class MiningCrypto : MonoBehaviour {

    public static MiningCrypto instance;
    [SerializeField] Text _text;
    [SerializeField] Text _textInfo;
    float mining;
    float miningInfo;
    [SerializeField] GameObject panelMining;
    [SerializeField] GameObject imgLoad;
    [SerializeField] GameObject buttonTake;
    [SerializeField] Image imgMining;
    [SerializeField] Image infoMining;
    [SerializeField] float cryptoFromSec = 0.08f;
    [SerializeField] float infoFromSec = 0.08f;


    void Awake() {
        instance = this;
    }

    public void Open() {
        Active(true);
        panelMining.SetActive(false);
        StartCoroutine(_Open("/Replica/Mining/getMining.php?"));
    }

    IEnumerator _Open(string url) {
        WWWForm form = new WWWForm();
        form.AddField("idPlayer", PlayerSave.GetString("PlayerID", false));
        // The level is element 2 of the console's saved params, so a ControlConsole instance must
        // exist here.
        form.AddField("Level", BaseSaveSystem.BaseSaveControl.GetParam(ControlConsole.instance.gameObject.GetComponent<BaseSaveSystem.ObjBase>().id)[2].ToString());
        WWW www = new WWW(ServerData.hosts[ServerData.valueHost] + url, form);
        yield return www;
        if (www.error != null) {
            Debug.Log("There was an error get the mining crypto: " + www.error);
        } else {
            // Numbers are parsed with the invariant culture, so a decimal point reads the same
            // under every device locale.
            LitJson.JsonData dataObject = LitJson.JsonMapper.ToObject(www.text);
            if (url == "/Replica/Mining/setMining.php?") {
                EncriptValue.SetInt("Crypto", int.Parse(dataObject["crypto"].ToString(), CultureInfo.InvariantCulture));
                EncriptValue.SetDouble("InfoEncripted", double.Parse(dataObject["info"].ToString(), CultureInfo.InvariantCulture));
                SetImage(0f, 0f);
            } else {
                SetImage(float.Parse(dataObject["crypto"].ToString(), CultureInfo.InvariantCulture), float.Parse(dataObject["info"].ToString(), CultureInfo.InvariantCulture));
            }
            panelMining.SetActive(true);
            Active(true);
            UIMenu.GetCrypto();
            TranscriptInfo.instance.GetInfo(0);
        }
    }

    public void Take() {
        CheckInternet.Connect(true);
        StartCoroutine(_connect());
    }

    IEnumerator _connect() {
        // Polls each frame until CheckInternet finishes; with no connection nothing is sent and
        // the button stays as it was.
        while (CheckInternet.load) {
            yield return null;
        }
        if (!CheckInternet.connect) {
            yield break;
        }
        Active(false);
        StartCoroutine(_Open("/Replica/Mining/setMining.php?"));
        // Records mining as last set by SetImage, truncated: 12.7 becomes 12.
        Statistic.Set(Statistic.ListStat.MinedInfo, (int) mining, false);
        Analytics.CustomEvent("Take mining crypto and info", new Dictionary<string, object>());
    }

    /// <summary>
    /// Info's limit is half of spaceCrypto. With spaceCrypto 100, crypto 25 fills 0.25 and info 25
    /// fills 0.5, shown as "25 / 50". Without a ControlConsole only the stored amounts change.
    /// </summary>
    public void SetImage(float crypto, float info) {
        mining = crypto;
        miningInfo = info;
        if (ControlConsole.instance != null) {
            imgMining.fillAmount = crypto / ControlConsole.instance.spaceCrypto;
            infoMining.fillAmount = info / (ControlConsole.instance.spaceCrypto / 2f);
            _text.text = crypto.ToString() + " / " + ControlConsole.instance.spaceCrypto.ToString();
            _textInfo.text = info.ToString() + " / " + (ControlConsole.instance.spaceCrypto / 2f).ToString("F0");
        }
    }

    /// <summary>
    /// The Take button and the loading image are always shown opposite to each other.
    /// </summary>
    void Active(bool value) {
        buttonTake.SetActive(value);
        imgLoad.SetActive(!value);
    }

}
