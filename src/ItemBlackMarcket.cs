/*
 * Drives one row of the black-market shop. Open reads the saved purchase count for this row's type
 * ("BM_" + type) and the player level, derives the crypto price, the time, the shipping gold cost
 * and the instant-buy gold. It then picks one of three button prefabs from BlackMarcket: buy,
 * shipping or locked. Open runs its checks in sequence, and each later CreateButton call destroys
 * and replaces the button made before it, so the last matching rule wins. The buy and shipping
 * buttons pass the row's values to BlackMarcket.instance, and a pointer release on the row
 * requests instant purchase. Update fades the row in while the market panel is open.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class ItemBlackMarcket : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
	[HideInInspector]
	public GameObject button;
	[SerializeField] private Text textTime;
	private Text textButton;

	[SerializeField] private int priceBuy;
	[SerializeField] private int priceShipping;
	[SerializeField] private int timeShipping;
	public int unlockedLevel;
	private bool shipping;
	/// <summary>
	/// Required player level per purchase count: the saved "BM_" + type count is the index, and any
	/// count past the end uses the last entry.
	/// </summary>
	[SerializeField] private int[] unlocked;
	public BlackMarcket.TypeShop type;
	[SerializeField] private bool unavailable;
	[SerializeField] private bool changedPrice;
	private bool objOnScene;

	[Header("Index price")]
	[Space(10)]
	[SerializeField] private float indexCrypto = 56;
	/// <summary>
	/// Time is ((count + 1) * indexTime) squared, and a value of 0 also hides the timer text in
	/// Open.
	/// </summary>
	[SerializeField] private float indexTime = 3;

	private int priceCrypto;
	private int time;

	[Space(15)]
	public int typeGun;
	[Space(15)]
	public int levelGun;
	public string nameLang;
	[SerializeField] private Text langLabel;
	[SerializeField] private Text langInstal;

	[Space(20)]
	[SerializeField] private int goldBuyNow;
	/// <summary>
	/// Captures the inspector goldBuyNow on the first Open, so later Opens recompute from the base
	/// rather than adding onto the previous result.
	/// </summary>
	private int startGoldBuyNow;
	[HideInInspector]
	public Vector3 startPos;
	[SerializeField] private string nameItem;

	[SerializeField] private CanvasGroup group;
	/// <summary>
	/// Fade-in flag read by Update. Open sets it, and Close or reaching full opacity clears it.
	/// </summary>
	private bool alpha;

	[HideInInspector]
	public bool active = true;
	[HideInInspector]
	public bool setActive = true;

	public void Open()
	{
		// Re-enables Update, which disables the component again whenever the market panel is not
		// in its open position.
		enabled = true;
		alpha = true;
		if (unlocked.Length > 0)
		{
			// An empty unlocked array leaves unlockedLevel at its inspector value.
			if (PlayerSave.GetInt("BM_" + type) >= unlocked.Length)
			{
				unlockedLevel = unlocked[unlocked.Length - 1];
			}
			else
			{
				unlockedLevel = unlocked[PlayerSave.GetInt("BM_" + type)];
			}
		}

		if (langLabel != null)
		{
			langLabel.text = LocalizationManager.GetWord(nameLang); 
			if(type == BlackMarcket.TypeShop.DroneGun || type == BlackMarcket.TypeShop.EnemyGun )
			{
				langLabel.text = LocalizationManager.GetWord(nameLang); 
			}
		}
		if (langInstal != null)
		{
			langInstal.text = LocalizationManager.GetWord("Instal");
			if (type == BlackMarcket.TypeShop.ShieldBase)
			{
				langInstal.text = "30 " + LocalizationManager.GetWord("m");
			}
			if (type == BlackMarcket.TypeShop.FlashData)
			{
				langInstal.text = "256K";
			}
		}


		if (changedPrice)
		{
			// Example with indexCrypto 56: count 0 gives 56² = 3136, and count 1 gives 112² =
			// 12544.
			priceCrypto = (int)Mathf.Pow((1 + PlayerSave.GetInt("BM_" + type)) * indexCrypto, 2);
			// The first purchase of Server, Enemy or EnemyBig takes a fixed time of 2 instead of
			// the formula. With indexTime 3, later counts give 9, 36 and so on.
			if (type == BlackMarcket.TypeShop.Server && PlayerSave.GetInt("BM_" + type) == 0)
			{
				time = 2;
			}
			else
			if (type == BlackMarcket.TypeShop.Enemy && PlayerSave.GetInt("BM_" + type) == 0 ||
				type == BlackMarcket.TypeShop.EnemyBig && PlayerSave.GetInt("BM_" + type) == 0)
			{
				time = 2;
			}
			else
			{
				time = (int)Mathf.Pow((1 + PlayerSave.GetInt("BM_" + type)) * indexTime, 2);
			}
		}
		else
		{
			priceCrypto = priceBuy;
			time = timeShipping;
		}

		// Shipping gold is sqrt(courceGoldToTime * time), truncated. For example, a rate of 100
		// and a time of 9 give 30. ShieldBase, DroneGun and FlashData keep their inspector
		// priceShipping.
		if (type != BlackMarcket.TypeShop.ShieldBase && type != BlackMarcket.TypeShop.DroneGun && type != BlackMarcket.TypeShop.FlashData)
		{
			priceShipping = (int)Mathf.Sqrt(Purhaser.instance.courceGoldToTime * time);
		}


		// Base choice: locked below unlockedLevel, buy when not shipping, otherwise shipping. The
		// shipping flag is set only through AllCloseButton, so it reflects the last value passed
		// there.
		if (PlayerSave.GetInt("LevelPlayer") < unlockedLevel)
		{
			CreateButton(2);
		}
		else
		if (PlayerSave.GetInt("LevelPlayer") >= unlockedLevel && shipping == false)
		{
			CreateButton(0);
		}
		else
		if (shipping == true)
		{
			CreateButton(1);
		}

		textTime.text = UtcToTime.Minute(time);
		if (indexTime == 0)
		{
			textTime.text = string.Empty;
		}

		// Rows marked unavailable also check whether the item already exists in the scene.
		// SceneObject sets objOnScene and may replace the button.
		if(unavailable)
		{
			SceneObject();
		}

		if(startGoldBuyNow == 0)
		{
			startGoldBuyNow = goldBuyNow;
		}
		// Example: base 10, shipping 30 and crypto 3136 at a cryptoToGold of 56 give 10 + 30 + 56
		// = 96 gold.
		if(goldBuyNow != 0)
		{
			goldBuyNow = startGoldBuyNow + priceShipping + (int)(priceCrypto / Purhaser.instance.cryptoToGold);
		}

		// objOnScene is refreshed only by SceneObject, so this lock applies to rows marked
		// unavailable.
		if(type == BlackMarcket.TypeShop.Drone && objOnScene)
		{
			CreateButton(2);
		}

		// Every type except ControlConsole stays locked until a control console exists. The locked
		// button's level text is overwritten with the reason.
		if (type != BlackMarcket.TypeShop.ControlConsole && ControlGame.instance.controlConsole == null)
		{
			CreateButton(2);
			textButton.text = LocalizationManager.GetWord("BM_NeedControlConsole");
		}

		// A camera needs the camera console first, then at least one generator, and only the first
		// missing one is reported.
		if(type == BlackMarcket.TypeShop.Camera)
		{
			if (ControlGame.instance.consoleCamera == null)
			{
				CreateButton(2);
				textButton.text = LocalizationManager.GetWord("BM_NeedCameraConsole");
			}
			else
			if (ControlGame.instance.generator.Count == 0)
			{
				CreateButton(2);
				textButton.text = LocalizationManager.GetWord("BM_NeedGenerator");
			}
		}

		if (type == BlackMarcket.TypeShop.Laser || type == BlackMarcket.TypeShop.Turret || type == BlackMarcket.TypeShop.TurretLaser)
		{
			if (ControlGame.instance.generator.Count == 0)
			{
				CreateButton(2);
				textButton.text = LocalizationManager.GetWord("BM_NeedGenerator");
			}
		}

		// These run last, so for ShieldBase and FlashData they override every earlier lock,
		// including the missing-console one. Once the level is reached, these rows go straight to
		// the shipping button with no timer.
		if(type == BlackMarcket.TypeShop.ShieldBase || type == BlackMarcket.TypeShop.FlashData)
		{
			if (PlayerSave.GetInt("LevelPlayer") >= unlockedLevel)
			{
				CreateButton(1);
				textButton.text = priceShipping.ToString();
			}
			else
			{
				CreateButton(2);
				textButton.text = LocalizationManager.GetWord("level") + " " + unlockedLevel;
			}
			textTime.text = string.Empty;
		}
	}

	/// <summary>
	/// OnPointerDown is empty, but Unity delivers pointer-up only to handlers that also implement
	/// IPointerDownHandler.
	/// </summary>
	public virtual void OnPointerUp(PointerEventData dat)
	{
		ClickBuyNow();
	}

	public virtual void OnPointerDown(PointerEventData dat)
	{

	}

	public void ClickBuyNow()
	{
		if (goldBuyNow != 0)
		{
			BlackMarcket.instance.ActiveBuyNow(true, transform, type, goldBuyNow, this);
		}
	}

	/// <summary>
	/// Removes the current button and stores the shipping state that the next Open uses to choose
	/// between the buy and shipping buttons.
	/// </summary>
	public void AllCloseButton(bool _shipping)
	{
		if(button != null)
		Destroy(button);

		shipping = _shipping;
		active = true;
	}

	/// <summary>
	/// Writes the timer text only while a button exists.
	/// </summary>
	public void SetTime(string value)
	{
		if(button != null)
		textTime.text = value;
	}
	/// <summary>
	/// Writes into the label of the last created button and does nothing before the first
	/// CreateButton.
	/// </summary>
	public void SetGoldTimer(string value)
	{
		if (textButton != null)
			textButton.text = value.ToString();
	}

	/// <summary>
	/// Sets objOnScene from saved flags, or for EnemyGun from the first enemy controller's gun type
	/// and level, then picks a button. For generic types an item in the scene locks the row and
	/// otherwise shows buy, with BaseDrones also requiring the level. CameraConsole, Laboratory and
	/// EnemyGun act only once the level is reached. Drone and DroneGun get no button here.
	/// </summary>
	private void SceneObject()
	{
		if (type == BlackMarcket.TypeShop.BaseDrones)
		{
			if (PlayerSave.GetInt("BM_BaseDrones") == 1)
			{
				objOnScene = true;
			}
			else
			{
				objOnScene = false;
			}
		}

		if (type == BlackMarcket.TypeShop.Laboratory)
		{
			if (PlayerSave.GetInt("BM_Laboratory") == 1)
			{
				objOnScene = true;
			}
			else
			{
				objOnScene = false;
			}
		}

		if (type == BlackMarcket.TypeShop.Drone)
		{
			if (PlayerSave.GetInt("DroneInGame") == 0)
			{
				objOnScene = false;
			}
			else
			{
				objOnScene = true;
			}
		}

		if (type == BlackMarcket.TypeShop.CameraConsole)
		{
			if (PlayerSave.GetInt("BM_CameraConsole") == 1)
			{
				objOnScene = true;
			}
			else
			{
				objOnScene = false;
			}
		}

		if(type == BlackMarcket.TypeShop.EnemyGun)
		{
			// With no enemy controllers, objOnScene keeps its previous value.
			if(ControlGame.instance.enemyController.Count > 0)
			{
				if (ControlGame.instance.enemyController[0].typeGun == typeGun && ControlGame.instance.enemyController[0].levelGun == levelGun)
				{
					objOnScene = true;
				}
				else
				{
					objOnScene = false;
				}
			}
		}

		if (type != BlackMarcket.TypeShop.CameraConsole &&
			type != BlackMarcket.TypeShop.EnemyGun &&
			type != BlackMarcket.TypeShop.DroneGun &&
			type != BlackMarcket.TypeShop.Drone &&
			type != BlackMarcket.TypeShop.Laboratory)
		{
			if (objOnScene == true)
			{
				CreateButton(2);
			}
			else
			if (shipping == false && objOnScene == false)
			{
				if(type == BlackMarcket.TypeShop.BaseDrones)
				{
					if (PlayerSave.GetInt("LevelPlayer") >= unlockedLevel)
					{
						CreateButton(0);
					}
				}
				else 
				{
					CreateButton(0);
				}
			}
		}
		else
		if (type == BlackMarcket.TypeShop.CameraConsole)
		{
			if (PlayerSave.GetInt("LevelPlayer") >= unlockedLevel)
			{
				if (objOnScene == true)
				{
					CreateButton(2);
				}
				else
				if (shipping == false && objOnScene == false)
				{
					CreateButton(0);
				}
			}
		}
		else
		if (type == BlackMarcket.TypeShop.Laboratory)
		{
			if (PlayerSave.GetInt("LevelPlayer") >= unlockedLevel)
			{
				if (objOnScene == true)
				{
					CreateButton(2);
				}
				else
				if (shipping == false && objOnScene == false)
				{
					CreateButton(0);
				}
			}
		}
		else
		if (type == BlackMarcket.TypeShop.EnemyGun)
		{
			if (PlayerSave.GetInt("LevelPlayer") >= unlockedLevel)
			{
				if (objOnScene == true)
				{
					CreateButton(2);
				}
				else
				if (shipping == false && objOnScene == false)
				{
					CreateButton(0);
				}
			}
		}
	}

	/// <summary>
	/// The row needs a direct child named TextLabel with a Text component. Its text is passed to
	/// OpenBuy as the display name.
	/// </summary>
	public void Buy()
	{
		AudioManager.Play("Button");
		BlackMarcket.instance.OpenBuy(type, priceCrypto, priceShipping, transform.transform.Find("TextLabel").GetComponent<Text>().text, time,this,nameItem);
	}

	/// <summary>
	/// ShieldBase and FlashData have no buy button, so their purchase is opened here before
	/// shipping starts.
	/// </summary>
	public void ShipingBuy()
	{
		if(type == BlackMarcket.TypeShop.ShieldBase ||
			type == BlackMarcket.TypeShop.FlashData)
		{
			BlackMarcket.instance.OpenBuy(type, priceCrypto, priceShipping,
						transform.transform.Find("TextLabel").GetComponent<Text>().text, time,this, nameItem);
		}
		AudioManager.Play("Button");
		BlackMarcket.instance.ShipingBuy(this);
	}

	/// <summary>
	/// 0 is buy, 1 is shipping and 2 is locked. Destroying the old button first keeps at most one
	/// button on the row.
	/// </summary>
	private void CreateButton(int value)
	{
		if (button != null)
			Destroy(button);

		if (value == 0)//Buy
		{
			button = Instantiate(BlackMarcket.instance.buttonByu, transform);
			// The prefab's own position is reused as the offset inside the row.
			button.transform.localPosition = BlackMarcket.instance.buttonByu.transform.position;

			textButton = button.transform.Find("Text").GetComponent<Text>();
			textButton.text = priceCrypto.ToString();
			button.GetComponent<Button>().onClick.AddListener(Buy);
		}

		if (value == 1)//shipping
		{
			button = Instantiate(BlackMarcket.instance.buttonShopping, transform);
			button.transform.localPosition = BlackMarcket.instance.buttonShopping.transform.position;

			textButton = button.transform.Find("Text").GetComponent<Text>();
			textButton.text = priceShipping.ToString();
			button.GetComponent<Button>().onClick.AddListener(ShipingBuy);
		}

		if (value == 2)//locked
		{
			button = Instantiate(BlackMarcket.instance.locked, transform);
			button.transform.localPosition = BlackMarcket.instance.locked.transform.position;
		
			textButton = button.transform.Find("Text").GetComponent<Text>();
			// Normal rows show the required level, and unavailable rows already in the scene show
			// the "Unaviable" text instead.
			if (unavailable == false)
			{
				textButton.text = LocalizationManager.GetWord("level") + " " + unlockedLevel;
			}
			else
			if(objOnScene == true)
			{
				textButton.text = LocalizationManager.GetWord("Unaviable");
			}
			else
			{
				textButton.text = LocalizationManager.GetWord("level") + " " + unlockedLevel;
			}

		}

		// While the menu tutorial is running and its saved step is 0, every button except Enemy's
		// is non-interactive. EnemyGun buttons stay disabled through step 5. The locked prefab may
		// lack a Button, hence the null check.
		if(button != null)
		if(TutorialMainMenu.instance.startTutorial && PlayerSave.GetInt("TutorialMenu") == 0 &&
			(type != BlackMarcket.TypeShop.Enemy) &&
			button.GetComponent<UnityEngine.UI.Button>() != null)
		{
			button.GetComponent<UnityEngine.UI.Button>().interactable = false;
		}
		if (button != null)
			if (PlayerSave.GetInt("TutorialMenu") <= 5 &&
				(type == BlackMarcket.TypeShop.EnemyGun) &&
				button.GetComponent<UnityEngine.UI.Button>() != null)
			{
				button.GetComponent<UnityEngine.UI.Button>().interactable = false;
			}
	}

	public string NameItem()
	{
		return nameItem;
	}

	/// <summary>
	/// Hides the row at once and stops any fade in progress.
	/// </summary>
	public void Close()
	{
		alpha = false;
		if (group != null)
		{
			group.alpha = 0;
		}
	}

	/// <summary>
	/// The fade rises by 1.2 per second, so about 0.83 s from 0 to 1. It runs only while the
	/// panel's right offset is 0.
	/// </summary>
	private void Update()
	{
		if (BlackMarcket.instance.panelBlackMarket.offsetMax.x == 0)
		{
			if (alpha)
			{
				if (group != null)
				{
					group.alpha += Time.deltaTime * 1.2f;
					if (group.alpha >= 1)
					{
						alpha = false;
					}
				}
			}
		}
		else
		{
			enabled = false;
		}
	}
}
