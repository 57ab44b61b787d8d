/*
 * Talks to the league endpoints on the leaderboard server and hands the results to LeagueUI.
 * GetFirst registers the player and only logs errors. GetPlayerRoutine fetches one page of the
 * player's league and records the total row count. _GetAllianceLeague fetches the alliance league,
 * and _GetBattle fetches battle data from the host picked by ServerData.valueHost. The fetches set
 * LeagueUI.Panel(false) first and Panel(true) on both outcomes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using NetworkAsync.Alliance;
using UnityEngine.Analytics;

namespace NetworkAsync.League
{
	public class League : MonoBehaviour
	{
		public class YourData
		{
			public string id;

			public string name;

			public string icon;

			public string info;

			public string place;

			/// <summary>
			/// League number for the player's own row; it is kept in yourData.
			/// </summary>
			public int league;
		}

		[Serializable]
		public class UserAlliance
		{
			/// <summary>
			/// The fields are all strings, and icon starts empty rather than null.
			/// </summary>
			public string info;

			public string name;

			public string id;

			public string beginner;

			public string playerLeague;

			public string allianceLeague;
			
			public string place;

			public string percentWin;

			public string icon = string.Empty;
		}

		/// <summary>
		/// Set in Awake and used by every static entry point.
		/// </summary>
		public static League instance;

		/// <summary>
		/// Updated only from the player league reply; the alliance and battle calls leave it
		/// unchanged.
		/// </summary>
		[HideInInspector]
		public int count;

		[HideInInspector]
		public YourData yourData = new YourData();

		private void Awake()
		{
			instance = this;
		}

		public static void SetPlayerToLeague()
		{
			instance._GetFirst();
		}

		public void _GetFirst()
		{
			StartCoroutine(GetFirst());
		}

		/// <summary>
		/// Puts the player into the first player league when the leagues open at their level.
		/// </summary>
		private IEnumerator GetFirst()
		{
			WWWForm form = new WWWForm();
			form.AddField("idPlayer", PlayerSave.GetString("PlayerID"));
			// Only a transport error is reported; the reply body is not read.
			WWW get_id = new WWW(ServerData.hostLeaderboard + "/Leaderboard/League/setPlayer.php?", form);
			yield return get_id;
			if (get_id.error != null)
			{
				Debug.Log("There was an error setting the player to the league: " + get_id.error);
			}
		}

		public static void GetPlayer(int current)
		{
			instance.StartGetPlayer(current);
		}

		public void StartGetPlayer(int current)
		{
			StartCoroutine(GetPlayerRoutine(current));
		}

		/// <summary>
		/// Loads one page of the player's league, current being the last row wanted; the total
		/// row count is kept for LeagueUI's paging.
		/// </summary>
		private IEnumerator GetPlayerRoutine(int current)
		{
			LeagueUI.instance.Panel(false);

			WWWForm form = new WWWForm();
			form.AddField("idPlayer", PlayerSave.GetString("PlayerID"));
			// Current is the last row wanted and Max is LeagueUI's page size, as in the
			// leaderboard requests.
			form.AddField("Current", current);
			form.AddField("Max", LeagueUI.instance.max);
			WWW get_id = new WWW(ServerData.hostLeaderboard + "/Leaderboard/League/getPlayer.php?", form);
			yield return get_id;
			if (get_id.error != null)
			{
				Debug.Log("There was an error getting the player league: " + get_id.error);
				LeagueUI.instance.Panel(true);
			}
			else
			{
				JsonData jd = JsonMapper.ToObject(get_id.text);
				count = int.Parse(jd["count"].ToString());
				LeagueUI.instance.Panel(true);
				LeagueUI.instance.SetUI(LeagueUI.Type.Player, jd);
			}
		}

		public static void SetIdLeaguePlayer(int idLeague)
		{
			instance.Set(idLeague);
		}

		public void Set(int idLeague)
		{
			StartCoroutine(_Set(idLeague));
		}
		
		private IEnumerator _Set(int idLeague)
		{
			yield return new WaitForEndOfFrame();
		}

		public static void GetPlayerLeague()
		{
			instance.StartGetPlayerLeague();
		}

		public void StartGetPlayerLeague()
		{
			StartCoroutine(GetPlayerLeagueRoutine());
		}

		private IEnumerator GetPlayerLeagueRoutine()
		{
			yield return new WaitForEndOfFrame();
		}

		public static void SetPlayerLeagueFinish()
		{
			instance.StartSetPlayerLeagueFinish();
		}

		public void StartSetPlayerLeagueFinish()
		{
			StartCoroutine(SetPlayerLeagueFinishRoutine());
		}
		
		private IEnumerator SetPlayerLeagueFinishRoutine()
		{
			yield return new WaitForEndOfFrame();
		}

		public static void GetAllianceLeague()
		{
			instance.StartCoroutine(instance._GetAllianceLeague());
		}

		public IEnumerator _GetAllianceLeague()
		{
			LeagueUI.instance.Panel(false);
			
			WWWForm form = new WWWForm();
			// Keyed by the player's alliance id, which both the alliance league and battle
			// requests send.
			form.AddField("idAlliance", Alliance.Alliance.AllianceID);
			WWW get_id = new WWW(ServerData.hostLeaderboard + "/Leaderboard/League/getAlliance.php?", form);
			yield return get_id;
			// On error the loading image is taken down and the panel is not filled.
			if (get_id.error != null)
			{
				Debug.LogError("There was an error getting the alliance league: " + get_id.error);
				LeagueUI.instance.Panel(true);
			}
			else
			{
				LeagueUI.instance.Panel(true);
				LeagueUI.instance.SetUI(LeagueUI.Type.Alliance, JsonMapper.ToObject(get_id.text));
			}
		}

		public static void GetBatlle()
		{
			instance.StartCoroutine(instance._GetBattle());
		}
		private IEnumerator _GetBattle()
		{
			LeagueUI.instance.Panel(false);
			
			WWWForm form = new WWWForm();
			form.AddField("idAlliance", Alliance.Alliance.AllianceID);
			// Battle data comes from the replica host in ServerData.hosts, not from
			// hostLeaderboard.
			WWW get_ = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/League/getDataBattle.php?", form);
			yield return get_;
			if (get_.error != null)
			{
				Debug.Log("There was an error getting the get alliance: " + get_.error);
				LeagueUI.instance.Panel(true);
			}
			else
			{
				// The data is set before the panel is opened, the reverse of the order in _GetAllianceLeague.
				LeagueUI.instance.SetDataBatlle(JsonMapper.ToObject(get_.text));
				LeagueUI.instance.Panel(true);
			}
		}
	}
}
