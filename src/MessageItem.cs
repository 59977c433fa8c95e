using UnityEngine;

/// <summary>
/// Base of one speed message shown or answered: the message's values, its labels and icons, and
/// the init and OnClick hooks. Start runs init, so values set right after the object is made are
/// in place by then. Labels and icons not set by a layout are found among the children by their
/// field names, as in prefab/message_item.
/// </summary>
public class MessageItem : MonoBehaviour {

	public UILabel lbMessageNick;
	public UILabel lbMessageTitle;
	public UISprite spMessageGender;
	public UISprite spMessageState;
	public UISprite spMessageKind;
	public UISprite spMessageFromTo;

	public string MessageIndex { get; set; }
	public string MessageNick { get; set; }
	public string MessageTime { get; set; }
	public string MessageText { get; set; }
	public string MessageTitle { get; set; }
	public string MessageState { get; set; }
	public string MessageGender { get; set; }
	public string MessageKind { get; set; }
	public string MessageFromTo { get; set; }
	public string UserSN { get; set; }

	void Start () {
		if (lbMessageNick == null) lbMessageNick = findChild<UILabel>("lbMessageNick");
		if (lbMessageTitle == null) lbMessageTitle = findChild<UILabel>("lbMessageTitle");
		if (spMessageGender == null) spMessageGender = findChild<UISprite>("spMessageGender");
		if (spMessageState == null) spMessageState = findChild<UISprite>("spMessageState");
		if (spMessageKind == null) spMessageKind = findChild<UISprite>("spMessageKind");
		if (spMessageFromTo == null) spMessageFromTo = findChild<UISprite>("spMessageFromTo");
		init();
	}

	protected virtual void init () {
	}

	protected virtual void OnClick () {
	}

	protected void setText () {
		if (lbMessageNick) lbMessageNick.text = MessageNick + " " + MessageTime;
		if (lbMessageTitle) lbMessageTitle.text = MessageText;
	}

	protected void setGender () {
		if (!spMessageGender) return;
		spMessageGender.spriteName = "0".Equals(MessageGender) ? "Icon_Gender_M" : "Icon_Gender_W";
		spMessageGender.MakePixelPerfect();
	}

	// ReadState "1" is a message already read, which shows no new mark.
	protected void setState () {
		if (spMessageState) spMessageState.enabled = !"1".Equals(MessageState);
	}

	// "101" is a speed message.
	protected void setKind () {
		if (!spMessageKind) return;
		spMessageKind.enabled = "101".Equals(MessageKind);
		spMessageKind.spriteName = "Icon_SendMessage";
	}

	protected void setFromTo () {
		if (!spMessageFromTo) return;
		spMessageFromTo.enabled = !string.IsNullOrEmpty(MessageFromTo);
		spMessageFromTo.spriteName = "Icon_From";
	}

	private T findChild<T> (string childName) where T : Component {
		foreach (T c in GetComponentsInChildren<T>()) {
			if (c.gameObject.name == childName) return c;
		}
		return null;
	}
}
