/*
 * List entry that, when clicked, opens the resend dialog under the shared Panel and copies its
 * message fields into it.
 */
using UnityEngine;

public class SpeedSendMessageItem : MessageItem{
	private GameObject mMessageView;
	private GameObject mPannel;

    protected override void OnClick()
    {
        GameObject sendWriteMessage = NGUITools.AddChild(mPannel, mMessageView);
        SpeedReSendMessageWriteItem item = sendWriteMessage.GetComponent<SpeedReSendMessageWriteItem>();
        item.MessageIndex = this.MessageIndex;
        item.MessageNick = this.MessageNick;
        item.MessageTime = this.MessageTime;
        item.MessageKind = this.MessageKind;
        item.MessageGender = this.MessageGender;
        item.MessageFromTo = this.MessageFromTo;
        // The message text becomes the dialog's title, which the dialog adds first to its phrase
        // list.
        item.MessageTitle = this.MessageText;
        item.UserSN = this.UserSN;
    }
	
	protected override void init(){
		mPannel = GameObject.Find("Panel");
		mMessageView = Resources.Load ("prefab/SpeedMessageReSendWrite") as GameObject;
		
		setText();
		setGender();
		setState();
		setKind();
		setFromTo();
	}
}
