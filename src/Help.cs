/*
 * Runs an in-game help browser with three levels. Open lists menu buttons, a menu button lists
 * subtitle buttons through OpenSubTitle, and a subtitle button shows a text page with an optional
 * image through OpenTitle. Each level destroys the previous buttons and instantiates new ones from
 * a prefab loaded once from Resources, using counts and names from the serialized HelpString and
 * ListHelpString data. Labels and page text come from LocalizationManager keys built from "Help_"
 * plus a name and an index. The last opened subtitle and title indices are kept for the feedback
 * event that InfoHelped sends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.UI;

public class Help : MonoBehaviour
{
    public static Help instance;
    
    [SerializeField]
    private Text[] lang;

    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private GameObject buttonBack;
    [SerializeField]
    private GameObject panelHelped;
    [SerializeField]
    private ScrollRect scroll;

    private GameObject buttonPrefab;
    [SerializeField]
    private Transform parentButton;

    /// <summary>
    /// Buttons of the current level; DestroyList empties it before each rebuild.
    /// </summary>
    List<GameObject> listPanels = new List<GameObject>();

    [Space(15)]
    [Header("Panel text")]
    [SerializeField]
    private GameObject panelTitle;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private RectTransform imgTitleRect;
    [SerializeField]
    private ScrollRect scrollTitle;

    private GameObject imgTitle;

    [Space(15)]
    [Header("List title")]
    [SerializeField]
    private HelpString listMenu;
    [SerializeField]
    private HelpString[] listSubTitle;

    [SerializeField]
    private ListHelpString listTitle;

    /// <summary>
    /// Indices of the page last opened, reported by InfoHelped.
    /// </summary>
    int subtitle;
    int title;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Static labels use the keys "Help_0", "Help_1" and so on, by array position.
        for (int i = 0; i < lang.Length; i++)
        {
            lang[i].text = LocalizationManager.GetWord("Help_" + i);
        }
    }

    public void Open()
    {
        panelHelped.SetActive(false);
        panel.SetActive(true);
        buttonBack.SetActive(false);
        DestroyList();
        CheckPrefab();
        // Each button gets its index and calls OpenSubTitle with it.
        for (int i = 0; i < listMenu.buttonLenght; i++)
        {
            listPanels.Add(Instantiate(buttonPrefab, parentButton));
            listPanels[i].GetComponent<HelpButton>().Set(listMenu.name, i, OpenSubTitle);
        }

        // The scroll is reset to the top after the new buttons are laid out; see ScrollUpdate.
        StartCoroutine(ScrollUpdate(scroll));
    }
    
    public void OpenSubTitle(int id)
    {
        buttonBack.SetActive(true);
        panelHelped.GetComponent<AnimationMenu>().Close();
        AudioManager.Play("Button");
        DestroyList();
        CheckPrefab();
        for (int i = 0; i < listSubTitle[id].buttonLenght; i++)
        {
            listPanels.Add(Instantiate(buttonPrefab, parentButton));
            // Passes the subtitle id along so that OpenTitle knows which HelpTitle holds the page.
            listPanels[i].GetComponent<HelpButton>().Set(listSubTitle[id].name, i, id, OpenTitle);
        }
    }

    public void OpenTitle(int id, int idSubtitle)
    {
        AudioManager.Play("Button");
        panelTitle.SetActive(true);
        panelHelped.SetActive(true);
        // An empty path means the page has no image, and the image object is hidden below.
        if (listTitle.list[idSubtitle].imgPath[id] != string.Empty)
        {
            if (imgTitle != null)
            {
                Destroy(imgTitle);
            }

            var sprite = Resources.Load<Sprite>("UI/Help/" + listTitle.list[idSubtitle].imgPath[id]);
            // The image rect takes the sprite's size in pixels.
            imgTitleRect.sizeDelta = sprite.rect.size;
            imgTitleRect.GetComponent<Image>().sprite = sprite;
        }
        else 
        if (imgTitle != null)
        {
            Destroy(imgTitle);
        }
        imgTitleRect.gameObject.SetActive(listTitle.list[idSubtitle].imgPath[id] != string.Empty);

        // For example, a HelpTitle named "Net" with id 3 gives the key "Help_Net3".
        titleText.text = LocalizationManager.GetWord("Help_" + listTitle.list[idSubtitle].name + id);
        StartCoroutine(ScrollUpdate(scrollTitle));
        subtitle = idSubtitle;
        title = id;
    }
    
    /// <summary>
    /// Shows the same page as OpenTitle but is meant for callers outside the menu: it opens the
    /// main panel itself and hides the back button. The arguments come subtitle first.
    /// </summary>
    public void OpenTitleMenu(int idSubtitle, int id)
    {
        panel.SetActive(true);
        buttonBack.SetActive(false);
        panelHelped.SetActive(true);
        AudioManager.Play("Button");
        panelTitle.SetActive(true);
        if (listTitle.list[idSubtitle].imgPath[id] != string.Empty)
        {
            if (imgTitle != null)
            {
                Destroy(imgTitle);
            }

            var sprite = Resources.Load<Sprite>("UI/Help/" + listTitle.list[idSubtitle].imgPath[id]);
            imgTitleRect.sizeDelta = sprite.rect.size;
            imgTitleRect.GetComponent<Image>().sprite = sprite;
        }
        else 
        if (imgTitle != null)
        {
            Destroy(imgTitle);
        }
        imgTitleRect.gameObject.SetActive(listTitle.list[idSubtitle].imgPath[id] != string.Empty);

        titleText.text = LocalizationManager.GetWord("Help_" + listTitle.list[idSubtitle].name + id);
        StartCoroutine(ScrollUpdate(scrollTitle));
        subtitle = idSubtitle;
        title = id;
    }

    public void Back()
    {
        AudioManager.Play("Button");
        // From a page, Back closes the page and feedback panels; otherwise it rebuilds the top
        // menu.
        if (panelTitle.activeSelf)
        {
            panelTitle.GetComponent<AnimationMenu>().Close();
            panelHelped.GetComponent<AnimationMenu>().Close();
        }
        else
            Open();
    }

    public void InfoHelped(int value)
    {
        panelHelped.GetComponent<AnimationMenu>().Close();
        
        // The event name carries the page indices and the answer: 0 gives "No", and any other
        // value gives "Yes".
        Analytics.CustomEvent("Info helped: " + subtitle + " " + title + " : " + (value == 0 ? "No" : "Yes"), new Dictionary<string, object>());
    }

    void CheckPrefab()
    {
        // The prefab is loaded on first use and reused afterward.
        if (buttonPrefab == null)
        {
            buttonPrefab = (GameObject) Resources.Load("UI/ButtonHelp");
        }
    }
    
    void DestroyList()
    {
        for (int i = 0; i < listPanels.Count; i++)
        {
            Destroy(listPanels[i]);
        }
        listPanels.Clear();
    }

    IEnumerator ScrollUpdate(ScrollRect rect)
    {
        // Two end-of-frame waits let layout resize the new content before scrolling to the top,
        // which is 1 for verticalNormalizedPosition.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        rect.verticalNormalizedPosition = 1;
    }

    public void WriteToUs()
    {
        AudioManager.Play("Button");
        var email = "support@studio.example";
        // Builds a mailto link with the app name as subject and device details as body, each
        // URL-escaped, and hands it to the system.
        var subject = string.Format("mailto:{0}?subject={1}&body={2}", email, WWW.EscapeURL(Application.productName),
            WWW.EscapeURL("Devices_info" + "__" +
            "devicesModel_" + SystemInfo.deviceModel + "__" +
            "devicesName_" + SystemInfo.deviceName + "__" +
            "devicesType_" + SystemInfo.deviceType + "__" +
            "memorySize_" + SystemInfo.systemMemorySize + "__" +
            "devicesSystem_" + SystemInfo.operatingSystem + "__" +
            "processorCount_" + SystemInfo.processorCount));
        Application.OpenURL(subject);
    }
}
