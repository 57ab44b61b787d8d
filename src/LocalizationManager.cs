/*
 * Loads one language's string table from an XML text asset in Resources and serves lookups by key
 * through a static instance. On Awake the component registers itself, and _Start picks the saved
 * language code or maps the system language to one. It then parses every string element under
 * resources into a name-to-text dictionary. SetLangKey saves a new code, reloads the table, then
 * tells several UI singletons to refresh, so all of them must already exist. Lookups of missing
 * keys log an error and return an empty string.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.IO;

public class LocalizationManager : MonoBehaviour
{
    [HideInInspector]
    public Dictionary<string, string> languages;
    [HideInInspector]
    public TextAsset langFile;
    [HideInInspector]
    public string lang;
    [HideInInspector]
    public string Lang
    {
        get { return lang; }
        set
        {
            // Setting Lang also saves the code, so _Start writes the chosen value back to storage
            // on every run.
            PlayerSave.SetString("SLanguageLL", value, true);
            lang = value;
        }
    }

    XmlReader reader;
    private string[] keys = new string[] { "ENG", "RUS" };
    private XmlDocument xmlDoc = new XmlDocument();

    public string GetLang()
    {
        return lang;
    }
    public void SetLang(string lan)
    {
        PlayerSave.SetString("SLanguageLL", lan, true);
    }
    void Awake()
    {
        instance = this;
        _Start();
    }

    void _Start()
    {
        if (PlayerSave.GetString("SLanguageLL", true) == string.Empty)
            Lang = KeySystemLang(Application.systemLanguage.ToString());
        else
            Lang = PlayerSave.GetString("SLanguageLL", true);

        // The asset path is "Lang/" plus the code, for example "Lang/RUS" for the Russian table.
        langFile = Resources.Load("Lang/" + lang) as TextAsset;
        // A new dictionary is built on each load so a reload replaces the old table; Add throws if
        // two elements share a name.
        languages = new Dictionary<string, string>();
        reader = XmlReader.Create(new StringReader(langFile.text));
        xmlDoc.Load(reader);
        XmlNodeList elemList = xmlDoc["resources"].GetElementsByTagName("string");
        for (int i = 0; i < elemList.Count; i++)
        {
            languages.Add(elemList[i].Attributes["name"].Value, elemList[i].InnerText);
        }
    }

    public static LocalizationManager instance = null;

    public static string GetWord(string lan, string key)
    {
        string value = string.Empty;

        try
        {
            // A missing key makes the indexer throw, which the catch turns into a logged error and
            // an empty result.
            value = instance.languages[key];
        }
        catch
        {
            Debug.LogError("Not key language    " + key + "    in file " + instance.langFile.name);
        }

        return value;
    }

    public static string GetWord(string key)
    {
        // Frame 1 is the method that called GetWord; its file name and line can be null or zero
        // when debug symbols are absent.
        System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
        System.Diagnostics.StackFrame stackFrame = stackTrace.GetFrame(1);
        string nameMethod = stackFrame.GetMethod().Name;
        string fileName = stackFrame.GetFileName();
        int lineNumber = stackFrame.GetFileLineNumber();

        string value = string.Empty;        
      
        try
        {
            value = instance.languages[key];
        }
        catch
        {
            Debug.LogError("Not key language    " + key + "    in file " + instance.langFile.name+ "\n "+ nameMethod + "()\n" + fileName + ":" + lineNumber);
        }


        return value;
    }

    public static void SetLangKey(string _key)
    {
        PlayerSave.SetString("SLanguageLL", _key, true);
        // The reload reads back the code just saved, since _Start takes the language from
        // PlayerSave.
        instance._Start();
        PlayerSave.Save(true);
        
        UIMenu.instance.SetLang();
        NetworkAsync.Alliance.AllianceUI.instatnce.Start();
        Purhaser.instance.SetLang();
        DailyQuest.instance.SetUI();
    }

    private string KeySystemLang(string _sytemLang)
    {
        string _keyLang = string.Empty;

        // Only English and Russian are recognised; any other system language falls back to
        // keys[0], "ENG".
        if (_sytemLang == "English")
        {
            _keyLang = keys[0];
        }
        else if (_sytemLang == "Russian")
        {
            _keyLang = keys[1];
        }
        else
        {
            _keyLang = keys[0];
        }

        return _keyLang;
    }

    public int IntFromKey(string key)
    {
        // Returns the position of key in keys, so "RUS" gives 1 and an unknown code stays -1.
        int value = -1;

        for (int i = 0; i < keys.Length; i++)
        {
            if (key == keys[i])
                value = i;
        }

        return value;
    }
}
