using System;
using System.Collections.Generic;
using UnityEngine;

public class LOGIN_OnClick : MonoBehaviour
{
	public UICheckbox mAutoLoginbox;

	public UIInput mUserid;

	public UIInput mUserPw;

	public UIEventListener[] eventlistener;

	private WebAdvanced mHttpcon;

	public UIImageButton mBtnLogin;

	public UIPopupList mPublisher;

	private string mstrAPNs = string.Empty;

	private PrefsManager mPrefManager;

	private bool isAutoLgoin;

	private bool isAPNs;

	private void Awake()
	{
		this.mPrefManager = PrefsManager.Instance;
	}

	private void Start()
	{
		Screen.SetResolution(Screen.width, (Screen.width / 3) * 5, true);
		this.mHttpcon = (base.GetComponent("UPost") as WebAdvanced);
		this.mHttpcon.OnResponse += new WebAdvanced.OnResponseListener(this.OnResponse);
		string userID = this.mPrefManager.getUserID();
		string userPass = this.mPrefManager.getUserPass();
		string publisher = this.mPrefManager.getPublisher();
		if (publisher == "1")
		{
			this.mPublisher.selection = "다음";
		}
		if (!string.IsNullOrEmpty(userID) && !string.IsNullOrEmpty(userPass))
		{
			this.mUserid.text = userID;
			this.isAutoLgoin = true;
			this.OnLogin();
		}
		else
		{
			this.doVersionCheck();
		}
		UIEventListener[] array = this.eventlistener;
		for (int i = 0; i < array.Length; i++)
		{
			UIEventListener uIEventListener = array[i];
			uIEventListener.onClick += new UIEventListener.VoidDelegate(this.OnClick);
		}
	}

	private void OnClick(GameObject go)
	{
		UDebug.Log(go.name);
		if (go.name.Equals("213"))
		{
			AgentClient._Host = AgentClient.HOST_INTNAL_213;
			AgentClient._Port = AgentClient.PORT_INTNAL_213;
			Parser.WEB_URL = Parser.WEB_URL_INTERNAL_213;
			DownloadManager.WEB_URL = DownloadManager.WEB_URL_INTERNAL;
		}
		else if (go.name.Equals("4"))
		{
			AgentClient._Host = AgentClient.HOST_INTNAL_4;
			AgentClient._Port = AgentClient.PORT_INTNAL_4;
			Parser.WEB_URL = Parser.WEB_URL_INTERNAL_4;
			DownloadManager.WEB_URL = DownloadManager.WEB_URL_INTERNAL;
		}
		else if (go.name.Equals("IDC"))
		{
			AgentClient._Host = AgentClient.HOST_IDC;
			AgentClient._Port = AgentClient.PORT_IDC;
			Parser.WEB_URL = Parser.WEB_URL_IDC;
			DownloadManager.WEB_URL = DownloadManager.WEB_URL_IDC;
		}
		this.OnLogin();
	}

	private void doVersionCheck()
	{
		string runOS = this.mPrefManager.getRunOS();
		Dictionary<string, string> content = this.mHttpcon.Parser.ReqVersionCheck(runOS);
		this.mHttpcon.onConnection(content);
	}

	private void Update()
	{
	}

	private bool VersionCheck(string ver, int resversion)
	{
		string text = ver;
		text = text.Replace(".", string.Empty);
		string text2 = string.Empty;
		if (this.mPrefManager.getRunOS().Equals("0"))
		{
			text2 = UContext.ANDROID_VERSION;
		}
		else
		{
			text2 = UContext.IOS_VERSION;
		}
		text2 = text2.Replace(".", string.Empty);
		if (int.Parse(text2) < int.Parse(text))
		{
			UIPopup uIPopup = UIPopup.makeOneMessagePopup(UError.APP_UPDATE);
			uIPopup.SetClickDelegate(new ClickDelegate(this.OnUpdatePopUp));
			return true;
		}
		UDebug.Log(string.Concat(new object[]
		{
			"Res WebVer : ",
			resversion,
			", CurVer : ",
			this.mPrefManager.getResVersion()
		}));
		if (this.mPrefManager.getResVersion() < resversion)
		{
			this.mPrefManager.setResVersion(resversion);
			this.mPrefManager.setUpdate(true);
		}
		return false;
	}

