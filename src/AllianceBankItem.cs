/*
 * Shows one bank cell and, on click, hands its item data and transform to AllianceBank.ClickItem.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class AllianceBankItem : MonoBehaviour {
	[SerializeField] 
	Text numberText, nameText;
	
	int number;
	string idItem, idPlayerTake;
	int idCell;

	public void Set (int number, string idItem, int idCell, string idPlayerTake, string scoreBank) {
		this.number = number;
		this.idItem = idItem;
		this.idCell = idCell;
		this.idPlayerTake = idPlayerTake;
		numberText.text = number.ToString();
		// The count badge shows only for stacks above 1. Level, K and percent items hide it and
		// print their number as a label instead, e.g. Item20 with 12 reads "12 K".
		numberText.transform.parent.gameObject.SetActive(number > 1);
		string s = string.Empty;
		if (idItem == "Item11" || idItem == "Item12" || idItem == "Item13" || idItem == "Item14" || idItem == "Item24" || idItem == "Item25") {
			s = number + " " + LocalizationManager.GetWord("Lvl");
			numberText.transform.parent.gameObject.SetActive(false);
		}
		if (idItem == "Item20") {
			s = number + " K";
			numberText.transform.parent.gameObject.SetActive(false);
		}
		if (idItem == "Item26") {
			s = number + "%";
			numberText.transform.parent.gameObject.SetActive(false);
		}
		nameText.text = s;
		// scoreBank is parsed independently of culture and kept with one decimal, e.g. "2" becomes
		// "2.0".
		GetComponent<Reference.CallReference>().id = float.Parse(scoreBank, CultureInfo.InvariantCulture).ToString("F1");
	}

	public void Click () {
		AllianceBank.instance.ClickItem(transform, idItem, number, idCell, idPlayerTake);
	}
}
