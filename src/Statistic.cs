using LitJson;
using NetworkAsync.Alliance;
using NetworkAsync.Profile;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

/// <summary>
/// Класс статистики
/// </summary>
public class Statistic : MonoBehaviour
{
    public static Statistic instance;

    [SerializeField]
    private Text[] dataPlayer;  //Данные об игроме
    [SerializeField]
    private Image imgFlag;  //Изображение флага
    [SerializeField]
    private Image iconAlliance; //Иконка альянса

    [SerializeField]
    private Image imageLvl; //Изображение уровня
    public Image imgRang; //Изображение ранга альянса
    public Image iconPlayer;    //Иконка игрока
    private string idAlliance;  //Id альянса

    [SerializeField]
    private Transform[] listStat;   //Список статистик
    [SerializeField]
    private ScrollRect scroll;  //Скроллинг могоигрочного интерфейса
    [SerializeField]
    private Transform _parentPlayerUI;  //Родительский объект ui игрока
    [SerializeField]
    private Camera _camUI;  //Камера ui
    [SerializeField]
    private RectTransform imgPlayer;    //Изображение игрока

    [Space(20)]
    [SerializeField]
    private GameObject panelIcons;  //Панель иконок
    [HideInInspector]
    public int selectIcon;  //Выбраная иконка
    [SerializeField]
    private Transform parentIcon;   //Родительский объект иконок
    [SerializeField]
    private Transform select;   //Выделитель иконок
    [SerializeField]
    private GameObject imgLoad;
    private List<GameObject> icons = new List<GameObject>();    //Список всех иконок
    private int currentIcon;    //Теущая иконка
    private bool load;  //Загрузка

    [Space(20), Header("Rename")]
    [SerializeField]
    private InputField _input;  //Поле для ввода имени
    [SerializeField]
    private Button buttonRename;    //Кнопка rename

    [Space(20), Header("Textures")]
    [SerializeField]
    private CanvasGroup _group; //Панель игрока
    [SerializeField]
    private RectTransform defaultPos;   //Забраная позиция
    [SerializeField]
    private RectTransform selectPos;    //Позиция для замены текстур
    private bool onceOpen = true;   //Однократное открытие

    /// <summary>
    /// Статистики
    /// </summary>
    public enum ListStat
    {
        NumberAttack, NumberRestart,
        PassedSilently, PassedAttack,
        MinedInfo, StolenInfo, StolenCrypto, FoundInfo, FoundCrypto, AllTimeInGame, TimeHuman, TimeDrone,
        DeadEnemy, UsedGrenade
    }

    /// <summary>
    /// Только для текстур
    /// </summary>
    public void OpenSelectSkin()
    {
        imgPlayer.anchoredPosition = selectPos.anchoredPosition;
        imgPlayer.anchorMax = selectPos.anchorMax;
        imgPlayer.anchorMin = selectPos.anchorMin;
        _group.gameObject.SetActive(false);
    }
    public void CloseSelectSkin()
    {
        imgPlayer.anchoredPosition = defaultPos.anchoredPosition;
        imgPlayer.anchorMax = defaultPos.anchorMax;
        imgPlayer.anchorMin = defaultPos.anchorMin;
        _group.gameObject.SetActive(true);
    }

    private void Awake()
    {
        // The last enabled instance becomes the one the static accessors use.
        instance = this;
    }

