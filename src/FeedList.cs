/*
 * Popup listing another user's activity feed. Start loads the item prefab, subscribes to the
 * "UPost" response and requests the feed for UserSN, so the caller must set UserSN right after
 * AddChild, before Start runs. OnResponse turns each XML "Feed" node into a sentence from a
 * template looked up by code and adds it to the grid. The close button or Escape unsubscribes,
 * stops progress indicators and destroys the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FeedList : MonoBehaviour {
	
	private WebAdvanced		mHttpcon;
	private GameObject		mFeedItem;
	public UIEventListener	mOnClickListener;
	public UILabel 			mlbNotFeed, mlbError;
	public UIGrid			mGrid;
	private string 			mstrSN, mstrGender, mstrNickName;
	public UILabel			mlbNickName;
	public UISprite			mspGender;
	
	public string UserSN
	{
		get
		{
			return mstrSN;
		}
		set
		{
			mstrSN = value;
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
			// Writes the label directly, so mlbNickName must already be assigned.
			mlbNickName.text = value;
			mstrNickName = value;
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
			// Only "0" switches to the male icon at 14x20; other values keep the prefab's sprite.
			if( value.Equals("0"))
			{
				mspGender.spriteName = "Icon_Gender_M";
				mspGender.transform.localScale = new Vector3(14f, 20f, 0f);
			}
			mstrGender = value;
		}
	}
	
	void Start () 
	{
		mFeedItem	= Resources.Load("prefab/FeedItem") as GameObject;
		mHttpcon	= GetComponent("UPost") as WebAdvanced;
		mHttpcon.OnResponse +=new WebAdvanced.OnResponseListener(OnResponse);
		mHttpcon.onConnection( mHttpcon.Parser.ReqFeedList( UserSN ) );
		mOnClickListener.onClick = OnClick;
	}
	
	private void OnClick(GameObject go)
	{
		// Unsubscribing first keeps a late response away from the destroyed object.
		mHttpcon.OnResponse -=new WebAdvanced.OnResponseListener(OnResponse);
		if(ProgressManager.Instance.isProgress())
		{
			ProgressManager.Instance.StopAllprogress();
		}
		GameObject.DestroyImmediate(this.gameObject);
	}
	
	void Update ()
	{
		// Escape is ignored while a PopupM1 clone exists.
		if(Input.GetKeyUp(KeyCode.Escape) && GameObject.Find("PopupM1(Clone)") == null)
		{	
			mHttpcon.OnResponse -=new WebAdvanced.OnResponseListener(OnResponse);
			if(ProgressManager.Instance.isProgress())
			{
				ProgressManager.Instance.StopAllprogress();
			}
			GameObject.DestroyImmediate(this.gameObject);
		}
	}
	
	private void OnResponse(WWW www, int errortype)
	{
		if( errortype == UError.NOT_ERROR)
		{
			UDebug.Log( www.text);
			Dictionary<object, object> XmlDic = mHttpcon.Parser.PassingOneNodeXmlReading( www.text );
			List<Dictionary<string, string>> list = mHttpcon.Parser.PassingChildListNodeXmlReading( XmlDic["Feed"]);
			if( list != null)
			{
				foreach( Dictionary<string, string> dic in list)
				{
					FeedItem item  = NGUITools.AddChild(mGrid.gameObject, mFeedItem).GetComponent<FeedItem>();
					
					// The template for this code gives oCount placeholders, and o1..oN say which
					// of A1..A3 fills each.
					Dictionary<string, string> DicFeed = DataManager.Instance.getFeedListContent( dic["Code"]);
					int count= Convert.ToInt32( DicFeed["oCount"]);//_list 크기
					int[] argIndexes		= new int[count];
					// Index 0 is empty, so o values 1 to 3 map straight onto A1 to A3.
					string[] args	= new string[]{string.Empty,dic["A1"],dic["A2"],dic["A3"]};
					string[] putArgs	= new string[count];
					string content		= DicFeed["FreindContent"];
				
					// Each pass swaps the first remaining "%s" for "{i}"; "%s sent %s" with count
					// 2 becomes "{0} sent {1}".
					for( int i = 0 ; i < count ; i++ )
					{
						string key	= "o" +( i + 1 );
						argIndexes[i]		= Convert.ToInt32(DicFeed[key]);
						putArgs[i]	= args[argIndexes[i]];
						
						string target		= "%s";
					 	int	insert			= content.IndexOf(target);
					 	content					= content.Insert(insert, "{" + i + "}");
					 	insert				= content.IndexOf(target);
						content					= content.Remove(insert,target.Length);
						
					}		
					// With o1=2, o2=1, A1="X" and A2="Y", "{0} sent {1}" becomes "Y sent X".
					if( count == 1)
					{					
						content				= string.Format( content, args[argIndexes[0]]);	
					}else if( count == 2)
					{						
						content				= string.Format( content, args[argIndexes[0]], args[argIndexes[1]]);	
					}else if( count == 3) 
					{
						content				= string.Format( content, args[argIndexes[0]], args[argIndexes[1]], args[argIndexes[2]]);	
					}
					item.Text		= content;
					// Dashes become slashes and the space a line break, putting date and time on
					// two lines.
					string date		= dic["Date"].Replace("-", "/").Replace(" ", "\n");
					item.Date		= date;
				}
			}else
			{
				// An empty feed prefixes the nickname in NGUI yellow markup to the label's
				// existing text.
				mlbNotFeed.text = "[FFFF00]" + UserNick + "[-]" + mlbNotFeed.text;
				mlbNotFeed.enabled = true;
			}
			mGrid.Reposition();
		}else{			
			UIPopup.makeOneMessagePopup( errortype );
		}
		www.Dispose();
		www = null;
		ProgressManager.Instance.StopAllprogress();
	}	
}
