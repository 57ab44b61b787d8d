/*
 * Posts a box-open request to the server with player id, attempt count, video flag, box type and
 * price, then passes the parsed JSON reply to GatchaController.AnswerServer. The static OpenBox
 * needs instance from Awake, because it starts the coroutine on that object. A network error, an
 * "error" key in the reply, or any exception while parsing or applying the reply opens the
 * purchase-error panel, and both of its buttons run CloseError.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using LitJson;
using NetworkAsync;

namespace NetworkAsync{
	namespace Gatcha{
		public class Gatcha : MonoBehaviour {

			public static Gatcha instance = null;

			void Awake(){
				instance = this;
			}

			public static void OpenBox(object id, object attempts, bool video, object type, object price){
				// The flag is sent as the literal string "true" or "false".
				instance.StartCoroutine(instance._Open(id, attempts, video ? "true" : "false", type, price));
			}

			IEnumerator _Open(object id, object attempts, object video, object type, object price){
				WWWForm form = new WWWForm();
				form.AddField("id", id.ToString());
				form.AddField("attempt", attempts.ToString());
				form.AddField("video", video.ToString());
				form.AddField("type", type.ToString());
				form.AddField("price", price.ToString());

				// The host is chosen from ServerData.hosts by ServerData.valueHost.
				WWW hs_post = new WWW (ServerData.hosts[ServerData.valueHost] + "/Replica/Gatcha/getItem.php?", form);

				yield return hs_post; // Wait until the download is done
				if (hs_post.error != null) {
					print("Error get items for gatcha: " + hs_post.error);
					PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"), CloseError, CloseError);
				} else {
					try{
						JsonData jd = JsonMapper.ToObject(hs_post.text);

						if(JsonToValue.Key(jd, "error")){
							PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"), CloseError, CloseError);
							print(jd["error"].ToString());
							yield break;
						}

						GatchaController.instance.AnswerServer(jd);
					}
					catch(System.Exception e){ 
						print("Error gatcha: " + e);
						PanelOk.Open(LocalizationManager.GetWord("ErrorPurchase"), CloseError, CloseError); 
					}
				}
			}

			/// <summary>
			/// Closes the error panel and the box-opening panel together.
			/// </summary>
			public static void CloseError(){
				PanelOk.Close();
				GatchaController.instance.Ok();
			}
		}
	}
}
