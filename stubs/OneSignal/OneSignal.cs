// Stand-in for the OneSignal push SDK (old 2.x API), written for this project: nothing is pushed.
// Init is kept as set, IdsAvailable answers on the next frame with a user id made from the
// device id and no push token, and SendTag records the tag in OneSignal.tags.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using StandIn;
using UnityEngine;

public class OneSignal
{
	public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }
	public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

	public delegate void NotificationOpened(OSNotificationOpenedResult result);
	public delegate void IdsAvailableCallback(string playerID, string pushToken);

	public static Dictionary<string, string> tags = new Dictionary<string, string>();
	public static Builder builder;
	static LOG_LEVEL logLevel = LOG_LEVEL.NONE;

	public class Builder
	{
		public string appID, googleProjectNumber;
		public NotificationOpened notificationOpenedDelegate;
		public OSInFocusDisplayOption displayOption = OSInFocusDisplayOption.InAppAlert;
		public bool initialized;

		public Builder HandleNotificationOpened(NotificationOpened handler)
		{
			notificationOpenedDelegate = handler;
			return this;
		}

		public Builder InFocusDisplaying(OSInFocusDisplayOption display)
		{
			displayOption = display;
			return this;
		}

		public void EndInit()
		{
			initialized = true;
			Log("init " + appID);
		}
	}

	static void Log(string text)
	{
		if (logLevel >= LOG_LEVEL.INFO) Debug.Log("[OneSignal] " + text);
	}

	public static void SetLogLevel(LOG_LEVEL inLogLevel, LOG_LEVEL inVisualLevel) { logLevel = inLogLevel; }

	public static Builder StartInit(string appID, string googleProjectNumber)
	{
		builder = new Builder { appID = appID, googleProjectNumber = googleProjectNumber };
		return builder;
	}

	public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
	{
		string id = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier))).ToString();
		Engine.Post(() => inIdsAvailableDelegate(id, null));
	}

	public static void SendTag(string key, string value)
	{
		tags[key] = value;
		Log("tag " + key + " = " + value);
	}
}

// What a tapped notification carries; nothing is pushed here and the game reads none of it.
public class OSNotificationOpenedResult { }
