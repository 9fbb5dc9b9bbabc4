/*
 * Collects an analytics record and uploads it as URL-escaped JSON in a GET request's query string.
 * Start registers the static instance and picks which AnalyticsData to use; Send builds the
 * request and hands it to DoWWW, which waits, logs any error and disposes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;

public class AnalyticsDataCollector : MonoBehaviour {

    public static AnalyticsDataCollector instance;
    public AnalyticsData data;
    /// <summary>
    /// Base query string; Send appends the json and file parameters to it with '&amp;'.
    /// </summary>
    public string urlBase = "http://203.0.113.10/secphp/json_to_server.php?user=sampleuser&pass=YOUR_PASSWORD_HERE";

	// Use this for initialization
	void Start () {

        instance = this;
        
        // Keeps an inspector-assigned record, then falls back to GameControl's, then to a new one.
        if (data == null)
        {
            data = GameControl.instance.analyticsData;
            if (data == null)
            {
                data = new AnalyticsData();
                data.operatingSystem = SystemInfo.operatingSystem;
            }
        }
         

        
        data.operatingSystem = SystemInfo.operatingSystem;
        Debug.Log(data.operatingSystem);
    }

   

    public void Send() {
        // Swaps ':', spaces and '/' for '_' so the timestamp fits in a file name.
        string time = DateTime.UtcNow.ToString().Replace(":", "_").Replace(" ", "_").Replace("/", "_");
        string json = Newtonsoft.Json.JsonConvert.SerializeObject(data, Newtonsoft.Json.Formatting.Indented);
        string url = urlBase + "&json=" + WWW.EscapeURL(json.Trim())+"&file="+WWW.EscapeURL("studyproject/"+IteratorUtilities.iterator.JsonFileName+" __"+time+".json");
        WWW www = new WWW(url);
        StartCoroutine(DoWWW(www));
    }

    IEnumerator DoWWW(WWW www) {
        yield return www;
        if (www.error != null) {
            Debug.Log("Web error: " + www.error);
        }
        www.Dispose();
    }

}
