using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The raid HUD: health, stamina, drone bars, gun reload gauge, throw and ability buttons, quick
/// slots, loot and alarm labels, and the loot, lose, finish and complaint panels. LevelMenu holds
/// the button handlers; UIMenu is the menu-side counterpart.
/// </summary>
public class LevelUI : MonoBehaviour
{
    public static LevelUI instance;

    [Header("Panels")]
    public GameObject panelLoadAnswer;
    public GameObject panelLose;
    public GameObject panelFinish;
    public GameObject panelThrow;
    public GameObject panelItemEnemy;
    public GameObject panelPlayerButtons;
    public GameObject panelDroneButtons;
    public GameObject panelDroneControl;

    [Header("Buttons")]
    public GameObject buttonAttack;
    public GameObject buttonPlayer;
    public GameObject buttonSetDrone;
    public GameObject butttonThrow;
    public GameObject butGunMode;
    public GameObject butStealth;

    [Header("Bars")]
    public Image droneAbility;
    public Image droneEnergyImg;
    public Image droneLifeImg;
    public Image filledWalk;
    public Image imgWalk;
    public Image playerLiveImg;
    public Sprite[] spriteWalk;

    [Header("Items")]
    public Text numberFirstAidKit;
    public Text numberInvisible;
    public Text[] buttonGrenadeType;
    public Toggle autoDrone;
    public InputField _input;

    [SerializeField] private Text textCrypto;
    [SerializeField] private Text textInfo;
    [SerializeField] private Image imgReload;
    [SerializeField] private GameObject textReload;
    // Drone ability toggles: 0 the drone's ability, 1 its invisibility module.
    [SerializeField] private GameObject[] buttonAbility;
    [SerializeField] private Text[] textAbility;
    [SerializeField] private GameObject[] checkAbility;
    // Quick slots, one per player inventory cell; a slot shows only a usable item.
    [SerializeField] private GameObject[] slotButton;
    [SerializeField] private Text[] slotValue;
    [SerializeField] private GameObject panelMessage;
    [SerializeField] private Text textMessage;
    [SerializeField] private GameObject panelFound;
    [SerializeField] private GameObject buttonNext;
    [SerializeField] private GameObject panelComplaint;
    [SerializeField] private GameObject loadComplaint;

    // Items a quick slot can use: grenades and timed bombs, invisibility, first-aid kit.
    static readonly string[] slotItems = { "Item0", "Item1", "Item2", "Item3", "Item21", "Item22", "Item5", "Item19" };

    private void Awake()
    {
        // The HUD sits on the game canvas that LevelMenu keeps across scene loads; the copy that
        // a reloaded scene brings is destroyed with its canvas and must not take over.
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Called once the player (and the drone) of the raid are spawned: the HUD is reset from
    /// whatever the previous raid left on this kept canvas.
    /// </summary>
    public void _Start()
    {
        panelLose.SetActive(false);
        panelFinish.SetActive(false);
        panelItemEnemy.SetActive(false);
        panelPlayerButtons.SetActive(true);
        panelDroneButtons.SetActive(false);
        buttonPlayer.SetActive(false);
        buttonAttack.SetActive(false);
        butttonThrow.SetActive(false);
        panelMessage.SetActive(false);

        bool drone = DroneController.instance != null;
        buttonSetDrone.SetActive(drone && InventaryControll.GetCellValue("InventaryPlayer_", 4) > 0);
        droneLifeImg.transform.parent.transform.parent.gameObject.SetActive(drone);

        SetComplaint(false);
        SetActiveNext(true);
        UpdateLevelAward();
        SetSlotButton();
        panelLoadAnswer.GetComponent<AnimationMenu>().Close();
    }

    public static void SetActiveItem(bool open)
    {
        if (open)
        {
            instance.panelItemEnemy.SetActive(true);
            return;
        }
        // Closing drops the container and refreshes the kit and invisibility buttons.
        instance.panelItemEnemy.GetComponent<Inventary>().CloseInGame();
        instance.panelItemEnemy.GetComponent<AnimationMenu>().Close();
    }

    /// <summary>
    /// Loot of the raid so far: hacked consoles and servers plus looted PCs, as LevelMenu.Next
    /// banks it.
    /// </summary>
    public void UpdateLevelAward()
    {
        textCrypto.text = (GameControllInLevel.instance.CryptoLevel + EncriptValue.GetInt("CryptoLevelPC")).ToString();
        textInfo.text = (GameControllInLevel.instance.InfoEncripted + EncriptValue.GetInt("InfoEncriptPC")).ToString();
    }

    /// <summary>
    /// Shows text over where for the given seconds.
    /// </summary>
    public void MessageScreen(string text, Transform where, int seconds)
    {
        textMessage.text = text;
        panelMessage.GetComponent<FallowImg>().target = where;
        panelMessage.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(_CloseMessage(seconds));
    }

    IEnumerator _CloseMessage(int seconds)
    {
        yield return new WaitForSeconds(seconds);
        panelMessage.SetActive(false);
    }

    /// <summary>
    /// value is the rounds left, or while reloading the reload time left, as a fraction of 1.
    /// </summary>
    public void ReloadGun(float value, bool reloading)
    {
        imgReload.fillAmount = value;
        textReload.SetActive(reloading);
    }

    public void SetAbilityCheck(int idx, bool on)
    {
        checkAbility[idx].SetActive(on);
    }

    /// <summary>
    /// slot is the number of drone toggles shown: 0 none, 1 the ability, 2 the ability and the
    /// invisibility module.
    /// </summary>
    public void SetToogleAbility(int slot, string ability, string invisible)
    {
        string[] label = { ability, invisible };
        for (int i = 0; i < label.Length; i++)
        {
            buttonAbility[i].SetActive(i < slot);
            textAbility[i].text = label[i];
        }
    }

    public void SetFilledWalk(float max, float current)
    {
        filledWalk.fillAmount = current / max;
    }

    /// <summary>
    /// Shows the alarm banner; value is the Animator trigger it plays, e.g. "UpAlarm".
    /// </summary>
    public void SetFound(string value)
    {
        panelFound.SetActive(true);
        panelFound.GetComponent<Animator>().SetTrigger(value);
    }

    public void SetActiveNext(bool value)
    {
        buttonNext.SetActive(value);
    }

    public void SetComplaint(bool open)
    {
        panelComplaint.SetActive(open);
        loadComplaint.SetActive(false);
        if (open)
        {
            _input.text = string.Empty;
        }
    }

    /// <summary>
    /// Shown while the complaint mail is sent; when it ends the form closes.
    /// </summary>
    public void SetLoadComplaint(bool load)
    {
        loadComplaint.SetActive(load);
        if (!load)
        {
            panelComplaint.SetActive(false);
        }
    }

    /// <summary>
    /// Quick slot i shows player cell i while it holds an item that LevelMenu.SlotClick can use,
    /// with its count.
    /// </summary>
    public void SetSlotButton()
    {
        int cell = PlayerSave.GetInt("VIP") == 1 ? ControlGame.cellVip : ControlGame.cell;
        for (int i = 0; i < slotButton.Length; i++)
        {
            bool usable = i < cell && System.Array.IndexOf(slotItems, InventaryControll.GetCellName("InventaryPlayer_", i)) != -1;
            slotButton[i].SetActive(usable);
            if (usable)
            {
                slotValue[i].text = InventaryControll.GetCellValue("InventaryPlayer_", i).ToString();
            }
        }
    }
}