    /// <summary>
    /// Открытие окна статитики
    /// </summary>
    public void Open()
    {
        InstallTexture.instance.type = "player";
        // The render texture is created only on the first open and takes the size imgPlayer has at
        // that moment. Later size changes do not resize it.
        if (onceOpen)
        {
            RenderTexture rend = new RenderTexture((int)imgPlayer.rect.width, (int)imgPlayer.rect.height, 16, RenderTextureFormat.ARGB32);
            _camUI.targetTexture = rend;
            imgPlayer.GetComponent<RawImage>().texture = rend;
            onceOpen = false;
        }

        //Загружаем информацию о игроке
        for (int num = 0; num < listStat.Length; num++)
        {
            listStat[num].Find("Text").GetComponent<Text>().text = LocalizationManager.GetWord("Statistics_" + num);
            // Indexes 9, 10 and 11 are AllTimeInGame, TimeHuman and TimeDrone, which hold seconds
            // and are formatted as time below. The order of listStat must follow ListStat, because
            // the saved key is "Statistics_" plus the enum's integer value.
            if (num != 9 && num != 10 && num != 11)
                listStat[num].Find("Text1").GetComponent<Text>().text = 
                    PlayerSave.GetInt("Statistics_" + num).ToString();
        }
        listStat[9].Find("Text1").GetComponent<Text>().text =
            SecontToTime(PlayerSave.GetInt("Statistics_" + 9));
        listStat[10].Find("Text1").GetComponent<Text>().text =
            SecontToTime(PlayerSave.GetInt("Statistics_" + 10));
        listStat[11].Find("Text1").GetComponent<Text>().text =
            SecontToTime(PlayerSave.GetInt("Statistics_" + 11));

        scroll.verticalNormalizedPosition = 1;

        Analytics.CustomEvent("Open statistics", new Dictionary<string, object>());

        // The alliance block is shown only when the player belongs to an alliance.
        iconAlliance.transform.parent.transform.parent.gameObject.SetActive(
            Alliance.AllianceID != string.Empty);

        // The player UI is removed here and recreated under _parentPlayerUI by _CreateObj.
        ControlGame.instance.PlayerUIDestroy();

        //Устанавливаем пречклики на позицию текстуры
        defaultPos.anchoredPosition = imgPlayer.anchoredPosition;
        defaultPos.anchorMax = imgPlayer.anchorMax;
        defaultPos.anchorMin = imgPlayer.anchorMin;

        StartCoroutine(_CreateObj()); //Корутина создания ui игрока

        LoadImg.Open(imgPlayer);    //Запущения загрузки
    }

    /// <summary>
    /// Создание ui игрока
    /// </summary>
    private System.Collections.IEnumerator _CreateObj()
    {
        // The player UI is rebuilt only after this delay, while the loading overlay started in
        // Open stays on screen.
        yield return new WaitForSeconds(1); //Ожидание для появления ui в чистом виде

        ControlGame.instance.SetPlayerUI(_parentPlayerUI);    //Создаем интерфейс игрока

        LoadImg.Destroy();  //Закрываем загрузку
    }

    /// <summary>
    /// Перевод секунд в дни, часы, минуты
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private string SecontToTime(int value)
    {
        string _strTime = string.Empty;
        // Under a minute only seconds are shown, for example 45 becomes "45s".
        if(value < 60)
        {
            _strTime = value + LocalizationManager.GetWord("s");
        }
        if (value >= 60)
        {
            int minute = value / 60;
            int seconts = value - (minute * 60);

            _strTime = minute + LocalizationManager.GetWord("m") + " " + seconts + LocalizationManager.GetWord("s");

            // From one hour on, this replaces the minutes-and-seconds text with hours and leftover
            // minutes. Example: 3725 s is 62 min, shown as "1h 2m" rather than "62m 5s".
            if (minute >= 60)
            {
                int hours = minute / 60;
                int days = minute - (hours * 60);

                _strTime = hours + LocalizationManager.GetWord("h") + " "
                    + days + LocalizationManager.GetWord("m");
            }
            // Past one day, the days, the hours left over and the minute within the hour are
            // shown, and seconds are dropped. Example: 90000 s is 1500 min, which gives 1 day,
            // (1500 - 1440) / 60 = 1 hour and 1500 % 60 = 0 minutes, so "1d 1h 0m".
            if (minute > (60 * 24))  //1440
            {
                //1 сутки = 24 часа * 60 минут
                int _days = minute / 1440;
                int target = (minute - (_days * 1440)) / 60;
                int timer = minute - ((minute / 60) * 60);
                _strTime = _days + LocalizationManager.GetWord("d") + " " + target +
                    LocalizationManager.GetWord("h") + " " + timer +
                    LocalizationManager.GetWord("m");
            }
        }
        return _strTime;
    }

    /// <summary>
    /// Установить уровень и полосу уровня
    /// </summary>
    /// <param name="_levelScore"></param>
    /// <param name="imgs"></param>
    public void SetLvl(string _levelScore, float imgs)
    {
        dataPlayer[5].text = PlayerSave.GetInt("LevelPlayer").ToString();   //Выводим в интерфейс уровень игрока
        dataPlayer[6].text = _levelScore;   //Выводим в интерфейс существующий опыт/необходимый
        imageLvl.fillAmount = imgs; //Устанавливаем полосу уровня
    }

