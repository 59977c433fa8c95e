/*
 * Singleton component that runs queued web requests one at a time and caches textures by URL.
 * Excute starts a coroutine that dequeues each pushed request, builds its WWW and waits for it
 * before starting the next. A watcher coroutine per request reports a timeout or a WWW error
 * through OnError, or passes the finished WWW to the request's callback. Dispose stops all
 * coroutines and empties the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DownloadManager : MonoBehaviour , System.IDisposable
{
    public static string WEB_URL = "http://203.0.113.14:53510";
    public static readonly string WEB_URL_IDC = "http://203.0.113.11:52510";
    public static readonly string WEB_URL_INTERNAL = "http://172.20.20.214:8080";
    /// <summary>
    /// These paths are built once from WEB_URL when the class is initialized, so assigning WEB_URL
    /// later does not change them.
    /// </summary>
    public static string NOTICE_IMAGE = WEB_URL + "/Data/Image/MobileNotice/MobileNotice.png";
    public static string XML = WEB_URL + "/Data/Image/XML/FeedList.txt";
    public static string FAM_EMBLEM = WEB_URL + "/Data/Image/FamEmblem/";
    public static string UPDATE = WEB_URL + "/Data/Update/";
    public static string PROFILE_IMAGE = WEB_URL + "/Data/Image/Profile/";
    public static string PORTRAIT_IMAGE = WEB_URL + "/Data/Image/Portrait/";

    public delegate void DownloadErrorDelegate(string error);
    public delegate void DownloadFinishDelegate();
    public delegate void DownloadDelegate(WWW www);

    public const float TIME_OUT = 10.0f;
    public const long PARAM_NUMBER = 100000000;

    public enum DOWNLOAD
    {
        DOWNLODING,
        EXIST,
        NON,
    }

    /**
     * Just Bundle
     * */
    public class Request
    {
        public string url;
        public DownloadDelegate del;
        public WWWForm form;
        public WWW www;
        public byte[] bytes;
        public Hashtable header;

        public Request(string url, DownloadDelegate del)
        {
            this.url = url;
            this.del = del;
        }

        public Request(string url, DownloadDelegate del, WWWForm form) : this(url, del)
        {
            this.form = form;
        }

        public Request(string url, DownloadDelegate del, byte[] bytes) : this(url, del)
        {
            this.bytes = bytes;
        }

        public Request(string url, DownloadDelegate del, byte[] bytes, Hashtable header) : this(url, del, bytes)
        {
            this.header = header;
        }

        /// <summary>
        /// Picks the WWW constructor by priority: header, then bytes, then form, else a plain GET;
        /// the result is stored in www so OnTimeOut can poll and dispose it.
        /// </summary>
        public WWW MakeWWw()
        {
            if(header != null)
            {
                return www = new WWW(url, bytes, header);
            }
            else if (bytes != null)
            {
                return www = new WWW(url, bytes);
            }
            else if (form != null)
            {
                return www = new WWW(url, form);
            }
            return www = new WWW(url);
        }
    }

    public event DownloadErrorDelegate OnError;
    public event DownloadFinishDelegate OnFinish;

    private Dictionary<string, Texture2D> mCacheTexture = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Only the first texture stored for a URL is kept; later calls with the same URL are ignored.
    /// </summary>
    public void addCacheTaxture(string url, Texture2D tx2d)
    {
        if(!mCacheTexture.ContainsKey(url))
        {
            mCacheTexture.Add(url, tx2d);
        }
    }

    public bool ContatinTexture(string url)
    {
        return mCacheTexture.ContainsKey(url);
    }

    /// <summary>
    /// Swaps the callback on every still-queued request with this URL; requests already dequeued
    /// keep their old callback.
    /// </summary>
    public void ChageDownlodingDelegate(DownloadDelegate del, string url)
    {
        foreach(Request r in requests)
        {
            if(r.url.Equals(url))
            {
                r.del = del;
            }
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for an uncached URL, so check ContatinTexture first.
    /// </summary>
    public Texture2D getTexture(string url)
    {
        return mCacheTexture[url];
    }

    private Queue<Request> requests;
    private bool isDownloading;

    private static DownloadManager _instance;
    public static DownloadManager instance
    {
        get
        {
            // AddComponent runs Awake at once, so the request queue exists before the instance is
            // returned; DontDestroyOnLoad keeps it across scene loads.
            if(_instance == null)
            {
                GameObject go = new GameObject();
                go.name = "DownloadManager";
                _instance = go.AddComponent<DownloadManager>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

	void Awake() {
        requests = new Queue<Request>();
	}

	void Destroy() {
        _instance = null;
    }

    private bool isDispose;

    public void Dispose()
    {
        isDispose = true;

        isDownloading = false;
        StopAllCoroutines();
        while (requests.Count > 0) 
        {
            var r = requests.Dequeue();
            if (r.www != null)
            {
                r.www.Dispose();
            }
        }
        requests.Clear();
        OnError = null;
        OnFinish = null;
        StopCoroutine("OnTimeOut");
    }

    /// <summary>
    /// Turns the component off whenever no download is running; Download turns it back on.
    /// </summary>
    void FixedUpdate()
    {
        if(!isDownloading)
        {
            enabled = false;
        }
    }

    public void Push(Request req) 
    {
        requests.Enqueue(req);
    }

    /// <summary>
    /// Push requests first; each call starts another Download coroutine, and several running at
    /// once drain the same queue.
    /// </summary>
    public void Excute()
    {
        StartCoroutine("Download");
    }

    IEnumerator Download()
    {
        if(requests.Count == 0)
        {
            yield break;
        }
        isDownloading = true;
        enabled = true;
        while (requests.Count > 0) {
            var req = requests.Dequeue();
            var www = req.MakeWWw();
            StartCoroutine(OnTimeOut(req));
            yield return www;
        }
    }

    IEnumerator OnTimeOut(Request req)
    {
        float preTime = 0;
        // Counts 0.1 per poll instead of reading the clock; WaitForSeconds waits at least 0.1 s,
        // so about 100 polls can take longer than ten real seconds.
        while(!req.www.isDone && preTime < TIME_OUT)
        {
            preTime += 0.1f;

            yield return new WaitForSeconds(0.1f);
        }

        // On timeout the callback never runs; progress indicators are stopped, OnError gets "Time
        // Out" and the WWW is disposed.
        if(preTime >= TIME_OUT)
        {
            ProgressManager.Instance.StopAllprogress();
            if (OnError != null) 
            {
                OnError("Time Out");
            }
            req.www.Dispose();
        }
        else
        {
            if(!string.IsNullOrEmpty(req.www.error))
            {
                if (OnError != null) 
                {
                    OnError(req.www.error);
                }
                req.www.Dispose();
            }
            else
            {
                // Called without a null check, so every Request needs a callback.
                req.del(req.www);
            }
            if(requests.Count < 0)
            {
                isDownloading = false;
                enabled = false;
                Dispose();
            }
        }		
    }
}
