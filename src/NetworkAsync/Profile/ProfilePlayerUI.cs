using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace NetworkAsync.Profile
{
	/// <summary>
	/// The profile popup of any player (from the chat, the rankings, the alliance lists and the
	/// raid browser), with the button that invites the player to my alliance; and the list of the
	/// alliances that invited me.
	/// </summary>
	public class ProfilePlayerUI : MonoBehaviour
	{
		public static ProfilePlayerUI instance;

		[SerializeField] GameObject panel;
		[SerializeField] GameObject imgLoad;
		[SerializeField] GameObject content;
		// 0 name, 1 alliance, 2 info, 3 shadow place, 4 info place.
		[SerializeField] Text[] dataPlayer;
		[SerializeField] Text levelText;
		[SerializeField] Image iconPlayer;
		[SerializeField] Image imgRang;
		[SerializeField] Image imgFlag;
		[SerializeField] Image iconAlliance;
		[SerializeField] GameObject buttonInvite;

		[Space(15)]
		[Header("My invites")]
		[SerializeField] GameObject imgNewInvite;
		[SerializeField] GameObject imgLoadInvite;
		[SerializeField] GameObject prefabInvite;
		[SerializeField] Transform parentInvite;

		List<GameObject> invites = new List<GameObject>();
		string idPlayer = string.Empty;
		bool hasAlliance = true;

		void Awake()
		{
			instance = this;
		}

		/// <summary>Shows the popup, with the loader (false) or the profile (true).</summary>
		public void Panel(bool open)
		{
			panel.SetActive(true);
			imgLoad.SetActive(!open);
			content.SetActive(open);
		}

		/// <summary>The getProfile.php reply.</summary>
		public void Profile(JsonData _data)
		{
			if (JsonToValue.Key(_data, "false"))
				return;
			dataPlayer[0].text = _data["name"].ToString();
			// "not_all" is the server's name for no alliance.
			hasAlliance = _data["alliance"]["name"].ToString() != "not_all";
			dataPlayer[1].transform.parent.gameObject.SetActive(hasAlliance);
			dataPlayer[1].text = _data["alliance"]["name"].ToString();
			dataPlayer[2].text = _data["sum_info"].ToString();
			dataPlayer[3].text = _data["place_shadow"].ToString();
			dataPlayer[4].text = _data["place_info"].ToString();
			levelText.text = _data["level"].ToString();
			iconPlayer.sprite = RuntimeResources.IconPlayer(_data["icon"].ToString());
			imgRang.sprite = RangController.RangPlayer(_data["rang"].ToString());
			imgFlag.sprite = RuntimeResources.Flag(_data["country"].ToString());
			iconAlliance.sprite = Alliance.AllianceUI.IconAlliance(_data["alliance"]["icon"].ToString());
			CheckButtonInvite();
		}

		public void OpenProfilePlayer(string id)
		{
			idPlayer = id;
			hasAlliance = true;
			buttonInvite.SetActive(false);
			ProfilePlayer.GetMore(id, ProfilePlayer.Type.Profile);
			// The members of my alliance decide the invite button (CheckButtonInvite).
			if (Alliance.Alliance.AllianceID != string.Empty)
			{
				Alliance.Alliance.listIdAlliance.Clear();
				Alliance.Alliance.GetListIdAlliance(Alliance.Alliance.AllianceID);
			}
		}

		/// <summary>
		/// The creator of an alliance may invite a player who is in no alliance and not yet in
		/// theirs.
		/// </summary>
		public void CheckButtonInvite()
		{
			string me = PlayerSave.GetString("PlayerID");
			buttonInvite.SetActive(Alliance.Alliance.AllianceID != string.Empty && Alliance.Alliance.AllianceIDCreator == me
				&& idPlayer != me && !hasAlliance && !Alliance.Alliance.listIdAlliance.Contains(idPlayer));
		}

		/// <summary>The invite button.</summary>
		public void Invite()
		{
			AudioManager.Play("Button");
			buttonInvite.SetActive(false);
			Alliance.Alliance.SetInvite(Alliance.Alliance.AllianceID, idPlayer);
		}

		/// <summary>The button of my invites: the list comes back through SetList or CloseLoad.</summary>
		public void OpenInvite()
		{
			AudioManager.Play("Button");
			imgLoadInvite.SetActive(true);
			Alliance.Alliance.GetMyInvite(true);
		}

		/// <summary>
		/// The alliances that invited me (id, icon, name, count, info). The new-invite mark shows
		/// while there are any; createPanel also lists them, each opening its alliance.
		/// </summary>
		public void SetList(JsonData list, bool createPanel)
		{
			imgNewInvite.SetActive(list.Count > 0);
			if (!createPanel)
				return;
			CloseLoad();
			imgNewInvite.SetActive(list.Count > 0);
			for (int i = 0; i < list.Count; i++)
			{
				GameObject row = Instantiate(prefabInvite, parentInvite);
				row.GetComponent<Alliance.PanelAlliance>().SetStart(list[i]["id"].ToString(), Alliance.AllianceUI.IconAlliance(list[i]["icon"].ToString()),
					list[i]["name"].ToString(), list[i]["count"].ToString(), list[i]["info"].ToString());
				invites.Add(row);
			}
		}

		/// <summary>No invites: the loader, the mark and the old rows go.</summary>
		public void CloseLoad()
		{
			imgLoadInvite.SetActive(false);
			imgNewInvite.SetActive(false);
			for (int i = 0; i < invites.Count; i++)
				Destroy(invites[i]);
			invites.Clear();
		}
	}
}
