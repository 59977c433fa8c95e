using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Object=UnityEngine.Object;

public class WebServiceProxy : MonoBehaviour
{
    /// <summary>Event signature for Response.</summary>
    public event WebServiceProxyResponse OnCompleted;

    WWW _www;
    float _timeElapsed;
    bool _cancelled;
    bool _enableOnUnpause;
    bool _blocking;
    /// <summary>
    /// Seconds allowed before a request counts as timed out; replaced by each ProcessAction call.
    /// </summary>
    float _requestTimeOut = 3f;

    #region State
    /// <summary> Web service proxy state. State of this instance.</summary>
    EnumWebServiceProxyState _state = EnumWebServiceProxyState.IDLE;
    /// <summary>Return current script state.</summary>
    public EnumWebServiceProxyState State
    {
        get { return _state; }
    }

    void SetState(EnumWebServiceProxyState newState)
    {
        _state = newState;
    }

    /// <summary> Web service proxy progress. Range between 0.0 - 1.0</summary>
    public float Progress;

    /// <summary> Set the current progress state. </summary>
    void SetProgress(EnumWebServiceProxyAction action)
    {
        // Set the progress state of the WWW request
        if (action == EnumWebServiceProxyAction.GET)
            Progress = _www.progress;
        else if (action == EnumWebServiceProxyAction.POST)
            Progress = _www.uploadProgress;
    }

    /// <summary>
    /// Running covers both the frame between the call and WWW creation (STARTED) and the download
    /// itself (BUSY); Update and Reset rely on it.
    /// </summary>
    bool _isRunning { get { return _state == EnumWebServiceProxyState.BUSY || _state == EnumWebServiceProxyState.STARTED; } }
    /// <summary>
    /// Only IDLE accepts a new request, and a finished request leaves a final state such as
    /// COMPLETED, so an instance serves one request unless Reset returns it to IDLE.
    /// </summary>
    bool _isIdle { get { return _state == EnumWebServiceProxyState.IDLE; } }

    #endregion

    #region Constructor
    /// <summary> Default creator. </summary>
    void Awake()
    {

    }

    /// <summary> Use this for initialization. </summary>
    void Start()
    {
        // Should be default ad this will allow us to manipulate abilities and state
        // during runtime. Start is called after Awake.
        this.enabled = false;
    }
    #endregion

    #region Update


    /// <summary> Update is called once per frame. </summary>
    void Update()
    {
        // Update runs only while the component is enabled, which action_coro turns on for
        // non-blocking requests, so this clock is the timeout measure.
        if (_isRunning)
        {
            _timeElapsed += Time.deltaTime;
        }
    }

    void OnEnable() { }
    void OnDisable() { }
    #endregion

    #region GET
    /// <summary>
    /// HTTP GET is not supported; always returns NONE.
    /// </summary>
    /// <param name="url">The web service URL. </param>
    public EnumWebServiceProxyState GET(string url, float requestTimeOut = 3f, bool blockingCall = false)
    {
        return EnumWebServiceProxyState.NONE;
    }
    #endregion

    #region POST

    /// <summary>
    /// Start an HTTP POST request and return a promise.
    /// </summary>
    /// <param name="url">The web service URL.</param>
    /// <param name="Hashtable">The parameters and values to pass. Use this for function with the HTTP argument.</param>
    /// <param name="headers">The optional headers parameter appends custom headers to the request. Custom headers should be specified as key:value pairs inside a Hashtable.</param>
    public EnumWebServiceProxyState POST(string url, Dictionary<string, string> data, Hashtable headers = default(Hashtable), float requestTimeOut = 3f, bool blockingCall = false)
    {
        WWWForm form = new WWWForm();
        string debugMsg = string.Empty;
        foreach (KeyValuePair<string, string> postArg in data)
        {
            form.AddField(postArg.Key, postArg.Value);
            debugMsg += postArg.Key + postArg.Value;
        }

        /**<bug id=337815 /> unity3D(4.6.2)
                              * www post fomr 型態不能為空
                              * for: UnknownHostException in native https call
                              */
        if (form.data.Length == 0)
        {
            // A form with no fields would give an empty body, so one empty field is added to keep
            // the POST body non-empty.
            form.AddField(string.Empty, string.Empty);
        }

        UDebug.Log(url + debugMsg);
        return ProcessAction(EnumWebServiceProxyAction.POST, url, form.data, headers, requestTimeOut, blockingCall);
    }


