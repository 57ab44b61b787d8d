/*
 * Owns the chat window's widgets and the message panels built from server data. ListenerUpdateChat
 * creates one panel per row under parentPanel, plus a warning panel when an admin message is
 * present, and keeps them in panelMessage so RemovePanels can destroy them before the next page
 * loads. ControlButoon shows the paging buttons using ChatControl's page size, and both input
 * fields filter characters through ValidateInput.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using NetworkAsync.Alliance;

namespace NetworkAsync{
	namespace Chat{
		public class UIChat : MonoBehaviour {

			public static UIChat instance = null;

			public GameObject prefabMessage;
			public GameObject prefabMesBattle;
			public GameObject prefabMesWarning;

			List<GameObject> panelMessage = new List<GameObject>();

			public GameObject panelChat;
			public GameObject imgUpdate;
			public GameObject imgLoad;
			public GameObject chatPanel;
			public GameObject buttonAdmin;
			public RectTransform parentPanel;
			public InputField _input;
			public InputField inputAdmin;
			public Text labelChat;


			//alliance

			[SerializeField]GameObject butNext;
			[SerializeField]GameObject butBack;
			[SerializeField]GameObject butBegin;

			//complaint

			public GameObject panelComplaint;
			public GameObject panelForm;
			public GameObject panelOk;
			public GameObject imgComplaintLoad;
			public GameObject buttonChat;
			public Dropdown _dropdown;

			public Text lenghtMessage;

			[SerializeField] Text[] _lang;
			string nameLang = "Chat_";

			private void Awake(){
				instance = this;
			}

			void Start(){
				imgUpdate.SetActive(false);

				// Labels are localized by position: the i-th text gets key "Chat_i" and the i-th
				// dropdown option "Chat_dd_i".
				for(int i = 0; i < _lang.Length; i++) _lang[i].text = LocalizationManager.GetWord(nameLang + i);
				for(int i = 0; i < _dropdown.options.Count; i++) _dropdown.options[i].text = LocalizationManager.GetWord(nameLang + "dd_" + i);
			}

			public void ListenerUpdateChat(JsonData data, List<string> _date, JsonData admin){
				// Rows that arrive while the chat panel is hidden are dropped.
				if(panelChat.activeSelf){
					if(admin != null){
						GameObject g = Instantiate (prefabMesWarning, parentPanel);
						g.GetComponent<PanelMessage>().Set(admin["message"].ToString());
						panelMessage.Add(g);
					}
					instance.imgLoad.SetActive(false);
					for(int i = 0; i < data.Count; i++){
						 AddMessage(data, _date, i, true);
					}
				}
			}

			/// <summary>
			/// data and _date must line up by index; every row needs "id_player" and "message", and
			/// normal rows also need "name".
			/// </summary>
			void AddMessage(JsonData data, List<string> _date, int i, bool active){
				GameObject g = prefabMessage;
				// Rows whose id_player is "12" use the battle prefab and SetBattle; all others use
				// the normal message prefab.
				if(data[i]["id_player"].ToString() == "12") g = prefabMesBattle;

				GameObject message = Instantiate (g, parentPanel);
				if(data[i]["id_player"].ToString() == "12") message.GetComponent<PanelMessage>().SetBattle(data[i], _date[i]);
				else message.GetComponent<PanelMessage>().Set(data[i]["name"].ToString(), "", data[i]["message"].ToString(), _date[i], data[i]["id_player"].ToString());
				panelMessage.Add(message);
				message.SetActive(active);
			}

			/// <summary>
			/// When _count is one page or less, every paging control is hidden. Otherwise Next
			/// shows while lenght is below _count, and Back and Begin show once past the first
			/// page; with max 20, _count 45 and lenght 40, all three show.
			/// </summary>
			public void ControlButoon(int _count, int lenght){
				if(_count <= ChatControl.instance.max){
					butBack.SetActive(false);
					butNext.SetActive(false);
					butBegin.SetActive(false);
					lenghtMessage.enabled = false;
				} 
				else{
					butNext.SetActive(lenght < _count);
					lenghtMessage.enabled = true;

					butBack.SetActive(lenght > ChatControl.instance.max);
					butBegin.SetActive(lenght > ChatControl.instance.max);
				}
			}

			public void OpenAdminMessage(){
				inputAdmin.text = string.Empty;
				inputAdmin.transform.parent.transform.parent.gameObject.SetActive(true);
			}
			public void SendAdminMessage(){
				if(inputAdmin.text == string.Empty) return;
				// Sent under sender id "11" instead of the player's id, and the text is also
				// stored as "LastMessage".
				Chat.SetMessage("11", Alliance.Alliance.AllianceName, inputAdmin.text);
				PlayerSave.SetString("LastMessage", inputAdmin.text);
				inputAdmin.text = string.Empty;

				ChatControl.instance.chagedChat = false;
				inputAdmin.transform.parent.transform.parent.gameObject.GetComponent<AnimationMenu>().Close();
			}
			public void RemoveAdminMessage(){
				// Sent under sender id "10" with the text "null".
				Chat.SetMessage("10", Alliance.Alliance.AllianceName, "null");
				inputAdmin.transform.parent.transform.parent.gameObject.GetComponent<AnimationMenu>().Close();
			}
			public void RemovePanels(){
				for(int i = 0; i < panelMessage.Count; i++){
					Destroy(panelMessage[i]);
				}
				panelMessage.Clear();
			}

			void OnEnable(){
				_input.onValidateInput += ValidateInput;
				inputAdmin.onValidateInput += ValidateInput;
			}

			/// <summary>
			/// Returning '\0' makes the input field drop the character, so '*', '^', ';', '"' and
			/// ':' can never be typed into either field.
			/// </summary>
			public char ValidateInput(string text, int charIndex, char addedChar) {
				if (addedChar == '*' || addedChar == '^' || addedChar == ';' || addedChar == '\"' || addedChar == ':') {
					addedChar = '\0'; // Null char
				}

				return addedChar;
			}
		}
	}
}
