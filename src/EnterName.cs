/*
 * Collects a player name and age on a name panel. Typing runs WriteName, which enables the OK
 * button once the name has at least three characters and saves the name through PlayerSave on
 * every change. While the component is enabled, the input field passes each typed character
 * through ValidateInput. That filter rejects a fixed set of punctuation and lets a space, hyphen
 * or underscore appear only once each. OkData sends a birth year derived from the chosen age to
 * Unity Analytics and shows the loading panel. PanelOpen goes the other way, closing the loading
 * panel and showing the name panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System;
using System.CodeDom;
public class EnterName : MonoBehaviour
{
    public static EnterName instance = null;
    [SerializeField]
    Text[] lang;
    [SerializeField]
    InputField inputName;
    [SerializeField] Dropdown age;
    [SerializeField]
    Button buttonOk;
    [SerializeField]
    GameObject panelName;
    [SerializeField]
    GameObject panelLoad;
    public static bool tutorial;

    private void Awake()
    {
        // No duplicate check is made, so the last EnterName to wake is the one held in instance.
        instance = this;
    }
    void Start()
    {
    }
    public void PanelOpen()
    {
        panelLoad.GetComponent<AnimationMenu>().Close();
        panelName.SetActive(true);
    }
    public void WriteName()
    {

        // For example, "Al" leaves the button disabled and "Ali" enables it.
        buttonOk.interactable = inputName.text.Length >= 3;
        ChangedName();
    }
    public void OkData()
    {
        print ("Name: "+inputName.text + " Age: " + age.captionText.text);
        // int.Parse requires the dropdown caption to be plain digits, otherwise it throws
        // FormatException; a caption of 30 sends the current year minus 30.
        Analytics.SetUserBirthYear(DateTime.Now.Year- int.Parse(age.captionText.text));
        panelLoad.SetActive(true);
    }
    public void ChangedName()
    {
        PlayerSave.SetString("NameGoogle", inputName.text, true);
    }
    /// <summary>
    /// Returns true when _char occurs at least once in _text; only whether the count exceeds zero
    /// matters.
    /// </summary>
    bool CheckChar(string _text, char _char)
    {

        int count = 0;
        for (int i = 0; i < _text.Length; i++)
        {
            if (_text[i] == _char)
            {
                count++;
            }
        }
        return count > 0;
    }

    private void OnEnable()
    {
        // Unity calls this handler for each typed character, and returning '\0' drops that
        // character from the field.
        inputName.onValidateInput += delegate (string text, int charIndex, char addedChar) { return ValidateInput(text, charIndex, addedChar); };
    }
    public void OpoenURL(string url)
    {
        Application.OpenURL(url);
    }
    public char ValidateInput(string text, int charIndex, char addedChar)
    {

        // Any character not listed below passes through unchanged, including letters and digits.
        char result = addedChar;
        switch (addedChar)
        {
            case '*':
                result = '\0';
                break;
            case '!':
                result = '\0';
                break;

            case '@':
                result = '\0';
                break;

            case '#':
                result = '\0';
                break;

            case '$':
                result = '\0';
                break;

            case ';':
                result = '\0';
                break;

            case ':':
                result = '\0';
                break;

            case '%':
                result = '\0';
                break;

            case '&':
                result = '\0';
                break;

            case '^':
                result = '\0';
                break;
            case '?':
                result = '\0';
                break;

            case ',':
                result = '\0';
                break;
            case '{':
                result = '\0';
                break;

            case '=':
                result = '\0';
                break;

            case '+':
                result = '\0';
                break;

            case '(':
                result = '\0';
                break;

            case ')':
                result = '\0';
                break;

            case '}':
                result = '\0';
                break;
            case '[':
                result = '\0';
                break;
            case ']':
                result = '\0';
                break;
            case '|':
                result = '\0';
                break;
            case '/':
                result = '\0';
                break;
            case '.':
                result = '\0';
                break;
            case '"':
                result = '\0';
                break;
            case '№':
                result = '\0';
                break;
            case '<':
                result = '\0';
                break;
            case '>':
                result = '\0';
                break;

            // These checks look at the field's current text, so "John Smith" is accepted but a
            // second space is dropped; space, hyphen and underscore may each appear once.
            case ' ':
                result = CheckChar(inputName.text, ' ') ? '\0' : ' ';
                break;

            case '-':
                result = CheckChar(inputName.text, '-') ? '\0' : '-';
                break;

            case '_':
                result = CheckChar(inputName.text, '_') ? '\0' : '_';
                break;
        }

        return result;
    }
}
