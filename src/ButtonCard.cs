/*
 * Card slot UI that shows a card's image, 1-based level, count, type icon, in-use mark and "new"
 * state. A "CardNew_type_level" save key goes from 0 to 1 when the card is first shown and to 2
 * when ViewNew runs. The image for new cards shows only at 1. The three-argument Set fills the
 * slot over several frames and then fades it in. The two-argument Set fills it at once.
 */
using Reference;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ButtonCard : MonoBehaviour
{
	[SerializeField]
	private Text level;

	[SerializeField]
	private Text number;

	[SerializeField]
	private Image iconCard;

	[SerializeField]
	private Image imageType;

	private int lvl;

	private string type;

	[SerializeField]
	private GameObject currentImg;

	[SerializeField]
	private GameObject imgNew;

	[SerializeField]
	private GameObject imgUse;

	private bool use;

	[SerializeField]
	private CallReference reference;

	[SerializeField]
	private CanvasGroup group;

	private bool alpha;

	/// <summary>
	/// Hides the slot, and fills it only if it is active in the hierarchy; otherwise it stays at
	/// alpha 0.
	/// </summary>
	public void Set(string _type, int _level, int _number = -1)
	{
		group.alpha = 0;
		if (this.gameObject.activeInHierarchy)
        {
			StartCoroutine(_Set(_type, _level, _number));
		}
	}

	/// <summary>
	/// A call with two arguments picks this overload over the one with a default. With num fixed at
	/// -1, the count is hidden and the new-card image is left as it is.
	/// </summary>
	public void Set(string _type, int _level)
    {
		group.alpha = 1;
		int num = -1;
		iconCard.sprite = RuntimeResources.CardImg(_type);
		// A stored level of 0 is shown as "1" followed by the localized "Lvl" word.
		level.text = _level + 1 + LocalizationManager.GetWord("Lvl").ToString();
		number.text = num.ToString();
		type = _type;
		lvl = _level;
		number.transform.parent.gameObject.SetActive(num != -1);
		imageType.sprite = RuntimeResources.CardIcon(DrawningCard.instance.Icon(_type));
		if (num != -1)
		{
			imgNew.SetActive(PlayerSave.GetInt("CardNew_" + _type + "_" + _level, false) == 1);
		}
		else if (PlayerSave.GetInt("CardNew_" + _type + "_" + _level, false) == 0)
		{
			PlayerSave.SetInt("CardNew_" + type + "_" + lvl, 1, false);
		}
		// In use only when the card is marked used and its current level equals this one.
		use = (DrawningCard.instance.UseCardFromName(_type, _level) && DrawningCard.instance.LvlFromName(_type) == _level);
		imgUse.SetActive(use);
		reference.Set(_type, _type + "_des");
	}

	/// <summary>
	/// Spreads the setup over several frames. It sets alpha at the end so Update starts the fade.
	/// </summary>
	private IEnumerator _Set(string _type, int _level, int _number)
    {
		iconCard.sprite = RuntimeResources.CardImg(_type);
		yield return new WaitForEndOfFrame();
		level.text = _level + 1 + LocalizationManager.GetWord("Lvl").ToString();
		yield return new WaitForEndOfFrame();
		number.text = _number.ToString();
		type = _type;
		lvl = _level;
		yield return new WaitForEndOfFrame();
		number.transform.parent.gameObject.SetActive(_number != -1);
		imageType.sprite = RuntimeResources.CardIcon(DrawningCard.instance.Icon(_type));
		yield return new WaitForEndOfFrame();
		if (_number != -1)
		{
			imgNew.SetActive(PlayerSave.GetInt("CardNew_" + _type + "_" + _level, false) == 1);
		}
		else if (PlayerSave.GetInt("CardNew_" + _type + "_" + _level, false) == 0)
		{
			PlayerSave.SetInt("CardNew_" + type + "_" + lvl, 1, false);
		}
		use = (DrawningCard.instance.UseCardFromName(_type, _level) && DrawningCard.instance.LvlFromName(_type) == _level);
		imgUse.SetActive(use);
		reference.Set(_type, _type + "_des");
		alpha = true;
	}

	/// <summary>
	/// Fills the slot at once and makes it display-only by disabling both the Button and this
	/// component, which stops Update. The in-use mark changes only when imgNew is true.
	/// </summary>
	public void UpdateInfo(string _type, int _level, bool imgNew = false)
    {
		group.alpha = 1;
		iconCard.sprite = RuntimeResources.CardImg(_type);
		level.text = _level + 1 + LocalizationManager.GetWord("Lvl").ToString();
		type = _type;
		lvl = _level;
		number.transform.parent.gameObject.SetActive(false);
		imageType.sprite = RuntimeResources.CardIcon(DrawningCard.instance.Icon(_type));
        if (imgNew)
        {
			imgUse.SetActive(DrawningCard.instance.UseCardFromName(_type, _level) && DrawningCard.instance.LvlFromName(_type) == _level);
		}
		reference.Set(_type, _type + "_des");
		this.GetComponent<Button>().enabled = false;
		this.enabled = false;
	}

	public bool UseCard()
	{
		return imgUse.activeSelf;
	}

	public void ViewNew()
	{
		// Sets the key to 2, so the new-card image no longer matches 1 on later fills.
		PlayerSave.SetInt("CardNew_" + type + "_" + lvl, 2, false);
	}

	public void But()
	{
		DrawningCard.instance.CurrentCard(this, type, lvl);
		// At level 10 or above, the use button gets false whatever the in-use state.
		DrawningCard.instance.ButtonUse(lvl < 10 ? use : false);
		AudioManager.Play("Button");
	}

	public void SetCurrent(bool _open)
	{
		currentImg.SetActive(_open);
	}

    private void Update()
    {
		if (group.alpha < 1 && alpha)
        {
			// Rises 1.2 per second, so going from 0 to full takes about 0.83 seconds.
			group.alpha += Time.deltaTime * 1.2f;
		}
	}
}
