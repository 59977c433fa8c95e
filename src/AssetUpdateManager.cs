/*
 * Queues download requests and runs them one at a time on a coroutine, going through Unity's
 * versioned cache when a request carries an UpdateFile. Callers build a Request, Push it, then
 * call Excute. Download waits for the cache, dequeues each request, starts its WWW with a parallel
 * timeout watcher, and waits until that WWW finishes. The watcher hands success to the request's
 * own delegate and reports errors or timeouts through the shared OnError event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetUpdateManager : MonoBehaviour {
	public class UpdateFile
	{
		public string FileName{ get; set;}
		public string Dir{ get; set;}
		public int Version{ get; set;}
		public int Index{ get; set;}
		public string Ext{ get; set;}

	}

	public enum DOWNLOAD 
	{	
		DOWNLODING,
		EXIST,
		NON,
	}


	public static string WEB_URL = "http://203.0.113.14:53510";
    public static readonly string WEB_URL_IDC = "http://203.0.113.11:52510";
    public static readonly string WEB_URL_INTERNAL = "http://172.20.20.214:8080";
	/// <summary>
	/// Built from WEB_URL once, when the class initialises, so reassigning WEB_URL later leaves
	/// UPDATE unchanged.
	/// </summary>
	public static string UPDATE = WEB_URL + "/Data/Update/";
	
	public delegate void DownloadErrorDelegate(string error,UpdateFile file);
	public delegate void DownloadFinishDelegate();

	public string getOsOfDatapath(){
		return Application.persistentDataPath;
	}


	public event DownloadFinishDelegate OnFinish;
	public event DownloadErrorDelegate OnError;
	public class Request
	{
		public string url;
		public DownloadDelegate del;
		public WWWForm form;
		public WWW www;
		public UpdateFile file;
		public byte[] bytes;
		public Hashtable header;


		/// <summary>
		/// With a file, the URL becomes base + name + "_android." + Ext; name "tree" with Ext
		/// "unity3d" ends in "tree_android.unity3d". The suffix is written into the passed
		/// UpdateFile itself, so handing the same object to a second Request appends it again.
		/// </summary>
		public Request(string url,DownloadDelegate del,UpdateFile file)
		{
			if(file != null)
			{
				file.FileName += "_android";
				this.url = url + file.FileName + "." + file.Ext;
			}
			else
			{
				this.url = url;
			}
		
			this.del = del;
			this.file = file;
		}
		
		

		public WWW MakeWWw()
		{
			if(file != null)
			{
				UDebug.Log(file.Version + " : " + url);
				return www = WWW.LoadFromCacheOrDownload(url, file.Version);
			}
			else
			{
				return www = new WWW(url);
			}
		}
	}



	public delegate void DownloadDelegate(WWW www,UpdateFile file);

	public const float TIME_OUT = 10f;

	Queue<Request> requests;
	bool isDownloading;

	#region singleton

	static AssetUpdateManager _instance;
	
	/// <summary>
	/// AddComponent runs Awake at once, so the queue exists before the getter returns; the host
	/// object survives scene loads.
	/// </summary>
	public static AssetUpdateManager instance{
		get{
			if (_instance == null){
				GameObject go = new GameObject("AssetUpdateManager");
				_instance = go.AddComponent<AssetUpdateManager>();
				DontDestroyOnLoad(go);  
			}
			return _instance;
		}
	}
	
	#endregion
	
	void Awake () {
		requests = new Queue<Request>();

	}

	void Destroy(){
		_instance = null;
	}

	bool isDispose = false;

	/// <summary>
	/// Handlers are dropped, so callers must subscribe to OnError again after disposing.
	/// </summary>
	public void Dispose ()
	{
		isDispose = true;

		isDownloading = false;
		StopAllCoroutines();
		while(requests.Count > 0)
		{
			Request pending = requests.Dequeue();
			if(pending.www != null)
				pending.www.Dispose();
		}
		requests.Clear();
		
		OnError = null;
		OnFinish = null;
		
		StopCoroutine("OnTimeOut");
	}

	/// <summary>
	/// Switches the component off whenever no download is active; Download turns it back on.
	/// </summary>
	void FixedUpdate () {
		if(!isDownloading)
			enabled = false;
	}
	
	public void Push (Request req)
	{
		requests.Enqueue(req);
	}

	public void Excute(){
		StartCoroutine("Download");
	}
	
	/// <summary>
	/// LoadFromCacheOrDownload needs Caching.ready. Each WWW is awaited before the next request is
	/// dequeued, and requests pushed during the loop are picked up by it.
	/// </summary>
	IEnumerator Download () {
		while(!Caching.ready)
			yield return null;
		
		if(requests.Count == 0)
			yield break;
		
		isDownloading = true;
		enabled = true;
		
		while(requests.Count > 0)
		{
			Request req = requests.Dequeue();
			req.MakeWWw();
			StartCoroutine(OnTimeOut(req));
			yield return  req.www;
		}

	}
	
	IEnumerator OnTimeOut (Request req){
		float preTime = 0f;
		while(!req.www.isDone && preTime < TIME_OUT)
		{
			preTime += 0.1f;
			yield return new WaitForSeconds(0.1f);
		}
		
		if(preTime >= TIME_OUT)
		{
			ProgressManager.Instance.StopAllprogress();

			if(OnError != null)
				OnError("Time Out" , req.file);
			req.www.Dispose();
		}
		else
		{
			if(!string.IsNullOrEmpty(req.www.error))
			{
				if(OnError != null)
				{
					OnError(req.www.error , req.file);
				}
				req.www.Dispose();
					
			}
			else
			{
				//response
				req.del(req.www , req.file);
                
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
