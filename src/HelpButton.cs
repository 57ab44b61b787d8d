/*
 * Help menu buttons: HelpButton sets a localized label and adds a click listener that passes its
 * index, and optionally the subtitle index, to a callback. The serializable classes below hold the
 * counts, names and image paths that Help reads from the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Events;

public class HelpButton : MonoBehaviour
{
    [SerializeField]private Text _name;

    private int idButton;

    [SerializeField]
    private Button but;

    public void Set(string nameButton, int id, UnityAction<int> click)
    {
        idButton = id;
        _name.text = LocalizationManager.GetWord("Help_" + nameButton + id);
        but.onClick.AddListener(() => click(id));
    }
    
    public void Set(string nameButton, int id, int idSubtitle, UnityAction<int, int> click)
    {
        idButton = id;
        _name.text = LocalizationManager.GetWord("Help_" + nameButton + id);
        but.onClick.AddListener(() => click(id, idSubtitle));
    }
}

[System.Serializable]
public class HelpString
{
    public string name;

    /// <summary>
    /// Number of buttons Help creates for this level.
    /// </summary>
    public int buttonLenght;
    public string imgPath;
}

[System.Serializable]
public class ListHelpString
{
    public HelpTitle[] list;
}

[System.Serializable]
public class HelpTitle
{
    public string name;
    public string[] imgPath;
}
