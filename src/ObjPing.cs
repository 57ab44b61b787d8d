/*
 * Picks the fastest reachable game host. Start downloads a JSON object mapping names to URLs,
 * first from url and after a failure from urlSecondMaster. It then requests each URL in turn while
 * Update times the active request in its Ping.ping and stops it after 10 seconds. The entries are
 * sorted by elapsed time; the one named leaderboard becomes ServerData.hostLeaderboard, and the
 * fastest other host that did not fail is returned through ServerData.ReturnValuePing, or "Error"
 * is returned. Set must supply the URLs before Start runs.
 */
using UnityEngine;
using System.Collections;

using LitJson;
using System.Collections.Generic;

public class ObjPing : MonoBehaviour
{

    /// <summary>
    /// Index of the request Update is timing; Start advances it after each request.
    /// </summary>
    int current;

    [System.Serializable]
    public class Ping
    {
        public bool startTimer;
        public float ping;
        public string url;
        public string name;
        public bool error;
        public string response;
    }

    List<Ping> ping = new List<Ping>();

    string url;
    string urlSecondMaster;
    int attempt;

    public void Set(string url, string urlSecondMaster)
    {
        this.url = url;
        this.urlSecondMaster = urlSecondMaster;
    }

    IEnumerator Start()
    {        
        WWW get = new WWW(url);
        yield return get;
        if (get.error != null)
        {
            Debug.Log("Error connect server " + url + " -: " + get.error);

            // attempt counts failures: failures at attempt 0 to 3 retry with the second URL, so
            // after five failed requests in total "Error" is reported.
            if (attempt <= 3)
            {
                url = urlSecondMaster;
                StartCoroutine(Start());
            }

            if(attempt > 3)
            {
                ServerData.ReturnValuePing("Error");
            }

            ++attempt;
            yield break;
        }

        JsonData jd = JsonMapper.ToObject(get.text);
        if (ServerData.debug)
            Debug.Log(get.text);

        if (JsonToValue.Key(jd, "error"))
        {
            ServerData.ReturnValuePing("Error");
            yield break;
        }

        for (int i = 0; i < jd.Count; i++)
        {
            Ping p = new Ping();
            p.url = jd[i].ToString();
            p.name = JsonToValue.KeyInList(jd)[i];
            p.startTimer = true;
            ping.Add(p);

            WWW getP = new WWW(ping[i].url);
            // Waits until the request completes or Update stops the timer on timeout; an
            // unfinished request is disposed, and Update has already marked it as an error.
            while (!getP.isDone && ping[i].startTimer)
                yield return null;
            if (!getP.isDone)
            {
                getP.Dispose();
            }
            else if (getP.error != null)
            {
                ping[i].error = true;
                ping[i].response = getP.error;
            }

            ping[i].startTimer = false;

            ++current;
        }

        // Ascending by elapsed time, so urlHost[0] is the fastest host that succeeded.
        ping.Sort(delegate (Ping us1, Ping us2) { return us1.ping.CompareTo(us2.ping); });

        // parser

        List<string> urlHost = new List<string>();
        int errorCount = 0;

        for(int i = 0; i < ping.Count; i++)
        {
            if(ping[i].name == "leaderboard")
            {
                ServerData.hostLeaderboard = ping[i].url;

                // server leaderboard in error
                if (ping[i].error == true)
                {
                    ServerData.ReturnValuePing("Error");
                    yield break;
                }
                
            }
            else
            {
                if (ping[i].error == true)
                {
                    ++errorCount;
                }
                else
                {
                    urlHost.Add(ping[i].url);
                }
            }
        }

        // With one leaderboard entry and three hosts, all three hosts failing reaches ping.Count -
        // 1 and reports "Error".
        if (errorCount >= ping.Count - 1)
        {
            ServerData.ReturnValuePing("Error");
            yield break;
        }


        for (int i = 0; i < ping.Count; i++)
        {
            if (ServerData.debug)
                Debug.Log(ping[i].url + ", error: " + ping[i].error + ", ping: " + ping[i].ping + ", response: " + ping[i].response);
        }

        ServerData.ReturnValuePing(urlHost[0]);
        Destroy(gameObject, 2);
    }

    float timer;
    
    void Update()
    {
        if(ping.Count > 0 && current <= ping.Count - 1)
        {
            if (ping[current].startTimer)
            {
                ping[current].ping = ping[current].ping + Time.deltaTime;
                if (ping[current].ping > 10)
                {
                    ping[current].error = true;
                    ping[current].response = "Timeout 10 sec";
                    ping[current].startTimer = false;
                }
            }
        }

        timer = timer + Time.deltaTime;
        // Watchdog: after 30 seconds, while ServerData.attempt is 0, it bumps the counter, hands
        // the check back to ServerData.CheckPing and removes this object.
        if (timer > 30 && ServerData.attempt == 0)
        {
            ++ServerData.attempt;
            ServerData.CheckPing();
            Destroy(gameObject);
        }
    }
}
