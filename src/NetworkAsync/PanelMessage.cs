/*
 * Fills one chat message prefab. A normal message gets sender, alliance, text, date and sender id;
 * a battle result gets two alliance names, a score bar and a win or lose line; a warning gets only
 * text. The stored id feeds the profile and complaint buttons, and the complaint button passes it
 * to ChatControl before opening the complaint panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;
using LitJson;

namespace NetworkAsync{
	namespace Chat{
		public class PanelMessage : MonoBehaviour {

			public Text namePlayer;
			public Text nameAliance;
			public Text message;
			public Text date;
			string id;
			[SerializeField] Color systemMessgaeColor;

			[Space(20), Header("Battle alliance")]
			[SerializeField]Image imgScore;
			[SerializeField]Text nameLeft;
			[SerializeField]Text nameRight;

			public void Set(string _namePlayer, string _nameAliance, string _message, string _date, string _id){
				namePlayer.text = _namePlayer;
				nameAliance.text = _nameAliance;
				message.text = Important(_message);
				date.text = _date;
				id = _id;
			}
			public void ProfilePlayer(){
				AudioManager.Play("Button");
				Profile.ProfilePlayerUI.instance.OpenProfilePlayer(id);
			}
			public void ProfileAliance(){
				print("Aliance");
			}
			public void ComplaintPlayer(){
				AudioManager.Play("Button");
				ChatControl.instance.idChatPlayer = id;
				ChatControl.instance.OpenComplaint(true);
			}
			/// <summary>
			/// Strips '*' characters and, if any were found, paints the text in the system message
			/// colour. UIChat's input fields reject '*', so players cannot add this marker by
			/// typing.
			/// </summary>
			string Important(string _text){
				for(int i = 0; i < _text.Length; i++){
					if(_text[i] == '*'){
						// Removing a character shifts the rest left, so the loop continues from
						// the character after the removed one.
						_text = _text.Remove(i,1);
						message.color = systemMessgaeColor;
					}
				}
				return _text;
			}

			/// <summary>
			/// The row's "message" field holds a nested JSON string with names, scores and a "win"
			/// flag. Scores are parsed with the invariant culture so "3.5" reads the same on every
			/// device, and the fill is score1's share: 30 and 10 give 0.75.
			/// </summary>
			public void SetBattle(JsonData _jd, string _date){
				JsonData jd = JsonMapper.ToObject(_jd["message"].ToString());
				nameLeft.text = jd["name_1"].ToString();
				nameRight.text = jd["name_2"].ToString();
				float score1 = float.Parse(jd["score_1"].ToString(), CultureInfo.InvariantCulture);
				float score2 = float.Parse(jd["score_2"].ToString(), CultureInfo.InvariantCulture);
				imgScore.fillAmount = score1 / (score1 + score2);
				message.text = LocalizationManager.GetWord(jd["win"].ToString() == "true" ? "WinBatlleAlliance" : "LoseBatlleAlliance");
				date.text = _date;
			}
			public void Set(string _message){  
				message.text = _message;
			}
		}
	}
}
