/*
 * Displays one quest slot and turns the player's actions on it into progress and rewards.
 * Quest.Open calls Set with the quest's type, target, progress and award. Set then picks one of
 * four layouts: progress bar, subscribe button, mail and code entry, or a sex dropdown; each
 * layout is replaced by the take button once progress reaches the target. Every action raises or
 * resets progress through Quest's static Set or Reset, saves, and reopens the list so the panels
 * are rebuilt. Take pays the reward after an internet check and then has Quest clear the slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using NetworkAsync.Profile;
using UnityEngine.Analytics;
using System;

public class QuestPanel : MonoBehaviour
{
    [SerializeField] Text label;
    [SerializeField] Text progressText;
    [SerializeField] Text crypto;
    [SerializeField] Text gold;
    [SerializeField] Text takeText;
    [SerializeField] Text textSubscribe;
    [SerializeField] Image imgProgress;
    [SerializeField] GameObject[] imgAward;
    [SerializeField] GameObject panelProgress;
    [SerializeField] GameObject panelTakeAward;
    [SerializeField] GameObject panelSubscribe;
    [SerializeField] GameObject panelMail;
    [SerializeField] GameObject panel;
    [SerializeField] GameObject panelSex;
    /// <summary>
    /// Stored by Set so that Take, Subscribe and the other handlers act on this slot's quest.
    /// </summary>
    int typeAward;
    int award;
    int typeQuest;

    [SerializeField] InputField inputMail;
    [SerializeField] InputField inputCode;
    [SerializeField] Dropdown dropdown;

    /// <summary>
    /// Indexed directly by the quest type value, so its order must follow TypeQuest.Type. Entry 0
    /// lines up with EnterMail and is empty, and entries 1 to 4 line up with the four subscribe
    /// types.
    /// </summary>
    string[] url = {string.Empty,
                    "https://www.facebook.com/groups/examplestudio/",
                    "https://vk.com/examplestudio",
                    "https://twitter.com/examplestudio",
                    "https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID"};

    public void Set(int _type, int targetProgress, int progress, int typeAward, int award)
    {
        label.text = LocalizationManager.GetWord("Quest_" + _type);
        takeText.text = LocalizationManager.GetWord("Take");
        textSubscribe.text = LocalizationManager.GetWord("Subscribe");
        // Complete means progress at or above the target, the same test Quest.Start uses for the
        // badge.
        bool completeProgress = progress >= targetProgress;


        panelSex.SetActive(false);

        // The nested checks choose the plain layout for every type except the mail type and the
        // four subscribe types. SetSex also passes through here first and is overridden further
        // down.
        if (_type != (int)TypeQuest.Type.EnterMail)
        {
            if (_type != (int)TypeQuest.Type.SubscribeFacebook)
            {
                if (_type != (int)TypeQuest.Type.SubscribeTwitter)
                {
                    if (_type != (int)TypeQuest.Type.SubscribeYoutube)
                    {
                        if (_type != (int)TypeQuest.Type.SubscrideVk)
                        {
                            panel.SetActive(true);
                            panelMail.SetActive(false);
                            panelSubscribe.SetActive(false);
                            panelProgress.SetActive(!completeProgress);
                            panelTakeAward.SetActive(completeProgress);
                        }
                    }
                }
            }
        }

        if (_type == (int)TypeQuest.Type.EnterMail)
        {
            panel.SetActive(false);
            panelMail.SetActive(true);
            panelTakeAward.SetActive(completeProgress);

            // The mail quest runs in steps driven by its progress. At 0 the mail field shows, at 1
            // the code field shows, and once the target is reached only the take button remains.
            inputMail.gameObject.SetActive(!completeProgress && progress == 0);
            inputCode.gameObject.SetActive(!completeProgress && progress == 1);

            inputMail.placeholder.GetComponent<Text>().text = LocalizationManager.GetWord("EnterMail");
            inputCode.placeholder.GetComponent<Text>().text = LocalizationManager.GetWord("EnterCode");
        }

        if (_type == (int)TypeQuest.Type.SubscribeFacebook)
        {
            panel.SetActive(true);
            panelMail.SetActive(false);
            panelSubscribe.SetActive(!completeProgress);
            panelTakeAward.SetActive(completeProgress);
        }

        if (_type == (int)TypeQuest.Type.SubscribeYoutube)
        {
            panel.SetActive(true);
            panelMail.SetActive(false);
            panelSubscribe.SetActive(!completeProgress);
            panelTakeAward.SetActive(completeProgress);
        }

        if (_type == (int)TypeQuest.Type.SubscribeTwitter)
        {
            panel.SetActive(true);
            panelMail.SetActive(false);
            panelSubscribe.SetActive(!completeProgress);
            panelTakeAward.SetActive(completeProgress);
        }

        if (_type == (int)TypeQuest.Type.SubscrideVk)
        {
            panel.SetActive(true);
            panelMail.SetActive(false);
            panelSubscribe.SetActive(!completeProgress);
            panelTakeAward.SetActive(completeProgress);
        }

        if (_type == (int)TypeQuest.Type.SetSex)
        {
            panel.SetActive(false);
            panelMail.SetActive(false);
            panelSex.SetActive(!completeProgress);
            panelTakeAward.SetActive(completeProgress);

            dropdown.captionText.text = LocalizationManager.GetWord("SelectSex");
            dropdown.options[0].text = LocalizationManager.GetWord("SelectSex");
            dropdown.options[1].text = LocalizationManager.GetWord("SelectSex_0");
            dropdown.options[2].text = LocalizationManager.GetWord("SelectSex_1");
        }

        // Fill is the completed fraction, e.g. progress 2 of target 5 gives 0.4.
        imgProgress.fillAmount = (float)progress / targetProgress;
        progressText.text = progress.ToString() + "/" + targetProgress.ToString();

        // Only the icon for this award type stays on. typeAward indexes imgAward, so imgAward
        // needs an entry for each TypeAward value.
        for (int a = 0; a < imgAward.Length; a++)
        {
            imgAward[a].SetActive(false);
        }

        imgAward[typeAward].SetActive(true);
        // Both texts receive the same amount, whatever the award type.
        crypto.text = award.ToString();
        gold.text = award.ToString();

        this.typeAward = typeAward;
        this.award = award;
        typeQuest = _type;
    }

    public void Take()
    {
        CheckInternet.Connect(true);
        StartCoroutine(_connect());
    }

    /// <summary>
    /// Waits for the check started in Take to finish. If no connection was found, nothing is paid
    /// and the reward stays claimable.
    /// </summary>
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

        // Award type 0 (BPoints in TypeQuest) is credited to the Crypto value and type 1 to Gold,
        // then the menu counters are refreshed.
        if (typeAward == 0)
        {
            EncriptValue.AddInt("Crypto", award);
            UIMenu.GetCrypto();
            UIMenu.instance.SetCrypto();
        }

        if (typeAward == 1)
        {
            EncriptValue.AddInt("Gold", award);
            UIMenu.GetGold();
            UIMenu.instance.SetGold();
        }

        // Clears every slot holding this quest type and refills them; that rebuild also destroys
        // this panel.
        Quest.instance.DestroyQuest((TypeQuest.Type)typeQuest);

        PlayerSave.Save(true);

        Analytics.CustomEvent("Quest: Take award", new Dictionary<string, object>());
    }

    /// <summary>
    /// Counts the click as one unit of progress, saves and redraws, then opens the url entry for
    /// this quest type.
    /// </summary>
    public void Subscribe()
    {
        Quest.Set((TypeQuest.Type)typeQuest);
        PlayerSave.Save(true);
        Quest.instance.Open();

        Application.OpenURL(url[typeQuest]);
    }

    /// <summary>
    /// Moves the mail quest from step 0 to 1 so the code field appears, then posts the typed mail.
    /// </summary>
    public void EnterMail()
    {
        Quest.Set((TypeQuest.Type)typeQuest);
        PlayerSave.Save(true);
        Quest.instance.Open();
        StartCoroutine(SetMail());

        Analytics.CustomEvent("Quest: Enter email", new Dictionary<string, object>());
    }
    /// <summary>
    /// Posts the player ID and typed mail to setMail on the current host. A failed request is only
    /// logged, and the progress step is not undone.
    /// </summary>
    IEnumerator SetMail()
    {
        WWWForm form1 = new WWWForm();

        form1.AddField("idPlayer", PlayerSave.GetString("PlayerID", false));
        form1.AddField("Mail", inputMail.textComponent.text);

        WWW get_name = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/ProfilePlayer/RequestCode/setMail.php?", form1);

        yield return get_name;

        if (get_name.error != null)
        {
            Debug.LogError("There was an error getting the set mail : " + get_name.error);
        }
    }

    /// <summary>
    /// Compares the typed code with code_mail in ProfilePlayer.allData and colors the text green on
    /// a match, red otherwise. EnterCode reads that color as its pass flag.
    /// </summary>
    public void ChangeCode()
    {
        string code = ProfilePlayer.allData["code_mail"].ToString();
        if (code == inputCode.textComponent.text)
        {
            inputCode.textComponent.color = Color.green;
        }
        else
        {
            inputCode.textComponent.color = Color.red;
        }
    }

    /// <summary>
    /// Progress advances only when the last ChangeCode check matched.
    /// </summary>
    public void EnterCode()
    {
        if (inputCode.textComponent.color == Color.green)
        {
            Quest.Set((TypeQuest.Type)typeQuest);
            PlayerSave.Save(true);
            Quest.instance.Open();
        }
    }

    /// <summary>
    /// Resets progress to 0, so the mail field shows again for a new address.
    /// </summary>
    public void ResetMail()
    {
        Quest.Reset((TypeQuest.Type)typeQuest);
        PlayerSave.Save(true);
        Quest.instance.Open();

        Analytics.CustomEvent("Quest: Reset email", new Dictionary<string, object>());
    }

    public void SetSex()
    {
        // Option 0 is the SelectSex prompt, so nothing is recorded until a real choice is made.
        if (dropdown.value == 0)
        {
            return;
        }

        string sex = string.Empty;

        if (dropdown.value == 1)
        {
            sex = "Male";
        }

        if (dropdown.value == 2)
        {
            sex = "Female";
        }

        // The choice is stored both in the server profile and locally before progress is counted.
        ProfilePlayer.Set("Sex", sex);
        PlayerSave.SetString("SexPlayer", sex, false);
        Quest.Set((TypeQuest.Type)typeQuest);
        PlayerSave.Save(true);
        Quest.instance.Open();
    }
}
