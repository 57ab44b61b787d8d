using UnityEngine;

/// <summary>
/// The action button that CanvasFallow puts over a console or server (hackingObj) or over a
/// container (itemFind); its click starts the hack or opens the container.
/// </summary>
public class ButtonItem : MonoBehaviour
{
    [HideInInspector] public HackingObj hackingObj;
    [HideInInspector] public ItemFind itemFind;

    /// <summary>
    /// The button's onClick handler.
    /// </summary>
    public void Click()
    {
        AudioManager.Play("Button");
        if (hackingObj != null)
        {
            Hacking.instance.Open(hackingObj);
        }
        if (itemFind != null)
        {
            LevelMenu.instance.SendItemEnemy(itemFind);
            // A wardrobe's loot is shown in the container panel; a PC pays at once with a popup.
            if (itemFind._type == ItemFind.Type.Wardrobe)
            {
                LevelMenu.instance.ItemEnemy(true);
            }
        }
    }
}
