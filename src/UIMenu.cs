/*
 * Runs the persistent main-menu canvas. The first instance keeps its parent object across scene
 * loads and registers it in ControlGame.menu, and later copies destroy theirs. Static helpers
 * reached through instance refresh the top-panel currency and energy readouts from EncriptValue
 * and PlayerSave, and OpenShop shows one shop tab while disabling its button. _Start applies
 * localized labels and starts the Reference object, and Update advances the CheckInternet timer
 * each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMenu : MonoBehaviour
{
    /// <summary>
    /// Set only by the instance that survives Awake; the static methods below all reach the UI
    /// through it.
    /// </summary>
    public static UIMenu instance;

    public static EnemyGunFeatures enemyGunFeatures;
    public static GunFeatures gunFeatures;
    public static DroneGunFeatures droneGunFeatures;

    public Font[] font;

    /// <summary>
    /// Static, so the AutoReport object is created once per run rather than on every menu load.
    /// </summary>
    public static GameObject autoReport;

    public GameObject shopPanel;
    public GameObject cryptoShopPanel;
    public GameObject goldShopPanel;
    public GameObject vipShopPanel;
    public GameObject kitShopPanel;
    public GameObject boxShopPanel;
    public GameObject everyDayShop;

    public Text namePlayer;
    /// <summary>
    /// shopButtons are indexed by the ShopPanel value, so their order must match the enum, Crypto
    /// first and EveryDay last.
    /// </summary>
    [Space(15)]
    [Header("Butttons")]
    public Button[] shopButtons;
    public GameObject panelLoadAnswer;

    [Space(15)]
    [Header("TopPanel")]
    public Text[] cryptoText;
    public Text[] goldText;
    public Text energyText;
    public Text lvlPlayerText;
    public Text poitnLvlPlayerText;
    public Text vipTimerText;
    public Image imgEnergy;
    public Image imgLevel;
    public Image imgRang;
    public Image imgIconPlayer;

    /// <summary>
    /// _lang[i] receives the localized word for key UIMenu_ plus i; null entries are skipped.
    /// </summary>
    [Space(20)]
    [SerializeField] Text[] _lang;
    [SerializeField] GameObject panelInventary;
    [SerializeField] Reference.Reference reference;
    private void Awake()
    {
        // Restores normal time flow whenever a menu loads, whatever scale the previous scene left
        // behind.
        Time.timeScale = 1f;

        if (ControlGame.menu == null)
        {
            instance = this;
            // The parent, not just this object, is kept alive, so the whole menu hierarchy
            // survives scene changes.
            DontDestroyOnLoad(transform.parent.gameObject);
            ControlGame.menu = transform.parent.gameObject;
        }
        else
        {
            // A later copy removes its entire parent, leaving the first menu in place.
            Destroy(transform.parent.gameObject);
        }

        if (autoReport == null)
        {
            autoReport = new GameObject("AutoReport");
            autoReport.AddComponent<AutoReport>();
        }

        // Pre-renders these characters into each dynamic font's texture so text using them doesn't
        // need new glyphs at display time.
        string value = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!@#$%^&*()-_+=~`[]{}|\\:;" + '"' + "'<>,.?/ ";
        for (int i = 0; i < font.Length; i++)
        {
            font[i].RequestCharactersInTexture(value);
        }
    }

    public void _Start()
    {
        SetLang();
        panelLoadAnswer.GetComponent<AnimationMenu>().Close();

        reference._Start();
    }

    public void SetLang()
    {
        for (int i = 0; i < _lang.Length; i++)
        {
            if (_lang[i]!=null)
            {
                _lang[i].text = LocalizationManager.GetWord("UIMenu_" + i);
            }
        }
    }

    public void SetIconPlayer(string value)
    {
        imgIconPlayer.sprite = RuntimeResources.IconPlayer(value);
        // The same sprite is copied into the statistics panel so both player icons stay identical.
        Statistic.instance.iconPlayer.sprite = imgIconPlayer.sprite;
    }

    public static void GetCrypto()
    {
        for (int i = 0; i < instance.cryptoText.Length; i++)
        {
            // Get methods copy the current value into every matching label; SetCrypto and SetGold
            // instead send it to the player profile.
            instance.cryptoText[i].text = EncriptValue.GetInt("Crypto").ToString();
        }
    }
    public void SetCrypto()
    {
        NetworkAsync.Profile.ProfilePlayer.Set("Crypto", EncriptValue.GetInt("Crypto").ToString());
    }
    public static void GetGold()
    {
        for (int i = 0; i < instance.goldText.Length; i++)
        {
            instance.goldText[i].text = EncriptValue.GetInt("Gold").ToString();
        }
    }
    public void SetGold()
    {
        NetworkAsync.Profile.ProfilePlayer.Set("Gold", EncriptValue.GetInt("Gold").ToString());
    }
    public static void GetEnergy()
    {
        instance.energyText.text = PlayerSave.GetInt("Energy").ToString() + "/" + PlayerSave.GetInt("MaxEnergy").ToString();
        // The float cast makes the fill a fraction, e.g. 30 of 60 energy fills half the bar.
        instance.imgEnergy.fillAmount = (float)PlayerSave.GetInt("Energy") / PlayerSave.GetInt("MaxEnergy");
    }
    public static void OpenShop(ShopPanel _shop)
    {
        instance.shopPanel.SetActive(true);
        // Only the panel matching _shop stays active; the other shop panels are hidden.
        instance.cryptoShopPanel.SetActive(_shop==ShopPanel.Crypto);
        instance.goldShopPanel.SetActive(_shop == ShopPanel.Gold);
        instance.vipShopPanel.SetActive(_shop == ShopPanel.Vip);
        instance.kitShopPanel.SetActive(_shop == ShopPanel.Kit);
        instance.boxShopPanel.SetActive(_shop == ShopPanel.Box);
        instance.everyDayShop.SetActive(_shop == ShopPanel.EveryDay);

        for (int i = 0; i < instance.shopButtons.Length; i++)
        {
            instance.shopButtons[i].interactable = true;
        }
        // The open tab's button is the only non-interactable one, e.g. Gold disables
        // shopButtons[1].
        instance.shopButtons[(int)_shop].interactable = false;

        if(_shop == UIMenu.ShopPanel.Crypto)
        {
            // Opening the crypto tab also triggers Purhaser's OpenCryptoSafe.
            Purhaser.instance.OpenCryptoSafe();
        }
    }

    public void OpenInventary()
    {
        panelInventary.SetActive(true);
    }

    public void SetRangTopPanel(string num)
    {
        imgRang.sprite = RangController.RangPlayer(num);
        Statistic.instance.imgRang.sprite = imgRang.sprite;
    }

    void Update()
    {
        // Because the menu object persists, this timer keeps accumulating across scene loads.
        CheckInternet.timer += Time.deltaTime;
    }

    public enum ShopPanel
    {
        Crypto,
        Gold,
        Vip,
        Kit,
        Box,
        EveryDay

    }
}
