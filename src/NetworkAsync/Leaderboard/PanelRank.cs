/*
 * Shows one ranking row: rank, name, score text and icon. It keeps the row's id and whether the
 * row is an alliance, so Profile can open either the alliance details or the player profile for
 * that id.
 */
using NetworkAsync.Alliance;
using UnityEngine;
using UnityEngine.UI;

namespace NetworkAsync.Leaderboard
{
	public class PanelRank : MonoBehaviour
	{
		[SerializeField]
		private Text rank;

		[SerializeField]
		private Text _name;

		[SerializeField]
		private Text info;

		[SerializeField]
		private Image icon;

		private string id;

		private bool _alliance;

		[SerializeField]
		private GameObject infoIcon;

		[SerializeField]
		private GameObject shadowIcon;

		[SerializeField]
		private GameObject imgBeginner;

		[SerializeField]
		private Image thisColor;

		public void SetData(string _rank, string _name, string _info, string _id, Sprite _sprite, bool alliance, bool shadow, string beginner, Color colorPanel = default(Color))
		{
			rank.text = _rank;
			this._name.text = _name;
			info.text = _info;
			id = _id;
			icon.sprite = _sprite;

			_alliance = alliance;

			// Shadow rows swap the info icon for the shadow icon.
			infoIcon.SetActive(!shadow);
			shadowIcon.SetActive(shadow);

			if(imgBeginner != null)
			{
				// Only the exact string "1" shows the beginner marker, and the marker is optional
				// on the prefab.
				imgBeginner.SetActive(beginner == "1");
			}

			// Black or the default value means "keep the prefab color"; thisColor may be unset on some prefabs.
			if (colorPanel != Color.black && colorPanel != default(Color) && thisColor != null)
			{
				thisColor.color = colorPanel;
			}
		}

		/// <summary>
		/// Alliance rows load the alliance details and open the alliance panel; other rows open the
		/// player profile. Both use the stored id.
		/// </summary>
		public void Profile()
		{
			AudioManager.Play("Button");
			if (_alliance)
			{
				AllianceControll.instance.MoreAlliance(id, string.Empty);
				AllianceUI.instatnce.panelAlliance.SetActive(true);
			}
			else
			{
				AllianceControll.instance.OpenProfilePlayer(id);
			}
		}
	}
}
