/*
 * Shows the player's nickname, points and rank from the stored garden JSON, and asks the server
 * for fresh garden info every 30 seconds. Start fills the labels first and then starts the polling
 * loop; RenewGarden sends one request on demand. A reply with result code '0' is stored and
 * announced to each object in _broadcastReceive with an OnFairyGardenRenewal message. Codes '9'
 * and '2' open popups that lead to the message or login scene.
 */
using UnityEngine;
using System;
using System.Collections;

public class FairyGardenInfoMation : MonoBehaviour {
	
	public UILabel _lbNick;
	public UILabel _lbPoint;
	public UILabel _lbRank;
	/// <summary>
	/// Objects sent OnFairyGardenRenewal after a successful refresh; a receiver without that method
	/// is skipped.
	/// </summary>
	public GameObject[] _broadcastReceive;
	private PrefsManager _prefsMgr;
	
	public FairyGardenInfoMation () {
		
	}

	private void setNick(string nick) {
		_lbNick.text = nick; 
	}
	
	private void setPoint(string point) {
		int p = Convert.ToInt32 (point);
		// The "#,#" format writes 0 as an empty string, so zero is written plainly; 12345 becomes
		// "12,345".
		if (p == 0) {
			_lbPoint.text = p.ToString ();
		} else {
			_lbPoint.text = p.ToString("#,#");
		}
	}
	
	private void setRank(string rank) {
		// Rank text that is not a number, such as "-", falls through to the catch and is shown as
		// it is.
		try {
			int r = Convert.ToInt32 (rank);
			_lbRank.text = r.ToString("#,#");
		}catch( FormatException ){
			_lbRank.text = rank;
		}
	}

	private void Start () {
		initFairyGardenInfomation ();
		StartCoroutine (LoopGardenInfo ());
	}
	
	private void onToastFinished (UITweener state) {
		Application.LoadLevel ("message");
	}
	
	private void onPopFinishedLogin (UIPopupState state) {
		Application.LoadLevel ("login");
	}
	
	private void HandleProxyGardenInfoOnCompleted (object sender, WebServiceProxyResponseArgs e) {
		if (e.State == EnumWebServiceProxyState.COMPLETED) {
			
			// The first character is the result code; other modules strip it before parsing the
			// JSON.
			char ResultCode = e.Response.text [0];
			
			if (ResultCode == '0') {
				PrefsManager.Instance.setFiaryInfo (e.Response.text);
				for (int i = 0, length = _broadcastReceive.Length ; i < length; i++) {
					_broadcastReceive [i].SendMessage ("OnFairyGardenRenewal", SendMessageOptions.DontRequireReceiver);
				}
			}else if (ResultCode == '9'){
				UIPopup popup = UIPopup.makeOneMessagePopupFairy(UError.FAIIRY_INFO_PC_LOGIN);
				popup.SetClickDelegate(onPopFinished);
			}else if (ResultCode == '2'){
				UIPopup popup = UIPopup.makeOneMessagePopupFairy(UError.NOT_LOGIN_ERROR);
				popup.SetClickDelegate(onPopFinishedLogin);
			}
		}else if (e.State == EnumWebServiceProxyState.ERROR){
			UDebug.Log(e.Response.error);
		}
		((WebServiceProxy)sender).Dispose();
	}
	
	/// <summary>
	/// Each request adds its own proxy component, which the completion handler disposes.
	/// </summary>
	private WebServiceProxy CreateProxy()
	{
	    return gameObject.AddComponent<WebServiceProxy>();
	}
	
	public void RenewGarden () {
		WebServiceProxy proxyInfoSend = CreateProxy();
		
	    proxyInfoSend.OnCompleted += HandleProxyGardenInfoOnCompleted;
		EnumWebServiceProxyState state = proxyInfoSend.POST(
			Parser.WEB_URL + "FairyGarden/WMobileGardenInfo.aspx", 
		  	string.Empty, 
			PrefsManager.Instance.SessionCookietable(), 
			10, 
			false);
		if (state != EnumWebServiceProxyState.STARTED)
		{
			UDebug.LogError(
				"EnumWebServiceProxyStateERROR" + state);
		}
	}
	
	private IEnumerator LoopGardenInfo () {
		while (true) {
			// No request is sent while an object named "Gage(Clone)" exists, but the 30-second
			// wait still runs.
			if(GameObject.Find("Gage(Clone)") == null){
				WebServiceProxy proxyInfoSend = CreateProxy();
				proxyInfoSend.OnCompleted += HandleProxyGardenInfoOnCompleted;
				EnumWebServiceProxyState state = proxyInfoSend.POST(
					Parser.WEB_URL + "FairyGarden/WMobileGardenInfo.aspx", 
					string.Empty, 
					PrefsManager.Instance.SessionCookietable(), 
					10, 
					false);
				if (state != EnumWebServiceProxyState.STARTED)
				{
					UDebug.LogError(
						"EnumWebServiceProxyStateERROR" + state);
				}
			}
			yield return new WaitForSeconds (30f);
		}
	}
	
	private void initFairyGardenInfomation () {
		_prefsMgr = PrefsManager.Instance;
		string json = _prefsMgr.getFiaryInfo().Remove(0, 1);
		Hashtable result = (Hashtable)JSON.JsonDecode(json);
		Hashtable gardenInfo = result ["GardenInfo"] as Hashtable;
		this.setInfo (_prefsMgr.getUserNick(),
				gardenInfo ["GardenPoint"],
				gardenInfo ["Rank"]);
		string eventStep = gardenInfo["EventStep"].ToString();
		// Any event step other than "3" opens an error popup that returns to the message scene.
		if (!eventStep.Equals("3")){
			UIPopup popup = UIPopup.makeOneMessagePopupFairy(UError.FAIIRY_INFO_ERROR);
			popup.SetClickDelegate(onPopFinished);
		}
		_prefsMgr.setFiarySN (gardenInfo["GardenSN"].ToString());
	}
	
	private void onPopFinished (UIPopupState state) {
		Application.LoadLevel ("message");
	}

	public void setInfo (string nick, object point, object rank) {
		setNick (nick);
		setPoint (point.ToString ());
		// A rank of -1 is shown as "-".
		if (rank.ToString().Equals ("-1")) {
			setRank ("-");
		} else {
			setRank (rank.ToString());
		}
	}
	
	/// <summary>
	/// Reads the points shown on the label, adds to them and writes the total back: "1,200" plus 50
	/// becomes "1,250"; the "#,0" format shows zero as "0".
	/// </summary>
	public void addPoint (object point) {
		int toAdd = Convert.ToInt32 (point);
		int present = Convert.ToInt32(_lbPoint.text.Replace (",",string.Empty));
		present += toAdd;
		UDebug.Log (present);
		_lbPoint.text = present.ToString("#,0");
	}
	
}
