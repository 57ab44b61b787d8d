/*
 * Handles the alliance chat's buttons: sending messages, opening the chat, paging through history
 * and filing complaints. It drives UIChat's widgets and calls Chat for server work. Paging state
 * lives in max (page size 20), lenght (how many messages to request) and count (the total, set
 * elsewhere), and every page change clears the panels and requests lenght messages again.
 * chagedChat is set by ChangedChat and cleared whenever a message is sent or the chat is opened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using LitJson;

namespace NetworkAsync{
	namespace Chat{

		public class ChatControl : MonoBehaviour {

			public static ChatControl instance = null;

			[HideInInspector]public string idChatPlayer;
			[HideInInspector]public bool chagedChat;
			[HideInInspector]public int count;
			[HideInInspector]public int max;
			[HideInInspector]public int lenght;

			void Awake(){
				instance = this;
				max = 20;//20
				lenght = max;
			}
			public void SendMessage(){
				// Empty input is ignored; the field is cleared only after its text is passed to
				// Chat.SetMessage.
				if(UIChat.instance._input.text == string.Empty) return;
				Chat.SetMessage(PlayerSave.GetString("PlayerID"), Alliance.Alliance.AllianceName, UIChat.instance._input.text);
				UIChat.instance._input.text = string.Empty;
				chagedChat = false;

				// Analytics
				Analytics.CustomEvent("Send message chat", new Dictionary<string, object>());
			}
			public void Open(){
				UIChat.instance.imgLoad.SetActive(true);
				Chat.instance.update = true;
				UIChat.instance.RemovePanels();
				// Reopening always starts from the first page of max messages.
				lenght = max;

				// Analytics
				Analytics.CustomEvent("Open chat", new Dictionary<string, object>());
 
				UIChat.instance.chatPanel.SetActive(true);
				Chat.GetChat(Alliance.Alliance.AllianceName, lenght);
				UIChat.instance.imgUpdate.SetActive(false);
				UIChat.instance.labelChat.text = Alliance.Alliance.AllianceName;
				PlayerSave.Save();
				chagedChat = false;
				// The admin button shows only for the alliance's creator.
				UIChat.instance.buttonAdmin.SetActive(Alliance.Alliance.AllianceIDCreator == PlayerSave.GetString("PlayerID"));
			}
			/// <summary>
			/// Forward adds a page, capped at count: with max 20 and count 45, lenght goes 20 → 40
			/// → 45, since 40 + 20 is not below 45. Backward subtracts a page, and resets to max
			/// when that would reach zero or below.
			/// </summary>
			public void Next(bool _next){
				Chat.instance.Stop();
				if(_next){
					if(lenght + max < count) lenght += max;
					else lenght = count;
				}
				else{
					if(lenght - max <= 0) lenght = max;
					else lenght -= max;
				}
				UIChat.instance.RemovePanels();
				UIChat.instance.ControlButoon(1, lenght);
				UpdateCountMessage();
				Chat.GetChat(Alliance.Alliance.AllianceName, lenght);
			}
			public void ToBegin(){
				Chat.instance.Stop();
				UIChat.instance.RemovePanels();
				UIChat.instance.ControlButoon(1, lenght);
				lenght = max;
				UpdateCountMessage();
				Chat.GetChat(Alliance.Alliance.AllianceName, max);
			}
			public void UpdateCountMessage(){
				// The left number never drops below max: with count 45 it reads "40/45" at lenght
				// 40 and "20/45" at any lenght of 20 or less.
				UIChat.instance.lenghtMessage.text = (lenght - max > 0 ? lenght : max) + "/" + count.ToString();
			}
			public void Close(AnimationMenu obj){
				obj.Close();
			}

			//complaint

			public void OpenComplaint(bool _open){
				UIChat.instance.panelComplaint.SetActive(_open);
				UIChat.instance.panelForm.SetActive(_open);
				UIChat.instance.panelOk.SetActive(false);
				UIChat.instance.imgComplaintLoad.SetActive(false);

				// Analytics
				Analytics.CustomEvent("Open complaint chat", new Dictionary<string, object>());
			}
			public void SendComplaint(){
				UIChat.instance.panelForm.SetActive(false);
				UIChat.instance.imgComplaintLoad.SetActive(true);
				// The complaint goes out as mail with the sender id, the reported player id set by
				// PanelMessage.ComplaintPlayer and the reason from the dropdown; EndMail runs when
				// it completes.
				Profile.ProfilePlayer.SetMail(PlayerSave.GetString("PlayerID") + " Chat ", idChatPlayer, UIChat.instance._dropdown.captionText.text, EndMail);

				// Analytics
				Analytics.CustomEvent("Send complaint chat", new Dictionary<string, object>());
			}
			void EndMail(){
				UIChat.instance.panelOk.SetActive(true);
				UIChat.instance.imgComplaintLoad.SetActive(false);
			}

			//info alliance

			public void OpenInfoAlliance(){
				Alliance.AllianceControll.instance.OpenAlliance(true);

				// Analytics
				Analytics.CustomEvent("Open profile alliance from chat", new Dictionary<string, object>());
			}
			public void ChangedChat(){
				chagedChat = true;
			}

			public void PlayButton(){
				AudioManager.Play("Button");
			}
		}
	}
}
