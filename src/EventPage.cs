/*
 * Event panel that slides in over a bottom menu, shows a notice image and runs a rate-the-app
 * flow. OnClick dispatches on the clicked object's name: "Close" slides back and recreates the
 * bottom menu, "Event" shows or downloads the notice image, destroys the bottom menu and slides
 * in, "Texture" opens a two-button review popup. Confirming opens a store page and sets
 * mbReviewState; OnApplicationPause then times the stay away and may send a review-item request.
 * Its response shows a toast whose finish runs the same steps as "Close".
 */
using UnityEngine;
using System;

public class EventPage : MonoBehaviour {

 
	public	UIEventListener[]	OnClickListener;
	private GameObject			mButtomMenu;
	public  GameObject			mInsButtomMenu;
	private WebView				mWebView;
	private bool				mbEventToggle;
	private DownloadManager		mDownLoadmgr;
	public UITexture			mEventPost;	
	public GameObject 			mProgress;
	public WebAdvanced 			mHttpcon;
	
	//review
	private const	long	TIME_OUT	= 10000;
	/// <summary>
	/// Time of the pause that followed a review confirm; reset to zero on resume.
	/// </summary>
	private long			mlpretimer;
	/// <summary>
	/// Set when the store page opens; cleared on the next resume whatever the outcome.
	/// </summary>
	private bool			mbReviewState;
	private UIPopup			mInsPopup;
	
	void Start () 
	{
		foreach(UIEventListener ev in 	OnClickListener )
		{			
			ev.onClick += OnClick;
		}

		mButtomMenu	= Resources.Load("prefab/BottmMenu") as GameObject;
		// The object must carry a "UPost" component that is a WebAdvanced, or the subscription
		// below throws.
		mHttpcon	= GetComponent("UPost") as WebAdvanced;
		mHttpcon.OnResponse += new WebAdvanced.OnResponseListener(OnResponse);
		mDownLoadmgr = DownloadManager.instance;						
		mProgress.SetActive(true);		
	}

	private void OnFinishDownload(WWW www)
	{
		// Unsubscribed on either outcome so the shared manager doesn't keep this handler.
		mDownLoadmgr.OnError -= new DownloadManager.DownloadErrorDelegate(OnError);
		// Only a real texture on a live poster is shown and cached; otherwise the progress object
		// stays active.
		if(www.texture != null && mEventPost != null)
		{
			mEventPost.material.mainTexture	 = www.texture;
			mEventPost.material.mainTexture.filterMode = FilterMode.Bilinear;
			mDownLoadmgr.addCacheTaxture(www.url, www.texture);
			mEventPost.enabled = true;
			mProgress.SetActive(false);
		}
	}

	private void OnError(string error)
	{
		mDownLoadmgr.OnError -= new DownloadManager.DownloadErrorDelegate(OnError);
		if(mProgress != null)
		{
			mProgress.SetActive(false);
			Toast toast	 = new Toast();
			toast.init ();
			toast.MakeToast02(this.transform.parent.gameObject, UError.getEMessage(UError.HTTP_PAGE_ERROR), null);
		}
	}
	
	public void OnResponse(WWW www, int errortype)
	{		
		if(errortype == UError.NOT_ERROR)
		{
			Toast toast	 = new Toast();			
			toast.init ();
			// Any error type is shown with the already-thanked message; both toasts call
			// OnFinished to close the panel.
			toast.MakeToast02(this.transform.parent.gameObject, UError.getEMessage(UError.EVENT_THANKS), OnFinished);
		}else{
			Toast toast	 = new Toast();			
			toast.init ();
			toast.MakeToast02(this.transform.parent.gameObject, UError.getEMessage(UError.EVENT_ALREADY_THANKS), OnFinished);			
		}
		www.Dispose();
		www = null;
		ProgressManager.Instance.StopAllprogress();
	}
	
	private void OnFinished(UITweener tween)
	{
		mbEventToggle = false;
		SpringPosition.Begin (this.gameObject, new Vector3 (0f, 0f, -5f), 10f);
		mInsButtomMenu = NGUITools.AddChild(this.transform.parent.gameObject, mButtomMenu);
		mInsButtomMenu.GetComponent<ButtomMenu>().OnBottomMenu();	
		mProgress.SetActive(false);	
	}
	
