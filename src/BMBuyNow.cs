/*
 * Shows a localized "buy now" label and a price for a black market item, then sends the shop type,
 * the shown price text and the item to BlackMarcket.instance when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class BMBuyNow : MonoBehaviour
{
    [SerializeField]
    private Text textBuy;
    [SerializeField]
    private Text gold;

    private BlackMarcket.TypeShop _type;
    private ItemBlackMarcket item;

    public void Set(BlackMarcket.TypeShop _type, int gold, ItemBlackMarcket item)
    {
        textBuy.text = LocalizationManager.GetWord("BuyNow");
        this.gold.text = gold.ToString();
        this._type = _type;
        this.item = item;
    }

    public void Click()
    {
        // The price goes back as the label's text, not an int, so Set must have run first.
        BlackMarcket.instance.ClickBuyNow(_type, gold.text, item);
    }
}
