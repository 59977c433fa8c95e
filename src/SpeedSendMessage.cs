/*
 * Lists speed messages. init requests the list, and OnResponse adds one grid item per entry,
 * attaching a SpeedSendMessageItem at runtime and copying the server fields into it. Any button
 * click navigates or closes, then destroys this list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeedSendMessage : Message{

    protected override void init()
    {
        mHttpcon.onConnection(mHttpcon.Parser.ReqSpeedMesageReqList());
    }

    protected override void OnClick(GameObject go){
		if(go.name.Equals("btnClose")){
			OnClose();
		}else if(go.name.Equals("btnRcmessage")){
			MoveRecevieMessageList();
		}else{
			MoveRecevieSpeedMessageList();
		}
		
		// Runs after every branch, so the list is destroyed whichever button was clicked.
		DestroyImmediate(gameObject);
	}
		
	protected override void OnResponse(WWW www, int errortype){
		
		if(errortype == UError.NOT_ERROR){
			Dictionary<object, object> rootnode = mHttpcon.Parser.PassingOneNodeXmlReading(www.text);
			int totalcount = int.Parse(rootnode["TotalCount"].ToString());
			if(totalcount > 0){
				List<Dictionary<string, string>> listdic = mHttpcon.Parser.PassingChildListNodeXmlReading(rootnode["SpeedMsg"]);

				foreach(Dictionary<string, string> dic in listdic){
                    GameObject instObj = NGUITools.AddChild(mGrid.gameObject, mMessageItem);
                    MessageItem item = instObj.AddComponent("SpeedSendMessageItem") as SpeedSendMessageItem;
					item.MessageNick = dic["Nick"];
					item.MessageTime = dic["UpdateDate"];
					item.MessageText = dic["Msg"];
					item.MessageState = dic["ReadState"];
					item.MessageIndex = dic["MsgID"];
					item.MessageGender = dic["Gender"];
					// Kind is set to 101 for every item, whatever the entry holds.
					item.MessageKind = "101";
                    item.UserSN = dic["UserSN"];
				}
				mGrid.Reposition();	
			}else{
				OnNotMessageLable(UError.getEMessage(UError.SPEED_MESSAGE_NO_MESSAGE));
			}
		}else{
			UIPopup.makeOneMessagePopup(errortype);
			// On error, both a popup and the error label are shown.
			OnNotMessageLable(UError.getEMessage(UError.SPEED_MSG_ERROR));
		}
		
		www.Dispose();
		www = null;
		ProgressManager.Instance.StopAllprogress();
	}
}
