/*
 * Shows a speed-message conversation with one user inside an NGUI table, and lets the user page
 * back, send and delete messages. Start hooks the shared WebAdvanced component's OnResponse and
 * requests page mnIndex of the group's list. OnResponse builds a bubble for each returned entry,
 * adds or removes a next-page bar, and also handles delete replies. OnSpeedChat appends incoming
 * messages, and SendSpeedMessage appends the user's own text from the writer popup. A long press
 * on a bubble opens a delete confirmation, and its answer flows through onPopClick into a delete
 * request. GroupID must be set before Start runs because Start sends it, and UserSN must be set
 * before OnSpeedChat compares against it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpeedMessageChat : MonoBehaviour {
	private string mUserNick;
	private string mGroupID;
	private string mUserSN;
	/// <summary>
	/// Shared HTTP component: list-page replies and delete replies both come back through the
	/// single OnResponse handler, which tells them apart by URL.
	/// </summary>
	private WebAdvanced mHttpcon;

	public UIEventListener[] mEventListener;
	public UITable mTable;
	public UILabel mError;
	public UILabel mlbNick;
	private GameObject mRevcChatItem;
	private GameObject mSendChatItem;
	private GameObject mWriteSpeedMessage;
	private GameObject mNextBar;
	/// <summary>
	/// Only one next-page bar is kept across pages, so repeated full pages do not add a second one.
	/// </summary>
	private GameObject mNextBarInstance;
	
	/// <summary>
	/// The panel position is saved when the next page is requested and restored after that page is
	/// laid out, so appending older messages does not move the view.
	/// </summary>
	private Vector3 mDraggblePosition;
	private Transform mcachedTransform;
	
	/* 팝업창 */
	private GameObject mPopupPre;
	private UIPopup mPopUp;
	/// <summary>
	/// Seconds a bubble must stay pressed before the delete confirmation opens.
	/// </summary>
	private float LONG_PRESS = 1.2f;
	
	/* UI */
	private GameObject mPanel;
	private FriendSpeedMessage mSendMessage;
	
	/* Core UI 생성 상태 변수 */
	private bool isPopUp;
	
	private List<Dictionary<string, string>> cacheMessage = new List<Dictionary<string, string>>();
	/// <summary>
	/// Page number for the list request. It starts at 1 and only the next-page button increases it.
	/// </summary>
	private int mnIndex = 1;
	/// <summary>
	/// The bubble under the current long press, kept so the delete reply knows which object to
	/// destroy.
	/// </summary>
	SpeedMessageChatItem mPressItem;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start(){
		foreach(UIEventListener li in mEventListener){
			li.onClick = OnClick;
		}
		
		mHttpcon = GetComponent("UPost") as WebAdvanced;
		// Subscribed before the first request goes out, so the reply to page 1 is handled here.
		mHttpcon.OnResponse += OnResponse;
		mHttpcon.onConnection(mHttpcon.Parser.ReqSpeedChatList(mGroupID, mnIndex.ToString()));

		mRevcChatItem = Resources.Load("prefab/ChatRecvMessage") as GameObject;
		mSendChatItem = Resources.Load("prefab/ChatSendMessage") as GameObject;
		mNextBar = Resources.Load("prefab/SpeedMessageNextBar") as GameObject;
		mPopupPre = Resources.Load("prefab/Popup2Button") as GameObject;
		// The next-bar prefab is named with ten zeros so SendSpeedMessage can skip it by name when
		// it looks for the highest MsgID among table children.
		mNextBar.name = "0000000000";
		mPanel = GameObject.Find("Panel");
		mWriteSpeedMessage = Resources.Load("prefab/FriendSpeedMessage") as GameObject;
		mcachedTransform = mTable.transform;
	}
	
	/// <summary>
	/// Ons the speed chat.
	/// </summary>
	/// <param name='data'>
	/// Data.
	/// </param>
	public void OnSpeedChat(string[] data){
		Vector3 pos = new Vector3();
	    
		// Fields are read by position: data[1] is the text, data[4] the sender's UserSN and
		// data[5] the message index. A shorter array throws IndexOutOfRangeException.
		string sendUserSN = data[4];
		string index = data[5];
		string msg = data[1];
		
		// Messages from anyone other than the user this window shows are ignored.
		if(!mUserSN.Equals(sendUserSN)){
			return;
		}
	    
		GameObject instObj = NGUITools.AddChild(mTable.gameObject, mRevcChatItem);
		pos.Set(-15f, 0f, -5f);
		
		int keyindex = System.Convert.ToInt32(index);
		// Ten-digit zero padding makes names sort in the same order as their numbers, e.g. index
		// 42 becomes 0000000042.
		instObj.name = string.Format("{0:0000000000}", keyindex);
		UIEventListener.Get(instObj).onPress = OnPress;
		SpeedMessageChatItem chatitm = instObj.GetComponent<SpeedMessageChatItem>();
		chatitm.MsgID = keyindex.ToString();
		UILabel lb = chatitm.mlbContent;
		Transform t = chatitm.mspMsgBack.transform;
		Transform tDateBack = chatitm.mspDateBack.transform;
		Transform tDate = chatitm.mlbDate.transform;
		Transform tMsg = chatitm.mlbContent.transform;
		
		int newlinecount = msg.Split('\n').Length - 1;
		
		lb.text = msg;
		Vector2 vecS = lb.relativeSize;
		// Width estimate is the label scale plus 3, times the label's relative width. For example,
		// scale 20 and relative width 10 give 23 * 10 = 230.
		float fontWidth = (((lb.cachedTransform.localScale.x) +3)* vecS.x);
		// Height grows by one label scale per newline plus one per 430 units of width. With the
		// figures above and no newline, (0 + 230/430) * 20 is about 10.7.
		float lineHeight = ((newlinecount +(fontWidth/430)) * lb.cachedTransform.localScale.x);
		
		// Anything shorter than one line (10.7 < 20 in the example) gets the 72 minimum; otherwise
		// 72 is added. A relative width of 25 (575 wide) gives about 26.7 + 72 = 98.7.
		lineHeight = lineHeight < lb.cachedTransform.localScale.x ? 72f : lineHeight + 72f;
		// Below 218 the background keeps its prefab scale. From 218 to 430 it takes the measured
		// width, and above 430 the label wraps at 430 inside a 450-wide background.
		if (fontWidth < 218) {
		} else if (fontWidth > 430f) {
			lb.lineWidth = 430;
			t.transform.localScale = new Vector3(450, lineHeight, -5f);
		} else {
			t.transform.localScale = new Vector3(fontWidth, lineHeight, -5f);
		}
		
		// Offsets the date box from the background's vertical centre. With height 72 and a date
		// box 20 high, pos.y becomes -(36 - 20) = -16, so textpos = background position + (15, 16,
		// 5).
		pos.y -= t.localScale.y/2f - tDateBack.localScale.y;
		Vector3 textpos =  t.localPosition - pos;
		tDateBack.localPosition = textpos;
		textpos.x += 5f;
		textpos.y -= 1;
		textpos.z = -5f;
		tDate.localPosition = textpos;
		textpos.y -= 15;
		tMsg.localPosition = textpos;
		
		// Received items are stamped with the local clock time because the data array carries no
		// date. The Date setter drops the last three characters, so yyyy-MM-dd HH:mm:ss shows as
		// yyyy/MM/dd HH:mm.
		chatitm.Date = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		
		BoxCollider btcoll = chatitm.GetComponent<BoxCollider>();
		// The collider is 450 wide whatever the bubble width, and is centred at minus half the
		// background width, e.g. -115 for width 230.
		btcoll.size = new Vector3(450, t.localScale.y, t.localScale.z);
		btcoll.center = new Vector3(-t.localScale.x/2, btcoll.center.y, btcoll.center.z);
		
		// Reposition runs before the drag amount is set, so the new bubble is already part of the
		// table layout.
		mTable.Reposition();
	    
		mTable.transform.parent.GetComponent<UIDraggablePanel>().SetDragAmount(0f, 286f, false);
	}
	
	/// <summary>
	/// Ons the click.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	void OnClick(GameObject go){
		if(go.name.Equals("BtnClose")){
			Object.Destroy(gameObject);
		}else if(go.name.Equals("BtnNextButton")){
			// Pre-increment means the first press asks for page 2. OnResponse restores the saved
			// panel position once mnIndex is above 1.
			mHttpcon.onConnection(mHttpcon.Parser.ReqSpeedChatList(mGroupID, (++mnIndex).ToString()));
			mDraggblePosition = mTable.transform.parent.localPosition;
		}else{
			// Any other listener opens the writer popup under the shared Panel, and its submit is
			// routed to SendSpeedMessage.
			mSendMessage = NGUITools.AddChild(mPanel, mWriteSpeedMessage).GetComponent<FriendSpeedMessage>();
			mSendMessage.UserSN = mUserSN;
			mSendMessage.MessageNick = mUserNick;
			mSendMessage.setPopListener(SendSpeedMessage);
		}
	}
	
	public string UserSN{
		get { return mUserSN; }
		set {
			mUserSN = value;
		}
	}
	
	public string UserNick{
		get { return mUserNick; }
		set {
			mUserNick = value;
			// Setting the nickname also refreshes the header label, so mlbNick must be assigned
			// before this setter runs.
			mlbNick.text = string.Format(UError.getEMessage(UError.FORMAT_MSG_SPEED_MSG_START), mUserNick);
		}
	}
	
	public string GroupID{
		get { return mGroupID; }
		set { mGroupID = value; }
	}
	
	/// <summary>
	/// Closes this instance when the back key is released.
	/// </summary>
	void Update () {
		if(Input.GetKeyUp(KeyCode.Escape)){
			// Escape does nothing here while one of these popups is open; each is detected by its
			// clone name.
			if(GameObject.Find("PopupM1(Clone)") || GameObject.Find("FriendSpeedMessage(Clone)") || GameObject.Find("Popup2Button(Clone)"))
				return;
			
			// Unhooks from the shared component before destroying, so later replies do not reach
			// this handler.
			mHttpcon.OnResponse -= OnResponse;
			if(ProgressManager.Instance.isProgress()){
				ProgressManager.Instance.StopAllprogress();
			}
			
			Object.Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Sends the speed message.
	/// </summary>
	/// <param name='state'>
	/// State.
	/// </param>
	void SendSpeedMessage(UIPopupState state){
		Vector3 pos = new Vector3();
		string writemsg = string.Empty;
		
		// When the checkbox is checked, the text comes from the input field. Otherwise it is the
		// selected preset with its first three characters removed, and Remove throws if the label
		// holds fewer than three.
		if(mSendMessage.mCheckBox.isChecked){
			writemsg = mSendMessage.mUserInput.text; 
		}else{
			writemsg = mSendMessage.mPopList.textLabel.text.Remove(0, 3); 
		}
		
		GameObject instObj = NGUITools.AddChild(mTable.gameObject, mSendChatItem);
		pos.Set(8f, -0f, -5f);
		
		// The new local ID is the highest MsgID among table children plus one, skipping the
		// all-zero next bar. For example, children 12 and 15 give 16, and an empty table gives 1.
		// No request is sent from this method.
		int keyindex= 0;
		foreach(Transform it in mTable.transform){
			if(!it.name.Contains("0000000000")){
				SpeedMessageChatItem item = it.GetComponent<SpeedMessageChatItem>();
				int index = System.Convert.ToInt32(item.MsgID);
				if(keyindex < index){
					keyindex = index;
				}
			}
		}
		
		instObj.name = string.Format("{0:0000000000}", ++keyindex);
		UIEventListener.Get(instObj).onPress = OnPress;
		SpeedMessageChatItem chatitm = instObj.GetComponent<SpeedMessageChatItem>();
		chatitm.MsgID = keyindex.ToString();
		UILabel label = chatitm.mlbContent;
		Transform t = chatitm.mspMsgBack.transform;
		Transform tDateBack = chatitm.mspDateBack.transform;
		Transform tDate = chatitm.mlbDate.transform;
		Transform tMsg = chatitm.mlbContent.transform;
		
		int newlinecount = writemsg.Split('\n').Length - 1;
		
		label.text = writemsg;
		Vector2 vecS = label.relativeSize;
		float fontWidth = (((label.cachedTransform.localScale.x) +3)* vecS.x);
		float lineHeight = ((newlinecount +(fontWidth/430)) * label.cachedTransform.localScale.x);
		
		lineHeight = lineHeight < label.cachedTransform.localScale.x ? 72f : lineHeight + 72f;
		if (fontWidth < 218) {
		} else if (fontWidth > 430f) {
			label.lineWidth = 430;
			t.transform.localScale = new Vector3(450, lineHeight, -5f);
		} else {
			t.transform.localScale = new Vector3(fontWidth, lineHeight, -5f);
		}
		
		// Sent bubbles are placed from the background's right side. With height 72 and a date box
		// 20 high, pos.y = -16, and the date box sits at x = -(width - background x) + 8, y = 16.
		pos.y = (pos.y - (t.localScale.y/2) + tDateBack.localScale.y);
		Vector3 textpos = new Vector3();
		textpos.x =  -(t.localScale.x - t.localPosition.x) + pos.x;
		textpos.y = -pos.y;
		tDateBack.localPosition = textpos;
		textpos.x += 5f;
		textpos.y -= 1;
		textpos.z = -5f;
		tDate.localPosition = textpos;
		// The message label sits 3 units further left than the date label, which received bubbles
		// do not do.
		textpos.x -= 3f;
		textpos.y -= 15;
		tMsg.localPosition = textpos;
		
		// Sent items are stamped with the local clock time.
		chatitm.Date = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		
		BoxCollider btcoll = chatitm.GetComponent<BoxCollider>();
		btcoll.size = new Vector3(450, t.localScale.y, t.localScale.z);
		btcoll.center = new Vector3(-t.localScale.x/2, btcoll.center.y, btcoll.center.z);
		
		mTable.Reposition();
	    
		mTable.transform.parent.GetComponent<UIDraggablePanel>().SetDragAmount(0f, 286f, false);
	}
	
	/// <summary>
	/// Ons the clear list.
	/// </summary>
	void OnClearList(){
		// Destroys every child, the next bar included, then lays out the empty table.
		foreach(Transform t in mTable.transform){
			NGUITools.Destroy(t.gameObject);
		}
		
		mTable.Reposition();
	}
	
	/// <summary>
	/// Ons the response.
	/// </summary>
	/// <param name='www'>
	/// Www.
	/// </param>
	/// <param name='errortype'>
	/// Errortype.
	/// </param>
	void OnResponse(WWW www, int errortype){
		if(errortype == UError.NOT_ERROR){
			string s = www.text;
			
			// Delete replies are recognised by URL. The pressed bubble is removed, and
			// onPopClick(CANCEL) destroys the confirmation popup.
			if(www.url.Contains("WMobileSpeedMsgDelete.aspx")){
				NGUITools.Destroy(mPressItem.gameObject);
				mTable.Reposition();
				onPopClick(UIPopupState.CANCEL);
			}else{
				Dictionary<object, object> rootnode = mHttpcon.Parser.PassingOneNodeXmlReading(s);
				// TotalCount must be present and numeric, because int.Parse throws otherwise.
				int totalcount = int.Parse(rootnode["TotalCount"].ToString());
				if(totalcount > 0){
					List<Dictionary<string, string>> listdic = mHttpcon.Parser.PassingChildListNodeXmlReading(rootnode["SpeedMsg"]);
					if(listdic != null){
						foreach(Dictionary<string, string> dic in listdic){
							GameObject instObj;
							Vector3 pos = new Vector3();
							string kind = dic["Type"];
							string index = dic["MsgID"];
							
							// Type "0" marks the user's own message and uses the send prefab and
							// right-anchored layout. Any other value is drawn as a received
							// message.
							if(kind.Equals("0") ){
								instObj = NGUITools.AddChild(mTable.gameObject, mSendChatItem);
								pos.Set(8f, -0f, -5f);
							}else{
								instObj = NGUITools.AddChild(mTable.gameObject, mRevcChatItem);
								pos.Set(-15f, 0f, -5f);
							}

							instObj.name = string.Format("{0:0000000000}", System.Convert.ToInt32(index));
							UIEventListener.Get(instObj).onPress = OnPress;
							SpeedMessageChatItem chatitm = instObj.GetComponent<SpeedMessageChatItem>();
							UILabel lb = chatitm.mlbContent;
							Transform t = chatitm.mspMsgBack.transform;
							Transform tDateBack = chatitm.mspDateBack.transform;
							Transform tDate = chatitm.mlbDate.transform;
							Transform tMsg = chatitm.mlbContent.transform;
							
							string msg = dic["Msg"];
							int newlinecount = msg.Split('\n').Length - 1;
							
							lb.text = msg;
							Vector2 vecS = lb.relativeSize;
							float fontWidth = (((lb.cachedTransform.localScale.x) +3)* vecS.x);
							float lineHeight = ((newlinecount +(fontWidth/430)) * lb.cachedTransform.localScale.x);
							
							lineHeight = lineHeight < lb.cachedTransform.localScale.x ? 72f : lineHeight + 72f;
							if (fontWidth < 218) {
							} else if (fontWidth > 430f) {
								lb.lineWidth = 430;
								t.transform.localScale = new Vector3(450, lineHeight, -5f);
							} else {
								t.transform.localScale = new Vector3(fontWidth, lineHeight, -5f);
							}
							
							// Sizing matches OnSpeedChat and SendSpeedMessage, and the two
							// branches below repeat their respective position rules.
							pos.y = (pos.y - (t.localScale.y/2) + tDateBack.localScale.y);
							
							if(kind.Equals("0")){
								Vector3 localtexpos = new Vector3();
								localtexpos.x = -(t.localScale.x - t.localPosition.x) + pos.x;
								localtexpos.y = -pos.y;
								tDateBack.localPosition = localtexpos;
								localtexpos.x += 5f;
								localtexpos.y -= 1;
								localtexpos.z = -5f;
								tDate.localPosition = localtexpos;
								localtexpos.x -= 3;
								localtexpos.y -= 15;
								tMsg.localPosition = localtexpos;
							}else{
								Vector3 localtexpos = t.localPosition - pos;
								tDateBack.localPosition = localtexpos;
								localtexpos.x += 5f;
								localtexpos.y -= 1;
								localtexpos.z = -5f;
								tDate.localPosition = localtexpos;
								localtexpos.y -= 15;
								tMsg.localPosition = localtexpos;
							}
							
							// Stored items keep all the server fields, including the server's
							// UpdateDate, whereas the live paths set only MsgID and a local date.
							chatitm.Type = dic["Type"];
							chatitm.Date = dic["UpdateDate"];
							chatitm.NickName = dic["Nick"];
							chatitm.Content = dic["Msg"];
							chatitm.Gender = dic["Gender"];
							chatitm.MsgID = index;
							chatitm.ReadState = dic["ReadState"];
							chatitm.UserSN = dic["UserSN"];
							
							BoxCollider btcoll = chatitm.GetComponent<BoxCollider>();
							btcoll.size = new Vector3(450, t.localScale.y, t.localScale.z);
							btcoll.center = new Vector3(-t.localScale.x/2, btcoll.center.y, btcoll.center.z);
						}
						
						// Ten or more entries keep one next bar, created once and wired to
						// OnClick; a shorter page removes it.
						if(listdic.Count >= 10){
							if(mNextBarInstance == null){
								mNextBarInstance = NGUITools.AddChild(mTable.gameObject, mNextBar);
								mNextBarInstance.transform.FindChild("BtnNextButton").GetComponent<UIEventListener>().onClick = OnClick;
							} 
						}else{
							NGUITools.Destroy(mNextBarInstance);
						}
						
						mTable.Reposition();
						// Only follow-up pages restore the position saved when the next button was
						// pressed.
						if(mnIndex > 1){
							mTable.transform.parent.localPosition = mDraggblePosition;
						}
					}else{
						OnNotMessage();
					}
				}else{
					OnNotMessage();
				}
			}
		}else{
			UIPopup.makeOneMessagePopup(errortype);	
		}
		
		// Runs for every reply, successful or not: it releases the WWW and stops the progress
		// indicator.
		www.Dispose();
		www = null;
		
		ProgressManager.Instance.StopAllprogress();
	}
	
	/// <summary>
	/// Ons the press.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	/// <param name='press'>
	/// Press.
	/// </param>
	void OnPress(GameObject go, bool press){
		SpeedMessageChatItem item = go.GetComponent<SpeedMessageChatItem>();
		
		if(press){
			if(item != null){
				item.Press = true;	
			}
			// Started and stopped by name, so the StopCoroutine call on release can cancel it.
			StartCoroutine("OnPressCoroutine", item);	
		}else{
			if(item != null){
				item.Press = false;
			}
			StopCoroutine("OnPressCoroutine");	
		}
	}
	
	/// <summary>
	/// Ons the press coroutine.
	/// </summary>
	/// <returns>
	/// The press coroutine.
	/// </returns>
	/// <param name='item'>
	/// Item.
	/// </param>
	IEnumerator OnPressCoroutine(SpeedMessageChatItem item){
		// Waits in 0.2-second steps until the total reaches LONG_PRESS, about six steps, then
		// checks that the item is still pressed.
		float preTime = 0f;
		while(preTime < LONG_PRESS){
			preTime += 0.2f;
			yield return 	new WaitForSeconds (0.2f);
		}

		if(item.Press){
			if(Input.touchCount > 0){
			}
			
			mPressItem = item;
			
			// isPopUp stops a second long press from opening another confirmation, and onPopClick
			// clears it.
			if(!isPopUp){
				mPopUp = NGUITools.AddChild(mPanel, mPopupPre).GetComponent<UIPopup>();
				mPopUp.mainText = UError.getEMessage(UError.FAM_BOARD_REPLY_DELETE_CONFIRM);
				mPopUp.SetClickDelegate(onPopClick);
				isPopUp = true;
			}
		}
	}
	
	/// <summary>
	/// Ons the pop click.
	/// </summary>
	/// <param name='state'>
	/// State.
	/// </param>
	void onPopClick(UIPopupState state){
		// On submit the popup stays open and only the delete request goes out. OnResponse later
		// calls back here with CANCEL, which destroys the popup.
		isPopUp = false;
		if(state.Equals(UIPopupState.SUBMIT)){
			if(mPressItem != null){
				mHttpcon.onConnection(mHttpcon.Parser.ReqSpeedChatDelete(GroupID, mPressItem.MsgID));
			}
			
		}else{
			Destroy(mPopUp.gameObject);
		}
	}
	
	/// <summary>
	/// Ons the drag.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	/// <param name='delta'>
	/// Delta.
	/// </param>
	void OnDrag(GameObject go, Vector2 delta){
	}
	
	/// <summary>
	/// Ons the not message.
	/// </summary>
	void OnNotMessage(){
		// Shown when the list reply has no messages, with the user's nickname in the text.
		Toast toast = new Toast();
		toast.init();
		toast.MakeToast02(gameObject, string.Format(UError.getEMessage(UError.FORMAT_MSG_SPEED_MSG_EMPTY), mUserNick), null);
	}
}
