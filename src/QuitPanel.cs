/*
 * Sets each label to the localized Quit_ word for its index, e.g. lang[0] gets Quit_0.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitPanel : MonoBehaviour
{
    [SerializeField] Text[] lang;

    void Start()
    {
        for (int a = 0; a < lang.Length; a++)
        {
            lang[a].text = LocalizationManager.GetWord("Quit_" + a);
        }
    }
}
