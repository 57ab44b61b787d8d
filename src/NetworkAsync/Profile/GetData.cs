/*
 * Batches profile field updates for one player and posts them in a single signed request. Set
 * appends "name,value;" pairs to dataToServer and starts Send only on the first call. Send waits
 * two seconds so later Set calls join the batch, then posts it with an MD5 hash of the payload
 * plus ServerData.secretKey to the set or add endpoint on the selected host. The object survives
 * scene loads and destroys itself one second after the reply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetworkAsync.Profile;

namespace NetworkAsync.Profile
{

    public class GetData : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        string dataToServer;
        ProfilePlayer profilePlayer;

        bool once = true;

        public void Set(string nameTable, string value, string id, ProfilePlayer pp, bool add)
        {
            // Example: Set with Gold and 5, then Batlle and 0, builds "Gold,5;Batlle,0;".
            dataToServer = dataToServer + nameTable + ",";
            dataToServer = dataToServer + value + ";";
            profilePlayer = pp;
            if (once)
                StartCoroutine(Send(id, nameTable, add));
            once = false;
        }

        public IEnumerator Send(string id, string nameT, bool add)
        {
            yield return new WaitForSeconds(2f);
            // Clears the ProfilePlayer field that matches the add flag, addValue or setValue, once
            // the gathering window ends.
            if (add) profilePlayer.addValue = null; else profilePlayer.setValue = null;
            WWWForm form = new WWWForm();
            form.AddField("idPlayer", id == string.Empty ? PlayerSave.GetString("PlayerID") : id);
            form.AddField("Data", dataToServer);
            form.AddField("Hash", Hash.Md5Sum(dataToServer + ServerData.secretKey));

            WWW get_id = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Value/" + (!add ? "set" : "add") + "Value.php?", form);
            yield return get_id;
            if (get_id.error != null)
            {
                Debug.Log("There was an error getting the set value array: " + get_id.error);
            }
            else
            {
                Debug.Log((!add ? "set" : "add") + " data - " + nameT + ": " + get_id.text);
            }
            Destroy(gameObject, 1f);
        }
    }
}
