/*
 * Shows a long-press tooltip for a UI element. A press records the pointer position and starts a
 * 1.3-second coroutine. If the press is still held when it ends, the coroutine builds a value
 * string from inventory cells or gun feature tables and passes label, id and that string to the
 * shared Reference panel, then sizes and places the panel near the press. Releasing the pointer,
 * releasing the mouse anywhere (caught in Update) or a drag reported by the panel clears click and
 * closes it. SetItem sets which inventory cell later lookups read.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Reference
{
public class CallReference : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    public enum Type { Item, Drawning, ItemBankAlliance};
    public string label;
    public string value;
	/// <summary>
	/// Key for the description text, which Reference.Open localizes; for ItemBankAlliance it is
	/// shown as a raw number instead.
	/// </summary>
	public string id = string.Empty;

	/// <summary>
	/// For enemy guns, "1" to "4" select the riffle, shotgun, firegun or freezegun table; for
	/// player and drone guns it is appended to label and id and converted to a gun type.
	/// </summary>
	[SerializeField]
	private string typeGun;
	[SerializeField]
	private bool enemyGun;
	[SerializeField]
	private bool playerGun;
	[SerializeField]
	private bool droneGun;

	public bool labelLang = true;

	[HideInInspector]
	public string value2;
	private float timer;
	[HideInInspector]
	public bool click = false;
	private Vector2 datPos;
	private string nameInventary;
	private string cellNum;
	/// <summary>
	/// Zero means no direct value was given, so the drone branches read the inventory cell instead.
	/// </summary>
	private float valueItem;
	private string val;

	/// <summary>
	/// Copies taken in Start; the weapon branches restore label and id from these before appending
	/// typeGun, so repeated presses give "Gun2" each time rather than "Gun22".
	/// </summary>
	private string b_label;
	private string b_id;

	[SerializeField]
	private Type _type;

	private void Start()
    {
		b_label = label;
		b_id = id;
    }

    public void Set(string keyLabel, string keyDesc)
    {
        label = keyLabel;
        id = keyDesc;
    }

    /// <summary>
    /// Records the inventory cell that the tooltip reads, and resets val to the raw value.
    /// </summary>
    public void SetItem(string nameInventary, string cellNum)
    {
        this.nameInventary = nameInventary;
        this.cellNum = cellNum;
		val = value;
    }

	/// <summary>
	/// Sets a direct value for items without a cell; a nonzero value takes priority over the cell
	/// in the Drone branches.
	/// </summary>
	public void SetItem(float value)
	{
		valueItem = value;
		val = this.value;
	}

    public virtual void OnPointerDown(PointerEventData dat)
    {
        click = true;
        StartCoroutine(StartClick());
		// The press position is kept for placing the panel; val is reset so text formatted on an
		// earlier press is not reused.
		datPos = dat.position;
		val = value;
    }

    public virtual void OnPointerUp(PointerEventData dat)
    {
		// Closes at once only if the left button is no longer held; _Up checks again after 0.2 s
		// in case the panel is being dragged.
		if(!Input.GetMouseButton(0))
		{
			click = false;
			if (Reference.instance != null)
				Reference.instance.Close();
		}
		
		StartCoroutine(_Up());
		// When the black market panel's offsetMax.x is exactly 0, releasing also triggers a buy on
		// the parent item.
		if(BlackMarcket.instance.panelBlackMarket.offsetMax.x == 0f)
			transform.parent.GetComponent<ItemBlackMarcket>().ClickBuyNow();
    }

	private IEnumerator _Up()
	{
		yield return new WaitForSeconds(0.2f);
		if(Reference.instance != null && Reference.instance.drag)
		{
			click = false;
			Reference.instance.Close();
		}
	}

    /// <summary>
    /// Catches a mouse release anywhere, including one that happens after the pointer leaves this
    /// element.
    /// </summary>
    private void Update()
    {
        if(Input.GetMouseButtonUp(0))
        {
            if(click)
            {
                click = false;
				if (Reference.instance != null)
					Reference.instance.Close();
            }
        }
    }

	private IEnumerator StartClick()
	{
		yield return new WaitForSeconds(1.3f);
		// A release before 1.3 s clears click, so no tooltip opens.
		if (!click) yield break;
		if (Reference.instance != null)
		{

			if(value == "Drone")
			{
				// Level times ten plus "%": a cell value or valueItem of 7 gives "70%".
				if(valueItem == 0)
				{
					val = (10 * InventaryControll.GetCellValue(nameInventary, cellNum)) + "%";
				}
				else
				{
					val = (10 * valueItem) + "%";
				}
			}

			if(value == "DroneInvisible")
			{
				// Levels 1, 2 and 3 map to the three strings below; any other level leaves val as
				// the raw value.
				if(valueItem == 0)
				{
					if(InventaryControll.GetCellValue(nameInventary, cellNum) == 1)
						val = "1200%";

					if(InventaryControll.GetCellValue(nameInventary, cellNum) == 2)
						val = "1000%";

					if(InventaryControll.GetCellValue(nameInventary, cellNum) == 3)
						val = "800%";
				}
				else
				{
					if(valueItem == 1)
						val = "1200%";

					if(valueItem == 2)
						val = "1000%";

					if(valueItem == 3)
						val = "800%";
				}
			}

            // Keeps the first nine characters to detect the prefix; at least ten are required so a
            // level follows it, as in "GunEnemy_4".
            if (val.Length >= 10)
            {
				string a = val.Remove(9);
                if (a == "GunEnemy_")
                {
					// The level is rebuilt as the cell value minus one, or value2 minus one when
					// the cell is empty, so a cell value of 3 gives "GunEnemy_2".
					if (enemyGun)
					{
						if(InventaryControll.GetCellName(nameInventary, cellNum) != string.Empty)
						{
							val = a;
							int v = InventaryControll.GetCellValue(nameInventary, cellNum) - 1;
							val += v.ToString();
						}
						else
						{
							val = a;
							val += (int.Parse(value2) - 1).ToString();
						}
					}

					// Parses the text after the first underscore, so "GunEnemy_2" gives index 2.
					int indexLvl = int.Parse(val.Remove(0, val.IndexOf('_') + 1));

					if (typeGun == "1")
					{
						val = LocalizationManager.GetWord("DamageSecond") + ": " + (1 / UIMenu.enemyGunFeatures.riffle[indexLvl].speed * UIMenu.enemyGunFeatures.riffle[indexLvl].power) + System.Environment.NewLine;
						val += LocalizationManager.GetWord("Turret_Power") + ": " + UIMenu.enemyGunFeatures.riffle[indexLvl].power.ToString() + System.Environment.NewLine;
						val += LocalizationManager.GetWord("TimeReload") + ": " + UIMenu.enemyGunFeatures.riffle[indexLvl].timerReload.ToString() + System.Environment.NewLine;
						val += LocalizationManager.GetWord("BulletAmount") + ": " + UIMenu.enemyGunFeatures.riffle[indexLvl].reload.ToString();
                    }
					else if(typeGun == "2")
					{
						// The shotgun figure is multiplied by 6, unlike the riffle figure.
						val = LocalizationManager.GetWord("DamageSecond") + ": " + (1 / UIMenu.enemyGunFeatures.shotgun[indexLvl].speed * UIMenu.enemyGunFeatures.shotgun[indexLvl].power * 6) + System.Environment.NewLine;
						val += LocalizationManager.GetWord("Turret_Power") + ": " + UIMenu.enemyGunFeatures.shotgun[indexLvl].power.ToString() + System.Environment.NewLine;
						val += LocalizationManager.GetWord("TimeReload") + ": " + UIMenu.enemyGunFeatures.shotgun[indexLvl].timerReload.ToString() + System.Environment.NewLine;
						val += LocalizationManager.GetWord("BulletAmount") + ": " + UIMenu.enemyGunFeatures.shotgun[indexLvl].reload.ToString();
                    }
					else if(typeGun == "3")
                    {
						// Firegun and freezegun show overheat time instead of reload figures.
						val = LocalizationManager.GetWord("Turret_Power") + ": " + UIMenu.enemyGunFeatures.firegun[indexLvl].power.ToString() + " " + System.Environment.NewLine;
						val += LocalizationManager.GetWord("Turret_TimeOverheat") + ": " + UIMenu.enemyGunFeatures.firegun[indexLvl].timeOverheat + LocalizationManager.GetWord("s");
                    }
					else if (typeGun == "4")
					{
						val = LocalizationManager.GetWord("Turret_TimeOverheat") + ": " + UIMenu.enemyGunFeatures.freezegun[indexLvl].timeOverheat + LocalizationManager.GetWord("s");
					}
				}
            }

			if(playerGun)
			{
				label = b_label;
				id = b_id;

				label += typeGun;
				id += typeGun;

				// value must be numeric; "-1" means the level comes from the cell when it holds an
				// item, so a cell value of 4 gives index 3.
				int index = int.Parse(value);

					if(value == "-1" && InventaryControll.GetCellName(nameInventary, cellNum) != string.Empty)
					{
						index = InventaryControll.GetCellValue(nameInventary, cellNum) - 1;
					}

					// typeGun "1" converts to Shotgun, so this 6x factor matches the one used for
					// the enemy shotgun.
					val = LocalizationManager.GetWord("DamageSecond") + ": " + (1 / UIMenu.gunFeatures._Features(ConvertPlayerGun(typeGun))[index].speed * UIMenu.gunFeatures.Power(ConvertPlayerGun(typeGun), index) * (typeGun == "1" ? 6 : 1)) + System.Environment.NewLine;
					val += LocalizationManager.GetWord("Turret_Power") + ": " + UIMenu.gunFeatures.Power(ConvertPlayerGun(typeGun), index).ToString() + System.Environment.NewLine;
					val += LocalizationManager.GetWord("TimeReload") + ": " + UIMenu.gunFeatures._Features(ConvertPlayerGun(typeGun))[index].timerReload.ToString() + System.Environment.NewLine;
					val += LocalizationManager.GetWord("BulletAmount") + ": " + UIMenu.gunFeatures._Features(ConvertPlayerGun(typeGun))[index].reload.ToString();
			}

			if(droneGun)
			{
				label = b_label;
				id = b_id;

				label += typeGun;
				id += typeGun;

				int index = int.Parse(value);

					if(value == "-1" && InventaryControll.GetCellName(nameInventary, cellNum) != string.Empty)
					{
						index = InventaryControll.GetCellValue(nameInventary, cellNum) - 1;
					}

					val = LocalizationManager.GetWord("DamageSecond") + ": " + (1 / UIMenu.droneGunFeatures._Features(ConvertDroneGun(typeGun))[index].speed * UIMenu.droneGunFeatures._Features(ConvertDroneGun(typeGun))[index].power) + System.Environment.NewLine;
					val += LocalizationManager.GetWord("Turret_Power") + ": " + UIMenu.droneGunFeatures._Features(ConvertDroneGun(typeGun))[index].power.ToString() + System.Environment.NewLine;
					val += LocalizationManager.GetWord("Turret_TimeOverheat") + ": " + UIMenu.droneGunFeatures._Features(ConvertDroneGun(typeGun))[index].maxOverheat.ToString() + System.Environment.NewLine;
			}

			string label_ = label;

			// A custom name is read from PlayerSave with the cell's fifth parameter as the key
			// suffix, and Open shows it untranslated.
			if(!labelLang)
				label_ = PlayerSave.GetString("NameDroneCustom" + InventaryControll.GetCellParam(nameInventary, cellNum)[4], false);

            Reference.instance.Open(label_, id, _type, labelLang, val);
		}

		// Waiting one frame lets the text layout update its RectTransform before the panel height
		// (text height plus 65) is measured.
		yield return new WaitForEndOfFrame();
		float width = Reference.instance.panelReference.sizeDelta.x;
        float height = (Reference.instance.textReference.GetComponent<RectTransform>().sizeDelta.y + 65f);
        if (Reference.instance != null)
            Reference.instance.panelReference.sizeDelta = new Vector2(width, height);
		// Shifts the panel vertically to keep it on screen: with a height of 1080, a press at y
		// 1000 and a panel height of 300, 150 > 80, so offsetY = 1080 - 1000 - 150 + 10 = -60.
		float offsetY = 0f;
		float offsetX = -250;
		if(datPos.y > Screen.height / 2)
		{
			if((height / 2) > (Screen.height - datPos.y))
			{
				offsetY = (Screen.height - datPos.y - (height / 2)) + 10;
			}
		}
		else
		{
			if ((height / 2) > (datPos.y))
			{
				offsetY = ((height / 2) - datPos.y) + 10;
			}
		}
		
		// A press on the right half puts the panel to the left of the pointer, and a press on the
		// left half puts it to the right. The -250 default is always replaced.
		if(datPos.x > Screen.width / 2)
		{
			offsetX = -Reference.instance.offsetX;
		}
		else
		{
			offsetX = Reference.instance.offsetX;
		}
        if (Reference.instance != null)
            Reference.instance.panelReference.position = datPos + SetOffset(offsetX, offsetY);
	}

	private Vector2 SetOffset(float x, float y)
    {
        return new Vector2(x, y);
    }

	private PlayerGun.Type ConvertPlayerGun(string value)
	{
		// "0" to "3" map to the four player types; any other string falls back to Riffle.
		PlayerGun.Type type = PlayerGun.Type.Riffle;

        if (value == "0")
            type = PlayerGun.Type.Riffle;
        if (value == "1")
            type = PlayerGun.Type.Shotgun;
        if (value == "2")
            type = PlayerGun.Type.Impulse;
        if (value == "3")
            type = PlayerGun.Type.Plasma;

		return type;
	}

    private DroneGun.Type ConvertDroneGun(string value)
    {
        // "1" to "4" map to drone types; any other string, including "0", falls back to Impulse.
        DroneGun.Type type = DroneGun.Type.Impulse;

        if (value == "1")
			type = DroneGun.Type.Impulse;

        if (value == "2")
			type = DroneGun.Type.Plasma;

        if (value == "3")
			type = DroneGun.Type.Laser;

        if (value == "4")
			type = DroneGun.Type.Electro;

		return type;
    }
}
}
