/*
 * Drives the leaderboard window. Open, OpenAlliance and OpenShadow record the board kind and the
 * local flag, set the title, log an analytics event and ask Leaderboard for the page that ends at
 * lenght. Leaderboard calls back Panel and SetUI, which rebuild the row list, the counter and the
 * player's own panel. Next and Back move lenght by max within 0..count and request the same kind
 * again. DefaultLenght should run before the first Open, since lenght otherwise starts at 0.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using NetworkAsync.Alliance;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace NetworkAsync.Leaderboard
{
	public class LeaderboardUI : MonoBehaviour
	{
		public enum Type
		{
			Player,
			Alliance,
			Shadow
		}

		public static LeaderboardUI instance;

		[SerializeField]
		private GameObject panelLeaderboard;

		[SerializeField]
		private ScrollRect scrollPanel;

		[SerializeField]
		private GameObject prefabPanel;

		[SerializeField]
		private RectTransform parentList;

		[SerializeField]
		private GameObject panel;

		[SerializeField]
		private GameObject imgLoad;

		[SerializeField]
		private Button[] buttons;

		[SerializeField]
		private PanelRank panelPlayer;

		[SerializeField]
		private Text textLabel;

		[SerializeField]
		private Text textCount;

		public Color colorNextPanel;

		/// <summary>
		/// Row objects created by SetUI; RemovePanelPlayer destroys them all before each rebuild.
		/// </summary>
		private List<GameObject> listPLayer = new List<GameObject>();

		/// <summary>
		/// The last row of the current page, sent to the server as Current.
		/// </summary>
		private int lenght;

		/// <summary>
		/// Page size, sent as Max and used as the paging step.
		/// </summary>
		public int max = 5;

		private bool local;

		private Type _type;

		private void Awake()
		{
			instance = this;
		}

		public void DefaultLenght()
		{
			lenght = max;
		}

		public void Open(bool _local)
		{
			local = _local;
			Leaderboard.GetPlayer(_local, lenght);
			textLabel.text = LocalizationManager.GetWord("UIMenu_147");
			_type = Type.Player;
			Analytics.CustomEvent("Open leaderboard player " + (_local ? "local" : "world"), new Dictionary<string, object>());
		}

		public void OpenAlliance(bool _local)
		{
			local = _local;
			Leaderboard.GetAlliance(_local, lenght);
			textLabel.text = LocalizationManager.GetWord("UIMenu_150");
			_type = Type.Alliance;
			Analytics.CustomEvent("Open leaderboard alliance " + (_local ? "local" : "world"), new Dictionary<string, object>());
		}

		public void OpenShadow(bool _local)
		{
			local = _local;
			Leaderboard.GetShadow(_local, lenght);
			textLabel.text = LocalizationManager.GetWord("UIMenu_153");
			_type = Type.Shadow;
			Analytics.CustomEvent("Open leaderboard shadow " + (_local ? "local" : "world"), new Dictionary<string, object>());
		}

		/// <summary>
		/// Re-enables every tab button and disables only the selected one; _x must be a valid
		/// index.
		/// </summary>
		public void ButtonSelect(int _x)
		{
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].interactable = true;
			}
			buttons[_x].interactable = false;
		}

		/// <summary>
		/// Activates the window every time and shows either the content or the loading image, never
		/// both.
		/// </summary>
		public void Panel(bool _open)
		{
			panelLeaderboard.SetActive(true);
			panel.SetActive(_open);
			imgLoad.SetActive(!_open);
		}

		public void SetUI(Type _typeLeader, JsonData jd)
		{
			// Row index of the player's own alliance on this page, or -1 if it is not listed.
			int alliance = -1;

			RemovePanelPlayer();

			// If id_players is absent or null, no rows are built, but the counter and own panel
			// are still filled.
			if (!JsonToValue.JsonNull(jd, "id_players"))
			{
				for (int i = 0; i < jd["id_players"].Count; i++)
				{
					GameObject gameObject = Object.Instantiate(prefabPanel);
					gameObject.transform.SetParent(parentList);
					// Odd rows get colorNextPanel and even rows black, which PanelRank treats as
					// "keep the prefab color". The beginner flag is always "0" here.
					gameObject.GetComponent<PanelRank>().SetData(jd["id_players"][i]["place"].ToString(), jd["id_players"][i]["name"].ToString(), jd["id_players"][i]["score"].ToString(), jd["id_players"][i]["id"].ToString(), (_typeLeader == Type.Alliance) ? AllianceUI.IconAlliance(jd["id_players"][i]["icon"].ToString()) : RuntimeResources.IconPlayer(jd["id_players"][i]["icon"].ToString()), _typeLeader == Type.Alliance, _typeLeader == Type.Shadow, "0", (i % 2 != 0) ? colorNextPanel : Color.black);
					listPLayer.Add(gameObject);

					if (_typeLeader == Type.Alliance && jd["id_players"][i]["id"].ToString() == Alliance.Alliance.AllianceID)
					{
						alliance = i;
					}
				}
			}

			// Shows min(lenght, count) over the total, so lenght 10 with count 7 reads "7 / 7".
			textCount.text = ((lenght > Leaderboard.instance.count) ? Leaderboard.instance.count : lenght).ToString() + " / " + jd["count"].ToString();

			SetYourPanel(_typeLeader, jd);
			if (_typeLeader == Type.Alliance)
			{
				// The own-alliance panel needs an alliance, a non-empty board and the alliance
				// present on this page.
				panelPlayer.gameObject.SetActive(Alliance.Alliance.AllianceID != string.Empty && Leaderboard.instance.count != 0 && alliance != -1);
			}
			else
			{
				panelPlayer.gameObject.SetActive(true);
			}

			StartCoroutine(ScrollToTop());
		}

		/// <summary>
		/// Waits for the end of the frame, after the new rows are added, then sets the position to
		/// 1, which is the top of the list.
		/// </summary>
		private IEnumerator ScrollToTop()
		{
			yield return new WaitForEndOfFrame();
			scrollPanel.verticalNormalizedPosition = 1f;
		}

		private void SetYourPanel(Type _typeLeader, JsonData jd)
		{
			Debug.Log("Alliance: " + jd["player_name"].ToString());
			// The own panel has no id, so its Profile opens with an empty id. Outside the alliance
			// board, it uses the icon currently shown by Statistic.
			panelPlayer.SetData(jd["player_place"].ToString(), jd["player_name"].ToString(), jd["player_score"].ToString(), string.Empty, (_typeLeader == Type.Alliance) ? AllianceUI.IconAlliance(jd["player_icon"].ToString()) : Statistic.instance.iconPlayer.sprite, _typeLeader == Type.Alliance, _typeLeader == Type.Shadow, "0", default(Color));
		}

		/// <summary>
		/// Moves forward by max, but never past count: with max 5 and count 12, lenght goes 5 → 10
		/// → 12.
		/// </summary>
		public void Next()
		{
			if (lenght + max < Leaderboard.instance.count)
			{
				lenght += max;
			}
			else
			{
				lenght = Leaderboard.instance.count;
			}

			switch (_type)
			{
				case Type.Player:
					Leaderboard.GetPlayer(local, lenght);
					break;
				case Type.Alliance:
					Leaderboard.GetAlliance(local, lenght);
					break;
				case Type.Shadow:
					Leaderboard.GetShadow(local, lenght);
					break;
			}
		}

		/// <summary>
		/// Moves back by max, but never to 0 or below: lenght 7 becomes 2, while lenght 5 stays at
		/// 5.
		/// </summary>
		public void Back()
		{
			if (lenght - max <= 0)
			{
				lenght = max;
			}
			else
			{
				lenght -= max;
			}
			switch (_type)
			{
				case Type.Player:
					Leaderboard.GetPlayer(local, lenght);
					break;
				case Type.Alliance:
					Leaderboard.GetAlliance(local, lenght);
					break;
				case Type.Shadow:
					Leaderboard.GetShadow(local, lenght);
					break;
			}
		}

		public void RemovePanelPlayer()
		{
			for (int i = 0; i < listPLayer.Count; i++)
			{
				Destroy(listPLayer[i]);
			}

			listPLayer.Clear();
		}
	}
}
