/*
 * Controls the laboratory menu. The static Open shows the panel, refreshes it, calls
 * MainMenu.DisableCamera(true) and notifies the tutorial. Active dims every button, then enables
 * and labels those with a non-empty key, and refreshes the improvement and card-learning panels
 * from Improvement.instance and DrawningCard.instance. The timer and gold setters let outside code
 * write the countdown texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaboratoryMenu : MonoBehaviour
{
	public static LaboratoryMenu instance;

	public GameObject panelFind;
	[SerializeField] private CanvasGroup[] groupButtons;
	public Button[] buttons;
	[SerializeField] private Text[] nameButton;
	[SerializeField] private string[] nameKey;

	[Space(20)]
	[Header("Learn card")]
	[SerializeField] private GameObject panelLearn;
	[SerializeField] private Text goldLearnEndText;
	[SerializeField] private Text timeLearnText;
	[SerializeField] private Transform parentCard;
	private GameObject card;

	[Space(20)]
	[Header("Improvement")]
	[SerializeField] private GameObject panelImprove;
	[SerializeField] private Text goldImproveEndText;
	[SerializeField] private Text timeImproveText;
	[SerializeField] private Text labelImprove;


	private void Awake()
	{
		instance = this;
	}

	public static void Open()
	{
		instance.panelFind.SetActive(true);
		instance.Active();
		MainMenu.instance.DisableCamera(true);
		TutorialMainMenu.instance.LaboratoryOpen();
	}

	public void Active()
	{
		// The loop length comes from groupButtons, so buttons, nameButton and nameKey must be at
		// least as long. An empty key leaves its button dimmed and unlabeled.
		for (int a = 0; a < groupButtons.Length; a++)
		{
			buttons[a].interactable = false;
			groupButtons[a].alpha = 0.4f;
			nameButton[a].text = nameKey[a] != string.Empty ? LocalizationManager.GetWord(nameKey[a]) : string.Empty;
			if(nameKey[a] != string.Empty)
			{
				SetActive(a);
			}
		}
		Improve();
		LearnCard();
	}

	public void SetActive(int value)
	{
		buttons[value].interactable = true;
		groupButtons[value].alpha = 1;
	}

	public void Click(int value)
	{
		AudioManager.Play("Button");
	}

	public void LearnCard()
	{
		// The panel shows only when a card name is set and DrawningCard.openPanelFinish is true.
		// The card preview is built once and kept until CardDestroy, even while the panel is
		// hidden.
		panelLearn.SetActive(DrawningCard.instance.GetLearnName() != string.Empty && DrawningCard.openPanelFinish);
		if(DrawningCard.instance.GetLearnName() != string.Empty && card == null)
		{
			card = Instantiate(RuntimeResources.Load("UI/Cards/Card"), parentCard);
			card.GetComponent<ButtonCard>().UpdateInfo(DrawningCard.instance.GetLearnName(), DrawningCard.instance.GetLearnLvl(), false);
		}
	}

	public void CardDestroy()
	{
		if (card != null)
		{
			Destroy(card);
		}
	}

	public void SetLearnTimer(string value)
	{
		timeLearnText.text = value;
	}
	public void SetLearnGold(string value)
	{
		goldLearnEndText.text = value;
	}

	//Imrove Card
	public void Improve()
	{
		// Shown only while an improvement name is set, and that name is the localization key for
		// the label.
		panelImprove.SetActive(Improvement.instance.GetNameImprove() != string.Empty);
		if(Improvement.instance.GetNameImprove() != string.Empty)
		{
			labelImprove.text = LocalizationManager.GetWord(Improvement.instance.GetNameImprove());
		}
	}

	public void SetImproveTimer(string value, string gold)
	{
		timeImproveText.text = value;
		goldImproveEndText.text = gold;
	}
}
