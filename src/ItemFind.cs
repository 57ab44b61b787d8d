/*
 * Rolls, two seconds after start, whether a wardrobe or PC spot holds loot and what it is, using
 * weighted tables on GameControllInLevel.instance. Open then hands out the result. Wardrobes pass
 * the item to the inventory and credit quests, while PCs save a crypto or info amount and show it
 * on the canvas. Open clears yesItem, so the quest credit guarded by it is granted once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class ItemFind : MonoBehaviour
{
    public enum Type { Wardrobe, PC }
    public Transform headObj;
    [HideInInspector]
    public bool yesItem;
    /// <summary>
    /// Index rolled from chacnePC: 0 gives crypto, 1 gives info, and any other index leaves both at
    /// zero.
    /// </summary>
    private int pc;
    [HideInInspector]
    public int crypto;
    [HideInInspector]
    public int info;
    public Type _type = Type.Wardrobe;
    public string nameItem;
    public int numberItem;
    /// <summary>
    /// Index into wardrobeItem of the rolled item. It stays -1 when nothing was rolled, which Open
    /// treats as an empty wardrobe.
    /// </summary>
    private int wardrobe = -1;
    [Space(20)]
    [Header("Tutorial")]
    public bool tutorial;
    public int numItem;
    public int numTutorial;
    public bool item = true;
    [HideInInspector]
    public bool taked = true;
    public bool butShow;
    [SerializeField]
    int room;

    IEnumerator Start()
    {
        // If Open is called before this delay ends, yesItem is still false and wardrobe is -1, so
        // the spot is handled as empty.
        yield return new WaitForSeconds(2);

        if (!tutorial)
        {
            // Index 1 of chanceItem is the no-loot outcome; every other index means the spot holds
            // loot. For example, weights [70, 30] give loot 70% of the time.
            yesItem = Choose(GameControllInLevel.instance.chanceItem) == 1 ? false : true;
            if (!item) 
                yesItem = false;

            if (yesItem)
            {
                // Wardrobe
                if (_type == Type.Wardrobe)
                    wardrobe = (int)ChooseWardrobe(GameControllInLevel.instance.wardrobeItem);

                // PC
                if (_type == Type.PC)
                {
                    // Random.Range with int arguments excludes the upper bound, so the amount lies
                    // in [low, high).
                    pc = (int)Choose(GameControllInLevel.instance.chacnePC);

                    if (pc == 0)
                        crypto = Random.Range(GameControllInLevel.instance.cryptoRandomLevel[0], GameControllInLevel.instance.cryptoRandomLevel[1]);

                    if (pc == 1)
                        info = Random.Range(GameControllInLevel.instance.infoRandomLevel[0], GameControllInLevel.instance.infoRandomLevel[1]);
                }
            }

            if(yesItem && _type == Type.Wardrobe && taked)
            {
                // Read only for rolled wardrobes. In tutorial mode nameItem keeps its Inspector
                // value.
                nameItem = GameControllInLevel.instance.wardrobeItem[wardrobe].name;

                // Check item
                numberItem = nameItem != "Item20" ? 1 : 8;
            }
        }
        // Tutorial
        else
        {
            if (item)
            {
                // Tutorial spots with item set always hold loot and use the fixed numItem index
                // instead of a weighted roll.
                yesItem = item;

                // Set
                if (_type == Type.Wardrobe)
                    wardrobe = numItem;

                // PC
                if (_type == Type.PC)
                {
                    pc = (int)Choose(GameControllInLevel.instance.chacnePC);

                    if (pc == 0)
                        crypto = Random.Range(GameControllInLevel.instance.cryptoRandomLevel[0], GameControllInLevel.instance.cryptoRandomLevel[1]);

                    if (pc == 1)
                        info = Random.Range(GameControllInLevel.instance.infoRandomLevel[0], GameControllInLevel.instance.infoRandomLevel[1]);
                }
            }
        }
    }

    public void Open()
    {
        // Test base
        if(ControlGame._typeGame == ControlGame.TypeGame.TestBase)
        {
            // Test base mode skips quests, analytics and PC handling. Wardrobes always give the
            // inventory an empty spot, and PCs do nothing.
            if(_type == Type.Wardrobe)
            {
                wardrobe = -1;

                // Set item
                if(wardrobe == -1)
                {
                    GameControllInLevel.instance.invenatry.SetTemporaryItem(this);
                }

                GameControllInLevel.instance.invenatry._Start();                          
            }

            return;
        }

        // Guarded by yesItem, which is cleared further down, so a repeated Open gives no second
        // quest or score credit.
        if (yesItem && _type == Type.Wardrobe && taked)
        {
            ConvertToDailyQuest(wardrobe);
            ScoreLevel.SetLevelScore(ScoreLevel.TypeLevelScore.FoundItem, false);
        }

        // Wardrobe
        if (_type == Type.Wardrobe)
        {
            // Set item
            if(wardrobe != -1)
            {
                // The name overload is used only when an index was set. Otherwise the inventory
                // receives just this spot.
                GameControllInLevel.instance.invenatry.SetTemporaryItem(nameItem, this);
            }
            else
            {
                print("Set item");
                GameControllInLevel.instance.invenatry.SetTemporaryItem(this);
            }
            GameControllInLevel.instance.invenatry._Start();        
            Analytics.CustomEvent("Found wardrobe: " + (wardrobe != -1 ? nameItem : "null"), new Dictionary<string, object>());
        }
        // PC
        if (_type == Type.PC)
        {
            if (crypto != 0)
                Analytics.CustomEvent("Found PC: crypto", new Dictionary<string, object>());
            else if (info != 0)
                Analytics.CustomEvent("Found PC: info", new Dictionary<string, object>());
            else
                Analytics.CustomEvent("Found PC: null", new Dictionary<string, object>());

            // Save
            if (crypto != 0)
            {
                // Crypto wins when both are nonzero, so only one amount is saved per PC.
                EncriptValue.AddInt("CryptoLevelPC", crypto);
                DailyQuest.Set(7, crypto);
            }
            else if(info != 0)
            {
                EncriptValue.AddInt("InfoEncriptPC", info);
                DailyQuest.Set(8, info);
            }
            
            // Found crypto
            CanvasFallow.instance.CreateFindPC(!headObj ? transform : headObj, info == 0 ? crypto == 0 ? 0 : 1 : 2, info == 0 ? crypto == 0 ? 0 : crypto : info);
            // The call above shows kind 2 with info when info is nonzero, else kind 1 with crypto,
            // else 0 and 0. Zeroing afterwards makes a second Open save and show nothing.
            crypto = 0;
            info = 0;
        }

        // Destroy arrow
        CanvasFallow.instance.DestroyArrow(headObj);

        yesItem = false;       

        // Tutorial found wardrobe
        if (tutorial && MiniTutorial.instance != null)
        {            
            MiniTutorial.instance.OpenWardrobe();
        }
    }

    /// <summary>
    /// Clears the name and tutorial index but leaves wardrobe unchanged, so a later Open with a set
    /// index passes an empty name.
    /// </summary>
    public void SetNullWardrobe()
    {
        nameItem = string.Empty;
        numItem = 0;
    }

    /// <summary>
    /// Maps a wardrobe item index to daily quest ids and quest counters. Indexes without a branch,
    /// such as -1, 6 to 9 or 15, credit nothing.
    /// </summary>
    void ConvertToDailyQuest(int value)
    {
        if(value == 0)
        {
            DailyQuest.Set(0);
            Quest.Set(TypeQuest.Type.FindLevelSound, 1);
        }
        if (value == 1)
        {
            DailyQuest.Set(1);
            DailyQuest.Set(6);
            Quest.Set(TypeQuest.Type.FindLevelCombat, 1);
        }
        if (value == 2)
        {
            DailyQuest.Set(2);
            Quest.Set(TypeQuest.Type.FindLevelScanner, 1);
        }
        if (value == 3)
        {
            DailyQuest.Set(3);
            Quest.Set(TypeQuest.Type.FindLevelElectro, 1);
        }
        if (value == 4)
        {
            DailyQuest.Set(14);
        }
        if (value == 5)
        {
            DailyQuest.Set(15);
        }
        if (value == 10)
        {
            DailyQuest.Set(9);
            DailyQuest.Set(13);
        }
        if (value == 11)
        {
            DailyQuest.Set(10);
        }
        if (value == 12)
        {
            DailyQuest.Set(11);
        }
        if (value == 13)
        {
            DailyQuest.Set(12);
        }
        if (value == 14)
        {
            DailyQuest.Set(16);
            Quest.Set(TypeQuest.Type.FindLevelFirstKit, 1);
        }        
        if (value == 16)
        {
            DailyQuest.Set(4);
            Quest.Set(TypeQuest.Type.FindLevelTimerSound, 1);
        }
        if (value == 17)
        {
            DailyQuest.Set(5);
            Quest.Set(TypeQuest.Type.FindLevelTimerLaser, 1);
        }        
    }

    /// <summary>
    /// Weighted pick over percentChance. For weights 50, 30 and 20 with Random.value 0.6, the point
    /// is 60. That is not below 50, so it becomes 10, which is below 30, and index 1 is returned.
    /// </summary>
    float ChooseWardrobe(GameControllInLevel.WardrobeItem[] probs)
    {
        float total = 0;
        foreach (var elem in probs)
        {
            total += elem.percentChance;
        }

        float randomPoint = UnityEngine.Random.value * total;
        for (int i = 0; i < probs.Length; i++)
        {
            if (randomPoint < probs[i].percentChance)
            {
                return i;
            }
            
            randomPoint -= probs[i].percentChance;            
        }
        // Reached when Random.value is 1, which leaves the point equal to the total. An empty
        // array returns -1.
        return probs.Length - 1;
    }

    /// <summary>
    /// Same weighted pick as ChooseWardrobe over raw weights. An empty list returns -1, and a point
    /// equal to the total falls through to the last index.
    /// </summary>
    float Choose(List<float> probs)
    {
        float total = 0;
        foreach (float elem in probs)
        {
            total += elem;
        }

        float randomPoint = UnityEngine.Random.value * total;
        for (int i = 0; i < probs.Count; i++)
        {
            if (randomPoint < probs[i])
            {
                return i;
            }
            else
            {
                randomPoint -= probs[i];
            }
        }
        return probs.Count - 1;
    }    
}
