/*
 * Sells the game's in-app products through Unity IAP and turns each verified purchase into in-game
 * rewards. Awake starts store setup once per process and keeps the controller in static fields.
 * Start and SetLang then work out the gold and crypto amounts for each price tier, which the
 * Finish methods credit later. Buttons call PackBuy, KitJunior, BuySalePack or BuySafeBox, and all
 * of them go through BuyProductID. The store answers in ProcessPurchase, which checks the receipt
 * and sends each product id to its Finish method, or counts an unverified receipt toward a ban.
 * ClockUpdate runs the time-limited kit offer and the repeating sale-pack popup from dates kept in
 * PlayerSave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;

using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Both a MonoBehaviour and the store listener. Every static method reaches its state through
/// instance, which is the Purhaser most recently woken.
/// </summary>
public class Purhaser : MonoBehaviour, IStoreListener
{
    #region data

    /// <summary>
    /// Store product ids. InitializePurchasing registers them and ProcessPurchase matches them by
    /// ordinal comparison, so each must equal the store's id exactly.
    /// </summary>
    public static string
        kProduct_crypto_1 = "com.caldara.invisibleshadow.crypto_1",
        kProduct_crypto_2 = "com.caldara.invisibleshadow.crypto_2",
        kProduct_crypto_3 = "com.caldara.invisibleshadow.crypto_3",
        kProduct_crypto_4 = "com.caldara.invisibleshadow.crypto_4",
        kProduct_crypto_5 = "com.caldara.invisibleshadow.crypto_5",

        kProduct_gold_1 = "com.caldara.invisibleshadow.gold_1",
        kProduct_gold_2 = "com.caldara.invisibleshadow.gold_2",
        kProduct_gold_3 = "com.caldara.invisibleshadow.gold_3",
        kProduct_gold_4 = "com.caldara.invisibleshadow.gold_4",
        kProduct_gold_5 = "com.caldara.invisibleshadow.gold_5",

        kProduct_kiJunior = "com.caldara.invisibleshadow.kit_junior",
        kProduct_safeBox = "com.caldara.invisibleshadow.safe_box",

        kProduct_sale_1 = "com.caldara.invisibleshadow.sale_pack_1",
        kProduct_sale_2 = "com.caldara.invisibleshadow.sale_pack_2",
        kProduct_sale_3 = "com.caldara.invisibleshadow.sale_pack_3",
        kProduct_sale_4 = "com.caldara.invisibleshadow.sale_pack_4",

        kProduct_vip_1 = "com.caldara.invisibleshadow.vip_pack_1",
        kProduct_vip_2 = "com.caldara.invisibleshadow.vip_pack_2",
        kProduct_vip_3 = "com.caldara.invisibleshadow.vip_pack_3",
        kProduct_vip_4 = "com.caldara.invisibleshadow.vip_pack_4";

    /// <summary>
    /// Kept static so the store connection outlives this component being destroyed and recreated.
    /// Awake skips InitializePurchasing while this is set.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    public static Purhaser instance;
    public float courseGoldToVipTime, cryptoToGold;

    /// <summary>
    /// Dollar price per currency tier. SetLang multiplies entry i by courseGoldToDollar or
    /// courseCrypto, so the array needs at least as many entries as goldPrice and textCryptoPrice.
    /// </summary>
    [SerializeField]
    private int[] priceDollar;
    string publicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
    private string kitOfferTime;
    /// <summary>
    /// Base gold and bonus gold per tier. SetLang fills them and FinishPack and SaleCount read
    /// them, so they stay zero until SetLang has run. goldFree[0] is always 0.
    /// </summary>
    private int[] gold = new int[5];
    private int[] goldFree = new int[5];
    [SerializeField]
    float courseGoldToDollar;
    [Space(15)]
    [Header("Gold")]
    [SerializeField]
    float percentFreeGold = 2.5f;

    [Header("Text gold")]
    [SerializeField]
    private Text[] goldPrice, textFreeGold;

    /// <summary>
    /// Crypto versions of goldFree, gold and saleGold, indexed by tier 0–4. FinishPack maps crypto
    /// packs 6–10 onto them with _pack - 6.
    /// </summary>
    private int[] freeCrypto = new int[5];
    private int[] crypto = new int[5];
    private int[] saleCrypto = new int[5];
    /// <summary>
    /// Gold per tier during a sale, written by SaleCount. SetLang also passes it to
    /// ShopLevel.SetData.
    /// </summary>
    public int[] saleGold = new int[5];

    [Space(20)]
    [Header("Crypto")]

    [SerializeField]
    float courseCrypto;
    [SerializeField]
    private Text[] textCryptoPrice, textFreeCrypto;
    [SerializeField]
    float percentFreeCrypto = 30f;
    private int buttonCrypto;

    [Space(20)]
    [Header("Kit junior")]
    public float courceGoldToTime = 12f;
    [SerializeField]
    Text[] priceKit;
    [SerializeField]
    int cryptoJunior, goldJunior, vipJunior;
    DateTime _date;
    System.TimeSpan timeSpan;

    [SerializeField]
    Text timerKit, timerPanelOffer;
    [SerializeField]
    Text textUpKitJunior;
    [SerializeField]
    GameObject panelOfferKit;

    [Space(20)]
    [Header("VIP")]
    [SerializeField]
    private string[] priceVip;
    /// <summary>
    /// Amount passed to Vip.SetVipAward for VIP packs 1–4. FinishPackVIP indexes it with pack - 1.
    /// </summary>
    public int[] minuteVip = new int[4] { 900, 3600, 28800, 86400 };
    [Space(20)]
    [Header("Sale")]
    public GameObject panelTopSale;
    public Text topPanelSaleText;
    [SerializeField]
    GameObject[] panelsSale;
    public GameObject panelSaleCrypto, panelSaleGold;
    public Text textSaleCrypto, textSaleGold;
    [HideInInspector]
    public string nameSale;
    [SerializeField]
    Text[] salePriceCryptoText;
    [SerializeField]
    Text[] salePriceGoldText;
    float percentSale;
    #endregion
    [Space(20)]
    [Header("Panel sure")]
    [SerializeField]
    GameObject panelSure;
    [SerializeField]
    Text textPanelSure, textGoldSure;
    int typeVip;
    [Space(15)]
    [Header("Analitycs")]
    [SerializeField]
    private PurchaseAnalytics[] currencyAnalytics;

    [Serializable]
    public class PurchaseAnalytics
    {
        public string idPurchase, price;
    }
    [Space(15)]
    [Header("Sale packs")]
    public GameObject panelPack;
    [SerializeField]
    Text textLabelSalePack, textPricePack;
    [SerializeField]
    private Transform[] parentPack;
    /// <summary>
    /// Display price for each sale-pack tier returned by OpenType. Indexes 0 to 3 match
    /// kProduct_sale_1 to kProduct_sale_4 in BuySalePack.
    /// </summary>
    private string[] salePackPrice = new string[] { "4.99$", "14.99$", "49.99$", "99.99$" };
    int typeSalePack;

    [Serializable]
    public class PurchaseSalePack
    {
        public string priceText;
        public float price;
    }

    public PurchaseAnalytics[] salePackAnalytics;

    /// <summary>
    /// The three pack kinds shown in the current sale-pack panel, read by the analytics events. The
    /// typePack parameter of both OpenSalePack overloads hides this field, which is why those
    /// methods write this.typePack.
    /// </summary>
    [HideInInspector]
    public int[] typePack = new int[3];
    public Inventary inventary;
    public string nameSalePack;
    /// <summary>
    /// Config JSON read by StartSale. It must hold text_sale and percent_sale before StartSale
    /// runs.
    /// </summary>
    public static JsonData jd;
    /// <summary>
    /// SalePack components now shown in the sale-pack panel. Each OpenSalePack destroys them before
    /// creating three new ones, and FinishSalePack calls FinishBuy on each.
    /// </summary>
    private List<SalePack> salePack = new List<SalePack>();

    [Space(15)]
    [Header("Safe box")]
    public GameObject panelOfferSafebox;
    public Text cryptoSafeBox;
    public GameObject[] safeBoxImg;
    public Image progreesSafeBox;
    /// <summary>
    /// While true, ClockUpdate runs the kit-offer stage checks. It is cleared after the first pass
    /// and is not reset anywhere in this class.
    /// </summary>
    public static bool onceOfferKitJumior = true;

    /// <summary>
    /// Sets the shared instance used by all static methods. A later Awake on another Purhaser
    /// replaces it.
    /// </summary>
    private void Awake()
    {
        instance = this;

        // Если ещё не инициализирован 
        if (m_StoreController == null)
            InitializePurchasing();
    }


    /// <summary>
    /// Runs as a coroutine. It hides the sale UI, prices the kit and VIP buttons, then waits for
    /// the end of the first frame before SetLang fills the tier amounts.
    /// </summary>
    IEnumerator Start()
    {
        SetSale(false);
        // The kit is priced as two dollars' worth of each currency. With courseGoldToDollar 100
        // and courseCrypto 50 it grants 200 gold and 100 crypto; priceKit shows these and
        // FinishKitJunior credits them.
        goldJunior = (int)(2f * courseGoldToDollar);
        cryptoJunior = (int)(2f * courseCrypto);

        priceKit[0].text = goldJunior.ToString();
        priceKit[1].text = cryptoJunior.ToString();

        // "0" means no sale is running. FinishPack credits base amounts unless nameSale is
        // "Currency".
        nameSale = "0";

        for (int i = 0; i < priceVip.Length; i++)
        {
            Vip.instance.SetPrice(i, priceVip[i]);
        }

        yield return new WaitForEndOfFrame();
        SetLang();
    }

    public void _Start()
    {
        // In the editor the kit button is always shown. On devices it shows only while KitJunior
        // is 0, that is, before the kit is bought or its deadline passes.
        UIMenu.instance.shopButtons[3].gameObject.SetActive(Application.isEditor ? true : PlayerSave.GetInt("KitJunior") == 0);

    }

    /// <summary>
    /// Works out the gold and crypto amount and bonus for each tier and writes them, with the
    /// localized "Free" word, to the shop labels. FinishPack and SaleCount depend on the arrays
    /// filled here.
    /// </summary>
    public void SetLang()
    {
        for (int i = 0; i < goldPrice.Length; i++)
        {
            // Example: priceDollar 5 with courseGoldToDollar 100 gives 500 gold.
            float startGold = priceDollar[i] * courseGoldToDollar;
            gold[i] = (int)startGold;
            goldPrice[i].text = gold[i].ToString();
            // The bonus is percentFreeGold times the tier index, except tier index 4, which uses
            // 6. At 2.5, tier index 2 gets 5% (500 gold gives 25) and tier index 4 gets 15%.
            float freeGold = (gold[i] / 100f) * (percentFreeGold * (i != 4 ? i : 6));
            int _freeGold = (int)freeGold;
            // Tier 0 never gets a bonus. textFreeGold is offset by one because only tiers 1–4 have
            // a bonus label.
            goldFree[i] = i == 0 ? 0 : _freeGold;
            if (i != 0)
            {
                textFreeGold[i - 1].text = "+" + _freeGold.ToString() + System.Environment.NewLine + LocalizationManager.GetWord("Free");
            }
        }


        for (int i = 0; i < textCryptoPrice.Length; i++)
        {
            float startCrypto = priceDollar[i] * courseCrypto;
            crypto[i] = (int)startCrypto;
            textCryptoPrice[i].text = crypto[i].ToString();
            // Crypto uses the same formula with percentFreeCrypto. At 30, tier index 1 gets 30%
            // (1000 crypto gives 300) and tier index 4 gets 180%.
            float freeCrypt = (crypto[i] / 100f) * (percentFreeCrypto * (i != 4 ? i : 6));
            int _freeCrypto = (int)freeCrypt;
            freeCrypto[i] = i == 0 ? 0 : _freeCrypto;
            if (i != 0)
            {
                textFreeCrypto[i - 1].text = "+" + _freeCrypto.ToString() + " " + LocalizationManager.GetWord("Free");
            }
        }

        // The flag passed is the negation of StatusPlayer.onceSaleCurrency, which SetDataSale
        // clears after it shows the sale popup.
        ShopLevel.instance.SetData(goldPrice, textFreeGold, !StatusPlayer.onceSaleCurrency, saleGold);
    }
    #region Purchase global

    /// <summary>
    /// Registers every product as consumable and starts store setup, which runs asynchronously. The
    /// result arrives in OnInitialized or OnInitializeFailed; until then BuyProductID and
    /// RestorePurchases only log.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
            return;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(kProduct_gold_1, ProductType.Consumable);
        builder.AddProduct(kProduct_gold_2, ProductType.Consumable);
        builder.AddProduct(kProduct_gold_3, ProductType.Consumable);
        builder.AddProduct(kProduct_gold_4, ProductType.Consumable);
        builder.AddProduct(kProduct_gold_5, ProductType.Consumable);

        builder.AddProduct(kProduct_crypto_1, ProductType.Consumable);
        builder.AddProduct(kProduct_crypto_2, ProductType.Consumable);
        builder.AddProduct(kProduct_crypto_3, ProductType.Consumable);
        builder.AddProduct(kProduct_crypto_4, ProductType.Consumable);
        builder.AddProduct(kProduct_crypto_5, ProductType.Consumable);

        builder.AddProduct(kProduct_sale_1, ProductType.Consumable);
        builder.AddProduct(kProduct_sale_2, ProductType.Consumable);
        builder.AddProduct(kProduct_sale_3, ProductType.Consumable);
        builder.AddProduct(kProduct_sale_4, ProductType.Consumable);
        builder.AddProduct(kProduct_vip_1, ProductType.Consumable);
        builder.AddProduct(kProduct_vip_2, ProductType.Consumable);
        builder.AddProduct(kProduct_vip_3, ProductType.Consumable);
        builder.AddProduct(kProduct_vip_4, ProductType.Consumable);

        builder.AddProduct(kProduct_kiJunior, ProductType.Consumable);
        builder.AddProduct(kProduct_safeBox, ProductType.Consumable);

        // Because this component is the listener, the store calls ProcessPurchase,
        // OnPurchaseFailed and the two setup callbacks on it.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// OnInitialized sets both references together, so a null in either means setup has not
    /// finished or has failed.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    #endregion
    #region Panel Sure
    /// <summary>
    /// Shows the confirmation panel with a message and an amount, and stores type in typeVip.
    /// </summary>
    public void OpenSure(string _text, int value, int type)
    {
        panelSure.SetActive(true);
        textPanelSure.text = _text;
        textGoldSure.text = value.ToString();
        typeVip = type;
    }

    public void CloseSure()
    {
        panelSure.GetComponent<AnimationMenu>().Close();
    }

    public void YesSure()
    {
    }
    #endregion
    #region Purchase panel
    public void KitJunior()
    {
        BuyProductID(kProduct_kiJunior);
    }
    /// <summary>
    /// Static entry used by ProcessPurchase. It forwards to the shared instance.
    /// </summary>
    public static void FinKit()
    {
        instance.FinishKitJunior();
    }
    /// <summary>
    /// Credits the kit's gold, crypto and VIP time, records the purchase, and sets KitJunior to 1.
    /// That flag hides the kit button in _Start and tells ClockUpdate the kit is done, which stops
    /// the offer stages and the expiry branch.
    /// </summary>
    public void FinishKitJunior()
    {
        NetworkAsync.Profile.ProfilePlayer.SetPurchase("1.99", "KitJunior", "0");
        // Each currency is added through EncriptValue and then the UIMenu display is refreshed, so
        // the shown totals match the stored ones.
        EncriptValue.AddInt("Gold", goldJunior);
        UIMenu.GetGold();

        EncriptValue.AddInt("Crypto", cryptoJunior);
        UIMenu.GetCrypto();
        UIMenu.instance.SetCrypto();

        UIMenu.instance.SetGold();


        NetworkAsync.Profile.ProfilePlayer.Set("Stat_BuyKitJunior", "1", string.Empty);
        Vip.instance.SetVipAward(vipJunior, true);
        PlayerSave.SetInt("KitJunior", 1);
        NetworkAsync.Profile.ProfilePlayer.Add("BPoints", "100");
        PanelOk.Open(LocalizationManager.GetWord("YouBuyKit"));

        // The server-side Crypto value is set from the total after the kit's crypto was added.
        NetworkAsync.Profile.ProfilePlayer.Set("Crypto", EncriptValue.GetInt("Crypto").ToString());

        // Saves at once, so the grant and the KitJunior flag persist even if the app closes before
        // the next save.
        PlayerSave.Save(true);

        UIMenu.OpenShop(UIMenu.ShopPanel.Crypto);
        Start();
        // Open sale finish pack kit junior
        instance.OpenSalePack(LocalizationManager.GetWord("LabelSalePack"), instance.OpenType(), 1, 3, 5, "AfterKitJunior");
        OneSignal.SendTag("KitJunior", "1");
    }
    /// <summary>
    /// Runs the time-based offers from saved dates: the repeating sale pack, the kit countdown
    /// labels, the staged kit-offer popup and the kit's expiry. Dates are written with
    /// DateTime.ToString and read back with Convert.ToDateTime, both using the current culture.
    /// </summary>
    public void ClockUpdate()
    {
        if (PlayerSave.GetString("SalePackTime_time") != string.Empty)
        {
            DateTime tr = Convert.ToDateTime(PlayerSave.GetString("SalePackTime_time"));
            if (StatusPlayer.onceSalePack)
            {
                // Once the saved time has passed and the kit is owned, opens a random sale pack at
                // the player's tier. It then moves the next date to local midnight three days
                // later, and onceSalePack stops a second popup in the same session.
                if (tr.Subtract(DateTime.Now).TotalSeconds < 0 && PlayerSave.GetInt("KitJunior") == 1)
                {
                    instance.OpenSalePack(LocalizationManager.GetWord("LabelSalePack"), instance.OpenType(), "EveryThreeDay");
                    PlayerSave.SetString("SalePackTime_time", new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddDays(3).ToString(), true);
                    StatusPlayer.onceSalePack = false;
                }
            }
        }

        // On first run the kit deadline is set to local midnight seven days ahead.
        if (PlayerSave.GetString("KitFinishTime") == string.Empty)
            PlayerSave.SetString("KitFinishTime", new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddDays(7).ToString(), true);

        System.TimeSpan a = new TimeSpan();
        try
        {
            a = Convert.ToDateTime(PlayerSave.GetString("KitFinishTime")).Subtract(DateTime.Now);
        }
        catch
        {
            // A deadline that cannot be read is replaced by one seven days in the past. The
            // re-read below then gives a negative span, so this call ends the kit.
            PlayerSave.SetString("KitFinishTime", new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddDays(-7).ToString(), true);
        }

        a = Convert.ToDateTime(PlayerSave.GetString("KitFinishTime")).Subtract(DateTime.Now);
        string result = UtcToTime.Seconds((int)a.TotalSeconds);

        // One countdown string feeds the shop timer, the offer panel and the top banner.
        timerKit.text = timerPanelOffer.text = textUpKitJunior.text = result;

        textUpKitJunior.transform.parent.gameObject.SetActive(PlayerSave.GetInt("KitJunior") == 0);

        // Offer stages move strictly in order through KitJuniorOffer 0→1→2→3→4. Each stage has a
        // window of remaining time: 2–4 days, 1–2 days, 12–24 hours, under 12 hours. The per-stage
        // flags stop a window from firing twice, and the windows don't overlap, so one call moves
        // at most one stage. A window missed while the app was closed leaves the stage unchanged,
        // so later windows no longer match.
        if (onceOfferKitJumior)
        {
            // Example: with 10 hours left (36000 s) and stage 3, this shows the panel and moves to
            // stage 4. Exactly 43200, 86400 or 172800 seconds matches no window.
            if (a.TotalSeconds < 43200 && a.TotalSeconds > 0 && PlayerSave.GetInt("KitJunior") == 0 && PlayerSave.GetInt("KitJuniorOffer") == 3 && PlayerSave.GetInt("KitJuniorOffer_12") == 0)
            {
                panelOfferKit.SetActive(true);
                PlayerSave.SetInt("KitJuniorOffer_12", 1);
                PlayerSave.SetInt("KitJuniorOffer", 4, true);
                Analytics.CustomEvent("Kit offer: ", new Dictionary<string, object>
                    {
                        { "Open", "less 12 hour" },
                    });
                kitOfferTime = "12 hour";
            }
            if (a.TotalSeconds < 86400 && a.TotalSeconds > 43200 && PlayerSave.GetInt("KitJunior") == 0 && PlayerSave.GetInt("KitJuniorOffer") == 2 && PlayerSave.GetInt("KitJuniorOffer_24") == 0)
            {
                panelOfferKit.SetActive(true);
                PlayerSave.SetInt("KitJuniorOffer_24", 1);
                PlayerSave.SetInt("KitJuniorOffer", 3, true);
                Analytics.CustomEvent("Kit offer: ", new Dictionary<string, object>
                    {
                        { "Open", "less 24 hour" },
                    });
                kitOfferTime = "24 hour";
            }
            if (a.TotalSeconds < 172800 && a.TotalSeconds > 86400 && PlayerSave.GetInt("KitJunior") == 0 && PlayerSave.GetInt("KitJuniorOffer") == 1 && PlayerSave.GetInt("KitJuniorOffer_2") == 0)
            {
                panelOfferKit.SetActive(true);
                PlayerSave.SetInt("KitJuniorOffer_2", 1);
                PlayerSave.SetInt("KitJuniorOffer", 2, true);
                Analytics.CustomEvent("Kit offer: ", new Dictionary<string, object>
                    {
                        { "Open", "less 2 days" },
                    });
                kitOfferTime = "2 days";
            }
            if (a.TotalSeconds < 345600 && PlayerSave.GetInt("KitJunior") == 0 && PlayerSave.GetInt("KitJuniorOffer") == 0 && a.TotalSeconds > 172800 && PlayerSave.GetInt("KitJuniorOffer_4") == 0)
            {
                panelOfferKit.SetActive(true);
                PlayerSave.SetInt("KitJuniorOffer_4", 1);
                PlayerSave.SetInt("KitJuniorOffer", 1, true);
                Analytics.CustomEvent("Kit offer: ", new Dictionary<string, object>
                    {
                        { "Open", "less 4 days" },
                    });
                kitOfferTime = "4 days";
            }
            onceOfferKitJumior = false;
        }

        // When the deadline has passed without a purchase, setting KitJunior to 1 closes the kit.
        // If no sale-pack date exists yet, the first one is set three days out.
        if (a.TotalSeconds < 0 && PlayerSave.GetInt("KitJunior") == 0)
        {
            print("Kit junior end");
            PlayerSave.SetInt("KitJunior", 1);

            if (PlayerSave.GetString("SalePackTime_time") == string.Empty)
                PlayerSave.SetString("SalePackTime_time", new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddDays(3).ToString(), false);

            PlayerSave.Save(true);
            Start();
        }
    }
    /// <summary>
    /// Button handler for the offer popup: true opens the kit shop, false only logs a close. Both
    /// events carry kitOfferTime, which is unset if no stage opened this session, so the text is
    /// then just "less ".
    /// </summary>
    public void OpenOffer(bool open)
    {
        if (open)
        {
            UIMenu.OpenShop(UIMenu.ShopPanel.Kit);
            Analytics.CustomEvent("Kit offer: ", new Dictionary<string, object>
                    {
                        { "Open", "less " + kitOfferTime },
                    });
        }
        else
        {
            Analytics.CustomEvent("Kit offer: ", new Dictionary<string, object>
                    {
                        { "Close", "less " + kitOfferTime },
                    });
        }
    }
    public void OpenOfferUp()
    {
        UIMenu.OpenShop(UIMenu.ShopPanel.Kit);
        Analytics.CustomEvent("Kit offer up: ", new Dictionary<string, object>
                    {
                        { "Open", "less " + kitOfferTime },
                    });
    }
    #endregion
    #region Purcase packs
    /// <summary>
    /// Maps button numbers to products: 1–5 are gold tiers, 6–10 crypto tiers and 11–14 VIP packs;
    /// any other number does nothing. FinishPack receives the same 1–10 numbers, while VIP packs
    /// come back to FinishPackVIP as 1–4.
    /// </summary>
    public void PackBuy(int _pack)
    {
        if (_pack == 1)
        {
            BuyProductID(kProduct_gold_1);
        }
        if (_pack == 2)
        {
            BuyProductID(kProduct_gold_2);
        }
        if (_pack == 3)
        {
            BuyProductID(kProduct_gold_3);
        }
        if (_pack == 4)
        {
            BuyProductID(kProduct_gold_4);
        }
        if (_pack == 5)
        {
            BuyProductID(kProduct_gold_5);
        }
        if (_pack == 6)
        {
            BuyProductID(kProduct_crypto_1);
        }
        if (_pack == 7)
        {
            BuyProductID(kProduct_crypto_2);
        }
        if (_pack == 8)
        {
            BuyProductID(kProduct_crypto_3);
        }

        if (_pack == 9)
        {
            BuyProductID(kProduct_crypto_4);
        }
        if (_pack == 10)
        {
            BuyProductID(kProduct_crypto_5);
        }

        if (_pack == 11)
        {
            BuyProductID(kProduct_vip_1);
        }

        if (_pack == 12)
        {
            BuyProductID(kProduct_vip_2);
        }

        if (_pack == 13)
        {
            BuyProductID(kProduct_vip_3);
        }

        if (_pack == 14)
        {
            BuyProductID(kProduct_vip_4);
        }
    }

    /// <summary>
    /// Credits a verified currency pack, numbered as in PackBuy. Numbers 1–5 use the gold arrays at
    /// _pack - 1; anything above 5 is read as crypto at _pack - 6, so only 6–10 fit. For example,
    /// _pack 7 credits crypto[1] + freeCrypto[1] and records currencyAnalytics[6].
    /// </summary>
    public static void FinishPack(int _pack)
    {
        if (_pack <= 5)
        {
            NetworkAsync.Profile.ProfilePlayer.SetPurchase(instance.currencyAnalytics[_pack - 1].price, instance.currencyAnalytics[_pack - 1].idPurchase, instance.nameSale);
            // During a currency sale, saleGold replaces the base amount but the bonus stays the
            // base one. For example, saleGold 600 and goldFree 25 add 625.
            if (instance.nameSale == "Currency")
            {
                EncriptValue.AddInt("Gold", instance.saleGold[_pack - 1] + instance.goldFree[_pack - 1]);
            }
            else
            {
                EncriptValue.AddInt("Gold", instance.gold[_pack - 1] + instance.goldFree[_pack - 1]);
            }

            UIMenu.GetGold();
            UIMenu.instance.SetGold();
            PanelOk.Open(LocalizationManager.GetWord("YouBuyGold"));

            // When gold is bought during a game or test-base session, the hacking screen's gold is
            // refreshed too.
            if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
            {
                Analytics.CustomEvent("Buy gold from hacking", new Dictionary<string, object>
                {

                });
                Hacking.instance.UpdateGold();
            }
            // Open sale finish after currency
            instance.OpenSalePack(LocalizationManager.GetWord("LabelSalePack"), instance.OpenType(), 1, 3, 5, "AfterCurrencyGold");

        }
        else
        {
            NetworkAsync.Profile.ProfilePlayer.SetPurchase(instance.currencyAnalytics[_pack - 1].price, instance.currencyAnalytics[_pack - 1].idPurchase, instance.nameSale);
            if (instance.nameSale == "Currency")
            {
                EncriptValue.AddInt("Crypto", instance.saleCrypto[_pack - 6] + instance.freeCrypto[_pack - 6]);
            }
            else
            {
                EncriptValue.AddInt("Crypto", instance.crypto[_pack - 6] + instance.freeCrypto[_pack - 6]);
            }

            UIMenu.GetCrypto();
            UIMenu.instance.SetCrypto();
            PanelOk.Open(LocalizationManager.GetWord("YouBuyCrypto"));
            // Open sale finish after currency
            instance.OpenSalePack(LocalizationManager.GetWord("LabelSalePack"), instance.OpenType(), 1, 3, 5, "AfterCurrencyCrypto");
        }

        // One save after either branch stores the new balance.
        PlayerSave.Save(true);
    }
    #endregion
    #region Sale start
    /// <summary>
    /// Ends a currency sale. Setting nameSale back to "0" makes FinishPack credit base amounts
    /// again, and the sale panels are hidden.
    /// </summary>
    public static void FinishSale()
    {
        instance.nameSale = "0";
        instance.SetSale(false);
        Analytics.CustomEvent("Finish sale currency", new Dictionary<string, object>
                {

                });
    }
    /// <summary>
    /// Takes remaining time already formatted by the caller and shows it on the top banner and on
    /// both shop sale panels.
    /// </summary>
    public static void TimerSale(string _text)
    {
        instance.topPanelSaleText.text = _text;
        instance.textSaleCrypto.text = LocalizationManager.GetWord("ToGo") + ": " + _text;
        instance.textSaleGold.text = LocalizationManager.GetWord("ToGo") + ": " + _text;
    }

    /// <summary>
    /// Turns the sale on and tags purchases with "Currency", then reads the banner text and percent
    /// from jd. The percent is parsed with the invariant culture, so "20.5" reads as 20.5 on any
    /// device locale.
    /// </summary>
    public static void StartSale()
    {
        instance.SetSale(true);
        instance.nameSale = "Currency";
        SetDataSale(jd["text_sale"].ToString(), float.Parse(jd["percent_sale"].ToString(), System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// SaleCount needs the crypto and gold arrays from SetLang; without them every sale amount is
    /// zero. The popup with its go-to-shop and close actions shows only while onceSaleCurrency is
    /// true, and the flag is then cleared.
    /// </summary>
    public static void SetDataSale(string _textSale, float percentSale)
    {
        instance.SetSale(true);
        instance.SaleCount(percentSale);
        if (StatusPlayer.onceSaleCurrency)
        {
            PanelOk.Open(_textSale, false, GoToShop, CloseStartSale, LocalizationManager.GetWord("GoToShop"));
            Analytics.CustomEvent("Open sale panel start", new Dictionary<string, object>
                {

                });
            StatusPlayer.onceSaleCurrency = false;
        }
    }

    public static void GoToShop()
    {
        UIMenu.OpenShop(UIMenu.ShopPanel.Crypto);
        PanelOk.Close();
        Analytics.CustomEvent("Open shop from sale panel start", new Dictionary<string, object>
                {

                });
    }

    public static void CloseStartSale()
    {
        PanelOk.Close();
        Analytics.CustomEvent("Close sale panel start", new Dictionary<string, object>
                {

                });
    }


    /// <summary>
    /// Shows or hides every sale element together.
    /// </summary>
    public void SetSale(bool value)
    {
        panelTopSale.SetActive(value);
        panelSaleCrypto.SetActive(value);
        panelSaleGold.SetActive(value);
        for (int i = 0; i < panelsSale.Length; i++)
        {
            panelsSale[i].SetActive(value);
        }
    }

    /// <summary>
    /// Sale amount is base plus base × percent / 100, with the increase truncated: gold 500 at 20
    /// gives 100 + 500 = 600. The loops run over the sale label arrays, so those must not be longer
    /// than the five-entry amount arrays.
    /// </summary>
    public void SaleCount(float value)
    {
        percentSale = value;
        for (int i = 0; i < salePriceCryptoText.Length; i++)
        {
            saleCrypto[i] = (int)(crypto[i] * value / 100) + crypto[i];
            salePriceCryptoText[i].text = saleCrypto[i].ToString();
        }

        for (int i = 0; i < salePriceGoldText.Length; i++)
        {
            saleGold[i] = (int)(gold[i] * value / 100) + gold[i];
            salePriceGoldText[i].text = saleGold[i].ToString();
        }
    }

    #endregion
    #region sale packs
    /// <summary>
    /// Shows the sale-pack panel with three different pack kinds drawn at random from 0–5, priced
    /// for tier typePack (0–3, as returned by OpenType). Removing each drawn kind from the list
    /// ensures none repeats.
    /// </summary>
    public void OpenSalePack(string label, int typePack, string _namePack)
    {
        nameSalePack = _namePack;
        panelPack.SetActive(true);
        textLabelSalePack.text = label;
        textPricePack.text = salePackPrice[typePack];
        typeSalePack = typePack;

        List<int> list = new List<int>();
        for (int i = 0; i < 6; i++)
        {
            list.Add(i);
        }
        int value = UnityEngine.Random.Range(0, list.Count);
        this.typePack[0] = list[value];
        list.RemoveAt(value);

        int value2 = UnityEngine.Random.Range(0, list.Count);
        this.typePack[1] = list[value2];
        list.RemoveAt(value2);

        int value3 = UnityEngine.Random.Range(0, list.Count);
        this.typePack[2] = list[value3];
        list.RemoveAt(value3);

        // The prefab is loaded from Resources on every call.
        GameObject g = (GameObject)Resources.Load("UI/PackSale");

        // Destoroy childeren
        for (int i = 0; i < salePack.Count; i++)
        {
            // Earlier pack instances are destroyed first, so repeated calls don't pile up offers
            // under parentPack.
            Destroy(salePack[i].gameObject);
        }

        salePack.Clear();

        // parentPack needs at least three slots. Here kind 4 is passed to SalePack as 0, while the
        // fixed-kind overload passes it as 1.
        for (int i = 0; i < 3; i++)
        {
            GameObject _g = Instantiate(g, parentPack[i]);
            salePack.Add(_g.GetComponent<SalePack>());
            salePack[i].Set(this.typePack[i] == 4 ? 0 : this.typePack[i], typePack);
        }

        Analytics.CustomEvent("Sale pack open:", new Dictionary<string, object>
        {
            {"where " + instance.nameSalePack + " with: ", instance.typePack[0] + ", " + instance.typePack[1] + ", " + instance.typePack[2] }
        });

        print("Name pack: " + nameSalePack);
    }



    /// <summary>
    /// The same panel with kinds chosen by the caller; the calls in this class all pass 1, 3, 5.
    /// With no random draw, the same offer appears every time.
    /// </summary>
    public void OpenSalePack(string label, int typePack, int t1, int t2, int t3, string _namePack)
    {

        nameSalePack = _namePack;
        panelPack.SetActive(true);
        textLabelSalePack.text = label;
        textPricePack.text = salePackPrice[typePack];
        typeSalePack = typePack;

        this.typePack[0] = t1;
        this.typePack[1] = t2;
        this.typePack[2] = t3;

        GameObject g = (GameObject)Resources.Load("UI/PackSale");

        // Destoroy childeren
        for (int i = 0; i < salePack.Count; i++)
        {
            Destroy(salePack[i].gameObject);
        }

        salePack.Clear();

        for (int i = 0; i < 3; i++)
        {
            GameObject _g = Instantiate(g, parentPack[i]);
            salePack.Add(_g.GetComponent<SalePack>());
            salePack[i].Set(this.typePack[i] == 4 ? 1 : this.typePack[i], typePack);
        }

        Analytics.CustomEvent("Sale pack open:", new Dictionary<string, object>
        {
            {"where " + instance.nameSalePack + " with: ", instance.typePack[0] + ", " + instance.typePack[1] + ", " + instance.typePack[2] }
        });
    }

    /// <summary>
    /// Buys the sale product for the tier saved when the panel opened; for example, tier 2 buys
    /// kProduct_sale_3.
    /// </summary>
    public void BuySalePack()
    {
        if (typeSalePack == 0)
        {
            BuyProductID(kProduct_sale_1);
        }
        if (typeSalePack == 1)
        {
            BuyProductID(kProduct_sale_2);
        }
        if (typeSalePack == 2)
        {
            BuyProductID(kProduct_sale_3);
        }
        if (typeSalePack == 3)
        {
            BuyProductID(kProduct_sale_4);
        }
    }

    /// <summary>
    /// Closes the panel and records the purchase using typeSalePack and nameSalePack from the last
    /// OpenSalePack. Each shown SalePack then grants its contents through FinishBuy.
    /// </summary>
    public static void FinishSalePack(int value)
    {
        instance.panelPack.GetComponent<AnimationMenu>().Close();
        NetworkAsync.Profile.ProfilePlayer.SetPurchase(instance.salePackAnalytics[instance.typeSalePack].price, instance.salePackAnalytics[instance.typeSalePack].idPurchase, instance.nameSalePack);
        Analytics.CustomEvent("Sale pack buy:", new Dictionary<string, object>
        {
            {"where " + instance.nameSalePack + " with: ", instance.typePack[0] + ", " + instance.typePack[1] + ", " + instance.typePack[2] }
        });
        for (int i = 0; i < instance.salePack.Count; i++)
        {
            instance.salePack[i].FinishBuy();
        }
    }

    /// <summary>
    /// Logs the same three kinds and opening context as the open event.
    /// </summary>
    public void CloseSalePack()
    {
        Analytics.CustomEvent("Sale pack close:", new Dictionary<string, object>
        {
            {"where " + instance.nameSalePack + " with: ", instance.typePack[0] + ", " + instance.typePack[1] + ", " + instance.typePack[2] }
        });
    }

    /// <summary>
    /// Picks the sale-pack tier from the saved FullPurchase total: below 100 is 0, 100 to under 400
    /// is 1, 400 to under 1000 is 2, and 1000 or more is 3. For example, 250 gives 1, the 14.99$
    /// price and kProduct_sale_2.
    /// </summary>
    public int OpenType()
    {
        int v = 0;
        if (PlayerSave.GetFloat("FullPurchase") < 100)
        {
            v = 0;
        }
        else if (PlayerSave.GetFloat("FullPurchase") >= 100 && PlayerSave.GetFloat("FullPurchase") < 400)
        {
            v = 1;
        }
        else if (PlayerSave.GetFloat("FullPurchase") >= 400 && PlayerSave.GetFloat("FullPurchase") < 1000)
        {
            v = 2;
        }
        else if (PlayerSave.GetFloat("FullPurchase") >= 1000)
        {
            v = 3;
        }

        return v;
    }
    #endregion
    /// <summary>
    /// For VIP packs 1–4, grants minuteVip[_pack - 1] and records currencyAnalytics[_pack + 10], so
    /// pack 1 uses entry 11. It then offers a sale pack.
    /// </summary>
    public static void FinishPackVIP(int _pack)
    {
        Vip.instance.SetVipAward(instance.minuteVip[_pack - 1], true);
        NetworkAsync.Profile.ProfilePlayer.SetPurchase(instance.currencyAnalytics[_pack + 10].price, instance.currencyAnalytics[_pack + 10].idPurchase, instance.nameSale);

        // Sale pack after vip buy
        instance.OpenSalePack(LocalizationManager.GetWord("LabelSalePack"), instance.OpenType(), 1, 3, 5, "AfterCurrencyVIP");

        PlayerSave.Save(true);
    }

    #region SafeBox

    /// <summary>
    /// The safe box is sold only once its shown crypto reaches 100000. The count is read from the
    /// label text, so int.Parse throws if that text is not an integer.
    /// </summary>
    public void BuySafeBox()
    {
        if (int.Parse(cryptoSafeBox.text) < 100000)
            return;

        BuyProductID(kProduct_safeBox);
    }

    /// <summary>
    /// Moves the box's 100000 crypto into the balance, empties the box on the server and on the
    /// label, and refreshes the box visuals through OpenCryptoSafe.
    /// </summary>
    public static void FinishBox()
    {
        EncriptValue.AddInt("Crypto", 100000);
        UIMenu.GetCrypto();
        UIMenu.instance.SetCrypto();

        NetworkAsync.Profile.ProfilePlayer.Set("CryptoSafe", "0");
        instance.cryptoSafeBox.text = "0";
        instance.OpenCryptoSafe();
        PlayerSave.SetInt("SafeboxOpenPanel", 0, true);

        Analytics.CustomEvent("Safe box: Buy crypto", new Dictionary<string, object>
        {
        });
        NetworkAsync.Profile.ProfilePlayer.SetPurchase("1.99", "Safe box", "0");
    }

    /// <summary>
    /// All safe-box visuals come from the label text. Only the exact text "100000" enables the buy
    /// button and shows safeBoxImg[1] instead of safeBoxImg[0]. The fill is the text divided by
    /// 100000, so "25000" gives 0.25.
    /// </summary>
    public void OpenCryptoSafe()
    {
        cryptoSafeBox.transform.parent.gameObject.GetComponent<Button>().interactable = instance.cryptoSafeBox.text == "100000";
        safeBoxImg[instance.cryptoSafeBox.text == "100000" ? 1 : 0].SetActive(true);
        safeBoxImg[instance.cryptoSafeBox.text != "100000" ? 1 : 0].SetActive(false);
        progreesSafeBox.fillAmount = float.Parse(instance.cryptoSafeBox.text, CultureInfo.InvariantCulture) / 100000f;
    }

    #endregion

    #region Original
    /// <summary>
    /// Every Buy method goes through here, so a call made before OnInitialized gives the player no
    /// response beyond a log line.
    /// </summary>
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("готов к продаже  Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    #endregion
    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Checks the receipt once, then sends the exact product id to its Finish method. Every branch
    /// also tests validPurchase, so an unverified receipt for a known product falls through to the
    /// last branch. Complete is returned in all cases, so the store does not deliver the purchase
    /// again, verified or not.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        bool validPurchase = CheckPayments(args, publicKey);

        if (String.Equals(args.purchasedProduct.definition.id, kProduct_kiJunior, StringComparison.Ordinal) && validPurchase)
        {
            FinKit();
            Debug.Log("Kit junior");
        }

        else
        if (String.Equals(args.purchasedProduct.definition.id, kProduct_gold_1, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("gold 1");
            FinishPack(1);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, kProduct_gold_2, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("gold 2");
            FinishPack(2);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, kProduct_gold_3, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("gold 3");
            FinishPack(3);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, kProduct_gold_4, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("gold 4");
            FinishPack(4);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, kProduct_gold_5, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("gold 5");
            FinishPack(5);
        }

        else

        if (String.Equals(args.purchasedProduct.definition.id, kProduct_crypto_1, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("crypto 1");
            FinishPack(6);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, kProduct_crypto_2, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("crypto 2");
            FinishPack(7);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, kProduct_crypto_3, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("crypto 3");
            FinishPack(8);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, kProduct_crypto_4, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("crypto 4");
            FinishPack(9);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, kProduct_crypto_5, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("crypto 5");
            FinishPack(10);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, kProduct_sale_1, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("sale pack 1");
            FinishSalePack(1);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, kProduct_sale_2, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("sale pack 2");
            FinishSalePack(2);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, kProduct_sale_3, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("sale pack 3");
            FinishSalePack(3);
        }

        else

        if (String.Equals(args.purchasedProduct.definition.id, kProduct_sale_4, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("sale pack 4");
            FinishSalePack(4);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, kProduct_vip_1, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("VIP pack 1");
            FinishPackVIP(1);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, kProduct_vip_2, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("VIP pack 2");
            FinishPackVIP(2);
        }
        else
        if (String.Equals(args.purchasedProduct.definition.id, kProduct_vip_3, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("VIP pack 3");
            FinishPackVIP(3);
        }

        else

        if (String.Equals(args.purchasedProduct.definition.id, kProduct_vip_4, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("VIP pack 4");
            FinishPackVIP(4);
        }

        else

        if (String.Equals(args.purchasedProduct.definition.id, kProduct_safeBox, StringComparison.Ordinal) && validPurchase)
        {
            Debug.Log("Safe box");
            FinishBox();
        }

        else
        if (validPurchase)
        {
            // A verified receipt for an id not listed above only shows an error, and nothing is
            // credited.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"));
        }
        else
        {
            // Each unverified receipt adds one to the saved FakePurchase count and sends it to the
            // profile. From the fifth one the profile is banned and the game returns to the menu
            // through the load scene; the shop ban is set every time.
            Analytics.CustomEvent("Fake purchase", new Dictionary<string, object>
                {

                });
            Debug.Log("Fake purchase !");
            PanelOk.Open(LocalizationManager.GetWord("FakePurchase"));

            PlayerSave.SetInt("FakePurchase", PlayerSave.GetInt("FakePurchase") + 1, true);

            NetworkAsync.Profile.ProfilePlayer.Set("Stat_TryHack", PlayerSave.GetInt("FakePurchase").ToString());

            if (PlayerSave.GetInt("FakePurchase") >= 5)
            {
                NetworkAsync.Profile.ProfilePlayer.SetBan();
                ControlGame._typeGame = ControlGame.TypeGame.Menu;
                LoadScene.nameLoad = "Scene_" + PlayerSave.GetInt("SceneGamePlayer");
                SceneManager.LoadSceneAsync("load");
            }
            BanController.Set(BanController.Type.Shop, 4);
        }
        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// On Android, the Payload holds the purchase json and its signature, which must verify against
    /// publicKey. In the editor any receipt that decodes passes, and on every other platform the
    /// result stays false. A missing Store, Payload, json or signature key makes its dictionary
    /// lookup throw.
    /// </summary>
    public static bool CheckPayments(PurchaseEventArgs args, string publicKey)
    {
        bool _isCorrent = false;

        Dictionary<string, object> dictionary =
            (Dictionary<string, object>)MiniJson.JsonDecode(args.purchasedProduct.receipt);

        if (dictionary != null)
        {
            string store = (string)dictionary["Store"];
            string payload = (string)dictionary["Payload"];

            if (Application.platform == RuntimePlatform.Android)
            {
                Dictionary<string, object> payloadDictionary =
                    (Dictionary<string, object>)MiniJson.JsonDecode(payload);
                string json = (string)payloadDictionary["json"];
                string signature = (string)payloadDictionary["signature"];

                if (verify(json, signature, KeyToXML(publicKey)))
                {
                    _isCorrent = true;
                }
                else _isCorrent = false;
            }
            else if (Application.isEditor)
            {
                _isCorrent = true;
            }
        }

        return _isCorrent;
    }


    /// <summary>
    /// Turns the public key into the XML form that RSACryptoServiceProvider.FromXmlString reads in
    /// verify. ToXmlString(false) exports only the public parameters.
    /// </summary>
    public static string KeyToXML(string publicKey)
    {
        RSACryptoServiceProvider rsaCryptoServiceProvider =
            PublicKeyConvert.PEMKeyLoader.CryptoServiceProviderFromPublicKeyInfo(publicKey);
        // A key that does not load gives no key, and verify then accepts no signature.
        return rsaCryptoServiceProvider == null ? string.Empty : rsaCryptoServiceProvider.ToXmlString(false);
    }

    /// <summary>
    /// Checks an RSA PKCS#1 signature with SHA-1 over the UTF-8 bytes of message.
    /// </summary>
    public static bool verify(string message, string base64Signature, string publicKey)
    {
        bool result = false;

        try
        {
            RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider();
            rsaCryptoServiceProvider.FromXmlString(publicKey);
            // A signature that is not valid base64 throws here, and the catch below leaves the
            // result false, as does key XML that cannot be read.
            byte[] rgbSignature = Convert.FromBase64String(base64Signature);
            SHA1Managed rgbHash = new SHA1Managed();
            byte[] bytes = new UTF8Encoding().GetBytes(message);
            result = rsaCryptoServiceProvider.VerifyData(bytes, rgbHash, rgbSignature);
        }
        catch (Exception)
        {
        }
        return result;
    }
    #endregion
    /// <summary>
    /// Days in a year by the Gregorian rule. A year not divisible by 4 returns 365 at once; one
    /// divisible by 4 gives 366, unless it is divisible by 100 but not by 400. So 300 gives 365 and
    /// 400 gives 366.
    /// </summary>
    public int VisYear(int year)
    {
        int count = 365;
        if (year % 4 == 0)
            count = 366;
        else
            return count;

        if (year % 100 == 0 && year % 400 != 0)
            count = 365;
        return count;
    }
}