	public void OnResponse(WWW www, int errortype)
	{
		if (errortype == 0)
		{
			string text = www.text;
			if (www.url.Contains("WMobileAppVersion.aspx"))
			{
				Dictionary<object, object> dictionary = this.mHttpcon.Parser.PassingOneNodeXmlReading(text);
				string ver = dictionary["Version"].ToString();
				int resversion = Convert.ToInt32(dictionary["RVersion"]);
				this.VersionCheck(ver, resversion);
			}
			else
			{
				UDebug.Log(www.text);
				Dictionary<object, object> dictionary2 = this.mHttpcon.Parser.PassingOneNodeXmlReading(text);
				PrefsManager.Instance.setUserInfo(dictionary2["Nick"].ToString(), dictionary2["Gender"].ToString(), dictionary2["UserSN"].ToString(), dictionary2["Level"].ToString(), dictionary2["Exp"].ToString(), dictionary2["StarRank"].ToString(), dictionary2["DEN"].ToString(), dictionary2["Cash"].ToString(), dictionary2["StudioSN"].ToString(), dictionary2["ChatColor"].ToString(), dictionary2["FamSN"].ToString());
				PrefsManager.Instance.setWallPaperSeq(Convert.ToInt32(dictionary2["BackImg"]));
				PrefsManager.Instance.setAlram(Convert.ToInt32(dictionary2["Alram"]));
				string ver2 = dictionary2["Version"].ToString();
				int resversion2 = Convert.ToInt32(dictionary2["RVersion"]);
				if (!this.VersionCheck(ver2, resversion2))
				{
					UDebug.Log("UserSN546456456");
					DataManager.Instance.addCashData(www.text);
					GameObject gameObject = new GameObject("NextScent");
					NextScene nextScene = gameObject.AddComponent<NextScene>();
					nextScene.mSceneName = "notice";
				}
			}
		}
		else
		{
			this.isAutoLgoin = false;
			UIPopup.makeOneMessagePopup(errortype);
		}
		ProgressManager.Instance.StopAllprogress();
		www.Dispose();
		www = null;
	}

	private void OnUpdatePopUp(UIPopupState state)
	{
		if (Application.platform.Equals(RuntimePlatform.Android))
		{
			Application.OpenURL("market://details?id=APP_PACKAGE_ID");
		}
		else
		{
			Application.OpenURL("http://itunes.apple.com/app/idAPP_STORE_ID");
		}
		Application.Quit();
	}

	private void FixedUpdate()
	{
		if (string.IsNullOrEmpty(this.mUserid.text) || string.IsNullOrEmpty(this.mUserPw.text))
		{
			this.mBtnLogin.enabled = false;
			TweenAlpha.Begin(this.mBtnLogin.gameObject, 0.1f, 0.5f);
		}
		else
		{
			this.mBtnLogin.enabled = true;
			TweenAlpha.Begin(this.mBtnLogin.gameObject, 0.1f, 1f);
		}
	}

	private void ClickDelegate(UIPopupState state)
	{
	}

	private void OnLogin()
	{
		if (this.mBtnLogin.enabled)
		{
			string text = NGUITools.StripSymbols(this.mUserid.text);
			string text2 = NGUITools.StripSymbols(this.mUserPw.text);
			if (this.mAutoLoginbox.isChecked)
			{
				if (!this.isAutoLgoin)
				{
					this.mPrefManager.setUserID(text);
					this.mPrefManager.setUserPassWord(text2);
					string publisher = "0";
					if (this.mPublisher.selection.Contains("다음"))
					{
						publisher = "1";
					}
					this.mPrefManager.setPublisher(publisher);
				}
			}
			else
			{
				this.mPrefManager.setUserID(string.Empty);
				this.mPrefManager.setUserPassWord(string.Empty);
				this.mPrefManager.setPublisher(string.Empty);
			}
			if (this.isAutoLgoin)
			{
				text = this.mPrefManager.getUserID();
				text2 = this.mPrefManager.getUserPass();
			}
			string text3 = this.mPrefManager.getRunOS();
			string pushToken = string.Empty;
			UDebug.Log("ostype : " + text3);
			UDebug.Log("Application.platform : " + Application.platform);
			UDebug.Log("RuntimePlatform.Android : " + RuntimePlatform.Android);
			if (Application.platform.Equals(RuntimePlatform.Android))
			{
				try
				{
					using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						using (androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
						{
							AndroidJavaClass androidJavaClass2 = new AndroidJavaClass("com.lorbevel.wia.AndroidLibActivity");
							pushToken = androidJavaClass2.CallStatic<string>("getGCMRegisterId", new object[0]);
						}
					}
				}
				catch
				{
					UDebug.Log("Android Activity Load Error");
				}
			}
			string publisher2 = "0";
			if (this.mPublisher.selection.Contains("다음"))
			{
				publisher2 = "1";
			}
			Dictionary<string, string> content = this.mHttpcon.Parser.ReqLogin(text, text2, text3, pushToken, publisher2);
			this.mHttpcon.onConnection(content);
		}
		else if (string.IsNullOrEmpty(this.mUserid.text) && string.IsNullOrEmpty(this.mUserPw.text))
		{
			UIPopup.makeOneMessagePopup(UError.NOT_IPT);
		}
		else if (string.IsNullOrEmpty(this.mUserPw.text))
		{
			UIPopup.makeOneMessagePopup(UError.NOT_IPT_PASS);
		}
		else
		{
			UIPopup.makeOneMessagePopup(UError.NOT_INPT_ID);
		}
	}
}
