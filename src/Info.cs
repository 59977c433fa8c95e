/*
 * Profile popup for one user. The caller sets UserSN, UserNick and UserGender right after
 * AddChild; Start then hooks the buttons, subscribes to the "UPost" response, loads three prefabs,
 * requests the user info and shows or downloads the profile image. The response fills nickname,
 * level, star-rank sprite and experience bar. BtnMessage opens a message popup, BtnClose destroys
 * this one, and any other button opens FeedList with the same three values.
 */
using UnityEngine;
using System.Collections.Generic;

public class Info : MonoBehaviour {
	
	//static variable
	public static Dictionary< int, string > 	START_RANK;
	
	public 	UIEventListener[]		OnClickListener;
	private	WebAdvanced				mHttpcon;
	public UILabel					lbNick, lbLevel;
	public UISprite					spStarRank;
	public UILabel					lbExp;
	public UISlider					progressExpbar;
	private	GameObject				mSpeedMessage;
	private	GameObject				mFeedList;
	private string					mstrGender, mstrNickName, mstrSN;
	private GameObject				mPanel;
	public UITexture				mT2Character;
	public UISprite					mspNonCha;
	public UILabel					mlbError;
	private DownloadManager			mDownLoadmgr;
	/// <summary>
	/// Holds the prefab until OnCharacter replaces it with the spawned instance, which the
	/// callbacks destroy.
	/// </summary>
	private GameObject				mProgress;
	
	static Info()
	{
		Dictionary<int, string>		rank = new Dictionary<int, string>();
		rank.Add( 0 ,    "ClassName_00");
		rank.Add( 10 ,   "ClassName_01");
		rank.Add( 20 ,   "ClassName_02");
		rank.Add( 30 ,   "ClassName_03");
		rank.Add( 40 ,   "ClassName_04");
		rank.Add( 50 ,   "ClassName_05");
		rank.Add( 60 ,   "ClassName_06");
		rank.Add( 70 ,   "ClassName_07");
		rank.Add( 80 ,   "ClassName_08");
		rank.Add( 90 ,   "ClassName_09");
		rank.Add( 100 ,  "ClassName_10");
		rank.Add( 110 ,  "ClassName_11");
		rank.Add( 120 ,  "ClassName_12");
		rank.Add( 130 ,  "ClassName_13");
		rank.Add( 140 ,  "ClassName_14");
		rank.Add( 150 ,  "ClassName_15");	
		START_RANK	= rank;
	}
	
	public string UserSN
	{
		get
		{
			return mstrSN;
		}
		set
		{					
			mstrSN			= value;
		}
	}
	
	public string UserNick
	{
		get
		{
			return mstrNickName;				
		}
		set
		{
			mstrNickName 	= value;
		}
	}
	public string UserGender
	{
		get
		{
			return mstrGender;				
		}
		set
		{				
			mstrGender		= value;			
		}
	}
	
	
	void Start () 
	{
		foreach(UIEventListener ev in OnClickListener)
		{			
			ev.onClick 			= OnClick;	
			ev.onPress			= OnPress;				
		}	
				
		mHttpcon			= GetComponent("UPost") as WebAdvanced;
		mHttpcon.OnResponse += new WebAdvanced.OnResponseListener(OnResponse);
		mPanel				= GameObject.Find("Panel");
		mSpeedMessage		= Resources.Load("prefab/FriendSpeedMessage" ) as GameObject;				
		mFeedList		    = Resources.Load("prefab/FeedList" ) as GameObject;	
		mProgress			= Resources.Load("prefab/ProgressPhoto") as GameObject;		
		
		// The placeholder follows the locally stored gender from PrefsManager.
		if( PrefsManager.Instance.getUserGender().Equals("1") )
		{
			mspNonCha.spriteName = "Nocharacter_W";
		}
		OnInformation();		
		OnCharacter();
	}
	
	private void OnCharacter()
	{
		mDownLoadmgr = DownloadManager.instance;
		// Image path is PROFILE_IMAGE, then PARAM_NUMBER plus the numeric UserSN, then ".png".
		long imageNumber = DownloadManager.PARAM_NUMBER + System.Convert.ToInt32(UserSN);		
		string path = DownloadManager.PROFILE_IMAGE + imageNumber + ".png";

		if( mDownLoadmgr.ContatinTexture(path))
		{
			Texture2D texture = mDownLoadmgr.getTexture(path);
			if( texture != null )
				OnCharacterVIsible(texture);
			else
				OnError("not texture");		
		}else{
			mDownLoadmgr.OnError += new DownloadManager.DownloadErrorDelegate(OnError);
			mDownLoadmgr.OnFinish += new DownloadManager.DownloadFinishDelegate(OnAllFinish);
			mDownLoadmgr.Push(new DownloadManager.Request( path, new DownloadManager.DownloadDelegate(OnFinishCharcter)) );
			mDownLoadmgr.Excute();
			mProgress = NGUITools.AddChild(mPanel, mProgress);
		}
	}
	
