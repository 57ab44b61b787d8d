using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sends one mail to support (error reports, complaints about a player or a chat message), then
/// calls back and removes itself. Made by ProfilePlayer.SetMail.
/// </summary>
public class SetMail : MonoBehaviour
{
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void Set(string from, string theme, string message, UnityAction onDone)
	{
		StartCoroutine(Send(from, theme, message, onDone));
	}

	IEnumerator Send(string from, string theme, string message, UnityAction onDone)
	{
		WWWForm form = new WWWForm();
		form.AddField("from", from);
		form.AddField("theme", theme);
		form.AddField("message", message);

		WWW get_mail = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/ProfilePlayer/setMailSupport.php?", form);
		yield return get_mail;
		// Logged as plain text: an error log would be mailed again by AutoReport.
		if (get_mail.error != null)
			Debug.Log("There was an error sending the mail: " + get_mail.error);

		if (onDone != null)
			onDone();
		Destroy(gameObject);
	}
}
