/*
 * Moves stored info onto the flash drive in inventory slot 0 and locks it. Open caps the movable
 * amount at the drive's value times 1000. Move starts the progress animation in Update. Yes, after
 * a connection check, sends the amount and a list of earlier locked drives to
 * ProfilePlayer.SetLockedInfo. SetFinishLocked records the drive, removes it from the inventory,
 * opens the transcript and reopens the panel.
 */
using NetworkAsync.Chat;
using NetworkAsync.Profile;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LockedInfo : MonoBehaviour
{
	public static LockedInfo instance = null;
	[SerializeField] private GameObject buttonMove;
	[SerializeField] private GameObject panelProgress;
	[SerializeField] private GameObject buttonLocked;
	[SerializeField] private GameObject panelSure;
	[SerializeField] private GameObject imgLoad;
	[SerializeField] private GameObject cell;
	/// <summary>
	/// Drive capacity, for example a slot value of 256 gives 256000.
	/// </summary>
	private int maxFlash;
	private bool move;
	[SerializeField] private Image imgProgress;
	[SerializeField] private Text moveProgressText;
	[SerializeField] private Text allInfo;
	[SerializeField] private Text allInfoLocked;
	[SerializeField] private float speedMove = 1f;
	/// <summary>
	/// Amount shown so far by the move animation, counting up toward info.
	/// </summary>
	private float buffer;
	/// <summary>
	/// Amount to move: the stored Info, capped at maxFlash.
	/// </summary>
	private double info;
	private double maxInfo;
	[SerializeField] private ScrollRect scroll;
	[SerializeField] private Transform _parent;
	[SerializeField] private Transform parentCell;
	[SerializeField] private Inventary inventary;
	private string flashLockedArray;
	private int lockedGold;
	[SerializeField] private Text textLockedGold;

	/// <summary>
	/// Static flag that keeps the loading image up in Open while a lock request is pending.
	/// </summary>
	public static bool lockedLoad;

	List<GameObject> objs = new List<GameObject>();

	private void Awake()
	{
		instance = this;
	}

	public void _Start()
	{
		lockedGold = (int)Improvement.GetData("LockedGold");
	}

	public void Open()
	{
		buttonMove.SetActive(InventaryControll.GetCellName("InventaryFlash_", 0) != string.Empty);
		panelProgress.SetActive(InventaryControll.GetCellName("InventaryFlash_", 0) != string.Empty);
		maxFlash = InventaryControll.GetCellValue("InventaryFlash_", 0) * 1000;
		moveProgressText.text = "0/" + maxFlash;
		imgProgress.fillAmount = 0;
		// Example: a stored 300000 with a 256 drive gives info 256000, while allInfo still shows
		// 300000.
		if(EncriptValue.GetDouble("Info") > maxFlash)
		{
			info = maxFlash;
		}
		else
		{
			info = EncriptValue.GetDouble("Info");
		}
		allInfo.text = EncriptValue.GetDouble("Info").ToString();
		buffer = 0;
		buttonLocked.SetActive(false);

		if (!lockedLoad)
		{
			imgLoad.SetActive(false);
			cell.SetActive(true);
		}
		textLockedGold.text = lockedGold.ToString();
	}

	public void UpdateLockedFlash()
	{
		ClearObjs();
		StartCoroutine(_GeTLocked());
	}
	private IEnumerator _GeTLocked()
	{
		yield return new WaitForSeconds(0.5f);
	}

	public void ClearObjs()
	{
		for (int a = 0; a < objs.Count; a++)
		{
			Destroy(objs[a]);
		}
		objs.Clear();
	}

	private void SetInfo()
	{
		// The count is raised first, so the new entry lands at index count - 1. The saved fill is
		// the bar's final fraction.
		PlayerSave.SetInt("LenghtLockedFlash", PlayerSave.GetInt("LenghtLockedFlash") + 1);

		PlayerSave.SetString("LockedFlashName" + (PlayerSave.GetInt("LenghtLockedFlash") - 1), InventaryControll.GetCellValue("InventaryFlash_", 0).ToString() + "K");
		PlayerSave.SetFloat("LockedFlashFull" + (PlayerSave.GetInt("LenghtLockedFlash") - 1), imgProgress.fillAmount);
	}

	public void Move()
	{
		move = true;
		panelProgress.SetActive(true);
	}

	public void Locked()
	{
		if (InventaryControll.GetCellName("InventaryFlash_", 0) == string.Empty)
		{
			return;
		}
		panelSure.SetActive(true);
	}

	public void Yes()
	{
		if (InventaryControll.GetCellName("InventaryFlash_", 0) == string.Empty)
		{
			return;
		}
		CheckInternet.Connect(true);
		StartCoroutine(_Set());
	}

	private IEnumerator _Set()
	{
		// The slot is checked again after the wait because it may have been emptied meanwhile.
		if (InventaryControll.GetCellName("InventaryFlash_", 0) == string.Empty)
		{
			yield break;
		}
		while (CheckInternet.load)
		{
			yield return null;
		}
		if (!CheckInternet.connect)
		{
			yield break;
		}
		if (InventaryControll.GetCellName("InventaryFlash_", 0) == string.Empty)
		{
			yield break;
		}
		lockedLoad = true;
		imgLoad.SetActive(true);
		panelProgress.SetActive(false);
		buttonLocked.SetActive(false);
		cell.SetActive(false);

		// Each entry is "name,fill;" with fill at two decimals, for example "256K,0.75;". With no
		// saved entries, one entry built from the current values is sent.
		for (int a = 0; a < PlayerSave.GetInt("LenghtLockedFlash"); a++)
		{
			flashLockedArray += PlayerSave.GetString("LockedFlashName" + a) + "," + PlayerSave.GetFloat("LockedFlashFull" + a).ToString("F2") + ";";

		}

		if (PlayerSave.GetInt("LenghtLockedFlash") == 0)
		{
			flashLockedArray += PlayerSave.GetInt("InventaryFlash_LockedFlash_0").ToString() + "K" + "," + imgProgress.fillAmount.ToString("F2") + ";";
		}

		ProfilePlayer.SetLockedInfo(info, flashLockedArray);
	}

	public void SetFinishLocked()
	{
		CheckInternet.Connect(true);
		StartCoroutine(_connect());
	}
	private IEnumerator _connect()
	{
		while (CheckInternet.load)
		{
			yield return null;
		}

		if (!CheckInternet.connect)
		{
			yield break;
		}
		// SetInfo has to run before RemoveCell because it reads the slot's value.
		flashLockedArray = string.Empty;
		inventary.SetSelectDefault();
		SetInfo();
		InventaryControll.RemoveCell("InventaryFlash_", 0, false);
		Destroy(parentCell.GetComponentInChildren<InventaryItem>().gameObject);
		TranscriptInfo.instance.GetInfo(0);
		TranscriptInfo.instance.Open();
		PlayerSave.Save(true);
		imgLoad.SetActive(false);
		panelProgress.SetActive(true);

		// Cleared before Open so that Open hides the loading image and restores the cell.
		lockedLoad = false;
		Open();
		UpdateLockedFlash();
		PanelOk.Open(LocalizationManager.GetWord("InfoLockedFinish"));
	}

	private void Update()
	{
		if (move)
		{
			// The bar ends near info / maxFlash, for example 0.5 for a half-filled drive. After
			// that the exact amount is shown and the lock button replaces the move button.
			if (buffer < info)
			{
				imgProgress.fillAmount = buffer / maxFlash;
				// Speed scales with the amount, so the bar takes about 10/speedMove seconds for
				// any size.
				buffer += Time.deltaTime * speedMove * (float)(info / 10);
				moveProgressText.text = buffer.ToString("F0") + "/" + maxFlash.ToString();
			}
			else
			{
				moveProgressText.text = info.ToString("F0") + "/" + maxFlash.ToString();
				move = false;
				buttonLocked.SetActive(true);
				buttonMove.SetActive(false);
			}
		}
		// A right mouse click logs the slot's item name.
		if (Input.GetMouseButtonDown(1))
		{
			Debug.Log("flash: " + InventaryControll.GetCellName("InventaryFlash_", 0));
		}
	}
}
