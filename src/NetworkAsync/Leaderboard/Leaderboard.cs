/*
 * Loads one page of the player, alliance or shadow leaderboard from the leaderboard server. Each
 * coroutine shows the loading state through LeaderboardUI.Panel(false) and posts an id, Local as
 * "true"/"false", Current, Max and the country code. On error it logs and shows the panel again.
 * Otherwise it stores the reply's total row count in count and passes the JSON to
 * LeaderboardUI.SetUI. The static entry points go through instance, so Awake must have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

using NetworkAsync.Alliance;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Analytics;

namespace NetworkAsync.Leaderboard
{
	public class Leaderboard : MonoBehaviour
	{
		public class YourData
		{
			public string id;

			public string name;

			public string icon;

			public string info;
			public string place;
		}

		/// <summary>
		/// Set in Awake; the most recently awakened component replaces any earlier one.
		/// </summary>
		public static Leaderboard instance;

		[HideInInspector]
		public int count;

		private void Awake()
		{
			instance = this;
		}

		public static void GetPlayer(bool local, int current)
		{
			// The coroutine runs on the instance, so the request stops if that object is disabled
			// or destroyed.
			instance.StartCoroutine(instance._GetPlayer(local, current));
		}
				
		public IEnumerator _GetPlayer(bool local, int current)
		{
			LeaderboardUI.instance.Panel(false);			
			// The server gets the flag as the text "true" or "false", not as a number.
			string _local = ((!local) ? "false" : "true");

			WWWForm form = new WWWForm();
			form.AddField("id", PlayerSave.GetString("PlayerID"));
			form.AddField("Local", _local);
			// Current is LeaderboardUI's lenght, the last row of the requested page; Max is its
			// page size.
			form.AddField("Current", current);
			form.AddField("Max", LeaderboardUI.instance.max);
			form.AddField("Country", PlayerSave.GetString("CountryCode"));
			WWW get_Players = new WWW(ServerData.hostLeaderboard + "/Leaderboard/Leaderboards/getPlayer.php?", form);

			yield return get_Players;
			// On a request error it logs, ends the loading state and stops without parsing the reply.
			if (get_Players.error != null)
			{
				Debug.Log("There was an error getting the player table: " + get_Players.error);
				LeaderboardUI.instance.Panel(true);
				yield break;
			}

			JsonData jd = JsonMapper.ToObject(get_Players.text);			

			// int.Parse throws on a missing or non-numeric count, which ends the coroutine before
			// Panel(true) or SetUI runs.
			count = int.Parse(jd["count"].ToString());			

			LeaderboardUI.instance.Panel(true);
			LeaderboardUI.instance.SetUI(LeaderboardUI.Type.Player, jd);
		}

		public static void GetAlliance(bool local, int current)
		{
			instance.StartCoroutine(instance._GetAlliance(local, current));
		}

		private IEnumerator _GetAlliance(bool local, int current)
		{
			LeaderboardUI.instance.Panel(false);
			string _local = ((!local) ? "false" : "true");

			WWWForm form = new WWWForm();
			// The alliance board is keyed by the player's alliance id rather than the player id.
			form.AddField("id", Alliance.Alliance.AllianceID);
			form.AddField("Local", _local);
			form.AddField("Current", current);
			form.AddField("Max", LeaderboardUI.instance.max);
			form.AddField("Country", PlayerSave.GetString("CountryCode"));
			WWW get_Players = new WWW(ServerData.hostLeaderboard + "/Leaderboard/Leaderboards/getAlliance.php?", form);

			yield return get_Players;
			if (get_Players.error != null)
			{
				Debug.Log("There was an error getting the alliance: " + get_Players.error);
				LeaderboardUI.instance.Panel(true);
				yield break;
			}

			JsonData jd = JsonMapper.ToObject(get_Players.text);
			count = int.Parse(jd["count"].ToString());
			LeaderboardUI.instance.Panel(true);
			LeaderboardUI.instance.SetUI(LeaderboardUI.Type.Alliance, jd);
		}

		public static void GetShadow(bool local, int current)
		{
			instance.StartCoroutine(instance._GetShadow(local, current));
		}

		private IEnumerator _GetShadow(bool local, int current)
		{
			LeaderboardUI.instance.Panel(false);
			string _local = ((!local) ? "false" : "true");

			WWWForm form = new WWWForm();
			form.AddField("id", PlayerSave.GetString("PlayerID"));
			form.AddField("Local", _local);
			form.AddField("Current", current);
			form.AddField("Max", LeaderboardUI.instance.max);
			form.AddField("Country", PlayerSave.GetString("CountryCode"));
			// The shadow board sends the same fields as the player board, but to its own endpoint.
			WWW get_id = new WWW(ServerData.hostLeaderboard + "/Leaderboard/Leaderboards/getShadow.php?", form);
			yield return get_id;
			if (get_id.error != null)
			{
				Debug.Log("There was an error getting the shadow score: " + get_id.error);
				LeaderboardUI.instance.Panel(true);
				yield break;
			}

			JsonData jd = JsonMapper.ToObject(get_id.text);
			count = int.Parse(jd["count"].ToString());			
			LeaderboardUI.instance.Panel(true);
			LeaderboardUI.instance.SetUI(LeaderboardUI.Type.Shadow, jd);
		}
	}
}