    /// <summary>
    /// Показываем наш профиль
    /// </summary>
    /// <param name="_data"></param>
    public void Profile(JsonData _data)
    {
        //Выводим в интерфейс
        dataPlayer[0].text = _data["name"].ToString();
        ProfilePlayer.namePlayer = _data["name"].ToString();
        dataPlayer[2].text = _data["sum_info"].ToString();
        // The server sends "not_all" as the alliance name when there is no alliance, and the row
        // is hidden in that case.
        dataPlayer[1].transform.parent.gameObject.SetActive(_data["alliance"]["name"].ToString() != "not_all");
        dataPlayer[1].text = _data["alliance"]["name"].ToString();
        dataPlayer[3].text = _data["place_shadow"].ToString();
        dataPlayer[4].text = _data["place_info"].ToString();
        imgFlag.sprite = RuntimeResources.Flag(_data["country"].ToString());

        //Устанавливаем id альянса и иконку альянса
        idAlliance = _data["alliance"]["id"].ToString();
        iconAlliance.sprite = AllianceUI.IconAlliance(_data["alliance"]["icon"].ToString());
    }

    /// <summary>
    /// Переход в профиль альянса
    /// </summary>
    public void MoreAlliance()
    {
        // Without an alliance id there is no profile to open.
        if (idAlliance == string.Empty)
            return;

        AllianceUI.instatnce.panelAlliance.SetActive(true);
        AllianceControll.instance.MoreAlliance(idAlliance, string.Empty);

        //Аналитика кнопки "Посмотреть профиль альянса"
        Analytics.CustomEvent("Open profile alliance from statistics", new Dictionary<string, object>());
    }

    /// <summary>
    /// Установка значений статистика
    /// </summary>
    /// <param name="stat"></param>
    /// <param name="save"></param>
    public static void Set(ListStat stat, bool save)
    {
        // Adds one to the stored counter. The value is written to disk only when save is true, so
        // callers can group several changes into one save.
        PlayerSave.SetInt("Statistics_" + (int)stat, PlayerSave.GetInt("Statistics_" + (int)stat) + 1);
        if (save)
            PlayerSave.Save();
    }

    /// <summary>
    /// Установка значений статистика (при количетственном результе)
    /// </summary>
    /// <param name="stat"></param>
    /// <param name="save"></param>
    public static void Set(ListStat stat, int value, bool save = false)
    {
        // Adds value to the stored counter. A negative value lowers it.
        PlayerSave.SetInt("Statistics_" + (int)stat, PlayerSave.GetInt("Statistics_" + (int)stat) + value);
        if (save)
            PlayerSave.Save();
    }

    #region ExсhangeIcon
    /// <summary>
    /// Открытие панели иконок
    /// </summary>
    public void OpenIcon()
    {
        panelIcons.SetActive(true);
        select.gameObject.SetActive(false);
        imgLoad.SetActive(true);

        //Выключаем родительский объект до загрузки скрола иконок
        parentIcon.transform.parent.transform.parent.gameObject.SetActive(false);
        //Очищаем иконки от предыдущего открытия
        for (int num = 0; num < icons.Count; num++)
            Destroy(icons[num]);
        icons.Clear();

        //Загружаем иконки, когда была открыта панель
        //Если уже есть корутина, то не запускаем новую
        if (load == false)
            StartCoroutine(_Open());
    }

    /// <summary>
    /// Вывод иконок в панель
    /// </summary>
    private System.Collections.IEnumerator _Open()
    {
        // Set before the first yield so that any OpenIcon call during the wait sees the coroutine
        // as running.
        load = true;
        yield return new WaitForSeconds(1);    //Ждем чистую загрузку

        // Slots 0 to 61 are checked. Slot 0 is the default icon and is always offered; the others
        // appear only once their unlock key is 1.
        for (int num = 0; num < 62; num++)
        {
            if (num == 0 || PlayerSave.GetInt("TextureShowicon_player" + num) == 1) //0м будет дефолтная иконка
            {
                GameObject obj = Instantiate(RuntimeResources.Load("UI/IconPlayer/PrefabIcon"), parentIcon);
                obj.name = num.ToString();

                //Устанавливаем иконку на изображение
                obj.GetComponent<Image>().sprite = RuntimeResources.IconPlayer(num.ToString());

                //Заносим в список
                icons.Add(obj);
                // One icon is created per frame, which spreads the instantiation cost over several
                // frames.
                yield return new WaitForEndOfFrame();
            }
        }
        imgLoad.SetActive(false);
        //Включаем родительский объект
        parentIcon.transform.parent.transform.parent.gameObject.SetActive(true);
        load = false;
    }

    /// <summary>
    /// Событие нажатия на иконку
    /// </summary>
    /// <param name="value"></param>
    public void SetIcon(int value, Transform parent)
    {
        select.gameObject.SetActive(true);
        // The highlight is parented to the clicked icon so that it follows it in the scroll list.
        select.SetParent(parent);    //Перемещаем выделение иконки в родителя иконки
        select.localPosition = Vector3.zero;

        //Выбранная иконка
        currentIcon = value;

        AudioManager.Play("Button");
    }

