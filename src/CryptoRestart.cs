/*
 * Shows a pending crypto amount and lets the player claim it. Get puts the value in the label and
 * shows its panel only when it is above 0. GetCrypto adds the label's amount to the stored Crypto
 * total, writes the new total and a zero CryptoRestart to the profile, refreshes the menu and
 * hides the panel.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class CryptoRestart : MonoBehaviour
{
    public static CryptoRestart instance;

    [SerializeField]
    private Text crypto;

    private void Awake() 
    {
        instance = this;
    }

    public void Get(string crypto) 
    {
        this.crypto.text = crypto;
        this.crypto.transform.parent.gameObject.SetActive(int.Parse(crypto, CultureInfo.InvariantCulture) > 0);
    }

    public void GetCrypto()
    {
        // The amount is read back from the label, so it depends on Get having set it.
        EncriptValue.AddInt("Crypto", int.Parse(crypto.text, CultureInfo.InvariantCulture));
        NetworkAsync.Profile.ProfilePlayer.Set("Crypto", EncriptValue.GetInt("Crypto").ToString(), string.Empty);
        NetworkAsync.Profile.ProfilePlayer.Set("CryptoRestart", "0", string.Empty);

        UIMenu.GetCrypto();
        crypto.transform.parent.gameObject.SetActive(false);
    }
}
