/*
 * Shows one sale pack offer and grants its contents once the purchase finishes. Set picks the
 * offer kind from Type, whose value also indexes panelImg, and picks the tier in typeMoney;
 * TextUpdate then writes the amounts. FinishBuy later credits that same tier and kind. For card
 * and flash data offers, a random flash entry is chosen when the text is written and kept in
 * flashDataType, so the grant matches what was shown.
 */
using UnityEngine;
using UnityEngine.UI;
using TutorialGame;

public class SalePack : MonoBehaviour
{
    [System.Serializable]
    public class PanelItem
    {
        public GameObject panel;
        public Text topText;
        public Text downText;
    }
    [SerializeField] PanelItem[] panelImg;

    [System.Serializable]
    public class Money
    {
        public string name;
        public int crypto;
        public int gold;
        public int vip;
        public int shield;
        public CardChance cardChance;
        public FlashData[] flash;
    }
    [SerializeField] Money[] typeMoney;

    [System.Serializable]
    public class CardChance
    {
        public int low;
        public int midlle;
        public int high;
    }

    [System.Serializable]
    public class FlashData
    {
        public int number;
        public int dataSize;
    }

    int typePack;
    int flashDataType;

    SalePack.Type _type;

    public void Set(int value, int _typeMoney)
    {
        // value is a Type value and also the panelImg index. _typeMoney is kept in typePack for
        // FinishBuy.
        _type = (global::SalePack.Type)value;
        panelImg[value].panel.SetActive(true);
        TextUpdate(_type,_typeMoney);
        typePack = _typeMoney;
    }

    void TextUpdate(SalePack.Type t,int value)
    {
        if (t == global::SalePack.Type.Crypto)
        {
            panelImg[0].topText.text = typeMoney[value].crypto.ToString();
        }
        if (t == global::SalePack.Type.Gold)
        {
            panelImg[1].topText.text = typeMoney[value].gold.ToString();
        }
        if (t == global::SalePack.Type.VIP)
        {
            panelImg[2].topText.text = UtcToTime.Minute(typeMoney[value].vip, true).ToString();
        }
        if (t == global::SalePack.Type.Shield)
        {
            panelImg[3].topText.text = UtcToTime.Minute(typeMoney[value].shield, false).ToString();
        }
        if (t == global::SalePack.Type.Card)
        {
            // The int Random.Range excludes its upper bound, so any flash entry can be picked;
            // flash must not be empty.
            flashDataType = Random.Range(0, typeMoney[value].flash.Length);

            panelImg[5].topText.text = typeMoney[value].flash[flashDataType].number + " " + LocalizationManager.GetWord("Cards");
            panelImg[5].downText.text = typeMoney[value].flash[flashDataType].dataSize+"k";
        }
        if (t == global::SalePack.Type.FlashData)
        {
            flashDataType = Random.Range(0, typeMoney[value].flash.Length);

            panelImg[5].topText.text = typeMoney[value].flash[flashDataType].number + " " + LocalizationManager.GetWord("Cards");
            panelImg[5].downText.text = typeMoney[value].flash[flashDataType].dataSize+"k";
        }
    }

    string Cards(int value)
    {
        // Builds a three-line card summary from cardChance, giving counts for levels 1-4, 5-7 and
        // 8-10, with each line ending in a newline.
        return typeMoney[value].cardChance.low + " " + LocalizationManager.GetWord("Cards") + " 1-4 " + LocalizationManager.GetWord("Lvl") + System.Environment.NewLine + typeMoney[value].cardChance.midlle
            + " " + LocalizationManager.GetWord("Cards") + " 5-7 " + LocalizationManager.GetWord("Lvl") + System.Environment.NewLine + typeMoney[value].cardChance.high + " " + LocalizationManager.GetWord("Cards") + " 8-10 " + LocalizationManager.GetWord("Lvl") + System.Environment.NewLine;
    }

    /// <summary>
    /// Grants the contents of the tier chosen in Set for the kind that was shown, then saves.
    /// </summary>
    public void FinishBuy()
    {
        PanelOk.Open(LocalizationManager.GetWord("FinishBuyPack"));

        if (_type == global::SalePack.Type.Crypto)
        {
            EncriptValue.AddInt("Crypto", typeMoney[typePack].crypto);
            UIMenu.GetCrypto();
            UIMenu.instance.SetCrypto();
        }
        if (_type == global::SalePack.Type.Gold)
        {
            EncriptValue.AddInt("Gold", typeMoney[typePack].gold);
            UIMenu.GetGold();
            UIMenu.instance.SetGold();
        }

        if (_type == global::SalePack.Type.VIP)
        {
            Vip.instance.SetVipAward(typeMoney[typePack].vip);
        }

        if (_type == global::SalePack.Type.Shield)
        {
            Shield.instance.SetShiled(typeMoney[typePack].shield.ToString(), false);
        }

        if (_type == global::SalePack.Type.FlashData)
        {
            // Creates one Item20 per flash unit, each with the chosen dataSize; for example,
            // number 3 with dataSize 64 gives three items of 64.
            for (int a = 0; a < typeMoney[typePack].flash[flashDataType].number; a++)
            {
                Purhaser.instance.inventary.CreateItem("Item20", typeMoney[typePack].flash[flashDataType].dataSize);
            }
        }

        PlayerSave.Save(true);
    }

    /// <summary>
    /// Draws cardChance.low cards from types 0-3, midlle cards from 4-6 and high cards from 7-9
    /// (the int upper bound is exclusive), then signs them.
    /// </summary>
    void Issunace(int value)
    {
        for (int a = 0; a < typeMoney[value].cardChance.low; a++)
        {
            DrawningCard.instance.Type(Random.Range(0, 4), false);
        }

        for (int a = 0; a < typeMoney[value].cardChance.midlle; a++)
        {
            DrawningCard.instance.Type(Random.Range(4, 7), false);
        }

        for (int a = 0; a < typeMoney[value].cardChance.high; a++)
        {
            DrawningCard.instance.Type(Random.Range(7, 10), false);
        }

        DrawningCard.instance.SignCard();
    }
    /// <summary>
    /// Weighted pick: returns the index whose weight range holds a random point scaled to the total
    /// weight. Example: probs {1, 3} sums to 4, and a point of 2.4 skips index 0 (leaving 1.4) and
    /// lands in index 1. The last index is the fallback.
    /// </summary>
    float Choose(float[] probs)
    {
        float a = 0;
        foreach (float b in probs)
        {
            a += b;
        }

        float point = Random.value * a;
        for (int i = 0; i < probs.Length; i++)
        {
            if (point < probs[i]) return i;
            point -= probs[i];
        }
        return probs.Length - 1;
    }

    /// <summary>
    /// These values double as panelImg indices in Set.
    /// </summary>
    public enum Type
    {
        Crypto, Gold, VIP, Shield, Card, FlashData
    }
}
