/*
 * Runs the slide-up bottom menu and opens pages from it. Start wires the toggle and entry
 * listeners and loads every page prefab. It then reads DataManager's pending page request to jump
 * straight to a page or to show the menu. Opening a page adds its prefab under this object's
 * parent and destroys the menu. OnBottomMenu enables three background colliders, and OnDestroy
 * disables them, so they are only live while the menu exists.
 */
using UnityEngine;

public class ButtomMenu : MonoBehaviour {

	public static string datePatt = "tt hh:mm";

	private bool isActive;
	private UISprite mTarget;
	public  UIEventListener[] mCheckListener;
		
	private Transform mPannelTrans;

	private GameObject mMessagePrefab;
	private GameObject mSettingPrefab;
	private GameObject mWallPaperPrefab;
	private GameObject mDiaryPrefab;
	private GameObject mFriendPrefab;
	private GameObject mMyFeedPrefab;
	private GameObject mSpeedMessagePrefab;
	private GameObject mStudioPrefab;
	private GameObject mNoticePrefab;
	private GameObject mChatPrefab;


	void Start () 
	{
		// Forces a 3:5 portrait resolution from the current width by integer division, e.g. width
		// 720 gives 720/3*5 = 1200.
		UnityEngine.Screen.SetResolution(UnityEngine.Screen.width,UnityEngine.Screen.width/3*5,true);
		if (mCheckListener != null)
		{
			foreach (UIEventListener check in mCheckListener)
			{
				// The toggle button gets press and click handlers; every other listener is a menu
				// entry that reacts through OnSelect.
				if (check.name.Equals("BtnUpDown") )
				{
					check.onPress  = OnPress;
					check.onClick  = OnClick;
				}
				else
				{
					check.onSelect = OnSelect;
				}
			}
		}

		mPannelTrans = transform.parent;
		
		mMessagePrefab = Resources.Load("prefab/RecevieMessageBox") as GameObject;
		mSettingPrefab = Resources.Load("prefab/Option") as GameObject;
		mWallPaperPrefab = Resources.Load("prefab/WallPaper") as GameObject;
		mDiaryPrefab = Resources.Load("prefab/Diary") as GameObject;
		mFriendPrefab = Resources.Load("prefab/Friend") as GameObject;
		mMyFeedPrefab = Resources.Load("prefab/MyFeedList") as GameObject;
		mSpeedMessagePrefab = Resources.Load("prefab/SpeedMessageGroup") as GameObject;
		mStudioPrefab = Resources.Load("prefab/Studio") as GameObject;
		mNoticePrefab = Resources.Load("prefab/Notice") as GameObject;
		mChatPrefab = Resources.Load("prefab/ChattingMenu") as GameObject;

		// mTarget is the second UISprite found under this object, the one whose sprite swaps
		// between the up and down arrow names.
		mTarget = GetComponentsInChildren<UISprite>()[1];
		

		// A pending FEED, MESSAGE or SPEED_MESSAGE request skips the menu: that page is added
		// under the parent and the menu removes itself at once, while any other value shows the
		// menu sliding up.
		if (DataManager.Instance.OnNextPageEvent == DataManager.NEXT_EVENT.FEED)
		{
			OnFeed();
			DestroyImmediate(gameObject);
		}
		else if ( DataManager.Instance.OnNextPageEvent == DataManager.NEXT_EVENT.MESSAGE )
		{
			OnMessage();
			DestroyImmediate(gameObject);
		}
		else if ( DataManager.Instance.OnNextPageEvent == DataManager.NEXT_EVENT.SPEED_MESSAGE ) 
		{
			onSpeedMessage();
			DestroyImmediate(gameObject);
		}
		else
		{
			OnBottomMenu();
		}

		// Runs even after DestroyImmediate, so the request is consumed once whichever branch ran.
		DataManager.Instance.OnNextPageEvent = DataManager.NEXT_EVENT.GENERAL;
	}
	
	void FixedUpdate () 
	{
		
	}

	private void onSpeedMessage()
	{
		NGUITools.AddChild(mPannelTrans.gameObject, mSpeedMessagePrefab);		
	}
	
	private void OnMessage()
	{
		NGUITools.AddChild(mPannelTrans.gameObject, mMessagePrefab);		
	}

	private void OnFeed()
	{
		NGUITools.AddChild(mPannelTrans.gameObject, mMyFeedPrefab);		
	}

