/*
 * One player row in an alliance list. The two SetData overloads fill the same fields, but the
 * shorter one hides the beginner and online markers. Remove passes the id and name to
 * AllianceControll and opens the confirm panel. Join answers a join request, marks the id for
 * AllianceUI to skip on the next rebuild, and destroys the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


namespace NetworkAsync.Alliance
{
	public class PanelPlayer : MonoBehaviour {

		[SerializeField] Text rank;
		[SerializeField] Text namePlayer;
		[SerializeField] Text info;
		[SerializeField] Text date;


		string id;
		string _namePlayer;

		[SerializeField] GameObject buttonRemove;
		[SerializeField] GameObject buttonJoin;

		[SerializeField] Image thisColor;

        [SerializeField] GameObject beginner;
        [SerializeField] GameObject online;

		public void SetData (string _rank, string _name, string _info,  string _id, AllianceUI.ListOpen type, Color colorPanel, string lastOnline)
		{
            beginner.SetActive(false);
            online.SetActive(false);

            rank.text 	    = _rank;
			namePlayer.text = _name;
			info.text 	    = _info;
			id 			    = _id;
            // The remove button appears only in Remove mode, and never on the player's own row.
            buttonRemove.SetActive(type == AllianceUI.ListOpen.Remove ? _id != PlayerSave.GetString("PlayerID", false) : false);
			buttonJoin.SetActive (type == AllianceUI.ListOpen.Join);
			_namePlayer = _name;

			// Color.black means the prefab's own colour is kept.
			if (colorPanel != Color.black && thisColor != null)
				thisColor.color = colorPanel;

			// The date shows only when the remove button is visible, that is in Remove mode and
			// not on the player's own row.
			date.enabled = buttonRemove.activeSelf && type == AllianceUI.ListOpen.Remove;
			// A zeroed timestamp gives empty text. Any other value is parsed, turned into a
			// timestamp and shown relative to the server time.
			if (lastOnline != "0000-00-00 00:00:00")
				date.text = NetworkAsync.Internal.UtcToTime.TimeReverse(NetworkAsync.Internal.UtcToTime.Timestamp (Convert.ToDateTime(lastOnline)), NetworkAsync.Internal.ServerTimer.utcServer);
			else
				date.text = string.Empty;
		}

		public void SetData(string _rank, string _name, string _info, string _id, AllianceUI.ListOpen type, Color colorPanel, string lastOnline, bool beginner, bool online)
        {
            this.beginner.SetActive(beginner);
            this.online.SetActive(online);

            rank.text = _rank;
            namePlayer.text = _name;
            info.text = _info;
            id = _id;
            buttonRemove.SetActive(type == AllianceUI.ListOpen.Remove ? _id != PlayerSave.GetString("PlayerID", false) : false);
            buttonJoin.SetActive(type == AllianceUI.ListOpen.Join);
            _namePlayer = _name;

            if (colorPanel != Color.black && thisColor != null)
                thisColor.color = colorPanel;

            date.enabled = buttonRemove.activeSelf && type == AllianceUI.ListOpen.Remove;
            if (lastOnline != "0000-00-00 00:00:00")
                date.text = NetworkAsync.Internal.UtcToTime.TimeReverse(NetworkAsync.Internal.UtcToTime.Timestamp(Convert.ToDateTime(lastOnline)), NetworkAsync.Internal.ServerTimer.utcServer);
            else
                date.text = string.Empty;
        }

		public void OpenProfile ()
		{
			AllianceControll.instance.OpenProfilePlayer (id);
		}

		public void Remove ()
		{
			AllianceControll.instance.RemovePlayerId (id, _namePlayer);
			AllianceControll.instance.RemovePlayerSurePanel (true, _namePlayer);
		}

		public void Join (int value)
		{
			Profile.ProfilePlayer.Set ("InviteAlliance", value.ToString (), id);

			// A value of 1 accepts the request, and any other value declines it. The last argument
			// is true only when accepting.
			Alliance.SetRequest (Alliance.AllianceID, id, 1, true, value == 1);

			if (value == 1)
			{
				Alliance.JoinAlliance(Alliance.AllianceID, id);
			}

			// The id is marked before OpenUserJoin rebuilds the list, so this player does not
			// appear again in that rebuild.
			AllianceUI.instatnce.idDestroyed = id;
			AllianceControll.instance.OpenUserJoin (true);
			Destroy (gameObject);
		}
 	}
}
