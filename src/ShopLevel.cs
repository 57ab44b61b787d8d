/*
 * Drives the in-level shop panel. Open shows it and refreshes language texts outside the tutorial.
 * SetData copies price, free and sale texts from source arrays, and Buy forwards the chosen pack
 * to Purhaser.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopLevel : MonoBehaviour
{
    public static ShopLevel instance;

    [SerializeField]
    GameObject panel;

    [SerializeField]
    Text[] textPrice;

    [SerializeField]
    Text[] textFree;

    [SerializeField]
    Text[] saleText;

    void Awake()
    {
        instance = this;
    }

    public void Open()
    {
        panel.SetActive(true);

        if (!TutorialGame.Tutorial.Check())
        {
            Purhaser.instance.SetLang();
        }
    }

    public void SetData(Text[] price,Text[] free,bool sale,int[] saleGold)
    {
        for (int i = 0; i < textPrice.Length;i++)
        {
            // Source entries are read one index ahead, so textPrice[0] shows price[1]; the source
            // arrays must be at least one longer than the targets.
            textPrice[i].text = price[i+1].text;
            textFree[i].text = free[i+1].text;
        }

        for (int i = 0; i < saleText.Length; i++)
        {
            saleText[i].text = saleGold[i + 1].ToString();
            // The sale flag shows or hides each label's parent.
            saleText[i].transform.parent.gameObject.SetActive(sale);
        }

    }

    public void Buy(int pack)
    {
        Purhaser.instance.PackBuy(pack);
    }

}
