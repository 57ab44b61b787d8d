/*
 * Shows one upgrade row for an Improvement.Param: its name and level, then either a card-needed
 * view or the next level's cost in time, crypto and required items. The scroll-aware Set
 * subscribes UpdatePosition and fills the costs lazily when the row becomes visible, while the
 * plain Set fills them at once. _Set and UpdateInfo look up the costs, count stock across base,
 * player and server inventories, and enable the upgrade button only when every item is covered.
 * Improve spends the crypto and items and starts the server timer. UpdateTime, SetTime and Finish
 * then drive the display while the upgrade runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using SaveOptions;
using FileData;

public class PanelImprovement : MonoBehaviour
{
    [SerializeField] private Text labelText;
    [SerializeField] private Text timeText;
    [SerializeField] private Text cryptText;
    [SerializeField] private Text goldText;
    [SerializeField] private Transform parentCard;

    [SerializeField] private Craft[] listItem;
    [SerializeField] private GameObject objCard;
    [SerializeField] private GameObject objImprove;

    [SerializeField] private Text needCardText;

    [SerializeField] private GameObject imgNew;

    /// <summary>
    /// Created by the first SetCard call that needs it and kept for later calls.
    /// </summary>
    private GameObject card;

    [SerializeField] private GameObject butImprove;
    [SerializeField] private GameObject butGold;
    [SerializeField] private GameObject imgLoad;

    /// <summary>
    /// Cost of the next level, computed by _Set or UpdateInfo and spent or saved by Improve.
    /// </summary>
    private int minute;
    private int crypto;
    private int gold;
    /// <summary>
    /// True while the row shows the running upgrade; UpdateTime, SetTime and Finish do nothing
    /// without it.
    /// </summary>
    private bool updateTime;
    private Improvement.Param param;
    [SerializeField] private CanvasGroup group;

    private ScrollRect.ScrollRectEvent scrollOnValue;

    private RectTransform rect;
    private RectTransform rectParent;

    /// <summary>
    /// Allows UpdatePosition to start the lazy fill; ImprovementObj.ListPanels clears it.
    /// </summary>
    public bool createItem;
    [SerializeField] private bool isFullyVisible;

    /// <summary>
    /// Inventory cells holding required items, appended by each AllNumberItem call in base, player,
    /// then server order, and emptied by Improve.
    /// </summary>
    private List<DataItem> numCells = new List<DataItem>();
    private List<GameObject> objItem = new List<GameObject>();

    /// <summary>
    /// Delay in seconds before Update starts fading the row in.
    /// </summary>
    private float offsetAlpha = 0.15f;

    /// <summary>
    /// Ensures UpdatePosition starts _Set only once.
    /// </summary>
    private bool create = true;
    
    /// <summary>
    /// Set by UpdateParam; the refresh waits until the row is visible.
    /// </summary>
    private bool updateInfo;
    
    public void Set(Improvement.Param param, ScrollRect.ScrollRectEvent scroll)
    {
        // The row starts transparent and Update fades it in.
        group.alpha = 0.0F;

        Improvement.instance.SetPanel(this);

        rect = GetComponent<RectTransform>();
        rectParent = transform.parent.transform.parent.GetComponent<RectTransform>();

        scrollOnValue = scroll;
        scroll.AddListener(UpdatePosition);

        labelText.text = param.nameLabel + " / " + param.lvl + " " + LocalizationManager.GetWord("Lvl");

        // A CheckUseCard result below 2 switches to the card view. That deactivates objImprove, so
        // the return below skips all cost handling.
        SetCard(DrawningCard.instance.CheckUseCard(param.key, param.lvl) < 2, param);

        this.param = param;
        if (!objImprove.activeSelf) return;

        imgLoad.SetActive(false);

        // When the running upgrade (name plus id) is this row, the timer state is shown instead of
        // costs: item cells and the upgrade button are hidden and the gold button is shown.
        if(Improvement.instance.GetNameImprove() + Improvement.instance.GetIdImprove() == param.key + param.id)
        {
            print("runing improved");
            ActiveButton(false);
            ActiveCell(false);
            updateTime = true;
            createItem = false;
            
        }
        else
        {
            // Otherwise the fill is left to UpdatePosition, checked now and on every later scroll.
            createItem = true;
            UpdatePosition(Vector2.zero);
        }
    }
    
    /// <summary>
    /// Same as the scroll-aware overload but with no listener and no fade reset, and it fills the
    /// costs immediately; UpdatePanel uses it after a level-up.
    /// </summary>
    public void Set(Improvement.Param param)
    {

        Improvement.instance.SetPanel(this);

        labelText.text = param.nameLabel + " / " + param.lvl + " " + LocalizationManager.GetWord("Lvl");

        SetCard(DrawningCard.instance.CheckUseCard(param.key, param.lvl) < 2, param);

        this.param = param;
        if (!objImprove.activeSelf) return;

        imgLoad.SetActive(false);

        

        if (Improvement.instance.GetNameImprove() + Improvement.instance.GetIdImprove() == param.key + param.id)
        {
            print("runing improved");
            ActiveButton(false);
            ActiveCell(false);
            updateTime = true;
            createItem = false;
        }
        else
        {
            StartCoroutine(_Set(param));
        }
    }

    private IEnumerator _Set(Improvement.Param param)
    {
        // Item icons from an earlier fill are destroyed before new ones are created.
        for (int i = 0; i < objItem.Count; i++)
        {
            Destroy(objItem[i]);
        }
        objItem.Clear();

        ActiveCell(true);
        ActiveButton(true);
        updateTime = false;

        // The first underscore part of the key names the table and the rest names the entry: "A_B"
        // gives k "B", "A_B_C" gives "B_C", and with four or more parts only the second and third
        // are kept.
        string[] t = param.key.Split('_');
        string k = string.Empty;

        if (t.Length == 2)
        {
            k = t[1];
        }
        else
        {
            k = t[1] + "_" + t[2];
        }

        // Costs are those of level lvl + 1. gold is a quarter of the Learn price rounded up (price
        // 10 gives 3). crypto is price_card integer-divided by 4 and raised by round_to to a
        // multiple of 100: 1000 gives 250 and then 300, while 800 gives 200 and stays.
        minute = (int)Improvement.GetValue("Learn", param.lvl + 1, "time_improve");
        gold =  (int)Mathf.Ceil(Improvement.GetValue("Learn", param.lvl + 1, "price") / 4f);
        crypto = round_to(int.Parse(Improvement.GetValue(t[0], k, param.lvl + 1, "price_card").ToString(),CultureInfo.InvariantCulture) / 4);

        timeText.text = UtcToTime.Minute(minute);
        cryptText.text = crypto.ToString();

        // One flag per required item, true when the counted stock meets the requirement.
        bool[] listSet = new bool[Improvement.GetValueList(t[0], k, param.lvl + 1, "item").Count];

        for (int i = 0; i < listItem.Length; i++)
        {
            // Slots beyond the required count are hidden. If more items are required than there
            // are slots, the extra flags stay false and the button stays disabled.
            listItem[i].parent.gameObject.SetActive(i < Improvement.GetValueList(t[0], k, param.lvl + 1, "item").Count);
            if (i < Improvement.GetValueList(t[0], k, param.lvl + 1, "item").Count)
            {
                string level = Improvement.GetValueList(t[0], k, param.lvl + 1, "item")[i]["level"].ToString();
                string name = Improvement.GetValueList(t[0], k, param.lvl + 1, "item")[i]["name"].ToString();
                // Level "0" marks an unleveled item, so it is counted with an empty level string.
                int value = AllNumberItem(name, level == "0" ? string.Empty : level);
                int num = int.Parse(Improvement.GetValueList(t[0], k, param.lvl + 1, "item")[i]["value"].ToString(), CultureInfo.InvariantCulture);

                listItem[i].numberText.text = value + " / " + num;
                // Stored so that Improve knows which item to take, how many, and of which level.
                listItem[i].value = num;
                listItem[i].nameItem = name;
                listItem[i].lvl = int.Parse(level, CultureInfo.InvariantCulture);
                listSet[i] = value >= num;
                // Display-only icon: its InventaryItem is disabled, it is scaled to 0.7, and it is
                // placed first among the slot's children.
                GameObject obj = InventaryControll.CreateItem(name, 0, listItem[i].parent);
                obj.GetComponent<InventaryItem>().UpdateInfo(level != "0" ? level : string.Empty);
                obj.GetComponent<InventaryItem>().enabled = false;
                obj.transform.localScale = new Vector2(0.7f, 0.7f);
                obj.transform.SetAsFirstSibling();
                objItem.Add(obj);
            }
        }

        int _bool = 0;
        for (int i = 0; i < listSet.Length; i++)
        {
            if (listSet[i]) _bool++;
        }
        // Interactable only when every flag is true; with no required items, 0 >= 0 enables it.
        butImprove.GetComponent<Button>().interactable = _bool >= listSet.Length;

        yield return new WaitForSeconds(0.1f);
    }
    
    /// <summary>
    /// Only marks the row; UpdatePosition refreshes it the next time it runs while the row is
    /// visible.
    /// </summary>
    public void UpdateParam()
    {
        updateInfo = true;
    }
    
    /// <summary>
    /// Repeats the cost and stock calculation of _Set, but refreshes only the texts, stored slot
    /// data and button state, and leaves the item icons in place.
    /// </summary>
    private void UpdateInfo()
    {
        string[] t = param.key.Split('_');
        string k = string.Empty;

        if (t.Length == 2)
        {
            k = t[1];
        }
        else
        {
            k = t[1] + "_" + t[2];
        }

        minute = (int)Improvement.GetValue("Learn", param.lvl + 1, "time_improve");
        gold = (int)Mathf.Ceil(Improvement.GetValue("Learn", param.lvl + 1, "price") / 4f);
        crypto = round_to(int.Parse(Improvement.GetValue(t[0], k, param.lvl + 1, "price_card").ToString(), CultureInfo.InvariantCulture) / 4);

        timeText.text = UtcToTime.Minute(minute);
        cryptText.text = crypto.ToString();

        bool[] listSet = new bool[Improvement.GetValueList(t[0], k, param.lvl + 1, "item").Count];

        for (int i = 0; i < listItem.Length; i++)
        {
            listItem[i].parent.gameObject.SetActive(i < Improvement.GetValueList(t[0], k, param.lvl + 1, "item").Count);
            if (i < Improvement.GetValueList(t[0], k, param.lvl + 1, "item").Count)
            {
                string level = Improvement.GetValueList(t[0], k, param.lvl + 1, "item")[i]["level"].ToString();
                string name = Improvement.GetValueList(t[0], k, param.lvl + 1, "item")[i]["name"].ToString();
                int value = AllNumberItem(name, level == "0" ? string.Empty : level);
                int num = int.Parse(Improvement.GetValueList(t[0], k, param.lvl + 1, "item")[i]["value"].ToString(), CultureInfo.InvariantCulture);

                listItem[i].numberText.text = value + " / " + num;
                listItem[i].value = num;
                listItem[i].nameItem = name;
                listItem[i].lvl = int.Parse(level, CultureInfo.InvariantCulture);
                listSet[i] = value >= num;
            }
        }

        int _bool = 0;
        for (int i = 0; i < listSet.Length; i++)
        {
            if (listSet[i]) _bool++;
        }
        butImprove.GetComponent<Button>().interactable = _bool >= listSet.Length;
    }

    /// <summary>
    /// True shows the card view, false shows the cost view; imgNew is hidden either way.
    /// </summary>
    private void SetCard(bool value, Improvement.Param param)
    {
        objCard.SetActive(value);
        objImprove.SetActive(!value);
        imgNew.SetActive(false);

        if(value)
        {
            needCardText.text = LocalizationManager.GetWord("ImprovementNeedCard");
            if(card == null)
            {
                card = Instantiate(RuntimeResources.Load("UI/Cards/Card"), parentCard);
                card.GetComponent<ButtonCard>().UpdateInfo(param.key, param.lvl, true);
            }
        }
    }
    
    public void Improve()
    {
        // Starts a connectivity check; _connect waits while CheckInternet.load is true and
        // silently stops if there is no connection.
        CheckInternet.Connect(true);
        StartCoroutine(_connect());
    }

    private IEnumerator _connect()
    {
        while(CheckInternet.load)
        {
            yield return null;
        }

        if(!CheckInternet.connect)
        {
            yield break;
        }

        // Not enough crypto opens the crypto shop, and a non-empty ImproveOjb save means an
        // upgrade is already running; either case stops before anything is spent.
        if (EncriptValue.GetInt("Crypto") < crypto)
        {
            UIMenu.OpenShop(UIMenu.ShopPanel.Crypto);
            yield break;
        }
        if (PlayerSave.GetString("ImproveOjb") != string.Empty) {
            PanelOk.Open(LocalizationManager.GetWord("ImproveAlready"));
            yield break;
        }

        ActiveCell(false);
        imgLoad.SetActive(true);
        butImprove.SetActive(false);

        // Crypto is taken before any items, and the balance display is refreshed straight away.
        EncriptValue.MinusInt("Crypto", crypto);
        UIMenu.instance.SetCrypto();
        UIMenu.GetCrypto();

        updateTime = true;
        Improvement.instance.lockedFinish = true;
        
        // Items come out of the cells gathered in numCells, in the order they were recorded: base,
        // then player, then each server. Level-0 items take only what is needed from a stack.
        // A leveled item's cell holds one item, its value being the level: only cells of the
        // required level are taken, one item each.
        for (int i = 0; i < listItem.Length; i++)
        {
            if(listItem[i].nameItem != string.Empty)
            {
                for(int k = 0; k < numCells.Count; k++)
                {
                    string nameItem = InventaryControll.GetCellName(numCells[k].nameInvenatry, numCells[k].numCell);

                    // Each slot's value counts down as items are taken and stops matching at 0.
                    if(nameItem == listItem[i].nameItem && listItem[i].value > 0)
                    {
                        if (listItem[i].lvl == 0)
                        {
                            // A stack no larger than the remaining need is removed whole: need 5
                            // and a cell of 3 removes the cell and leaves a need of 2. A larger
                            // stack is reduced: need 2 and a cell of 7 sets the cell to 5 and the
                            // need to 0.
                            if (InventaryControll.GetCellValue(numCells[k].nameInvenatry, numCells[k].numCell) <= listItem[i].value)
                            {
                                listItem[i].value -= InventaryControll.GetCellValue(numCells[k].nameInvenatry, numCells[k].numCell);
                                InventaryControll.RemoveCell(numCells[k].nameInvenatry, numCells[k].numCell);
                            }
                            else
                            {
                                int value = InventaryControll.GetCellValue(numCells[k].nameInvenatry, numCells[k].numCell) - listItem[i].value;
                                InventaryControll.SetCell(numCells[k].nameInvenatry, numCells[k].numCell, value);
                                listItem[i].value = 0;
                            }
                        }
                        else if (InventaryControll.GetCellValue(numCells[k].nameInvenatry, numCells[k].numCell) == listItem[i].lvl)
                        {
                            listItem[i].value -= 1;
                            InventaryControll.RemoveCell(numCells[k].nameInvenatry, numCells[k].numCell);
                        }
                        
                    }
                }
            }
        }
        // The timer is started on the server under the player's id for the computed minutes.
        ServerTimer.Set(PlayerSave.GetString("PlayerID"), minute, ServerTimer.Type.Improve);
        // Saves minutes per unit of gold price, e.g. 60 minutes and a gold price of 3 give 20.
        PlayerSave.SetFloat("DeltaToEndImprovement", (float)minute / gold);
        Improvement.instance.SetImprove(param.key, param.id, minute);
        
        PlayerSave.Save(true);
    }
    
    /// <summary>
    /// Hands the row to Improvement.GoldFinish and shows the loader in place of the gold button;
    /// SetTime or Finish hide the loader again.
    /// </summary>
    public void GoldImprove()
    {
        Improvement.instance.GoldFinish(this);
        imgLoad.SetActive(true);
        butGold.SetActive(false);
    }

    public void UpdatePanel()
    {
        print("Update improvement");

        // The level rises only while below 9: 8 becomes 9, and 9 stays 9. Set then redraws the
        // row.
        if(param.lvl + 1 < 10)
        {
            param.lvl += 1;
        }
        Set(param);
    }
    
    /// <summary>
    /// Receives the formatted remaining time and ignores it unless this row shows the running
    /// upgrade.
    /// </summary>
    public void UpdateTime(string value)
    {
        if (updateTime)
        {
            timeText.text = value;
            goldText.text = EncriptValue.GetInt("ImprovementGoldToEnd").ToString();
        }
    }

    /// <summary>
    /// Brings back the gold button and the remaining gold cost when the running row's loader is
    /// showing.
    /// </summary>
    public void SetTime()
    {
        if (updateTime && imgLoad.activeSelf)
        {
            goldText.text = EncriptValue.GetInt("ImprovementGoldToEnd").ToString();
            imgLoad.SetActive(false);
            butGold.SetActive(true);
        }
    }

    /// <summary>
    /// Ends the running-upgrade display; the loader is hidden only when param has been set.
    /// </summary>
    public void Finish()
    {
        if (updateTime)
        {
            if (param != null)
            {
                imgLoad.SetActive(false);
            }
            updateTime = false;
        }
    }

    /// <summary>
    /// Totals an item across the base, the player, and every base object named "Server", whose
    /// inventory name is "InventaryServer_" plus its id. Every matching cell is appended to
    /// numCells. The level filters only the totals; cells are listed by name, and Improve matches
    /// leveled items by cell value.
    /// </summary>
    private int AllNumberItem(string nameItem, string lvl)
    {
        int num = 0;

        num += InventaryControll.CheckAllValue("InventaryBase_", nameItem, lvl);
        num += InventaryControll.CheckAllValue("InventaryPlayer_", nameItem, lvl);

        List<int> numCell = new List<int>();

        numCell = InventaryControll.GetListCells("InventaryBase_", nameItem);
        for (int i = 0; i < numCell.Count; i++)
        {
            DataItem item = new DataItem();
            item.nameInvenatry = "InventaryBase_";
            item.numCell = numCell[i];
            numCells.Add(item);
        }

        List<int> numCellPlayer = new List<int>();

        numCellPlayer = InventaryControll.GetListCells("InventaryPlayer_", nameItem);
        for (int i = 0; i < numCellPlayer.Count; i++)
        {
            DataItem item = new DataItem();
            item.nameInvenatry = "InventaryPlayer_";
            item.numCell = numCellPlayer[i];
            numCells.Add(item);
        }

        List<string> servers = new List<string>();

        for(int i = 0; i < BaseSaveSystem.BaseSaveControl.instance.objsBase.Count; i++)
        {
            if (BaseSaveSystem.BaseSaveControl.instance.objsBase[i].gameObject.name == "Server")
            {
                servers.Add(BaseSaveSystem.BaseSaveControl.instance.objsBase[i].id);
            }
        }

        for(int i = 0; i < servers.Count; i++)
        {
            num += InventaryControll.CheckAllValue("InventaryServer_" + servers[i], nameItem, lvl);
            List<int> numCellServ = new List<int>();

            numCellServ = InventaryControll.GetListCells("InventaryServer_" + servers[i], nameItem);
            for (int j = 0; j < numCellServ.Count; j++)
            {
                DataItem item = new DataItem();
                item.nameInvenatry = "InventaryServer_" + servers[i];
                item.numCell = numCellServ[j];
                numCells.Add(item);
            }
        }
        
        return num;
    }

    /// <summary>
    /// Shows exactly one of the improve button and the gold button.
    /// </summary>
    private void ActiveButton(bool value)
    {
        butImprove.SetActive(value);
        butGold.SetActive(!value);
    }

    /// <summary>
    /// Toggles the whole item area through the parent of the first slot.
    /// </summary>
    private void ActiveCell(bool value)
    {
        listItem[0].parent.transform.parent.gameObject.SetActive(value);
    }

    /// <summary>
    /// Rounds up to the next multiple of 100: 250 becomes 300, while 300 and 0 stay as they are.
    /// </summary>
    public static int round_to(int d)
    {
        d = (int)Mathf.Floor(d);
        int get = Convert.ToInt32(d);
        if (get % 100 != 0) get = ((get / 100) * 100) + 100;
        return get;
    }
    
    void Update()
    {
        // After the initial 0.15 s, alpha rises by 1.2 per second, so a full fade-in takes about
        // 0.83 s.
        offsetAlpha -= Time.deltaTime;
        if(group.alpha < 1 && offsetAlpha < 0)
        {
            group.alpha += Time.deltaTime * 1.2f;
        }
    }

    /// <summary>
    /// Called on every scroll change: starts the one-time fill when allowed and visible, and
    /// applies a pending UpdateParam refresh when visible.
    /// </summary>
    public void UpdatePosition(Vector2 vector)
    {
        if(createItem)
        {
            isFullyVisible = rect.isVisible(rectParent, false);
            if (isFullyVisible && create)
            {
                StartCoroutine(_Set(param));
                create = false;
            }
        }

        if(updateInfo && rect.isVisible(rectParent, false))
        {
            UpdateInfo();
            updateInfo = false;
        }
    }

    /// <summary>
    /// One required-item slot: the transform and text come from the Inspector, the fills set value,
    /// lvl and nameItem, and Improve consumes value.
    /// </summary>
    [Serializable]
    public class Craft
    {
        public Transform parent;
        public Text numberText;
        public int value;
        public int lvl;
        public string nameItem = string.Empty;
    }

    /// <summary>
    /// Locates a single cell: the inventory name and the cell index within it.
    /// </summary>
    public class DataItem
    {
        public string nameInvenatry;
        public int numCell;
    }
}
