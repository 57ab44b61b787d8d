/*
 * Sends and polls alliance chat. _Start loads the chat of the current alliance and shows the chat
 * button only when the player has one. Get waits one second, posts the table name, the current
 * length and the maximum, then updates counts, buttons, the new-message marker and the message
 * rows. While update is true, _Up waits timeUpdate seconds and calls Get again, so polling
 * continues until update is cleared or the panel closes.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using LitJson;
using NetworkAsync.Internal;
using System;

namespace NetworkAsync.Chat
{
    public class Chat : MonoBehaviour
    {
        #region Instance

        /// <summary>
        /// SetMessage and GetChat are static and run their coroutines through this instance, so
        /// Awake must run before either is called.
        /// </summary>
        public static Chat instance;
        void Awake()
        {
            instance = this;
        }
        #endregion

        [SerializeField] string id;
        public bool set;

        public enum FormatDate {None, Date, After}
        public FormatDate formatDate = FormatDate.After;

        public bool system;

        public void _Start()
        {
            if (Alliance.Alliance.AllianceName != string.Empty)
            {
                GetChat(NetworkAsync.Alliance.Alliance.AllianceName, ChatControl.instance.lenght);
                UIChat.instance.buttonChat.SetActive(true);
            }
            else
            {
                UIChat.instance.buttonChat.SetActive(false);
            }
        }

        #region SET

        public static void SetMessage (string uniqId, string tableName, string message, bool _system = false)
        {
            instance.StartCoroutine(instance._SetMessage(uniqId, tableName, message, _system));
        }

        IEnumerator _SetMessage (string uniqId, string _tableName, string _message, bool _system)
        {
            WWWForm form = new WWWForm ();
            form.AddField ("idPlayer", uniqId);
            // System messages get a '*' prefix. Other messages are sent unchanged.
            form.AddField ("Message", _system ? "*" + _message : string.Empty + _message);
            form.AddField ("TableName", _tableName);

            WWW hs_post = new WWW (ServerData.hosts[ServerData.valueHost] + "/Replica/Chat/setMessage.php?", form);

            yield return hs_post;

            Debug.Log (hs_post.error != null ? "There was an error send message chat: " + hs_post.error : "Loaded! " + hs_post.text);

            // The unprefixed text is stored even when the request fails. Get compares the newest
            // message against this value.
            PlayerSave.SetString ("LastMessage", _message, false);
        }

        #endregion

        #region GET

        public string currentTime = string.Empty;
        /// <summary>
        /// lenght is later unboxed with (int)lenght, so it must be a boxed int or Get throws
        /// InvalidCastException.
        /// </summary>
        public static void GetChat (string tableName, object lenght)
        {
            if (UIChat.instance.panelChat.activeSelf)
            {
                instance.StartCoroutine(instance.Get(tableName, lenght));
            }
	    }

        [HideInInspector]
        public bool update;
        IEnumerator Get(string tableName, object lenght)
        {
            yield return new WaitForSeconds(1);

            List<string> dateMess = new List<string>();

            WWWForm form = new WWWForm();
            form.AddField("TableName", tableName);
            form.AddField("Current", lenght.ToString());
            form.AddField("Max", ChatControl.instance.max.ToString());

            WWW get = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Chat/get.php?", form);
            yield return get;
            if (get.error != null)
            {
                // Если не получилось загрузить страницу
                Debug.Log("There was an error getting the chat:" + get.error);
            }
            else
            {
                JsonData jd = JsonMapper.ToObject(get.text);

                // dateMess is filled only in After mode, with each message's time shown relative
                // to the response's server time. In other modes an empty list is passed on.
                for (int i = 0; i < jd["data"].Count; i++)
                {
                    if (formatDate == FormatDate.After)
                        dateMess.Add(UtcToTime.TimeReverse(UtcToTime.Timestamp(Convert.ToDateTime(jd["data"][i]["time"].ToString())), UtcToTime.Timestamp(Convert.ToDateTime(jd["time"].ToString()))));

                    // Set inside the loop, so an empty data array leaves currentTime unchanged.
                    currentTime = jd["time"].ToString();
                }

                #region update
                // The next poll is scheduled before this response updates the UI.
                if (UIChat.instance.panelChat.activeSelf && update)
                    StartCoroutine(_Up(tableName, lenght));
                #endregion

                ChatControl.instance.count = int.Parse(jd["count"].ToString());
                UIChat.instance.ControlButoon(ChatControl.instance.count, (int)lenght);
                ChatControl.instance.UpdateCountMessage();

                // The marker shows when the newest message (index 0) differs from the stored
                // LastMessage.
                UIChat.instance.imgUpdate.SetActive(jd["data"].Count != 0 && PlayerSave.GetString("LastMessage", false) != jd["data"][0]["message"].ToString());

                if (UIChat.instance.panelChat.activeSelf)
                    UIChat.instance.RemovePanels();

                if (jd["data"].Count != 0)
                    PlayerSave.SetString("LastMessage", jd["data"][0]["message"].ToString(), false);
                
                // The admin field is passed only when the response has it; otherwise null is
                // passed.
                UIChat.instance.ListenerUpdateChat(jd["data"], dateMess, JsonToValue.Key(jd, "admin") ? jd["admin"] : null);
            }
        }

        List<string> message = new List<string> ();
        [SerializeField] float timeUpdate = 5;
        IEnumerator _Up (string tableName, object lenght)
        {
            // The loading image shows only while the message list is empty.
            UIChat.instance.imgLoad.SetActive (message.Count == 0 ? true : false);

            if (update) 
                yield return new WaitForSeconds (timeUpdate);
            else
                yield break;

            // Checked again after the wait, so clearing update or closing the panel during the
            // wait ends the loop.
            if (UIChat.instance.panelChat.activeSelf && update)
                StartCoroutine (Get (tableName, lenght));
        }

        public void Stop ()
        {
            // Clearing update makes _Up stop at its next check.
            update = false;
            StopCoroutine (Get (string.Empty, string.Empty));
        }
        #endregion

        string TimeMessage(string _time)
        {
            // The time is converted to local time and printed without zero padding, so nine
            // minutes appears as "9", not "09".
            DateTime dt = Convert.ToDateTime(_time).ToLocalTime();
            return string.Format("{0}-{1}-{2} {3}:{4}:{5}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }
    }
}
