/*
 * Shows a flag for a location name. When currentCountry is set, GetLocation first replaces the
 * name with the player's saved country code.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Кнопка для выбора местоположения филиала.
/// </summary>
public class ButtonLocation : MonoBehaviour {

	public string nameLocation;

	[SerializeField] Image img;

	[SerializeField] bool currentCountry;
	public void GetLocation ()
	{
		if (currentCountry)
			nameLocation = PlayerSave.GetString ("CountryCode", false);

		img.sprite = RuntimeResources.Flag(nameLocation);
	}
}
