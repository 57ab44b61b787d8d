/*
 * Shows the player's current and next rank and lets them request a promotion. Open shows a loader
 * and asks ProfilePlayer for rank data. Get fills the panel from that JSON, Set requests the
 * promotion after an internet check, and FinishRang reports the result. SetLoad swaps between the
 * loader and the data view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using NetworkAsync.Profile;

public class RangController : MonoBehaviour
{
    public static RangController instance;

    [SerializeField] GameObject panel;
    [SerializeField] GameObject imgLoad;
    [SerializeField] GameObject panelData;
    [SerializeField] Image imgCurrent;
    [SerializeField] Image imgNext;
    [SerializeField] Text textCurrent;
    [SerializeField] Text textNext;
    [SerializeField] Text textInfo;
    [SerializeField] Text textNeedInfo;
    [SerializeField] Button buttonSet;

    void Awake()
    {
        instance = this;
    }

    public void Open()
    {
        panel.SetActive(true);
        SetLoad(true);

        ProfilePlayer.GetRang(PlayerSave.GetString("PlayerID", false));
    }

    public void Get(JsonData jd)
    {
        textCurrent.text = jd["rang"].ToString();
        imgCurrent.sprite = RangPlayer(jd["rang"].ToString());

        // The next rank is the current rank plus one. Icons are only looked up up to 18, so at
        // rank 18 the text reads 19 while the current icon is reused.
        textNext.text = (int.Parse(jd["rang"].ToString()) + 1).ToString();
        if (int.Parse(jd["rang"].ToString()) + 1 <= 18)
        {
            imgNext.sprite = RangPlayer(textNext.text);
        }
        else
        {
            imgNext.sprite = RangPlayer(jd["rang"].ToString());
        }

        textInfo.text = jd["sum_info"].ToString();

        textNeedInfo.text = jd["need_info"].ToString();

        // Promotion is enabled once sum_info reaches need_info, e.g. 120 against 100.
        buttonSet.interactable = (int.Parse(jd["sum_info"].ToString()) >= int.Parse(jd["need_info"].ToString()));

        SetLoad(false);
    }

    public void Set()
    {
        CheckInternet.Connect(true);
        StartCoroutine(_connect());
    }

    IEnumerator _connect()
    {
        while (CheckInternet.load)
        {
            yield return null;
        }

        if (!CheckInternet.connect)
        {
            yield break;
        }

        SetLoad(true);

        ProfilePlayer.SetRang(PlayerSave.GetString("PlayerID", false));
    }

    public void FinishRang(JsonData jd)
    {
        SetLoad(false);

        // Error keys are checked in order; each one shows its message and returns, leaving the
        // panel open.
        if (JsonToValue.Key(jd, "bad_key"))
        {
            PanelOk.Open(LocalizationManager.GetWord("AllianceUI_Create_Error"));
            return;
        }
        if (JsonToValue.Key(jd, "max_rang"))
        {
            PanelOk.Open(LocalizationManager.GetWord("MaxRang"));
            return;
        }
        if (JsonToValue.Key(jd, "no_info"))
        {
            PanelOk.Open(LocalizationManager.GetWord("NotEnoughtInfo"));
            return;
        }

        PanelOk.Open(LocalizationManager.GetWord("NextRang"));

        // On success the panel closes and all profile data is reloaded to pick up the new rank.
        panel.GetComponent<AnimationMenu>().Close();

        ProfilePlayer.GetAllData();
    }

    /// <summary>
    /// Toggles between the loader and the data view, so exactly one of them is visible.
    /// </summary>
    void SetLoad(bool value)
    {
        imgLoad.SetActive(value);
        panelData.SetActive(!value);
    }

    /// <summary>
    /// Loads the sprite named by the rank number from the icon_rang entry of
    /// RuntimeResources.assets.
    /// </summary>
    public static Sprite RangPlayer(string num)
    {
        return RuntimeResources.assets["icon_rang"].LoadAsset<Sprite>(num);
    }
}