	private void OnClick( GameObject go)
	{
		if (go.name.Equals("Close")) 
		{
			mbEventToggle = false;
			SpringPosition.Begin( this.gameObject, new Vector3( 0f, 0f, -5f), 10f ); 
			mInsButtomMenu = NGUITools.AddChild(this.transform.parent.gameObject, mButtomMenu);
			mInsButtomMenu.GetComponent<ButtomMenu>().OnBottomMenu();
			mProgress.SetActive(false);
		}else if( go.name.Equals( "Event"))
		{
            if(mDownLoadmgr.ContatinTexture(DownloadManager.NOTICE_IMAGE)){
                Texture2D texture = mDownLoadmgr.getTexture (DownloadManager.NOTICE_IMAGE);
                if (texture != null) 
                {
                    mEventPost.material.mainTexture = texture;
                    mEventPost.material.mainTexture.filterMode = FilterMode.Bilinear;
                    mEventPost.enabled = true;
                    mProgress.SetActive (false);
                }
            }else{
                // Removing before adding keeps one subscription when Event is clicked repeatedly;
                // removing an absent handler does nothing.
                mDownLoadmgr.OnError -= new DownloadManager.DownloadErrorDelegate(OnError);
                mDownLoadmgr.OnError += new DownloadManager.DownloadErrorDelegate(OnError);
                mDownLoadmgr.Push( new DownloadManager.Request( DownloadManager.NOTICE_IMAGE, new DownloadManager.DownloadDelegate(OnFinishDownload)));
                mDownLoadmgr.Excute();
            }
            
            // Destroys both the clone and any scene instance of the bottom menu; Find gives null
            // when absent.
            NGUITools.Destroy(GameObject.Find("BottmMenu(Clone)"));
            NGUITools.Destroy(GameObject.Find("BottmMenu"));
			// The toggle stops a new slide while already open; x 475 is the open position, x 0 the
			// closed one.
			if(!mbEventToggle)
            {
				SpringPosition.Begin( this.gameObject, new Vector3( 475f, 0f, -5f ), 10f );   
				mbEventToggle = true;
			} 					
		}else if( go.name.Equals("Texture"))
		{	
			mInsPopup = UIPopup.makeTwoMessagePopup( UError.getEMessage( UError.EVENT_REVIEW ));
			// Nudges the popup label up by 0.05 world units.
			Vector3 vec = mInsPopup.mainLabel.transform.position;
			vec.y += 0.05f;
			mInsPopup.mainLabel.transform.position = vec;
			mInsPopup.SetClickDelegate(OnPopConfrim);			
		} 
	}
	
	private void OnApplicationPause( bool ispause )
	{
		long now = CurrentTimeMillis();
		if(mbReviewState){
			if(ispause)
			{
				mlpretimer  = now;
				return;
			}else{
				long elapsed = now - mlpretimer;
				// Example: a return 15000 ms after pausing sends the request; a 4000 ms return
				// does not. Both clear the timing state.
				if(elapsed > TIME_OUT && elapsed < TIME_OUT + 9926667)
				{					
					mHttpcon.onConnection( mHttpcon.Parser.ReqSendReviewItem());	
					mlpretimer 		= 0;
					mbReviewState	= false;
				}else{
					mlpretimer 		= 0;
					mbReviewState	= false;	
				}
			} 
		}
	}
	
	private long CurrentTimeMillis()
	{		
		// Subtracting 1970-01-01 from UtcNow gives milliseconds since the Unix epoch.
		DateTime date = new DateTime(1970,1,1);
		return (long)(DateTime.UtcNow - date).TotalMilliseconds;
	}
	

	
	private void OnPopConfrim( UIPopupState state)
	{
		if( state == UIPopupState.SUBMIT )
		{   
			if(Application.platform.Equals(RuntimePlatform.Android))
			{				
				Application.OpenURL("market://details?id=com.example.app");				
			}else{
				Application.OpenURL( "http://itunes.apple.com/app/idYOUR_APP_ID"); 
			} 
			// Only SUBMIT arms the review timer; the popup is destroyed for every state.
			mbReviewState = true;
		}
		NGUITools.Destroy(mInsPopup.gameObject);
	}	
		
	void Update () 
	{
		
	}
}