	private void OnFinishCharcter(WWW www)
	{
		if(string.IsNullOrEmpty(www.error))
		{			
			mDownLoadmgr.addCacheTaxture(www.url, www.texture);
			OnCharacterVIsible(www.texture);
            GameObject.Destroy(mProgress);
		}else{
			OnError(www.error);	
		}
	}
	
	private void OnError(string error)
	{	
		if (mlbError) 
		{
			mlbError.enabled = true;
			string strMsg = mlbError.text;
			// The Contains check stops the nickname being prefixed twice if OnError runs again.
			if(!strMsg.Contains(mstrNickName))
			{
				strMsg = "[FFFF00]" + mstrNickName + "[-]" + mlbError.text;
			}
			
			mlbError.text = strMsg;
		}
        GameObject.Destroy(mProgress);
	}
	
	private void OnAllFinish()
	{		
			
	}
	
	void OnDestroy(){
		
	}

	private void OnCharacterVIsible( Texture2D texture)
	{
		mT2Character.enabled = true;		
		mT2Character.material.mainTexture = texture;
		mspNonCha.enabled = false;
	}
	
	public void OnInformation()
	{		
		mHttpcon.onConnection( mHttpcon.Parser.ReqUserInfo(UserSN) );
	}
	
	private void OnClick(GameObject go)
	{
		if( go.name.Equals("BtnMessage"))
		{
			FriendSpeedMessage item  = NGUITools.AddChild(mPanel, mSpeedMessage).GetComponent<FriendSpeedMessage>();
			item.UserSN		= UserSN;
			item.MessageNick = UserNick;
		}else if( go.name.Equals("BtnClose")){
			DestroyImmediate(this.gameObject);		
		}else{
			FeedList feed	= NGUITools.AddChild(mPanel, mFeedList).GetComponent<FeedList>();
			feed.UserSN		= UserSN;
			feed.UserGender = UserGender;
			feed.UserNick	= UserNick;
		}
	}
	
	private void OnPress(GameObject go, bool presed)
	{
		if( presed )
		{
			// Each listened button needs a "PressBar" child with a UISprite, shown while pressed.
			go.transform.FindChild("PressBar").GetComponent<UISprite>().enabled = true;		
		}else{
			go.transform.FindChild("PressBar").GetComponent<UISprite>().enabled = false;		
		}
	}
	
	void Update ()
	{
		// Escape closes only when no message, feed or PopupM1 clone is open.
		if(Input.GetKeyUp(KeyCode.Escape) && GameObject.Find("FriendSpeedMessage(Clone)") == null && GameObject.Find("FeedList(Clone)") == null && GameObject.Find("PopupM1(Clone)") == null)
		{	
			mHttpcon.OnResponse -=new WebAdvanced.OnResponseListener(OnResponse);
			if(ProgressManager.Instance.isProgress())
			{
				ProgressManager.Instance.StopAllprogress();
			}
			GameObject.DestroyImmediate(this.gameObject);
		}
	}
	
	private void OnResponse(UnityEngine.WWW www, int errortype)
	{
		if( errortype == UError.NOT_ERROR)
		{
			Dictionary<object, object> XmlDic = mHttpcon.Parser.PassingOneNodeXmlReading( www.text );
			List<Dictionary<string, string>> list = mHttpcon.Parser.PassingChildListNodeXmlReading( XmlDic["UserInfo"] );
				
			foreach( Dictionary<string, string> dic in list)
			{
				string strLevel = dic["Level"];
				string strExp	= dic["Exp"];
					
				lbNick.text    = dic["Nick"];
				lbLevel.text 	= "LV." + strLevel;	
				// Example: StarRank "30" selects "ClassName_03".
				spStarRank.spriteName	= START_RANK[int.Parse(dic["StarRank"])];			
				// The value is a percentage: 42.6 sets the slider to 0.426 and the label to "43%".
				float fPoint =	DataManager.Instance.getExpLevelData( strLevel, strExp); //사용자 level 데이터를 가져온다.
				progressExpbar.sliderValue = fPoint/100f;							
				lbExp.text	 = Mathf.RoundToInt( fPoint ) + "%";
				               
			}					
		}else{			
			UIPopup.makeOneMessagePopup( errortype);
		}
		
		www.Dispose();
		www = null;
		ProgressManager.Instance.StopAllprogress();
	}
}
