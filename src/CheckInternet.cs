/*
 * Static internet check. Connect sends a BestHTTP GET to ServerData.masterHost, and
 * OnRequestFinished records the result in _connect and clears _load. Success sets timer to -60,
 * which makes later timed checks skip the request. Failure resets timer to 0 and opens a panel
 * whose callbacks both call Close, which retries.
 */
using BestHTTP;
using System;
using UnityEngine;
using UnityEngine.Events;

public class CheckInternet : MonoBehaviour
{
    public static bool _connect = false;
    public static bool _load;
    public static float timer;

    public static bool connect
    {
        get
        {
            return _connect;
        }
    }

    public static bool load
    {
        get
        {
            return _load;
        }
    }

    public static void OnRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        try
        {
            // Only 200 counts as connected; any other status, such as 404, is a failure.
            if (response.StatusCode == 200)
            {
                _connect = true;
                SetTimer();
            }
            else
            {
                _connect = false;
                timer = 0;
                PanelOk.Open(LocalizationManager.GetWord("NotConnection"), Close, Close);
            }
        }
        catch (Exception ex)
        {
            Debug.Log("Check connection internet: " + ex);
            _connect = false;
            timer = 0;
            PanelOk.Open(LocalizationManager.GetWord("NotConnection"), Close, Close);
        }
        _load = false;
    }

    public static void Connect(bool useTimer = true)
    {
        if (useTimer)
        {
            // After a success timer is -60, so no request is sent until timer is raised back to
            // zero or above.
            if (timer >= 0)
            {
                HTTPRequest request = new HTTPRequest(new System.Uri(ServerData.masterHost), HTTPMethods.Get, OnRequestFinished);
                request.Send();
                _load = true;
            }
            else
            {
                _load = false;
            }
        }
        else
        {
            HTTPRequest request = new HTTPRequest(new System.Uri(ServerData.masterHost), HTTPMethods.Get, OnRequestFinished);
            request.Send();
            _load = true;
        }
    }

    public static void SetTimer()
    {
        timer = -60;
    }

    public static void Close()
    {
        // The panel is closed only once connected; after a failure the timer is 0, so the timed
        // Connect below sends a new request.
        if (_connect)
        {
            PanelOk.Close();
        }
        AudioManager.Play("Button");
        Connect(true);
    }
}
