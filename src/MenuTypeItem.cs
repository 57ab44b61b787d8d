using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The raid's item-type panel (in LevelUI.panelThrow, beside the map panel "PanelMap"): one button
/// per kind of usable item, lit only while the player carries that kind.
/// </summary>
public class MenuTypeItem : MonoBehaviour
{
    public static MenuTypeItem instance;

    /// <summary>
    /// Slots 0 to 5 are the throw types in LevelMenu.CheckGrenade order (Item0 to Item3, Item21,
    /// Item22), 6 the first-aid kit and 7 invisibility.
    /// </summary>
    public Button[] buttons;

    void Awake()
    {
        // Lives on the game canvas kept across scene loads, like LevelUI.
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Every slot is locked, then the kit and invisibility are checked again; LevelMenu.CheckGrenade
    /// lights the carried throw types right after.
    /// </summary>
    public static void Open()
    {
        for (int i = 0; i < instance.buttons.Length; i++)
        {
            instance.SetDeactive(i);
        }
        LevelMenu.instance.CheckFirstAidKit();
        PlayerController.instance.CheckInvisible();
    }

    public void SetActive(int slot)
    {
        buttons[slot].interactable = true;
    }

    public void SetDeactive(int slot)
    {
        buttons[slot].interactable = false;
    }

    /// <summary>
    /// The buttons' handler: slots 0 to 5 are throw types 1 to 6 of LevelMenu.ThrowOpen.
    /// </summary>
    public void Click(int slot)
    {
        if (slot < 6)
        {
            LevelMenu.instance.ThrowOpen(slot + 1);
        }
        if (slot == 6)
        {
            LevelMenu.instance.UseFirstAidKit();
        }
        if (slot == 7)
        {
            LevelMenu.instance.Invisible();
        }
    }
}
