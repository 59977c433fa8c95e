/*
 * On start, posts a random score with fixed initials as a JSON body to the score service through a
 * newly added WebServiceProxy component, then logs the final request state and disposes the proxy
 * when its OnCompleted event fires.
 */
using System;
using System.Collections;
using UnityEngine;

public class PostScore : MonoBehaviour
{
    /// <summary>
    /// The web service URL.
    /// </summary>
    string url = "http://scores.example:8000/Service.svc/";

    bool _isBusy;

    /// <summary>
    /// Webservice request advanced timeout.
    /// </summary>
    int _advancedTimeout = 10;

    string _initials = "ABC";
    int _highScore = 1337;

    /// <summary> Use this for initialization. </summary>
    void Start()
    {
        // Range with int arguments excludes the maximum, so the score falls between 1000 and 9998.
        _highScore = UnityEngine.Random.Range(1000, 9999);

        Hashtable highScoreArgsHash = new Hashtable();
        highScoreArgsHash.Add("initials", _initials);
        highScoreArgsHash.Add("score", _highScore);
        string json = JSON.JsonEncode(highScoreArgsHash);

        WebServiceProxy proxy = CreateProxy();
        proxy.OnCompleted += HandleProxyPostScoreOnCompleted;

        UDebug.Log("Invoking 'Post your high score'.");
        // The string overload sends the JSON as UTF-8 bytes with no extra headers, non-blocking,
        // with the 10 second timeout from _advancedTimeout.
        proxy.POST(String.Concat(url, "PostScore"), json, null, _advancedTimeout, false);
    }

    /// <summary> Update is called once per frame. </summary>
    void Update()
    {
    }

    WebServiceProxy CreateProxy()
    {
        return gameObject.AddComponent<WebServiceProxy>();
    }

    /// <summary> 
    /// Handles OnCompleted event for InitiateRequestServiceProxy.
    /// </summary>
    /// <param name="sender">Object that raise this event.</param>
    /// <param name="e">The web service response arguments.</param>
    void HandleProxyPostScoreOnCompleted(object sender, WebServiceProxyResponseArgs e)
    {
        // Only the proxy's final state, such as COMPLETED, ERROR or TIMEOUT, is logged; the
        // response body is not read.
        UDebug.Log("Response: [" + e.State.ToString() + "]");

        // Dispose it.
        ((WebServiceProxy)sender).Dispose();

        setBusy(false);

    }

    void setBusy(bool state)
    {
        _isBusy = state;
    }
}
