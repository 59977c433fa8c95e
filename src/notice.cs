/*
 * Holds the notice screen and its helpers. notice lays out the screen from cached XML, filling
 * labels and a grid of scAlramItem rows, and keeps a clock label current; on a button click it
 * springs the bottom bars off screen before loading the message scene, with a next-page event
 * stored in DataManager. TimerSwitch slides itself left or right when clicked, then either loads
 * the message scene or shows the finger eraser, and tracks a countdown from a Timer. scAlramItem
 * copies its public fields into its labels when it starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpeedMessageNextBar : MonoBehaviour {
	
	// Use this for initialization
	void Start () 
	{		
	}
	
	// Update is called once per frame
	void Update () {
	
	}		
}

public class TimerSwitch : MonoBehaviour
{
	public UIEventListener mClickEvent;
	
	public UIEventListener mOffsetButtonOutedEvent;

	public GameObject mFingerEraser;
	
	float mRemainingTime;
	
	/// <summary>
	/// Countdown length in milliseconds: 30 * 1000 = 30000, compared against the timer's elapsed
	/// milliseconds.
	/// </summary>
	static float TIME_OUT = 30 * 1000F;

	Timer mTimer;
	
	void Start()
	{		
		mClickEvent.onClick = OnClick;
		mOffsetButtonOutedEvent.onClick = OnClick;
		
		StartTimer();
	}
	
	void OnClick(GameObject go)
	{
		transform.FindChild("Scene_System").gameObject.SetActive(false);
		
		if(go.name == "time1")
		{
			TweenPosition t = TweenPosition.Begin(gameObject, 0.1F, new Vector2(-600,transform.localPosition.y));
			
			// Setting a component's name renames its game object; onFinished reads this name back
			// to tell which direction was taken.
			t.name = "positionleft";
			
			t.onFinished += new UITweener.OnFinished(onFinished);	
		}else
		{
			TweenPosition t = TweenPosition.Begin(gameObject, 0.1F, new Vector2(600,transform.localPosition.y));
			
			t.name = "position";
			
			t.onFinished += new UITweener.OnFinished(onFinished);	
		}
	}
	
	void onFinished(UITweener tweer)
	{								
		if(tweer.name.Equals("position"))
		{
			Application.LoadLevel("message");		
		}
		else
		{
			mFingerEraser.SetActive(true);
			mFingerEraser.transform.parent.gameObject.SetActive(true);
		}
		
		tweer.enabled = false;
	}
	
	/// <summary>
	/// Formats seconds as hours, minutes, seconds and milliseconds with at least two digits each,
	/// so 75.5 gives 00:01:15:500.
	/// </summary>
	string FormatTime(float fTime)
	{
		TimeSpan t = TimeSpan.FromSeconds(fTime);
          
		string answer = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}",t.Hours, t.Minutes, t.Seconds, t.Milliseconds);
		          
		return answer;           
	}
	
	public void StartTimer()
	{
		mTimer = new Timer ("str");
	}
	
	void Update()
	{
		if(mTimer.IsRunning)
		{
			// After 12000 ms elapsed, 18000 ms remain; the value only counts down while the timer
			// runs.
			mRemainingTime =  TIME_OUT - mTimer.ElapsedMilliseconds;					
			
			if(mRemainingTime > 0)
			{
			}
		}
		
	}
	
}

public class notice : MonoBehaviour {
	
	public WebAdvanced mHttpcon;

	public UIEventListener[] mOnClickListener;
	
	public UILabel mlbNick;
	
	public UILabel mlbTimer;
	
	public UILabel mlbFeedCount;
	
	public UILabel mlbMsgCount;
	
	public UIGrid mGrid;
	
	public UISprite mspClickBackGround;
	
	public GameObject mFingerEraser;

	int mnFeedCount;

	int mnMsgCount;
	
	GameObject mProgress;

	public UITexture mNoticePost;
	
	public static string datePatt = "tt hh:mm";

	
	
	DownloadManager mDownLoadmgr;

	GameObject mAlramItem;
	
	// Use this for initialization
	void Start ()
	{
		// Integer division sets a 3:5 width-to-height full-screen resolution: a width of 720 gives
		// 720/3*5 = 1200.
		Screen.SetResolution(Screen.width, Screen.width/3 *5, true);
		
		mHttpcon = GetComponent("UPost") as WebAdvanced;
		
		foreach(UIEventListener listener in mOnClickListener)
		{
			listener.onClick = OnClick;	    
		}
		
		onUpdateTime();

		initItem();
		
		SpringPosition s = GameObject.Find("Bottom1").GetComponent<SpringPosition>();
		SpringPosition.Begin(s.gameObject, s.target , s.strength ); 
	}
	
	void OnFinishCharcter(WWW www)
	{		
		// Only downloads without an error are cached.
		if (string.IsNullOrEmpty(www.error))
		{			
			mDownLoadmgr.addCacheTaxture(www.url, www.texture);
		}
	}

	
	void OnFinishDownload(WWW www)
	{				
		if(www.texture != null && mNoticePost != null)
		{
			mNoticePost.material.mainTexture = www.texture;
			mNoticePost.material.mainTexture.filterMode = FilterMode.Bilinear;
			mDownLoadmgr.addCacheTaxture(www.url, www.texture);
			// The progress object is removed once the texture is applied; OnError removes it on
			// failure.
			Destroy(mProgress);	
		}
	}
	
	void OnError(string error)
	{		
		Destroy(mProgress);
	}
	
	void OnAllFinish()
	{
	}

	void OnLevelWasLoaded(int level)
	{
	
	}
	
#region Code_Update
	
	// Update is called once per frame
	void Update () {
	
	}
	
	float mtimer = 0;
	void FixedUpdate()
	{
		
		mtimer++;
		
		// Counts fixed steps, refreshing the clock on the 1001st step and restarting the count.
		if(mtimer > 1000)
		{
			onUpdateTime();
			mtimer = 0;
		}
	}
	
	void onUpdateTime()
	{
		string time = System.DateTime.Now.ToString(datePatt);
		
		// The pattern gives text such as "PM 03:58", whose AM or PM marker is then swapped for the
		// localized before-noon or after-noon message.
		mlbTimer.text = time.Replace("PM", UError.getEMessage(UError.AFTER_NOON)).Replace("AM", UError.getEMessage(UError.BEFORE_NOON));
	}

#endregion	
	
	void OnClick(GameObject go)
	{					
		String finishMethod = string.Empty;
		// Every branch finishes on OnNextPage; the buttons differ only in the next-page event
		// stored for the message scene, and any unlisted button chooses speed messages.
		if(go.name.Equals("BtnClose"))
		{
			finishMethod = "OnNextPage";
			
		}else if(go.name.Equals("BtnMessage"))
		{						
			finishMethod = "OnNextPage";
			DataManager.Instance.OnNextPageEvent = DataManager.NEXT_EVENT.MESSAGE;
				
		}else if(go.name.Equals("BtnFeed"))
		{			
			finishMethod = "OnNextPage";
			DataManager.Instance.OnNextPageEvent = DataManager.NEXT_EVENT.FEED;
		}else
		{
			finishMethod = "OnNextPage";
			DataManager.Instance.OnNextPageEvent = DataManager.NEXT_EVENT.SPEED_MESSAGE;
		}
		
		
		DestroyImmediate(GameObject.Find("TopBar")); 
		Transform effecttarget = GameObject.Find("Bottoms").transform;
		
		int childs = effecttarget.childCount;
		
		// Each bottom child springs to y -800 with a strength falling by one per index; with four
		// children the strengths are 10, 9, 8, 7 and child 2 calls finishMethod, while with fewer
		// than two children no child does.
		for(int i =0 ; i < childs; i++){
			Vector3 v = new Vector3(0,-800,0);
			
			SpringPosition spp = SpringPosition.Begin(effecttarget.GetChild(i).gameObject, v , 10- i);

			if(i == (childs -2))
			{
				spp.eventReceiver  = gameObject;
				spp.callWhenFinished = finishMethod;
			}
				
		}
	}
	
	void OnNextPage()
	{
		Application.LoadLevel("message");
	}
	
	void OnMiniGame(){	
		DataManager.Instance.OnNextPageEvent = DataManager.NEXT_EVENT.GENERAL;
		
		GameObject obj = Resources.Load("prefab/Timer") as GameObject;		
		
		// The spawned TimerSwitch receives this screen's finger eraser so its left slide can
		// reveal it.
		NGUITools.AddChild(gameObject, obj).GetComponent<TimerSwitch>().mFingerEraser = mFingerEraser;
	}
	
	void OnClick()
	{
	}	
	
	void OnPress(GameObject go, bool ispress)
	{
		if(ispress)
		{
			mspClickBackGround.spriteName = "Alarm_Quick_Click";
		}else
		{
			mspClickBackGround.spriteName = "Alarm_Quick_Normal";
		}
	}
	
	
	void initItem()
	{
		string xml = DataManager.Instance.getCashData().ToString();
		if(xml == null)
			return;
		
		Dictionary<object, object> rootnode = mHttpcon.Parser.PassingOneNodeXmlReading(xml);
		
		List<Dictionary<string, string>> list = mHttpcon.Parser.PassingChildListNodeXmlReading(rootnode["SpeedMsg"]);
		
		mlbNick.text = rootnode["Nick"].ToString();
		mnFeedCount = Convert.ToInt32(rootnode["FeedCount"]);
		
		mnMsgCount = Convert.ToInt32(rootnode["NoteCount"]);
		
		mlbFeedCount.text = mnFeedCount.ToString();
		mlbMsgCount.text = mnMsgCount.ToString();
		
		int index = 0;
		
		if(list != null){
			foreach (Dictionary<string, string> child in list)
			{
					mAlramItem = Resources.Load("prefab/AlramItem") as GameObject;
					
					scAlramItem item = NGUITools.AddChild(mGrid.gameObject, mAlramItem).GetComponent<scAlramItem>();

					// Row names get a two-digit index suffix, so row 3 ends in "03" and row 12 in
					// "12".
					item.name += (index < 10) ? ("0" + index) : index.ToString();
					
					item.Message = child["Msg"];
					
					item.MessageId = child["MsgID"];
					
					// The nickname is put before whatever text the prefab's nick label already
					// holds.
					item.NickName = child["Nick"] + item.mlbNick.text;
					
					//2014-07-14 15:58:55
					string updateDate = child["UpdateDate"];
					// A timestamp of the form yyyy-MM-dd HH:mm:ss becomes yy/MM/dd HH:mm: dashes
					// turn into slashes, and the first two year digits and the trailing seconds
					// are dropped.
					updateDate = updateDate.Replace("-", "/");
					updateDate = updateDate.Replace("-", "/").Remove(0, 2);
					updateDate = updateDate.Remove(updateDate.Length - 3);
					item.UpdateDate = updateDate;
					
					item.index = index;
					
					item.EventListener.onClick = OnClick;
					
					item.EventListener.onPress = OnPress;
					
					index++;
						
			}
			
			mGrid.Reposition();
		}else
		{
				mAlramItem = Resources.Load("prefab/AlramItem") as GameObject;
					
			scAlramItem item = NGUITools.AddChild(mGrid.gameObject, mAlramItem).GetComponent<scAlramItem>();
			
			// With no list, a single placeholder row shows the no-message text, and the grid is
			// moved to a fixed position.
			item.name ="NotMessage";
						
			item.Message = UError.getEMessage(UError.SPEED_MESSAGE_NO_MESSAGE);
			
			mGrid.transform.localPosition = new Vector3(7.683186F, 3.051758F, 0);
		}
	}
	
	public void ThreadFunction()
    {
       
    }
	
	public void OnFinished()
    {
        
    }
}


public class scAlramItem : MonoBehaviour{
	
	public UILabel mlbNick;
	
	public UILabel mlbUdate;
	
	public UILabel mlbMessage;
	
	public UISprite mspDate;
	
	public string MessageId;
	
	public string NickName;
	
	public string UpdateDate;
	
	public string Message;
	
	public int index;
	
	UIEventListener mListener;
	
	public UIEventListener EventListener
	{
		
		get 
		{ 
			// Looks up the UIEventListener once and caches it.
			if(mListener == null)
			{
				mListener = GetComponent<UIEventListener>();		
			}
			
			return mListener;
		}
		
		set { mListener = value; }
	}
	
	void Start()
	{
		if(mlbNick)
		{
			mlbNick.text = NickName;
		}
		
		if(mlbUdate)
		{
			// An empty date hides the date sprite instead of filling the label.
			if(string.IsNullOrEmpty(UpdateDate))
			{
				mspDate.enabled = false;
			}else
			{
				mlbUdate.text = UpdateDate;
			}
			
		}
		
		if(mlbMessage)mlbMessage.text = Message;
	}
	
	void Update()
	{
		
	}
}