	public void OnSelect(GameObject go,bool ischeck)
	{
		// Only the selecting transition acts, and each page opened here destroys the menu so its
		// OnDestroy turns the background colliders off.
		if (ischeck)
		{
			if (go.name.Equals("Diary"))
			{
				NGUITools.AddChild(mPannelTrans.gameObject, mDiaryPrefab);		
				DestroyImmediate(gameObject);
			}
			else if (go.name.Equals("Friend"))
			{
				NGUITools.AddChild(mPannelTrans.gameObject, mFriendPrefab);		
				DestroyImmediate(gameObject);
			}			
			else if (go.name.Equals("ReceveMsg"))
			{
				OnMessage();
				DestroyImmediate(gameObject);
			}
			else if (go.name.Equals("SystemOption"))
			{
				NGUITools.AddChild(mPannelTrans.gameObject, mSettingPrefab);		
				DestroyImmediate(gameObject);
			}
			else if (go.name.Equals("Studio"))
			{
				string famSN = PrefsManager.Instance.getFamSN ();

				// Without a family serial, or with "0", a popup shows and the menu stays open.
				if (string.IsNullOrEmpty(famSN) || famSN == "0")
				{
					UIPopup.makeOneMessagePopup(UError.NOT_JOIN_STUDIO );
					return;
				}
				
				NGUITools.AddChild(mPannelTrans.gameObject, mStudioPrefab);		
				DestroyImmediate(gameObject);
			}
			else if (go.name.Equals("Notice"))
			{
				NGUITools.AddChild(mPannelTrans.gameObject, mNoticePrefab);		
				DestroyImmediate(gameObject);
			}
			else if (go.name.Equals("Chat"))
			{
				NGUITools.AddChild(mPannelTrans.gameObject, mChatPrefab);		
				DestroyImmediate(gameObject);
			}
			else if (go.name.Equals("Garden"))
			{
				// Garden loads a new scene instead of adding a page, and any unmatched name opens
				// the wallpaper page while keeping the menu.
				Application.LoadLevel("FairyLoad");
			}
			else
			{
				NGUITools.AddChild(mPannelTrans.gameObject, mWallPaperPrefab);
			}			
		}	
	}

	
	public void OnBottomMenu ()
	{
	    isActive = true;
	    // The menu jumps to y = -492 and springs up to -282 with strength 10, then the background
	    // colliders are enabled.
	    transform.localPosition = new Vector3(0.0f,-492.0f,-10.0f);

		Vector3 destinationPos = new Vector3(0.0f,-282.0f,-10.0f);
		SpringPosition.Begin(gameObject,destinationPos , 10);

	    UISprite tg = GetComponentsInChildren<UISprite>()[1];
	    
		tg.spriteName = "arrow_Menu_down";
		tg.MakePixelPerfect();

		GameObject go;

		go = GameObject.Find ("Event");
		if ( go != null  )
		{
			go.GetComponent<BoxCollider>().enabled = true;
		}

		go = GameObject.Find ("btnUserInfo");
		if ( go != null  )
		{
			go.transform.GetChild(0).GetComponent<BoxCollider>().enabled = true;
		}

		go = GameObject.Find ("CharacterTexture");
		if ( go != null  )
		{
			go.GetComponent<CapsuleCollider>().enabled = true;
		}		
	}


	public void OffBottomMenu ()
	{
		isActive = false;
	    
		// Slides from the open position at -282 down to -530.
		transform.localPosition = new Vector3(0.0f,-282.0f,-10.0f);	

		Vector3 destinationPos = new Vector3(0.0f,-530.0f,-10.0f);
		SpringPosition.Begin(gameObject,destinationPos , 10);

	    UISprite tg = GetComponentsInChildren<UISprite>()[1];
	    
		tg.spriteName = "arrow_Menu_Up";
		tg.MakePixelPerfect();

	}


	void OnDestroy()
	{
		GameObject go;

		go = GameObject.Find ("Event");
		if ( go != null  )
		{
			go.GetComponent<BoxCollider>().enabled = false;
		}

		go = GameObject.Find ("btnUserInfo");
		if ( go != null  )
		{
			go.transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
		}

		go = GameObject.Find ("CharacterTexture");
		if ( go != null  )
		{
			go.GetComponent<CapsuleCollider>().enabled = false;
		}		
	}
	
	
	private void OnPress(GameObject go ,bool ispress)
	{
		// While the toggle is held the pressed variant of the current arrow shows; on release the
		// plain arrow returns at a fixed 18 by 13 scale instead of pixel-perfect size.
		if (isActive)
		{
			mTarget.spriteName = "arrow_Menu_down_Click";
			mTarget.MakePixelPerfect();
		}
		else
		{
			mTarget.spriteName = "arrow_Menu_Up_Click";
			mTarget.MakePixelPerfect();
		}
		
		if (!ispress)
		{	
			if (isActive)
			{
				mTarget.spriteName = "arrow_Menu_down";
				mTarget.transform.localScale = new Vector3(18.0f,13.0f);
			}
			else
			{
				mTarget.spriteName = "arrow_Menu_Up";
				mTarget.transform.localScale = new Vector3(18.0f,13.0f);
			}
		}
	}
	
	private void OnClick(GameObject go)
	{
		// Each click flips isActive and springs between the open position at -282 and the lowered
		// one at -492.
		isActive = !isActive;
		
		if (isActive)
		{
			Vector3 destinationPos = new Vector3(0.0f,-282.0f,-10.0f);
			SpringPosition.Begin(gameObject,destinationPos , 10);			
		}
		else
		{
			Vector3 destinationPos = new Vector3(0.0f,-492.0f,-10.0f);
			SpringPosition.Begin(gameObject,destinationPos , 10);			
		}

		if (isActive)
		{
			mTarget.spriteName = "arrow_Menu_down";
			mTarget.transform.localScale = new Vector3(18.0f,13.0f);

		}
		else
		{
			mTarget.spriteName = "arrow_Menu_Up";
			mTarget.transform.localScale = new Vector3(18.0f,13.0f);
		}

	}
}
