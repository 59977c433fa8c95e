/*
 * Sends a Parser request dictionary as an HTTP POST. The URL entry plus a question mark becomes
 * the address, and every other pair becomes a form field. The session cookie table from
 * PrefsManager, cached in Awake, is sent as the headers.
 */
using UnityEngine;
using System.Collections.Generic;

public class UPost : WebAdvanced {

	private PrefsManager mPrefmgr ;
	
	public UPost() {
	}
	
	void Awake() {
		mPrefmgr = PrefsManager.Instance;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public override void onConnection(Dictionary<string, string> dic) {
		string url = string.Empty;
		string rawUrl = string.Empty;
		
		WWWForm wwwform = new WWWForm();
		
		foreach(KeyValuePair<string,string> pair in dic) {
			if(pair.Key == "URL"){
				url += pair.Value + "?";
			}else{
				wwwform.AddField(pair.Key, pair.Value);
				rawUrl += pair.Key + "="+ (pair.Key == Parser.UPW ? "****" : pair.Value) + "&";
			}
		}
			
		// Keeps the body from being empty when the dictionary held only URL.
		if(wwwform.data.Length == 0){
			wwwform.AddField(string.Empty , string.Empty);
		}
		
		
		initRequest(url, wwwform.data, mPrefmgr.SessionCookietable());
		UDebug.Log("httpConnection URL" + url + rawUrl);
	}
}
