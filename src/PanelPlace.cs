/*
 * Fills one award separator of the league list with a localized caption and the crypto and gold
 * amounts, shows the cup only when cup is true, and hides the gold block when the gold amount is
 * zero.
 */
using UnityEngine;

using UnityEngine.UI;

public class PanelPlace : MonoBehaviour
{
    [SerializeField] private GameObject cupImg;
    [SerializeField] private GameObject panelGold;
    [SerializeField] private Text crypto;
    [SerializeField] private Text gold;
    [SerializeField] private Text lang;

    public void Set(int _crypto, int _gold, bool cup)
    {
        lang.text = LocalizationManager.GetWord("Award");
        crypto.text = _crypto.ToString();
        gold.text = _gold.ToString();

        cupImg.SetActive(cup);
        panelGold.SetActive(_gold == 0 ? false : true);
    }
}
