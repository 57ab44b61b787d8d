/*
 * Manages VIP status: tier prices, purchase for gold, award grants, the reminder before expiry and
 * cleanup when it ends. Gold purchases and awards first wait for CheckInternet, then pass the
 * duration to ServerTimer; the FinishBuyVip and FinishAwardVip callbacks set the saved VIP flag,
 * save and show the timer panel. EndTimer clears the flag and moves items out of player inventory
 * cells 5 and 6. The static flag cooming gates the reminder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.UI;

public class Vip : MonoBehaviour
{
    public static Vip instance;
    /// <summary>
    /// While true, CoomingFinish may show the expiry reminder; it is cleared once the player buys,
    /// is awarded, extends or closes the panel.
    /// </summary>
    public static bool cooming = true;
    [SerializeField] int[] discountGold;
    public int[] goldPuchase;
    public int[] minuteVip;
    /// <summary>
    /// Tier index of the last purchase, used in the analytics event names.
    /// </summary>
    [HideInInspector] public int xx;
    /// <summary>
    /// Minutes of the last award request.
    /// </summary>
    [HideInInspector] public int _min;
    [HideInInspector] public int typeVip;

    [SerializeField] Text[] price;

    [SerializeField] Text percentScoreRP;
    [SerializeField] Text percentShadow;
    [SerializeField] Text percentInfo;

    public int percentVipScoreLevel;
    public int percentVipShadow;
    public int percentVipInfo;

    /// <summary>
    /// True while the reminder panel is open, cleared by Extend and CloseVip.
    /// </summary>
    [HideInInspector] public bool coomingPanel;

    /// <summary>
    /// Whether the finish callbacks show their confirmation panel; SetVipAward overwrites it with
    /// its panelOpen argument.
    /// </summary>
    [HideInInspector] public bool panelOpenOk = true;
    /// <summary>
    /// Limits the reminder analytics event to once per Vip instance.
    /// </summary>
    [HideInInspector] public bool coomingStat = true;

    private void Awake()
    {
        instance = this;
    }

    public void SetPrice(float course)
    {
        for (int i = 0; i < price.Length; i++)
        {
            // Gold price is minutes times course less the discount percent, truncated: course 2,
            // 60 minutes and 10 percent give 120 - 12 = 108.
            float dsc = course * minuteVip[i] - (minuteVip[i] * course * discountGold[i] / 100f);
            goldPuchase[i] = (int)dsc;

            price[i].text = goldPuchase[i].ToString();
        }
    }

    public void SetPrice(int index ,string value)
    {
        // Overload that writes a text price with a dollar sign appended.
        price[index].text = value+" $";
    }

    void Start()
    {
        percentScoreRP.text = "+"+percentVipScoreLevel+"%";
        percentShadow.text = "+" + percentVipShadow + "%";
        percentInfo.text = "+" + percentVipInfo + "%";
    }


    public void _Start()
    {
        // The timer panel is visible only while the saved VIP flag is nonzero.
        UIMenu.instance.vipTimerText.transform.parent.gameObject.SetActive(PlayerSave.GetInt("VIP") != 0);
    }


    public static void EndTimer()
    {
        // Runs once per expiry, because the flag is cleared straight away.
        if (PlayerSave.GetInt("VIP") == 1)
        {
            PlayerSave.SetInt("VIP", 0);

            UIMenu.instance.vipTimerText.transform.parent.gameObject.SetActive(false);

            // The panel's two buttons run Extend and CloseVip.
            PanelOk.Open(LocalizationManager.GetWord("VipFinished"), false, instance.Extend, instance.CloseVip, LocalizationManager.GetWord("BuyVip"));
            Analytics.CustomEvent("End VIP", new Dictionary<string, object>
            {

            });

            UIMenu.instance.vipTimerText.transform.parent.gameObject.SetActive(PlayerSave.GetInt("VIP") != 0);

            // Player cells 5 and 6 are each moved to the first free base cell; if the base has no
            // free cell, the item stays where it is.
            if (InventaryControll.GetCellName("InventaryPlayer_", 5) != string.Empty)
            {
                if(InventaryControll.ChecFreeCell("InventaryBase_"))
                {
                    InventaryControll.SetCell("InventaryBase_", InventaryControll.FreeCellNumber("InventaryBase_"), InventaryControll.GetCellName("InventaryPlayer_", 5), InventaryControll.GetCellValue("InventaryPlayer_", 5));
                    InventaryControll.RemoveCell("InventaryPlayer_", 5);
                }
            }
            if (InventaryControll.GetCellName("InventaryPlayer_", 6) != string.Empty)
            {
                if (InventaryControll.ChecFreeCell("InventaryBase_"))
                {
                    InventaryControll.SetCell("InventaryBase_", InventaryControll.FreeCellNumber("InventaryBase_"), InventaryControll.GetCellName("InventaryPlayer_", 6), InventaryControll.GetCellValue("InventaryPlayer_", 6));
                    InventaryControll.RemoveCell("InventaryPlayer_", 6);
                }
            }

            // One save covers the flag change and both moves.
            PlayerSave.Save(true);
        }
    }

    public static void CoomingFinish()
    {
        if (cooming)
        {
            if (PlayerSave.GetInt("VIP") == 1)
            {
                instance.coomingPanel = true;
                // Reminder text is the localized message above the current timer text.
                string value = LocalizationManager.GetWord("YourVip") + System.Environment.NewLine + UIMenu.instance.vipTimerText.text;
                PanelOk.Open(value, false, instance.Extend, instance.CloseVip, LocalizationManager.GetWord("Extend"));
                if(instance.coomingStat)
                {
                    Analytics.CustomEvent("Coming end VIP", new Dictionary<string, object>
                    {

                    });
                    Debug.Log("Coming end vip");
                    instance.coomingStat = false;
                }
            }
        }
    }

    public void Extend()
    {
        instance.coomingPanel = false;
        Vip.cooming = false;
        // Extend sends the player to the VIP shop tab and closes the reminder.
        UIMenu.OpenShop(UIMenu.ShopPanel.Vip);
        PanelOk.Close();
        Analytics.CustomEvent("Extend VIP", new Dictionary<string, object>
            {

            });
    }

    public void CloseVip()
    {
        Vip.cooming = false;
        instance.coomingPanel = false;
        PanelOk.Close();
    }

    public void Buy(int x)
    {
        // The tiers are sold for money as Purhaser packs 11 to 14; the purchase ends in
        // FinishPackVIP, which awards the tier's minutes, and FinishAwardVip names the tier xx.
        xx = x;
        Purhaser.instance.PackBuy(x + 11);
    }

    public void SetVip(int x)
    {
        // Starts a connection check; the coroutine waits until it finishes.
        CheckInternet.Connect(true);
        StartCoroutine(_set(x));
    }

    IEnumerator _set(int x)
    {
        while (CheckInternet.load) yield return null;
        // With no connection the purchase stops before ServerTimer is contacted.
        if (CheckInternet.connect==false)yield break;

        Purhaser.instance.CloseSure();
        // Gold is compared with the tier price computed in SetPrice; if short, the gold shop opens
        // instead.
        if (EncriptValue.GetInt("Gold") >= goldPuchase[(x)])
        {
            // The tier's minutes and the current VIP flag go to ServerTimer with the Vip timer
            // type.
            ServerTimer.Set(PlayerSave.GetString("PlayerID"), minuteVip[(x)], ServerTimer.Type.Vip, PlayerSave.GetInt("VIP"), true);
            PanelOk.Open(string.Empty, true);
            Vip.cooming = false;
        }
        else
        {
            UIMenu.OpenShop(UIMenu.ShopPanel.Gold);
        }

        xx = x;
    }

    public static void FinishBuyVip(bool _end)
    {
        // A false result reports a purchase error and leaves the VIP flag unchanged.
        if (_end)
        {
            PlayerSave.SetInt("VIP", 1);
            PlayerSave.Save(true);
            Vip.cooming = false;
            if (instance.panelOpenOk) PanelOk.Open(LocalizationManager.GetWord("YouBuyVip"));
            Analytics.CustomEvent("Buy VIP "+instance.xx.ToString(), new Dictionary<string, object>
            {

            });
            UIMenu.instance.vipTimerText.transform.parent.gameObject.SetActive(PlayerSave.GetInt("VIP") != 0);
        }
        else
        {
            PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"));
        }
    }
    /// <summary>
    /// Overload without a result: it always grants VIP and sends no analytics event.
    /// </summary>
    public static void FinishBuyVip()
    {
        PlayerSave.SetInt("VIP", 1);
        Vip.cooming = false;
        if(instance.panelOpenOk)   PanelOk.Open(LocalizationManager.GetWord("YouBuyVip"));
        PlayerSave.Save(true);
        UIMenu.instance.vipTimerText.transform.parent.gameObject.SetActive(PlayerSave.GetInt("VIP") != 0);
    }

    public void SetVipAward(int _minute,bool panelOpen=true)
    {
        CheckInternet.Connect(true);
        StartCoroutine(_award(_minute, panelOpen));
    }
    IEnumerator _award(int _minute, bool panelOpen = true)
    {
        while (CheckInternet.load) yield return null;
        if (CheckInternet.connect == false) yield break;

        // Award minutes use the VipAward timer type; otherwise the flow matches a gold purchase.
        ServerTimer.Set(PlayerSave.GetString("PlayerID"), _minute, ServerTimer.Type.VipAward, PlayerSave.GetInt("VIP"), true);
        if (panelOpen)
        {
            PanelOk.Open(string.Empty, true);
        }
        _min = _minute;
        cooming = false;

        // Stored for the finish callbacks, so panelOpen false suppresses their confirmation panel
        // too.
        panelOpenOk = panelOpen;
    }

    public static void FinishAwardVip(bool _end)
    {
        if (_end)
        {
            Vip.cooming = false;
            if (instance.panelOpenOk) PanelOk.Open(LocalizationManager.GetWord("GetVip"));

            PlayerSave.SetInt("VIP", 1);
            PlayerSave.Save(true);
            // The event name carries xx, which Buy and SetVip set.
            Analytics.CustomEvent("Award VIP " + instance.xx.ToString(), new Dictionary<string, object>
            {

            });
            UIMenu.instance.vipTimerText.transform.parent.gameObject.SetActive(PlayerSave.GetInt("VIP") != 0);
        }
        else
        {
            PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"));
        }
    }

    public void SetTimer(string value)
    {
        // Writes to the UIMenu label whose parent the other methods show and hide.
        UIMenu.instance.vipTimerText.text = value;
    }
}
