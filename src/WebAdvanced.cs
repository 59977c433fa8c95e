/*
 * Base class for web components. A subclass's onConnection sends a request through initRequest,
 * and every WWWRequest result comes back to BroadCastResponse. That method wraps the reply in a
 * Document root, reads the first element's text as a result code, and passes the reply to
 * OnResponse listeners with that code or with the transport error. A successful login also
 * replaces the stored session with the SessionId part of the SET-COOKIE header. A not-logged-in
 * code from any page except the session page opens a popup that returns to the login scene.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;

public abstract class WebAdvanced : MonoBehaviour {
	
/////////////////////////////////////////////////////////////////////
	
	public delegate void OnResponseListener(WWW www, int errortype);
	public event OnResponseListener OnResponse;

/////////////////////////////////////////////////////////////////////

	private Parser mPaser ;

	public abstract void onConnection(Dictionary<string, string> dic);
	
	void Start() {
	}

	//Update is called once per frame
	void Update () {
	}

	public Parser Parser {
		get {
			if(mPaser == null) mPaser = new Parser() ;
			return mPaser;
		}
	}

	public WWWRequest initRequest(string url, byte[] frombytes, Hashtable header) {
		return WWWRequest.Make(url, frombytes, header, new OnResponseListener(BroadCastResponse));
	}

	private void BroadCastResponse(WWW www, int errtype) {
		if(errtype == UError.NOT_ERROR) {
			if(null != www) {
				XmlDocument xml = new XmlDocument();
				xml.XmlResolver = null;
				
				StringBuilder rspstr = new StringBuilder();
				rspstr.Append("<Document>");
				rspstr.Append(www.text);
				rspstr.Append("</Document>");
				string replacingstr = rspstr.ToString().Replace("<br>", "\n").Replace("<BR>","\n");
				xml.LoadXml(replacingstr);
				
				// int.Parse throws if the first element is not numeric; for example, a reply
				// starting <Code>0</Code> gives code 0.
				int code = int.Parse(xml.ChildNodes.Item(0).FirstChild.InnerText);
				
				if(code == UError.NOT_ERROR){ //로그인 등엦에서 에러가 일어나지 않는 경우,
					if(www.url.Contains(Parser.PAGE_LOGIN) == true){ //로그인일 경우
						PrefsManager.Instance.clearSessionCookie();
						if(www.responseHeaders.ContainsKey("SET-COOKIE") == true) {
							char[] seps = {';'};
							string[] sess = www.responseHeaders["SET-COOKIE"].Split(seps);
							
							foreach(string se in sess) {
								if(string.IsNullOrEmpty(se)) {
									continue;
								}
								if(se.Contains("SessionId") == true){
									PrefsManager.Instance.Session = se;
									break;
								}
							}
						}else if(!PrefsManager.Instance.isSessionCookie()){
								// With no cookie header and no stored session, listeners first get
								// LOGIN_NOT_SESSION if an ID and password are stored, or
								// LOGIN_NOT_SESSION_A_ID if not, and then NOT_ERROR as well.
								if(!string.IsNullOrEmpty(PrefsManager.Instance.getUserID()) && !string.IsNullOrEmpty(PrefsManager.Instance.getUserPass() )){
									if(OnResponse != null) {
										OnResponse(www, UError.LOGIN_NOT_SESSION);
									}
								}else{
									if(OnResponse != null) {
										OnResponse(www, UError.LOGIN_NOT_SESSION_A_ID);
									}
								}
								
						}
					}
					
					if(OnResponse != null) {
						OnResponse(www, UError.NOT_ERROR);
					}
					
				}else if(code == UError.NOT_LOGIN_ERROR){ //로그인 하지 않았다는 에러.
					if(www.url.Contains(Parser.PAGE_SESSION)){
						if(OnResponse != null) {
							OnResponse(www, code); //로그인을 하지 복구시도 히지 않음.
						}
					}else{
						ProgressManager.Instance.StopAllprogress();
						UIPopup pop = UIPopup.makeOneMessagePopup(UError.NOT_LOGIN_ERROR);
						pop.SetClickDelegate(OnPopClick);
					}
				}else{
					if(OnResponse != null) {
						OnResponse(www, code);
					}
				}
				
				
				
			}else {
				if(OnResponse != null) {
					OnResponse(null, errtype);
				}
			}
			
		}else{ 
			if(OnResponse != null) {
				OnResponse(www, errtype);//노네트워크 에러 , 404에러.
			}
		}
		
		// With no listeners attached, the progress indicator is stopped here.
		if(OnResponse == null) {
			ProgressManager.Instance.StopAllprogress();
		}
	}
	
	private void OnPopClick(UIPopupState go) {
		if(!Application.loadedLevelName.Equals("login")){
			Application.LoadLevel("login");
		}
	}
		
}
