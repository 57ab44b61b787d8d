/*
 * Shows the localized text for a key in an OK panel.
 */
using UnityEngine;

public class ButtonInfo : MonoBehaviour
{
	public void OpenInfo(string key)
	{
		PanelOk.Open(LocalizationManager.GetWord(key));
	}
}
