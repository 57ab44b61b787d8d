using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Automatic error reporter on a persistent object (made by UIMenu): each distinct error or
/// exception logged in a session is mailed to support once, through ProfilePlayer.SetMail.
/// </summary>
public class AutoReport : MonoBehaviour
{
	HashSet<string> sent = new HashSet<string>();

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void OnEnable()
	{
		Application.logMessageReceived += HandleLog;
	}

	void OnDisable()
	{
		Application.logMessageReceived -= HandleLog;
	}

	void HandleLog(string logString, string stackTrace, LogType type)
	{
		if ((type != LogType.Error && type != LogType.Exception) || !sent.Add(logString))
			return;
		NetworkAsync.Profile.ProfilePlayer.SetMail(PlayerSave.GetString("PlayerID"), "Auto report: " + type, logString + System.Environment.NewLine + stackTrace);
	}
}
