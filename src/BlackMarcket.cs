/*
 * Runs the black market shop screen, which has category panels of ItemBlackMarcket cards. It
 * handles purchases for Crypto that may carry a delivery time, paying Gold to end a delivery
 * early, and instant "buy now" purchases for Gold. A purchase flows through OpenBuy (checks for
 * room and fills the buy panel), then Buy/_Buy (checks connection, funds and that no delivery is
 * pending, then sends the request), then AnswerServer, which either records a pending delivery or
 * calls Finish. Only one delivery can be pending: shippingItem holds its index in itemList or -1,
 * and the timer display, the gold payment path and Finish all share it. Finish hands over the
 * goods: base object types go into the first empty warehouse slot, while guns, drones, modules,
 * batteries and consumables go into the "InventaryBase_" inventory. Hidden panels are shifted
 * sideways through RectTransform offsets instead of being deactivated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.Events;
using BaseSaveSystem;

public class BlackMarcket : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Other components reach the screen through it, and AnswerServer itself calls
    /// UpdateItem and SetActiveImgLoad through it.
    /// </summary>
    public static BlackMarcket instance;

    /// <summary>
    /// Category of a card. OpenBuy and Finish branch on it, and its member names are built into
    /// save keys ("BM_" + type), base object type strings and localization keys, so renaming a
    /// member changes those keys.
    /// </summary>
    public enum TypeShop
    {
        Consumable,         //расходник
        ControlConsole,     //консоль
        CameraConsole,      //консоль с камерой
        Server,             //сервер
        Generator,          //генератор
        Camera,             //камера
        Laser,              //лазер
        Turret,             //турель
        Enemy,              //враг
        Drone,              //дрон
        Barrel_Explosion,   //взрывоопасная деталь
        DroneGun,           //пушка на дрона
        EnemyGun,           //пушка на врага
        ShieldBase,         //щит на базу
        Velcro,             //липучка
        Pillar,             //несущая колонна
        FlashData,          //разблокировка кода
        BaseDrones,         //центральный дрон
        Battary,            //батарейка для пушки
        Laboratory,         //лаборатория по химической переработки
        DroneModuls,        //модуль к дрону
        TurretLaser,        //турельный лазер
        EnemyBig,           //большой цельный враг
        PlayerGun,          //пушка на игрока
    }

    /// <summary>
    /// Category passed to the last OpenBuy. Finish uses it to choose the consumable or battery
    /// branch when no delivery is pending.
    /// </summary>
    TypeShop _typeShop;
    
    public GameObject panelMoreItem;
    public GameObject panelBuy;

    public RectTransform panelBlackMarket;
    [SerializeField] Button buttonBuyExpander;
    public GameObject panelOne;

    /// <summary>
    /// Quantity chosen for a consumable. NextNumber and BackNumber keep it between 0 and the free
    /// capacity that inventary reports for nameItem.
    /// </summary>
    int numberItem;
    /// <summary>
    /// Unit price from OpenBuy. price is the total actually charged: priceItem for single items,
    /// priceItem * numberItem for consumables.
    /// </summary>
    int priceItem;
    int price;
    /// <summary>
    /// Delivery duration of the current purchase in minutes, since GetMinutes multiplies it by 60
    /// for seconds. A value of 0 means the goods are handed over at once.
    /// </summary>
    int timeShipping;
    /// <summary>
    /// Gold cost of ending the pending delivery now, taken from goldToEnd when the payment starts.
    /// </summary>
    int goldEnd;
    /// <summary>
    /// Gold cost of ending a delivery at its full duration. _Buy divides timeShipping by it to get
    /// the minutes-per-gold rate.
    /// </summary>
    int goldShipping;
    [SerializeField] Text numberText;
    [SerializeField] Text nameBuy;
    /// <summary>
    /// Minutes left on the pending delivery, written by GetMinutes and read by goldToEnd.
    /// </summary>
    float minuteToEnd;
    /// <summary>
    /// Loading indicator placed on the card while a request or delivery runs. It is created only
    /// when this is null, so at most one exists.
    /// </summary>
    GameObject imgLoad;

    /// <summary>
    /// Card of the purchase in progress. Buy, the gold payment and Finish all act on it, and
    /// OpenBuy, ShipingBuy or a buy-now replace it.
    /// </summary>
    ItemBlackMarcket item;

    [SerializeField] Inventary inventary;

    string nameInventaryItem;
    /// <summary>
    /// Inventory item name for a consumable purchase. It sets the quantity limit and selects the
    /// target cell.
    /// </summary>
    string nameItem;

    /// <summary>
    /// Set true when a purchase request is sent or Finish runs, and set false when AnswerServer
    /// succeeds.
    /// </summary>
    [HideInInspector]public bool lockedFinish;

    [Space(20)]
    [SerializeField] RectTransform[] panelsType;
    [SerializeField] Button[] buttonsType;
    [SerializeField] ItemBM[] itemBM;

    [Space(10)]
    [Header("Drones")]
    [SerializeField] RectTransform[] panelsDrone;
    [SerializeField] Button[] buttonsDronePanel;
    [SerializeField] ItemBM[] itemBMDrone;

    [Header("Prefabs for item")]
    public GameObject buttonByu;
    public GameObject buttonShopping; 
    public GameObject locked;
    public GameObject loadImage;
    /// <summary>
    /// Level labels. Start fills the enemy and player gun arrays using the length of
    /// levelGunDroneText, so those arrays must be at least as long.
    /// </summary>
    [SerializeField] Text[] levelGunDroneText;
    [SerializeField] Text[] levelGunEnemyText;
    [SerializeField] Text[] levelDroneModulsText;
    [SerializeField] Text[] levelPlayerGunText;
    /// <summary>
    /// Counts GetMinutes calls since the last Crypto purchase with delivery. While it stays below
    /// 60 and updateServer is false, the countdown is computed locally.
    /// </summary>
    int secondWait;

    /// <summary>
    /// Cleared by _Buy. While false, GetMinutes uses its local countdown for up to 60 calls.
    /// </summary>
    [HideInInspector] public bool updateServer;
    //Доставка
    [HideInInspector]public int shippingItem=-1;
    /// <summary>
    /// Every card of the shop. A card's position here is the id sent to the server and stored as
    /// bm_shipping, so each card must be listed and the order must stay stable.
    /// </summary>
    public List<ItemBlackMarcket> itemList = new List<ItemBlackMarcket>();

    [Serializable]
    public class ItemBM
    {
        public ItemBlackMarcket[] item;
    }

    /// <summary>
    /// Keeps the latest instance, so a second BlackMarcket would replace the first.
    /// </summary>
    void Awake()
    {
        instance = this;
    }
    
    /// <summary>
    /// Prepares the screen over time. It writes the level labels, then after 1 s moves the main
    /// panel aside and activates it, then activates each category and drone panel 0.5 s apart. Each
    /// panel's scrolling is wired to CloseBuyNow, so moving a list dismisses an open buy-now popup.
    /// </summary>
    IEnumerator Start()
    {
        for (int i = 0;i<levelGunDroneText.Length;i++)
        {
            levelGunDroneText[i].text = (i + 1) + " " + LocalizationManager.GetWord("Level");
            levelGunEnemyText[i].text = (i + 1) + " " + LocalizationManager.GetWord("Level");
            levelPlayerGunText[i].text = (i + 1) + " " + LocalizationManager.GetWord("Level");
        }

        for(int i = 0;i< levelDroneModulsText.Length; i++)
        {
            levelDroneModulsText[i].text = (i + 1) + " " + LocalizationManager.GetWord("Level");
        }
        
        yield return new WaitForSeconds(1f);

        // Setting both offsets to 6000 shifts the panel horizontally while keeping its width; Open
        // sets them back to 0.
        panelBlackMarket.offsetMin = new Vector2(6000, panelBlackMarket.offsetMin.y);
        panelBlackMarket.offsetMax = new Vector2(6000, panelBlackMarket.offsetMax.y);

        if (!panelBlackMarket.gameObject.activeSelf)
        {
            panelBlackMarket.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < panelsType.Length; i++)
        {
            if (!panelsType[i].gameObject.activeSelf)
            {
                panelsType[i].gameObject.SetActive(true);
            }

            // Category panels may lack a ScrollRect, so the listener is added only when one
            // exists. The drone panels below are expected to always have one.
            if(panelsType[i].gameObject.GetComponent<ScrollRect>() != null)
            {
                panelsType[i].gameObject.GetComponent<ScrollRect>().onValueChanged.AddListener(CloseBuyNow);
            }

            yield return new WaitForSeconds(0.5f);
        }

        for (int i = 0; i < panelsDrone.Length; i++)
        {
            if (!panelsDrone[i].gameObject.activeSelf)
            {
                panelsDrone[i].gameObject.SetActive(true);
            }

            panelsDrone[i].gameObject.GetComponent<ScrollRect>().onValueChanged.AddListener(CloseBuyNow);

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Restores a pending delivery from profile data. An empty bm_shipping or "-1" means none;
    /// otherwise the index locks that card's buttons and the server timer is checked 2 s later.
    /// int.Parse throws on other non-numeric text, and an index outside itemList throws.
    /// </summary>
    public void _Start(JsonData jd)
    {
        shippingItem = -1;
        if (jd["bm_shipping"].ToString() != string.Empty && jd["bm_shipping"].ToString() != "-1")
        {
            shippingItem = int.Parse(jd["bm_shipping"].ToString(), CultureInfo.InvariantCulture);
            itemList[shippingItem].AllCloseButton(true);
            Debug.Log("BM Shipping product: " + itemList[shippingItem].type);
            StartCoroutine(CheckValueLater());
        }
    }

    IEnumerator CheckValueLater()
    {
        yield return new WaitForSeconds(2f);
        ServerTimer.instance.CheckValue();
    }

    /// <summary>
    /// Shows the shop, plays its animation and resets the offsets to 0. It always starts on
    /// category 0.
    /// </summary>
    public void Open()
    {
        if (!panelBlackMarket.gameObject.activeSelf)
        {
            panelBlackMarket.gameObject.SetActive(true);
        }

        panelBlackMarket.gameObject.GetComponent<AnimationMenu>().Play();
        panelBlackMarket.offsetMin = new Vector2(0, panelBlackMarket.offsetMin.y);
        panelBlackMarket.offsetMax = new Vector2(0, panelBlackMarket.offsetMax.y);

        OpenType(0);

        Analytics.CustomEvent("Open black marcket", new Dictionary<string, object>());

        TutorialMainMenu.instance.OpenBM();
    }

    /// <summary>
    /// Switches category. Every other panel is moved aside, the cards of every category are closed,
    /// the chosen panel is shown, and _Open reveals its cards one by one. Only the chosen tab
    /// button is made non-interactable. itemBM needs an entry for every panel index except 4.
    /// </summary>
    public void OpenType(int value)
    {
        for (int i = 0; i < panelsType.Length; i++)
        {

            if (value != i)
            {
                panelsType[i].offsetMin = new Vector2(6000, panelsType[i].offsetMin.y);
                panelsType[i].offsetMax = new Vector2(6000, panelsType[i].offsetMax.y);
            }

            // Category 4 has no cards of its own in itemBM, so the cards of drone sub-panel 0 are
            // closed instead.
            if (i != 4)
            {
                for (int j = 0; j < itemBM[i].item.Length; j++)
                {
                    itemBM[i].item[j].Close();
                }
            }
            else
            {
                for(int j = 0; j < itemBMDrone[0].item.Length; j++)
                {
                    itemBMDrone[0].item[j].Close();
                }
            }
        }

        if (!panelsType[value].gameObject.activeSelf)
        {
            panelsType[value].gameObject.SetActive(true);
        }

        panelsType[value].offsetMin = new Vector2(0, panelsType[value].offsetMin.y);
        panelsType[value].offsetMax = new Vector2(0, panelsType[value].offsetMax.y);

        StartCoroutine(_Open(value));

        for (int i = 0; i < buttonsType.Length; i++)
        {
            if (value != i)
            {
                buttonsType[i].interactable = true;
            }
        }

        buttonsType[value].interactable = false;


        if (value == 1)
        {
            TutorialMainMenu.instance.OpenGuarBM();
        }

        if (TutorialMainMenu.instance.startTutorial)
        {
            Analytics.CustomEvent("Tutorial main menu: Open sub BM " + value, new Dictionary<string, object>());
        }
    }

    /// <summary>
    /// A normalized vertical position of 1 is the top of the list. It is set now and again 0.05 s
    /// later.
    /// </summary>
    IEnumerator _Scroll(int value)
    {
        panelsType[value].GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        yield return new WaitForSeconds(0.05f);
        panelsType[value].GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Opens the chosen category's cards 0.1 s apart. For category 4 it shows drone sub-panel 0 and
    /// disables its tab button before opening that sub-panel's cards.
    /// </summary>
    IEnumerator _Open(int value)
    {
        if (value != 4)
        {
            panelsType[value].GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

            if (value == 0)
            {
                StartCoroutine(_Scroll(0));
            }

            for (int i = 0; i < itemBM[value].item.Length; i++)
            {
                itemBM[value].item[i].Open();

                yield return new WaitForSeconds(0.1f);
            }
        }
        else
        {
            panelsDrone[0].GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
            buttonsDronePanel[0].interactable = false;
            panelsDrone[0].offsetMin = new Vector2(0, panelsDrone[0].offsetMin.y);
            panelsDrone[0].offsetMax = new Vector2(0, panelsDrone[0].offsetMax.y);

            for (int i = 0; i < itemBMDrone[0].item.Length; i++)
            {
                itemBMDrone[0].item[i].Open();

                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// Same switching as OpenType for the drone sub-tabs. The cards of every sub-panel, the chosen
    /// one included, are closed before _OpenDrone opens the chosen ones again in sequence, so
    /// itemBMDrone must match panelsDrone in length.
    /// </summary>
    public void OpenDrone(int value)
    {
        for (int i = 0; i < buttonsDronePanel.Length; i++)
        {
            if (value != i)
            {
                buttonsDronePanel[i].interactable = true;
            }
        }

        buttonsDronePanel[value].interactable = false;

        for (int i = 0; i < panelsDrone.Length; i++)
        {
            if (value != i)
            {
                panelsDrone[i].offsetMin = new Vector2(6000, panelsDrone[i].offsetMin.y);
                panelsDrone[i].offsetMax = new Vector2(6000, panelsDrone[i].offsetMax.y);
            }
            for(int j = 0;j < itemBMDrone[i].item.Length; j++)
            {
                itemBMDrone[i].item[j].Close();
            }
        }

        panelsDrone[value].GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

        if (!panelsDrone[value].gameObject.activeSelf)
        {
            panelsDrone[value].gameObject.SetActive(true);
        }

        panelsDrone[value].offsetMin = new Vector2(0, panelsDrone[value].offsetMin.y);
        panelsDrone[value].offsetMax = new Vector2(0, panelsDrone[value].offsetMax.y);

        StartCoroutine(_OpenDrone(value));
    }

    IEnumerator _OpenDrone(int value)
    {
       
            for (int i = 0; i < itemBMDrone[value].item.Length; i++)
            {
                itemBMDrone[value].item[i].Open();

                yield return new WaitForSeconds(0.1f);
            }
        
    }

    public void Close()
    {
        
    }
 
    /// <summary>
    /// Checks for room for the chosen card and fills the buy panel. Consumables open the quantity
    /// panel with count 0 and the buy button disabled. DroneGun and Battary need a free inventory
    /// cell, and every other type needs warehouse room. When a check fails, a message is shown and
    /// panelBuy is not activated.
    /// </summary>
    public void OpenBuy(TypeShop _type, int priceBuy, int gold, string _name, int _time, ItemBlackMarcket _item, string _nameItem)
    {
        _typeShop = _type;
        nameItem = _nameItem;

        if (_typeShop == BlackMarcket.TypeShop.Consumable)
        {
            panelMoreItem.SetActive(true);
            panelOne.SetActive(false);

            // For consumables, price is computed later by NextNumber and BackNumber as the count
            // changes.
            numberItem = 0;
            numberText.text = numberItem.ToString();
            buttonBuyExpander.interactable = numberItem > 0;


            if (!inventary.ChecFreeCell())
            {
                buttonBuyExpander.interactable = false;
                PanelOk.Open(LocalizationManager.GetWord("FullInventaryBase"));
                return;
            }

        }
        else
        {

            if (_typeShop == BlackMarcket.TypeShop.DroneGun)
            {

                if (!inventary.ChecFreeCell())
                {
                    buttonBuyExpander.interactable = false;
                    PanelOk.Open(LocalizationManager.GetWord("FullInventaryBase"));
                    return;
                }


                buttonBuyExpander.interactable = true;
            }
            else
            {
                if (_typeShop == BlackMarcket.TypeShop.Battary)
                {
                    if (!inventary.ChecFreeCell())
                    {
                        buttonBuyExpander.interactable = false;
                        PanelOk.Open(LocalizationManager.GetWord("FullInventaryBase"));
                        return;
                    }


                    buttonBuyExpander.interactable = true;
                }
                else
                {
                    buttonBuyExpander.interactable = true;
                    //Проверяем есть ли свобдное место в складе файлов


                    int free = 0;
                    for (int i = 0; i < CreateFurniture.maxWarehouse; i++)
                    {
                        if (PlayerSave.GetString("IdFurniture_" + i) != string.Empty)
                        {
                            free += 1;
                        }
                    }


                    if (free + 1 >= CreateFurniture.maxWarehouse)
                    {
                        PanelOk.Open(LocalizationManager.GetWord("BM_FullWerehouse"));
                        return;
                    }
                }
            }

            // Single items use the one-item panel and are charged priceBuy unchanged.
            panelMoreItem.SetActive(false);
            panelOne.SetActive(true);
            price = priceBuy;
        }


        panelBuy.SetActive(true);
        priceItem = priceBuy;
        nameBuy.text = _name;
        timeShipping = _time;
        item = _item;

        // Kept for _Buy, which divides timeShipping by it to get the early-finish rate.
        goldShipping = gold;
    }

    /// <summary>
    /// Starts a connection check; _Buy waits for its result.
    /// </summary>
    public void Buy()
    {
        CheckInternet.Connect(true);

        StartCoroutine(_Buy());
    }

    /// <summary>
    /// Runs once the connection check finishes. It refuses, in this order, when there is no free
    /// inventory cell, when a delivery is already pending, or when Crypto is short (which opens the
    /// Crypto shop). Otherwise it sends price, the card's itemList index and the duration, and
    /// AnswerServer applies the result.
    /// </summary>
    IEnumerator _Buy()
    {
        while(CheckInternet.load) yield return null;
        if (!CheckInternet.connect) yield break;

        if (!InventaryControll.ChecFreeCell("InventaryBase_"))
        {
            PanelOk.Open(LocalizationManager.GetWord("NotFreeCell"));
            panelOne.transform.parent.transform.parent.GetComponent<AnimationMenu>().Close();
            yield break;
        }

        if(shippingItem != -1)
        {
            PanelOk.Open(LocalizationManager.GetWord("BM_ShippingProduct"));
            panelOne.transform.parent.transform.parent.GetComponent<AnimationMenu>().Close();
            yield break;
        }

        if (price > EncriptValue.GetInt("Crypto"))
        {
            UIMenu.OpenShop(UIMenu.ShopPanel.Crypto);
            yield break;
        }

        lockedFinish = true;

        NetworkAsync.Profile.ProfilePlayer.SetBM(price, itemList.IndexOf(item), timeShipping);

        panelOne.transform.parent.transform.parent.GetComponent<AnimationMenu>().Close();

        if (timeShipping != 0)
        {
            // Minutes-per-gold rate for goldToEnd. timeShipping 60 and goldShipping 30 give 2, so
            // 10 minutes left costs (10 + 1) / 2 = 5.5, truncated to 5 gold.
            PlayerSave.SetFloat("DeltaToEndShipping", (float)timeShipping / goldShipping);
            // Restarts the local countdown that GetMinutes uses until the server time takes over.
            secondWait = 0;
            updateServer = false;

            if (imgLoad == null)
            {
                imgLoad = Instantiate(loadImage, item.transform);
                // The prefab's position is reused as the indicator's local position inside the
                // card.
                imgLoad.transform.localPosition = loadImage.transform.position;
            }

            item.AllCloseButton(true);
        }
        else
        {
            // Instant items change nothing locally yet; AnswerServer hands them over through
            // _Finish.
            PanelOk.Open(string.Empty, true);
        }
    }

    /// <summary>
    /// Handles the reply to a Crypto purchase. A reply with a "false" key shows an error and stops.
    /// Otherwise the balance is taken from the reply, not subtracted locally.
    /// </summary>
    public void AnswerServer(JsonData jd)
    {
        if (JsonToValue.Key(jd, "false"))
        {
            PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"));
            return;
        }

        EncriptValue.SetInt("Crypto", int.Parse(jd["crypto"].ToString(), CultureInfo.InvariantCulture));
        UIMenu.GetCrypto();


        lockedFinish = false;

        // For a delivery, the card is refreshed and the indicator removed. The server's start time
        // and item index are saved, and the price is kept in BMPriceObject so Finish can record it
        // on the created base object.
        if (timeShipping != 0)
        {
            ServerTimer.instance.checkBM = 0;
            instance.UpdateItem();
            instance.SetActiveImgLoad(false);

            PlayerSave.SetString("UtcTimeBlackMarcketTime", jd["utc_time"].ToString());
            shippingItem = int.Parse(jd["item"].ToString(), CultureInfo.InvariantCulture);
            if (itemList.IndexOf(item) == -1) Debug.LogError("Card black marcket not add to _ItemList_");
            PlayerSave.SetInt("BMPriceObject", price);
            PlayerSave.Save();

            if (PlayerSave.GetInt("TutorialMenu") <= 8)
            {
                Analytics.CustomEvent("Buy BM for crypto tutorial with shipping", new Dictionary<string, object>());
            }
            else
            {
                Analytics.CustomEvent("Buy BM for crypto with shipping", new Dictionary<string, object>());
            }
        }
        else
        {
            StartCoroutine(_Finish());
        }

        Analytics.CustomEvent("Buy black marcket: " + _typeShop, new Dictionary<string, object>());

        if (item.type == BlackMarcket.TypeShop.Enemy)
            TutorialMainMenu.instance.BuyEnemyBM();

    }

    /// <summary>
    /// Starts paying Gold to end a delivery early for the given card; _Ship continues after the
    /// connection check.
    /// </summary>
    public void ShipingBuy(ItemBlackMarcket _item)
    {
        CheckInternet.Connect(true);
        item = _item;

        StartCoroutine(_Ship());
    }

    /// <summary>
    /// ShieldBase and FlashData cards are never finished early here. The cost comes from goldToEnd
    /// at this moment, and too little Gold opens the Gold shop. Otherwise the card is locked under
    /// the indicator and the cost is sent, and AnswerGold completes the payment.
    /// </summary>
    IEnumerator _Ship()
    {
        while(CheckInternet.load) yield return null;
        if (!CheckInternet.connect) yield break;

        Debug.Log("BM_Shipping");

        if (item != null)
        {
            if (item.type == BlackMarcket.TypeShop.ShieldBase || item.type == BlackMarcket.TypeShop.FlashData)
            {
                yield break;
            }
        }

        goldEnd = goldToEnd();

        if (goldEnd > EncriptValue.GetInt("Gold"))
        {
            UIMenu.OpenShop(UIMenu.ShopPanel.Gold);
            yield break;
        }

        if (imgLoad == null)
        {
            imgLoad = Instantiate(loadImage, item.transform);
            imgLoad.transform.localPosition = loadImage.transform.position;
        }


        item.AllCloseButton(true);

        NetworkAsync.Profile.ProfilePlayer.SetBMGold(goldEnd);
    }

    /// <summary>
    /// Applies the reply to the gold payment. The Gold balance comes from the reply, and
    /// shippingItem from its item field; an empty field gives -1, which makes Finish skip the
    /// delivery branch. Finish then runs 0.1 s later. Exceptions such as a non-numeric field are
    /// logged rather than propagated.
    /// </summary>
    public void AnswerGold(JsonData jd)
    {
        try
        {
            Debug.Log("BM_Shipping_AnswerServer");
            if (JsonToValue.Key(jd, "false"))
            {
                PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"));
                return;
            }
            if (imgLoad != null)
            {
                Destroy(imgLoad);
            }

            EncriptValue.SetInt("Gold", int.Parse(jd["gold"].ToString(), CultureInfo.InvariantCulture));
            UIMenu.GetGold();

            if (jd["item"].ToString() != string.Empty)
            {
                shippingItem = int.Parse(jd["item"].ToString(), CultureInfo.InvariantCulture);
            }
            else
            {
                shippingItem = -1;
            }

            StartCoroutine(_Finish());
            if (PlayerSave.GetInt("TutorialMenu") <= 8)
            {
                Analytics.CustomEvent("Shipping BM for gold tutorial", new Dictionary<string, object>());
            }
            else
            {
                Analytics.CustomEvent("Shipping BM for gold", new Dictionary<string, object>());
            }

            if (item.type == BlackMarcket.TypeShop.Enemy)
                TutorialMainMenu.instance.ShippingEnemyBM();
        }
        catch (Exception exp)
        {

            Debug.Log("gold json: " + jd["gold"].ToString() + "; item json: " + jd["item"].ToString() + ";");
            Debug.LogError("BM Answer gold error: " + exp);

        }
    }

    /// <summary>
    /// Raises the count by one, up to what inventary.CheckInFreeCell reports for nameItem, then
    /// recomputes the total: priceItem 25 and count 3 give price 75. The buy button is enabled only
    /// for a count above 0.
    /// </summary>
    public void NextNumber()
    {
        if (numberItem < inventary.CheckInFreeCell(nameItem))
        {
            numberItem += 1;
        }
        numberText.text = numberItem.ToString();
        price = priceItem * numberItem;

        buttonBuyExpander.interactable = numberItem > 0;
    }

    /// <summary>
    /// Lowers the count, never below 0, and recomputes price the same way as NextNumber.
    /// </summary>
    public void BackNumber()
    {
        if (numberItem > 0)
        {
            numberItem -= 1;
        }
        numberText.text = numberItem.ToString();
        price = priceItem * numberItem;

        buttonBuyExpander.interactable = numberItem > 0;
    }

    /// <summary>
    /// Receives the remaining minutes and formatted time of the pending delivery and writes the
    /// gold cost and time to its card. Negative minutes, or the first 60 calls after a purchase
    /// while updateServer is false, switch to a countdown derived from timeShipping.
    /// </summary>
    public void GetMinutes(float min, string _time)
    {

        minuteToEnd = min;
        if (shippingItem != -1)
        {

            itemList[shippingItem].SetGoldTimer(goldToEnd().ToString());
        }

        if (shippingItem != -1)
        {
            itemList[shippingItem].SetTime(_time);
        }

        if (min < 0 || (updateServer == false && secondWait < 60))
        {
            // For example, timeShipping 5 and secondWait 30 give (300 - 30) / 60 = 4.5 minutes;
            // secondWait rises by one per call.
            minuteToEnd = (timeShipping * 60f - secondWait) / 60f;

            if (shippingItem != -1)
            {
                itemList[shippingItem].SetTime(UtcToTime.Seconds(timeShipping*60-secondWait));
            }


            if (shippingItem != -1)
            {
                itemList[shippingItem].SetGoldTimer(goldToEnd().ToString());
            }
            secondWait += 1;
        }
    }

    /// <summary>
    /// Converts minuteToEnd into Gold using the saved minutes-per-gold rate, truncating toward zero
    /// and never returning less than 1. A finished timer costs 1; minuteToEnd 0.4 at rate 2 gives
    /// 1.4 / 2 = 0.7, which truncates to 0 and is raised to 1.
    /// </summary>
    int goldToEnd()
    {
        int gold = 0;
        if (minuteToEnd <= 0)
        {
            gold = 1;
        }
        else
        {
            gold = (int)((minuteToEnd + 1) / PlayerSave.GetFloat("DeltaToEndShipping"));
        }

        if (gold <= 0)
            gold = 1;

        return gold;
    }

    /// <summary>
    /// Re-opens the current card so it redraws its state; it does nothing when no card is set.
    /// </summary>
    public void UpdateItem()
    {
        if (item != null)
        {
            item.Open();
        }
    }

    IEnumerator _Finish()
    {
        yield return new WaitForSeconds(0.1f);
        Finish();
    }
    
    //Завершить BM
    public void Finish()
    {
        // Completes a purchase. With shippingItem set, the delivered card's type decides where the
        // goods go; otherwise _typeShop selects a consumable stack or a battery. The result
        // message is built before shippingItem is cleared because it reads the name from that
        // card. All saves are then written and the furniture list is refreshed.
        lockedFinish = true;
        bool locFree = true;

        // The local item shadows the field in this block. It is the delivered card, which after a
        // restored delivery can differ from the card last opened.
        if (shippingItem != -1)//with shipping
        {
            TutorialMainMenu.instance.BMShipping();

            var item = itemList[shippingItem];

            //Ставим куплено количество в один товар
            PlayerSave.SetInt("BM_" + item.type, PlayerSave.GetInt("BM_" + item.type) + 1);
            // Types outside this list become base objects in the warehouse; the listed types go
            // into the inventory below. The BM_<type> counter above counts every delivered unit.
            if (item.type != BlackMarcket.TypeShop.Drone && item.type != BlackMarcket.TypeShop.DroneGun && item.type != BlackMarcket.TypeShop.EnemyGun && item.type != BlackMarcket.TypeShop.DroneModuls && item.type != BlackMarcket.TypeShop.PlayerGun)
            {

                //Если куплен центральный дрон
                if (item.type == BlackMarcket.TypeShop.BaseDrones)
                {
                    PlayerSave.SetInt("BM_BaseDrones", 1);
                }

                //Если куплена лаборатотия
                if (item.type == BlackMarcket.TypeShop.Laboratory)
                {
                    PlayerSave.SetInt("BM_Laboratory", 1);
                }

                //Если куплена консоль с камерой
                if (item.type == BlackMarcket.TypeShop.CameraConsole)
                {
                    PlayerSave.SetInt("BM_CameraConsole", 1);
                }

                if (item.type == BlackMarcket.TypeShop.Server)
                    TutorialMainMenu.instance.BuyServer();

                if (item.type == BlackMarcket.TypeShop.Enemy)
                    TutorialMainMenu.instance.FinishEnemyBM();

                item.AllCloseButton(false);
                item.Open();
                // locFree limits placement to the first empty slot. If no slot is empty, no object
                // is created, although the counter and flags above are already set.
                for (int i = 0; i < CreateFurniture.maxWarehouse; i++)
                {
                    if (PlayerSave.GetString("IdFurniture_" + i) == string.Empty && locFree)
                    {
                        // The new object gets a fresh id, a localized name with the id appended
                        // and the zeroed settings from ListParametr. The price saved by
                        // AnswerServer is stored under PriceObj + id.
                        var id = BaseSaveControl.GetFreeId().ToString();
                        BaseSaveControl.SetObj(
                            int.Parse(id, CultureInfo.InvariantCulture),
                            item.type.ToString(),
                            LocalizationManager.GetWord("BM_" + item.type.ToString()) + " " + id,
                            ListParametr(item.type)
                        );

                        PlayerSave.SetString("IdFurniture_" + i, id);
                        BaseSaveControl.SetWarehouse(i, id, true);

                        BaseSave.SetInt("PriceObj" + id, PlayerSave.GetInt("BMPriceObject"));


                        Debug.Log("Finish shipping " + item.type.ToString() + ", id: " + id + ", price: " + PlayerSave.GetInt("BMPriceObject"));
                        locFree = false;
                    }
                }
            }
            if (item.type == BlackMarcket.TypeShop.Drone)
            {
                PlayerSave.SetInt("DroneInGame", 1);
                item.AllCloseButton(false);
                item.Open();
                BuyDrone(itemList[shippingItem].NameItem());
            }
            //закупки модулей всех
            if (item.type == BlackMarcket.TypeShop.DroneGun)
            {
                // DroneGun items are named "Item1" followed by typeGun + 1, so typeGun 2 gives
                // "Item13". The stored value is levelGun + 1.
                BuyItem("Item1" + (item.typeGun + 1), item.levelGun + 1);
                item.AllCloseButton(false);
                item.Open();
            }
            if (item.type == BlackMarcket.TypeShop.EnemyGun)
            {
                TutorialMainMenu.instance.BuyEnemyGun();

                // Enemy and player guns use "Item" + typeGun with value levelGun + 1, while drone
                // modules below store levelGun unchanged.
                BuyItem("Item" + item.typeGun, item.levelGun + 1);
                item.AllCloseButton(false);
                item.Open();
            }
            if (item.type == BlackMarcket.TypeShop.DroneModuls)
            {
                BuyItem(itemList[shippingItem].NameItem(), itemList[shippingItem].levelGun);
                item.AllCloseButton(false);
                item.Open();
            }
            if (item.type == BlackMarcket.TypeShop.PlayerGun)
            {
                BuyItem("Item" + item.typeGun, item.levelGun + 1);
                item.AllCloseButton(false);
                item.Open();
            }
        }
        else if (_typeShop == BlackMarcket.TypeShop.Consumable)
        {
            BuyExpander();
        }

        else if (_typeShop == BlackMarcket.TypeShop.Battary)
        {
            // A battery goes into the inventory as "Item26" with value 100.
            BuyItem("Item26", 100);
        }
        if (shippingItem != -1)
        {
            Analytics.CustomEvent("Buy black marcket end shipping: " + itemList[shippingItem].type, new Dictionary<string, object>());
        }

        
        // Without a delivery, the name comes from the card field item, so that field must be set
        // for consumable and battery purchases.
        PanelOk.Open(LocalizationManager.GetWord("BM_ShippingBase") + System.Environment.NewLine + System.Environment.NewLine + ((shippingItem != -1) ? LocalizationManager.GetWord(itemList[shippingItem].nameLang) : LocalizationManager.GetWord(item.nameLang)));

        shippingItem = -1;

        PlayerSave.Save();
        BaseSaveControl.Save();
        CreateFurniture.instance.CheckNew();
        // Clears the profile's pending item name once the goods are handed over.
        NetworkAsync.Profile.ProfilePlayer.Set("NameItemBM", string.Empty);
    }

    /// <summary>
    /// Adds the chosen count to the consumable's inventory cell when the sum fits that cell's
    /// maxItem. The cap in NextNumber keeps the count within free capacity.
    /// </summary>
    void BuyExpander()
    {
        int cell = inventary.ChecNumberCell(nameItem);

        InventaryControll.SetCell("InventaryBase_", cell, nameItem, (numberItem + InventaryControll.GetCellValue("InventaryBase_", cell)) <= inventary.cellsBox.cells[cell].maxItem ? (InventaryControll.GetCellValue("InventaryBase_", cell) + numberItem) : numberItem);
    }

    /// <summary>
    /// Puts a drone into an inventory cell with value 150 and a parameter list of four zeros
    /// followed by the drone's id from IdDroneInGame, then names it after that id. "Item27" also
    /// gets a BombDroneCustom of 5. IdDroneInGame is then incremented so the next drone gets a new
    /// id.
    /// </summary>
    void BuyDrone(string _nameItem)
    {
        Debug.Log("Drone buy name: " + _nameItem);

        int cell = inventary.ChecNumberCell(_nameItem, true);

        InventaryControll.SetCell("InventaryBase_", cell, _nameItem, 150);

        List<float> list = new List<float>();

        list.Add(0);//HeathControll
        list.Add(0);//RadiationControll
        list.Add(0);//OxygenControll
        list.Add(0);//BombControll
        list.Add(PlayerSave.GetInt("IdDroneInGame"));

        PlayerSave.SetString("NameDroneCustom" + PlayerSave.GetInt("IdDroneInGame"), LocalizationManager.GetWord("BM_Drone") + " " + PlayerSave.GetInt("IdDroneInGame"));

        InventaryControll.SetParam("InventaryBase_", cell, list, false);

        if (_nameItem == "Item27")
            PlayerSave.SetFloat("BombDroneCustom" + PlayerSave.GetInt("IdDroneInGame"), 5f);

        PlayerSave.SetInt("IdDroneInGame", PlayerSave.GetInt("IdDroneInGame") + 1);
    }

    /// <summary>
    /// Writes the item name and value into the cell that ChecNumberCell selects, passing true as
    /// BuyDrone does.
    /// </summary>
    void BuyItem(string _nameItem, int value)
    {
        int cell = inventary.ChecNumberCell(_nameItem, true);
        InventaryControll.SetCell("InventaryBase_", cell, _nameItem, value);
    }

    /// <summary>
    /// Destroys the loading indicator if one exists.
    /// </summary>
    public void SetActiveImgLoad(bool value)
    {
        if (imgLoad != null)
        {
            Destroy(imgLoad);
        }
    }

    /// <summary>
    /// Returns unlockedLevel of the card whose NameItem matches, and when lvlItem is not -1, whose
    /// levelGun also equals lvlItem. Cards with an empty name are skipped, the last match wins, and
    /// 0 means no match.
    /// </summary>
    public int LevelItemUnlocked(string nameItem, int lvlItem = -1)
    {
        int level = 0;

        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].NameItem() != string.Empty)
            {
                if (lvlItem == -1)
                {
                    if (itemList[i].NameItem() == nameItem)
                    {
                        level = itemList[i].unlockedLevel;
                    }
                }
                else
                {
                    if (itemList[i].NameItem() == nameItem && lvlItem == itemList[i].levelGun)
                    {
                        level = itemList[i].unlockedLevel;
                    }
                }
            }
        }

        return level;
    }
    /// <summary>
    /// if == 0 - off
    /// if > 0 - on
    /// </summary>
    public List<float> ListParametr(TypeShop _types)
    {
        // Builds the default settings for a new base object, one zero per setting of that type:
        // seven for Turret, two for Server. Types without a branch get an empty list.
        List<float> list = new List<float>();

        if (_types == TypeShop.Barrel_Explosion || _types == TypeShop.BaseDrones || _types == TypeShop.Laboratory)
        {
            list.Add(0);//SizePilar
        }

        if (_types == TypeShop.ControlConsole)
        {
            list.Add(0);//HeathGateOpenControll
            list.Add(0);//RadiationRadiusControll
            list.Add(0);//OxygenGateOpenControll
            list.Add(0);//EnemyAttackControll
        }

        if (_types == TypeShop.Enemy || _types == TypeShop.EnemyBig)
        {
            list.Add(0);//HeathControll
            list.Add(0);//RadiationStopArange
            list.Add(0);//OxygenFatigue
            list.Add(0);//BatteryLife
            list.Add(0);//ProximityRange
        }

        if (_types == TypeShop.CameraConsole)
        {
            list.Add(0);//ViewArenge
            list.Add(0);//ViewFastForward
            list.Add(0);//ViewAngle
        }

        if (_types == TypeShop.Camera)
        {
            list.Add(0);//ViewType
            list.Add(0);//ViewAngle
            list.Add(0);//ViewOpenDoor
        }

        if (_types == TypeShop.Generator)
        {
            list.Add(0);//ViewType
            list.Add(0);//GeneratorPower
            list.Add(0);//GeneratorTime
        }

        if (_types == TypeShop.Laser)
        {
            list.Add(0);//SoundAbout
            list.Add(0);//OpenDoor
            list.Add(0);//TypeShield
        }

        if (_types == TypeShop.Pillar)
        {
            list.Add(0);//Stength
            list.Add(0);//LockDoor
        }

        if (_types == TypeShop.Server)
        {
            list.Add(0);//HeathBase
            list.Add(0);//SoundFind
        }

        if (_types == TypeShop.Velcro)
        {
            list.Add(0);//RotationSpeed
            list.Add(0);//Length
            list.Add(0);//OpenDoor
        }

        if (_types == TypeShop.Turret)
        {
            list.Add(0);//TypeGun
            list.Add(0);//TypeBullet
            list.Add(0);//HeathEnemy
            list.Add(0);//DamageToParametr1
            list.Add(0);//SoundGun
            list.Add(0);//OpenGate
            list.Add(0);//HeathTurret
        }

        if (_types == TypeShop.TurretLaser)
        {
            list.Add(0);//TypeGun   0
            list.Add(0);//TypeBullet   0
            list.Add(0);//HeathEnemy   0
            list.Add(0);//DamageToParametr1   0
            list.Add(0);//SoundGun   0
            list.Add(0);//OpenGate 0
            list.Add(0);//HeathTurret
        }

        return list;
    }

    public List<float> ListParametr(string _types)
    {
        // Same lists keyed by the type's name as stored in save data; a name matching no branch
        // returns an empty list.
        List<float> list = new List<float>();

        if (_types == TypeShop.Barrel_Explosion.ToString() || _types == TypeShop.BaseDrones.ToString() || _types == TypeShop.Laboratory.ToString())
        {
            list.Add(0);//SizePilar
        }

        if (_types == TypeShop.ControlConsole.ToString())
        {
            list.Add(0);//HeathGateOpenControll
            list.Add(0);//RadiationRadiusControll
            list.Add(0);//OxygenGateOpenControll
            list.Add(0);//EnemyAttackControll
        }

        if (_types == TypeShop.Enemy.ToString())
        {
            list.Add(0);//HeathControll
            list.Add(0);//RadiationStopArange
            list.Add(0);//OxygenFatigue
            list.Add(0);//BatteryLife
            list.Add(0);//ProximityRange
        }

        if (_types == TypeShop.CameraConsole.ToString())
        {
            list.Add(0);//ViewArenge
            list.Add(0);//ViewFastForward
            list.Add(0);//ViewAngle
        }

        if (_types == TypeShop.Camera.ToString())
        {
            list.Add(0);//ViewType
            list.Add(0);//ViewAngle
            list.Add(0);//ViewOpenDoor
        }

        if (_types == TypeShop.Generator.ToString())
        {
            list.Add(0);//ViewType
            list.Add(0);//GeneratorPower
            list.Add(0);//GeneratorTime
        }

        if (_types == TypeShop.Laser.ToString())
        {
            list.Add(0);//SoundAbout
            list.Add(0);//OpenDoor
            list.Add(0);//TypeShield
        }

        if (_types == TypeShop.Pillar.ToString())
        {
            list.Add(0);//Stength
            list.Add(0);//LockDoor
        }

        if (_types == TypeShop.Server.ToString())
        {
            list.Add(0);//HeathBase
            list.Add(0);//SoundFind
        }

        if (_types == TypeShop.Velcro.ToString())
        {
            list.Add(0);//RotationSpeed
            list.Add(0);//Length
            list.Add(0);//OpenDoor
        }

        if (_types == TypeShop.Turret.ToString())
        {
            list.Add(0);//TypeGun
            list.Add(0);//TypeBullet
            list.Add(0);//HeathEnemy
            list.Add(0);//DamageToParametr1
            list.Add(0);//SoundGun
            list.Add(0);//OpenGate
            list.Add(0);//HeathTurret
        }

        return list;
    }

    /// <summary>
    /// Grants a base object of the named type the way Finish does for a delivery, but with no
    /// delivery, price or tutorial steps. Drone, DroneGun, EnemyGun and DroneModuls only raise the
    /// BM_ counter.
    /// </summary>
    public void BuyItemForDebug(string _type)
    {
        bool locFree = true;

        PlayerSave.SetInt("BM_" + _type, PlayerSave.GetInt("BM_" + _type) + 1);
        if (_type != TypeShop.Drone.ToString() && _type != TypeShop.DroneGun.ToString() && _type != TypeShop.EnemyGun.ToString() && _type != TypeShop.DroneModuls.ToString())
        {
           
            //Если куплен центральный дрон
            if (_type == BlackMarcket.TypeShop.BaseDrones.ToString())
            {
                PlayerSave.SetInt("BM_BaseDrones", 1);
            }

            //Если куплена лаборатотия
            if (_type == BlackMarcket.TypeShop.Laboratory.ToString())
            {
                PlayerSave.SetInt("BM_Laboratory", 1);
            }
            
            //Если куплена консоль с камерой
            if (_type == BlackMarcket.TypeShop.CameraConsole.ToString())
            {
                PlayerSave.SetInt("BM_CameraConsole", 1);
            }

            for (int i = 0; i < CreateFurniture.maxWarehouse; i++)
            {
                if (PlayerSave.GetString("IdFurniture_" + i) == string.Empty && locFree)
                {
                    var id = BaseSaveControl.GetFreeId().ToString();
                    BaseSaveControl.SetObj(
                        int.Parse(id, CultureInfo.InvariantCulture),
                        _type,
                        LocalizationManager.GetWord("BM_" + _type.ToString()) + " " + id,
                        ListParametr(_type)
                    );
                    
                    PlayerSave.SetString("IdFurniture_" + i, id);
                    BaseSaveControl.SetWarehouse(i, id, true);

                    Debug.Log("Finish shipping " + _type.ToString() + ", id: " + id);
                    locFree = false;
                }
            }
        }
        
        PlayerSave.Save();
        CreateFurniture.instance.CheckNew();
    }

    /// <summary>
    /// Returns true when the text equals one of the TypeShop names exactly, including case.
    /// </summary>
    public bool CheckItemForDebug(string _type)
    {
        bool name = false;

        for (int i = 0; i < System.Enum.GetNames(typeof(TypeShop)).Length; i++)
        {
            if (System.Enum.GetNames(typeof(TypeShop))[i]== _type)
            {
                name = true;   
            }
        }
        
        return name;
    }

    /// <summary>
    /// Instant purchase for Gold, started after a connection check.
    /// </summary>
    public void ClickBuyNow(TypeShop _type, string gold, ItemBlackMarcket item)
    {
        CheckInternet.Connect(true);

        StartCoroutine(_BuyNow(gold, item));
    }

    /// <summary>
    /// Compares the card's Gold price with the balance (int.Parse throws on text that is not an
    /// integer). It then treats the card as a finished delivery: shippingItem is set to the card's
    /// index so Finish takes the delivery branch. The Gold is subtracted locally, the new balance
    /// is written to the profile, and Finish runs at once.
    /// </summary>
    IEnumerator _BuyNow(string gold, ItemBlackMarcket item)
    {
        while (CheckInternet.load) yield return null;
        if (!CheckInternet.connect) yield break;

        if (int.Parse(gold, CultureInfo.InvariantCulture) > EncriptValue.GetInt("Gold"))
        {
            UIMenu.OpenShop(UIMenu.ShopPanel.Gold);
            yield break;
        }

        shippingItem = itemList.IndexOf(item);
        this.item = item;

        // Vector2.right tells CloseBuyNow to close the popup unconditionally.
        CloseBuyNow(Vector2.right);

        EncriptValue.MinusInt("Gold", int.Parse(gold, CultureInfo.InvariantCulture));
        UIMenu.GetGold();

        NetworkAsync.Profile.ProfilePlayer.Set("Gold", EncriptValue.GetInt("Gold").ToString());

        Finish();

        Analytics.CustomEvent("Buy now BM: ", new Dictionary<string, object>
            {
                { "Type",this.item.type.ToString() },
                { "Level gun",this.item.levelGun },
                { "Type gun",this.item.typeGun }
            });
    }

    /// <summary>
    /// The single open buy-now popup, or null.
    /// </summary>
    public GameObject panelBuyNow;
    [Space(20)]
    [Header("buy now")]
    [SerializeField] GameObject prefabBuyNow;

    /// <summary>
    /// With true, closes any open popup and instantiates a new one under parent, set up with the
    /// card's type, Gold price and card. With false, it only closes the open popup.
    /// </summary>
    public void ActiveBuyNow(bool value, Transform parent, TypeShop _type, int gold, ItemBlackMarcket item)
    {
        if (value)
        {
            if (panelBuyNow != null)
            {
                panelBuyNow.GetComponent<AnimationMenu>().Close();
            }
            panelBuyNow = Instantiate(prefabBuyNow, parent);
            panelBuyNow.GetComponent<BMBuyNow>().Set(_type, gold, item);
        }
        else
        {
            if (panelBuyNow != null)
            {
                panelBuyNow.GetComponent<AnimationMenu>().Close();
            }
        }
    }

    /// <summary>
    /// Serves as both the ScrollRect listener of every panel and a direct close call. Vector2.right
    /// forces a close. Any other value closes only when it differs from the last position seen, so
    /// repeated events at one position do nothing. A scroll position of exactly (1, 0) also takes
    /// the forced branch.
    /// </summary>
    public void CloseBuyNow(Vector2 value)
    {
        if (value == Vector2.right)
        {
            if (panelBuyNow != null)
            {
                panelBuyNow.GetComponent<AnimationMenu>().Close();
            }
        }
        else
        {
            if (value != lastPos)
            {
                if (panelBuyNow != null)
                {
                    panelBuyNow.GetComponent<AnimationMenu>().Close();
                }

                lastPos = value;
            }
        }
    }

    /// <summary>
    /// Last scroll position passed to CloseBuyNow; it starts at (0, 0).
    /// </summary>
    Vector2 lastPos;
}