    /// <summary>
    /// Подтверждение выбора иконок
    /// </summary>
    public void SelectIcon()
    {
        // The highlight is moved out of the icon list before it is rebuilt, so that destroying the
        // icons does not destroy the highlight with them.
        select.SetParent(parentIcon.transform.parent.transform.parent);    //Перемещаем выделение иконки в родителя иконки
        selectIcon = currentIcon;
        UIMenu.instance.SetIconPlayer(selectIcon.ToString());

        //Устанавливаем новое значение на сервере
        ProfilePlayer.Set("Icon", selectIcon.ToString());
    }

    /// <summary>
    /// Закрытие панели
    /// </summary>
    public void CloseIcon()
    {
        // Closing without confirming puts the last confirmed icon back in the menu.
        select.SetParent(parentIcon.transform.parent.transform.parent);    //Перемещаем выделение иконки в родителя иконки
        UIMenu.instance.SetIconPlayer(selectIcon.ToString());
    }
    #endregion
    #region Rename
    /// <summary>
    /// Фремя имени
    /// </summary>
    public void OpenPanelRename()
    {
        _input.text = dataPlayer[0].text;  //Заносим в поле старое имя
        UIMenu.instance.namePlayer.text = dataPlayer[0].text;
        _input.transform.parent.transform.parent.gameObject.SetActive(true);    //Открываем панель для смены имени
    }

    /// <summary>
    /// Сменить имя
    /// </summary>
    public void OkRename()
    {
        //Изменим имя на сервере
        ProfilePlayer.SetRename(_input.text);
        PanelOk.Open(string.Empty, true);
    }

    /// <summary>
    /// Событие редактирования поля
    /// </summary>
    public void ChangeName()
    {
        // The button is enabled only when the name has at least 4 characters.
        buttonRename.interactable = _input.text.Length > 3;    //Отключаем или включаем возможность смены имени
    }

    /// <summary>
    /// Событие успешной смены имени
    /// </summary>
    /// <param name="value"></param>
    public void FinishRename(string value)
    {
        // The server reply is the string "true" on success. Any other reply is shown as "name
        // taken".
        if (value == "true")
        {
            PanelOk.Open(LocalizationManager.GetWord("Successfully"));
            //Сменить имя локально (старые данные)
            dataPlayer[0].text = _input.text;
            UIMenu.instance.namePlayer.text = dataPlayer[0].text;
        }
        else
        {
            PanelOk.Open(LocalizationManager.GetWord("AllianceUI_Nameemployed"));
        }
    }
    /// <summary>
    /// Запрет на ввод некоторых символов
    /// </summary>
    private void OnEnable()
    {
        // Added on every enable, so the validator has to stay free of side effects.
        _input.onValidateInput += ValidateInput;
    }
    /// <summary>
    /// Returns true if the character occurs at least once in the text; an empty text gives false.
    /// </summary>
    private bool CheckChar(string _text, char _char)
    {
        int _num = 0;
        for (int num = 0; num < _text.Length; num++)
        {
            if (_text[num] == _char)
                _num++;
        }
        return _num > 0;
    }
    public char ValidateInput(string text, int charIndex, char addedChar)
    {
        char newChar = addedChar;
        // Returning '\0' makes the InputField drop the typed character. Space, '-' and '_' are
        // allowed only once each: when the text already holds one, that character is compared and
        // rejected; otherwise the comparison falls back to '+', which is blocked anyway, so the
        // first one gets through.
        if (newChar == '*' || newChar == '!' || newChar == '@' || newChar == '#' || newChar == '$' || newChar == ';'
           || newChar == ':' || newChar == '%' || newChar == '&' || newChar == '^' || newChar == '?' ||
           newChar == ',' || newChar == '{' || newChar == '=' || newChar == '+' || newChar == '(' || newChar == ')' ||
           newChar == '}' || newChar == '[' || newChar == ']' || newChar == '|' || newChar == '/' ||
           newChar == '.' || newChar == '\"' || newChar == '№' || newChar == '<' || newChar == '>' ||
           newChar == (CheckChar(_input.text, ' ') ? ' ' : '+') || newChar == (CheckChar(_input.text, '-') ? '-' : '+')
           || newChar == (CheckChar(_input.text, '_') ? '_' : '+'))
        {
            newChar = '\0';
        }
        return newChar;
    }
    #endregion
}
