/*
 * Sends analytics events through the Adobe mobile SDK, tagging user actions and states with a
 * per-device ID and screen views with the current language. GetData reads that ID from PlayerPrefs
 * or creates it, and runs on Start and again before each action or state call, so the ID is set
 * even if tracking comes before Start.
 */
using UnityEngine;
using System.Collections;
using com.adobe.mobile;
using System.Collections.Generic;
using System;

public class AnalyticsHelper : Singleton<AnalyticsHelper>
{
    protected AnalyticsHelper() { }

    string _clientID = string.Empty;

    void Start()
    {
        GetData();
    }

    void GetData()
    {
        if (PlayerPrefs.HasKey("DeviceGUID"))
        {
            _clientID = PlayerPrefs.GetString("DeviceGUID");
        }
        else
        {
            // On the first run on this device a new GUID is stored, so later sessions reuse the
            // same ID.
            _clientID = System.Guid.NewGuid().ToString();
            PlayerPrefs.SetString("DeviceGUID", _clientID);
        }
    }


    /// <summary>
    /// Reports the screen as an action, not a state, and sends only the language, not the ClientID.
    /// </summary>
    public void LogScreen(string title)
    {
        string lang = LangReplace(Singleton<LocalizationManager>.Instance.Locale);
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Language", lang);
        ADBMobile.TrackAction(title.ToString(), data);
    }

    public void TrackUserAction(string actionStr)
    {
        GetData();
        Debug.Log("Tracking Action: ClientID: " + _clientID + ",  state: " + actionStr);

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("ClientID", _clientID);

        ADBMobile.TrackAction(actionStr, data);
    }

    public void TrackUserState(string stateStr)
    {
        GetData();
        Debug.Log("Tracking State: ClientID: " + _clientID + ",  state: " + stateStr);

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("ClientID", _clientID);

        ADBMobile.TrackState(stateStr, data);
    }

    /// <summary>
    /// Turns a locale such as en_US into en-US, then URL-escapes it.
    /// </summary>
    private string LangReplace(string lang){
        string escapeLang = lang.Replace("_","-");
        escapeLang = WWW.EscapeURL(escapeLang);
        return escapeLang;
    }

    private IEnumerator DelayProcess(WWW www, string title){
        yield return www;
        www.Dispose();
    }
}
