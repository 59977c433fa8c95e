/*
 * Drives the options screen: the buttons wired in Start all route to OnClick, which either opens
 * another screen prefab under the same parent and destroys this one, or changes settings stored
 * through PrefsManager. The WebAdvanced component on the object sends the initial user-info
 * request and the alarm toggle request, and OnResponse handles their replies. The alarm label is
 * rebuilt from the stored alarm value after each change. Escape returns to the bottom menu unless
 * an alarm panel or message popup is open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Option : MonoBehaviour 
{	
	public UILabel lbmessageAlrimtext;
	
	public UIEventListener[] OnClickListener;
	
	/// <summary>
	/// Fetched in Start from the component named UPost; Start subscribes OnResponse to it, and
	/// Update unsubscribes before destroying this object.
	/// </summary>
	WebAdvanced mHttpcon;
	
	GameObject AlramOption;

	GameObject OptionRank;
	
	GameObject OptionMessage;
	
	GameObject mBottomMenu;
	
	GameObject mWallPaperPrefab;
	
	/// <summary>
	/// Held so OnPopOnConfirm can destroy the confirm popup, whichever button closed it.
	/// </summary>
	UIPopup TempPopup;
	
	void Start () 
	{		
		foreach(UIEventListener d in OnClickListener)
		{
			d.onClick = OnClick;	    
		}
		
		mHttpcon = GetComponent("UPost") as WebAdvanced;
		
		mHttpcon.OnResponse+=(OnResponse);
		
		mHttpcon.onConnection(mHttpcon.Parser.ReqUserInfo(PrefsManager.Instance.getUserSN()));
			
		AlramOption = Resources.Load("prefab/OptionAlram") as GameObject;
		
		mWallPaperPrefab = Resources.Load("prefab/WallPaper") as GameObject;
		OptionRank = Resources.Load("prefab/OptionRank") as GameObject;
		OptionMessage = Resources.Load("prefab/OptionSpeedMsg") as GameObject;
		mBottomMenu = Resources.Load("prefab/BottmMenu") as GameObject;
		
		setAlramText();
	}

	void OnDestroy()
	{
		
	}
	
	void setAlramText()
	{
		// The stored alarm value indexes OPTION_ALRAM_TEXT directly, so it has to stay within that
		// array; for a stored 1 the label reads the alarm message followed by entry 1 in
		// parentheses.
		lbmessageAlrimtext.text = UError.getEMessage(UError.ALRAM_OPTION) + " (" + UError.OPTION_ALRAM_TEXT[PrefsManager.Instance.getAlram()] + ")";
	}
	
	void OnAlramSelected(GameObject go)
	{					
		setAlramText();
	}

	

	void OnPopOnConfirm(UIPopupState state){
		
		if(UIPopupState.SUBMIT == state)
		{			
			// On SUBMIT the auto-login flag, login info and session cookie are cleared and scene 0
			// is loaded; any other state only closes the popup.
			PrefsManager.Instance.clearAutoLogin();
			Application.LoadLevel(0);			
			PrefsManager.Instance.clearUserLoginInfo();
			PrefsManager.Instance.clearSessionCookie();	
					
		}
		
		Destroy(TempPopup.gameObject);
	}
	
	void OnClick(GameObject go)
	{
		if(go.name.Equals("BtnAutoLogin"))
		{
			// Without a stored user ID there is no auto-login to disable, so only a toast is
			// shown.
			if(string.IsNullOrEmpty(PrefsManager.Instance.getUserID()))
			{
				Toast t = new Toast();
				t.init();
				t.MakeToast02(transform.parent.gameObject, UError.getEMessage(UError.ALRAM_OPTION_NOT_AUTO_LOGIN), null);
				return;
			}				
			
			TempPopup = UIPopup.makeTwoMessagePopup(UError.getEMessage(UError.ALRAM_OPTION_DISABLE_AUTO_LOGIN));
			TempPopup.SetClickDelegate(OnPopOnConfirm);
		}else if(go.name.Equals("BtnConfirm"))
		{
			ButtomMenu p = NGUITools.AddChild(transform.parent.gameObject, mBottomMenu).GetComponent<ButtomMenu>();
			DestroyImmediate(gameObject);
		}else if(go.name.Equals("BtnMsgNotifi"))
		{			
			int state = PrefsManager.Instance.getAlram();
			// Toggles between 0 and 1; any stored value other than 0 becomes 0.
			if(state == 0)
			{
				PrefsManager.Instance.setAlram( 1);
			}else
			{
				PrefsManager.Instance.setAlram ( 0);
			}
			
			setAlramText();
			
			Dictionary<string, string> param = mHttpcon.Parser.ReqSetAlram(PrefsManager.Instance.getAlram());
			
			mHttpcon.onConnection(param);
			
		}else if(go.name.Equals("BtnOptions"))
		{
		}else if(go.name.Equals("BtnRank"))
		{
			NGUITools.AddChild(transform.parent.gameObject, OptionRank);
			
			DestroyImmediate(gameObject);
			
		}else if(go.name.Equals("BtnWallpaper"))
		{
			NGUITools.AddChild(transform.parent.gameObject , mWallPaperPrefab);
			NGUITools.Destroy(gameObject);
		}
		else
		{
			NGUITools.AddChild(transform.parent.gameObject, OptionMessage);
			
			DestroyImmediate(gameObject);
		}
	}
	
	void onSubmit(UIPopupState go)
	{
		PrefsManager.Instance.clearAutoLogin();
	}

	
	void OnResponse(WWW www, int errortype)
	{
		if(errortype == UError.NOT_ERROR)
		{
			// Only the set-alarm reply is inspected, and a Result of "0" shows a toast with the
			// new alarm text; other successful replies, such as the user-info one, go straight to
			// the cleanup below.
			if(www.url.Contains("WMobileSetAlram.aspx"))
			{
				Dictionary<object, object> rootnode = mHttpcon.Parser.PassingOneNodeXmlReading(www.text);
				
				if(rootnode["Result"].Equals("0"))
				{
						Toast t = new Toast();
					t.init();
					t.MakeToast02(transform.parent.gameObject, "[FFF600]" + UError.OPTION_ALRAM_TEXT[PrefsManager.Instance.getAlram()] + "[-]\n" + UError.getEMessage(UError.OPTION_SET_COMPLETE), null);
				}
			}
		}else
		UIPopup.makeOneMessagePopup(errortype);
		
		
		www.Dispose();
		www = null;
		ProgressManager.Instance.StopAllprogress();
	}
		
	void Update () 
	{		
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			GameObject obj = GameObject.Find("OptionAlram(Clone)");
			
			// An open alarm panel or message popup takes the Escape press, so this screen stays.
			if(obj != null)
			{
				return;
			}				
				
			obj = GameObject.Find("PopupM1(Clone)");
			
			if(obj != null)
			{
				return;
			}
			
			ButtomMenu p = NGUITools.AddChild(transform.parent.gameObject, mBottomMenu).GetComponent<ButtomMenu>();
			p.OnBottomMenu();
			
			
			if(ProgressManager.Instance.isProgress())
			{
				ProgressManager.Instance.StopAllprogress();
			}
			
			mHttpcon.OnResponse -= new WebAdvanced.OnResponseListener(OnResponse);
			
			DestroyImmediate(gameObject);
			
		}
	}	
}
