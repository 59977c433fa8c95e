/*
 * Drives the login screen. Start restores the saved ID and publisher choice, then either logs in
 * automatically or only sends a version-check request. Every request goes through the WebAdvanced
 * component found on the same object under the name "UPost", and each reply comes back to
 * OnResponse. OnResponse tells version-check replies from login replies by URL. A login reply
 * stores the user profile and runs VersionCheck, and the reply is cached and the scene moves on to
 * "notice" only when no app update is required. FixedUpdate keeps the login button enabled only
 * while both fields are non-empty, and OnLogin checks that flag before sending anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LOGIN_OnClick : MonoBehaviour
{
	/// <summary>
	/// When checked, OnLogin persists the typed credentials and publisher for the next launch; when
	/// unchecked, it clears them.
	/// </summary>
	public UICheckbox mAutoLoginbox;

	public UIInput mUserid;

	public UIInput mUserPw;

	public UIEventListener[] eventlistener;

	private WebAdvanced mHttpcon;

	public UIImageButton mBtnLogin;

	public UIPopupList mPublisher;

	private string mstrAPNs = string.Empty;

	private PrefsManager mPrefManager;

	/// <summary>
	/// Set while the credentials come from prefs instead of the fields; any error reply clears it,
	/// so a later manual login uses the typed text.
	/// </summary>
	private bool isAutoLgoin;

	private bool isAPNs;

	private void Awake()
	{
		this.mPrefManager = PrefsManager.Instance;
	}

	private void Start()
	{
		// Forces a 3:5 portrait resolution from the current width using integer division, e.g.
		// width 720 gives 720 / 3 * 5 = 1200, in full screen.
		Screen.SetResolution(Screen.width, (Screen.width / 3) * 5, true);
		// The object must carry a component named "UPost" that is a WebAdvanced; otherwise the
		// cast yields null and the subscription on the next line throws.
		this.mHttpcon = (base.GetComponent("UPost") as WebAdvanced);
		this.mHttpcon.OnResponse += new WebAdvanced.OnResponseListener(this.OnResponse);
		string userID = this.mPrefManager.getUserID();
		string userPass = this.mPrefManager.getUserPass();
		string publisher = this.mPrefManager.getPublisher();
		// Only the stored value "1" switches the popup to the alternate publisher label; any other
		// value keeps the popup's current selection.
		if (publisher == "1")
		{
			this.mPublisher.selection = "다음";
		}
		// A login reply also carries Version and RVersion, so the separate version request is only
		// needed when no auto-login happens.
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
		UIEventListener[] listeners = this.eventlistener;
		for (int i = 0; i < listeners.Length; i++)
		{
			UIEventListener listener = listeners[i];
			listener.onClick += new UIEventListener.VoidDelegate(this.OnClick);
		}
	}

	/// <summary>
	/// Buttons named "213", "4" or "IDC" repoint the static endpoints of AgentClient, Parser and
	/// DownloadManager before logging in; any other name logs in with the endpoints already set.
	/// </summary>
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

	/// <summary>
	/// Sends a version request for the stored run OS; the reply arrives later in OnResponse, not as
	/// a return value.
	/// </summary>
	private void doVersionCheck()
	{
		string runOS = this.mPrefManager.getRunOS();
		Dictionary<string, string> content = this.mHttpcon.Parser.ReqVersionCheck(runOS);
		this.mHttpcon.onConnection(content);
	}

	private void Update()
	{
	}

	/// <summary>
	/// Compares versions by stripping dots and parsing the rest as integers, e.g. web "1.0.3"
	/// becomes 103 and app "1.0.2" becomes 102, so the update popup is shown and true is returned.
	/// Otherwise it records a newer resource version and returns false. Run OS "0" selects the
	/// Android version and any other value selects iOS.
	/// </summary>
	private bool VersionCheck(string ver, int resversion)
	{
		string webVersion = ver;
		webVersion = webVersion.Replace(".", string.Empty);
		string appVersion = string.Empty;
		if (this.mPrefManager.getRunOS().Equals("0"))
		{
			appVersion = UContext.ANDROID_VERSION;
		}
		else
		{
			appVersion = UContext.IOS_VERSION;
		}
		appVersion = appVersion.Replace(".", string.Empty);
		// int.Parse throws if anything other than digits remains after the dots are removed.
		if (int.Parse(appVersion) < int.Parse(webVersion))
		{
			UIPopup updatePopup = UIPopup.makeOneMessagePopup(UError.APP_UPDATE);
			updatePopup.SetClickDelegate(new ClickDelegate(this.OnUpdatePopUp));
			return true;
		}
		UDebug.Log(string.Concat(new object[]
		{
			"Res WebVer : ",
			resversion,
			", CurVer : ",
			this.mPrefManager.getResVersion()
		}));
		// The stored resource version is only ever raised, never lowered, and the update flag is
		// set whenever it rises.
		if (this.mPrefManager.getResVersion() < resversion)
		{
			this.mPrefManager.setResVersion(resversion);
			this.mPrefManager.setUpdate(true);
		}
		return false;
	}

	public void OnResponse(WWW www, int errortype)
	{
		if (errortype == UError.NOT_ERROR)
		{
			string responseText = www.text;
			if (www.url.Contains("WMobileAppVersion.aspx"))
			{
				// The caller reads the Version and RVersion keys directly, so a reply without them
				// throws KeyNotFoundException.
				Dictionary<object, object> versionInfo = this.mHttpcon.Parser.PassingOneNodeXmlReading(responseText);
				string ver = versionInfo["Version"].ToString();
				int resversion = Convert.ToInt32(versionInfo["RVersion"]);
				this.VersionCheck(ver, resversion);
			}
			else
			{
				UDebug.Log(www.text);
				Dictionary<object, object> userInfo = this.mHttpcon.Parser.PassingOneNodeXmlReading(responseText);
				// Every listed key must be present in the reply; a missing one throws before
				// anything after it is stored.
				PrefsManager.Instance.setUserInfo(userInfo["Nick"].ToString(), userInfo["Gender"].ToString(), userInfo["UserSN"].ToString(), userInfo["Level"].ToString(), userInfo["Exp"].ToString(), userInfo["StarRank"].ToString(), userInfo["DEN"].ToString(), userInfo["Cash"].ToString(), userInfo["StudioSN"].ToString(), userInfo["ChatColor"].ToString(), userInfo["FamSN"].ToString());
				PrefsManager.Instance.setWallPaperSeq(Convert.ToInt32(userInfo["BackImg"]));
				PrefsManager.Instance.setAlram(Convert.ToInt32(userInfo["Alram"]));
				string ver = userInfo["Version"].ToString();
				int resversion = Convert.ToInt32(userInfo["RVersion"]);
				// Moving on only happens when no app update is needed; otherwise the update popup
				// stays up and the reply is not cached.
				if (!this.VersionCheck(ver, resversion))
				{
					UDebug.Log("UserSN546456456");
					DataManager.Instance.addCashData(www.text);
					// A new NextScene object with mSceneName "notice" handles the scene switch.
					GameObject nextSceneObject = new GameObject("NextScent");
					NextScene nextScene = nextSceneObject.AddComponent<NextScene>();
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

	/// <summary>
	/// Sends Android to its store page and every other platform to the App Store page, then quits
	/// so the outdated build cannot keep running.
	/// </summary>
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

	/// <summary>
	/// Runs every physics step. It fades the button to alpha 0.5 and disables it while either field
	/// is empty, and fades it back to 1 when both are filled; OnLogin depends on this flag.
	/// </summary>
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

	/// <summary>
	/// Sends a login only when the button is enabled. When the button is disabled, it picks an
	/// error popup instead: both fields empty gives NOT_IPT, only the password empty gives
	/// NOT_IPT_PASS, and any other case gives NOT_INPT_ID.
	/// </summary>
	private void OnLogin()
	{
		if (this.mBtnLogin.enabled)
		{
			// StripSymbols removes NGUI markup, such as colour tags, from the typed text before it
			// is saved or sent.
			string userId = NGUITools.StripSymbols(this.mUserid.text);
			string password = NGUITools.StripSymbols(this.mUserPw.text);
			if (this.mAutoLoginbox.isChecked)
			{
				// During auto-login the saved values are left untouched, because the credentials
				// already came from prefs.
				if (!this.isAutoLgoin)
				{
					this.mPrefManager.setUserID(userId);
					this.mPrefManager.setUserPassWord(password);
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
			// Auto-login sends the stored ID and password in place of the field contents.
			if (this.isAutoLgoin)
			{
				userId = this.mPrefManager.getUserID();
				password = this.mPrefManager.getUserPass();
			}
			string runOS = this.mPrefManager.getRunOS();
			string pushToken = string.Empty;
			UDebug.Log("ostype : " + runOS);
			UDebug.Log("Application.platform : " + Application.platform);
			UDebug.Log("RuntimePlatform.Android : " + RuntimePlatform.Android);
			if (Application.platform.Equals(RuntimePlatform.Android))
			{
				// On Android the push token is read from a static Java method; any failure is only
				// logged and the login continues with an empty token.
				try
				{
					using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						using (unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
						{
							AndroidJavaClass libActivity = new AndroidJavaClass("com.lorbevel.wia.AndroidLibActivity");
							pushToken = libActivity.CallStatic<string>("getGCMRegisterId", new object[0]);
						}
					}
				}
				catch
				{
					UDebug.Log("Android Activity Load Error");
				}
			}
			// The publisher flag is recomputed from the current selection, so the request reflects
			// the popup even when the choice is not being saved.
			string publisher2 = "0";
			if (this.mPublisher.selection.Contains("다음"))
			{
				publisher2 = "1";
			}
			Dictionary<string, string> content = this.mHttpcon.Parser.ReqLogin(userId, password, runOS, pushToken, publisher2);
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
