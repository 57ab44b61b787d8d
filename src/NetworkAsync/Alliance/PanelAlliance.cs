/*
 * One row of the find-alliance list. SetStart fills the icon, the name, the member count shown
 * against 50 and the info, and keeps the alliance id. OpenInfoPanel plays a button sound and
 * passes that id to AllianceControll.MoreAlliance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NetworkAsync.Alliance
{
	public class PanelAlliance : MonoBehaviour {

		public Image icon;
		public Text nameAlliance;
		public Text players;
		public Text info;

		string id;

		public void SetStart (string _id, Sprite _sprite, string _nameAlliance, string _players, string _info)
		{
			icon.sprite = _sprite;
			nameAlliance.text = _nameAlliance;
			players.text = _players + "/50";
			info.text = _info;

			id = _id;
		}

		public void OpenInfoPanel ()
		{
			AudioManager.Play ("Button");
			AllianceControll.instance.MoreAlliance (id, string.Empty);
		}
	}
}