    public EnumWebServiceProxyState POST(string url, string data = default(string), Hashtable headers = default(Hashtable), float requestTimeOut = 3f, bool blockingCall = false)
    {
        /** At least one parameter is missing.*/
        if (String.IsNullOrEmpty(data)) data = "0";

        // Null or empty data is sent as the text 0, encoded as UTF-8 bytes.
        return ProcessAction(EnumWebServiceProxyAction.POST, url, System.Text.Encoding.UTF8.GetBytes(data), headers, requestTimeOut, blockingCall);
    }

    public EnumWebServiceProxyState POST(string url, Byte[] data = default(Byte[]), Hashtable headers = default(Hashtable), float requestTimeOut = 3f, bool blockingCall = false)
    {
        // Null data is replaced by the encoding of a single NUL character in the platform default
        // encoding, so the body is never empty.
        if (data == default(Byte[]))
        {
            data = System.Text.Encoding.Default.GetBytes("\0");
        }

        return ProcessAction(EnumWebServiceProxyAction.POST, url, data, headers, requestTimeOut, blockingCall);
    }
    #endregion

    #region ACTION
    /// <summary>
    /// Process the specified action.
    /// </summary>
    /// <param name="action">Action to process.</param>
    /// <param name="url">The URL for the request</param>
    /// <param name="Hashtable">Used for POST actions.</param>
    EnumWebServiceProxyState ProcessAction(EnumWebServiceProxyAction action, string url, Byte[] data, Hashtable headers, float requestTimeOut = 3f, bool blockingCall = false)
    {
        // A busy or finished instance returns its current state and starts nothing.
        if (!_isIdle) return _state; // return state;

        // Without reachability the state becomes DISCONNECTED and no coroutine runs, so
        // OnCompleted is never raised for this call.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SetState(EnumWebServiceProxyState.DISCONNECTED);
        }
        else
        {
            _requestTimeOut = requestTimeOut; // set timeout
            _blocking = blockingCall; // blocking?
            StartCoroutine(action_coro(action, url, data, headers));
            SetState(EnumWebServiceProxyState.STARTED);
        }
        return _state;
    }

    /// <summary>
    /// Action coroutine.
    /// </summary>
    /// <returns>The coroutine.</returns>
    /// <param name="action">Action.</param>
    /// <param name="url">The URL for the request</param>
    /// <param name="Hashtable">Used for POST actions.</param>
    IEnumerator action_coro(EnumWebServiceProxyAction action, string url, Byte[] data, Hashtable headers)
    {
        // StartCoroutine runs the body up to its first yield at once, and ProcessAction sets
        // STARTED after that call; yielding first keeps BUSY from being overwritten by STARTED.
        yield return null;

        SetState(EnumWebServiceProxyState.BUSY); // state = BUSY

        if (action == EnumWebServiceProxyAction.GET)
        {
            _www = new WWW(url);
        }
        else if (action == EnumWebServiceProxyAction.POST)
        {
            Hashtable cleanHeader = new Hashtable();

            // Header values are cast to string and trimmed into a new table; a non-string value
            // throws InvalidCastException, and null headers give an empty table.
            if (headers != default(Hashtable))
            {
                foreach (var key in headers.Keys)
                {
                    if (cleanHeader.ContainsKey(key))
                    {
                        cleanHeader[key] = ((string)headers[key]).Trim();
                    }
                    else
                    {
                        cleanHeader.Add(key, ((string)headers[key]).Trim());
                    }
                }
            }

            _www = new WWW(url, data, cleanHeader);
        }

        // Blocking calls wait for the download here and end; OnTimeOut, the final state and
        // OnCompleted belong only to the non-blocking path.
        if (_blocking)
        {
            yield return _www;
        }
        else
        { // Dont' Block The Requests					
            _enableOnUnpause = true;
            this.enabled = true;
            StartCoroutine(OnTimeOut(action));
        }
        // Return
        yield break;
    }
    #endregion

    #region OnTimeOut
    /// <summary>
    /// On request time out.
    /// </summary>
    /// <returns>The time out.</returns>
    IEnumerator OnTimeOut(EnumWebServiceProxyAction action)
    {
        // Loop until request is complete, is cancelled, or timeout is elapsed
        var preTime = 0F;
        // Polls every 0.1 seconds; the loop ends when the download finishes, Reset sets
        // _cancelled, or _timeElapsed passes _requestTimeOut.
        while (_timeElapsed <= _requestTimeOut && !_www.isDone && !_cancelled)
        {
            preTime += 0.1f;
            yield return new WaitForSeconds(0.1f);
        }

        // preTime adds 0.1 per poll, roughly the seconds waited; the checks below set the state
        // again and decide the outcome.
        if (preTime >= _requestTimeOut)
        {
            SetState(EnumWebServiceProxyState.TIMEOUT);
        }
        else if (!string.IsNullOrEmpty(_www.error))
        {
            SetState(EnumWebServiceProxyState.ERROR);
        }
        else
        {
            SetState(EnumWebServiceProxyState.COMPLETED);
        }

        _enableOnUnpause = false;
        this.enabled = false;
        // Progress is read from the WWW before any disposal; RequestCleanup below sets it back to
        // zero.
        SetProgress(action);

        // was this request cancelled
        if (_cancelled)
        {
            _cancelled = false;
            // RESTORE STATE			
            disposeWww();
            // NEW STATE
            SetState(EnumWebServiceProxyState.CANCELLED);
        }
        // has this request timed out
        else if (_timeElapsed > _requestTimeOut)
        {
            // RESTORE STATE
            disposeWww();
            // NEW STATE
            SetState(EnumWebServiceProxyState.TIMEOUT);
        }
        // has there been an error
        else if (_www.error != default(string))
        {
            // An error string from WWW gives ERROR; the handler still receives the WWW to read it.
            SetState(EnumWebServiceProxyState.ERROR);
        }

        // haven't timed-out; haven't been cancelled;  but have we been completed!?!		

        else
        {
            SetState(EnumWebServiceProxyState.COMPLETED);
        }

        bool disposeSelf = false; // we have OnComplete
        if (OnCompleted != null)
        {
            // Handlers run before RequestCleanup, so for COMPLETED and ERROR the WWW in the
            // arguments is still readable in them; it is disposed right after they return.
            OnCompleted(this, new WebServiceProxyResponseArgs(_www, _state));
        }
        else
        {
            disposeSelf = true;
        }

        RequestCleanup();

        if (disposeSelf)
        {
            // With no subscriber nothing else would dispose the component, so it removes itself.
            Dispose();
        }


    }
    #endregion

    #region RequestCleanup
    void RequestCleanup()
    {
        // Resets the per-request timer, progress and blocking flag and disposes the WWW, but
        // leaves the state unchanged.
        this.enabled = false;
        // Reset the timeElapsed and status code flag
        _timeElapsed = 0f;
        Progress = 0f;

        // Did we come from a blocking call?
        _blocking = false;

        // dispose of the www object
        disposeWww();
    }
    #endregion

    #region disposeWww
    void disposeWww()
    {
        if (_www != default(WWW))
        {
            _www.Dispose();
            _www = default(WWW);
        }
    }
    #endregion

    #region Cancel
    ///<summary>
    /// Cancels a web request in progress.</summary>
    ///<returns>
    /// True if we are in a state that can be cancelled; otherwise false.
    ///</returns>
    public bool Reset()
    {
        // if request is blocking we'll need to kill the WWW call
        // coroutine it is using
        if (_isRunning)
        {
            if (_blocking)
            {
                // A blocking request has no _cancelled polling loop, so its coroutines are stopped
                // and the WWW disposed directly.
                StopAllCoroutines();

                // destroy request
                disposeWww();
            }
            else
            {
                // Non-blocking requests only set a flag that the OnTimeOut loop checks; the loop still
                // reads the WWW, then reports CANCELLED and cleans up itself.
                _cancelled = true; // let the update class call it... 
                return true;
            }
        }

        // cleanup
        RequestCleanup();

        SetState(EnumWebServiceProxyState.IDLE);

        return true;
    }
    #endregion

    #region Dispose
    /// <summary>Dispose.</summary>
    public void Dispose()
    {
        // check our states
        Reset();

        // NONE marks a disposed proxy; Destroy removes only this component, not its GameObject.
        SetState(EnumWebServiceProxyState.NONE);

        Destroy(this);
    }
    #endregion
}
