/*
 * Resend dialog for a speed message: the user either picks a preset phrase or types free text, and
 * the result is posted to UserSN. init fills the pop list with the original message text followed
 * by the stored macro phrases, wires the button, press and input listeners, and hooks the shared
 * WebAdvanced reply. OnClick handles cancel, send, list toggle and the checkbox, while
 * mbPopListActive and the arrow sprite track whether the list is open. A successful send shows a
 * confirmation popup, and closing it destroys the dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeedReSendMessageWriteItem : MessageItem{

	public UIEventListener[] onClickListener;
	public UIEventListener onPressListener;
	public UIEventListener onInputListener;
	public UISprite mArrowSprite;
	public UIPopupList mPopList;
	public UIInput mUserInput;
	public UICheckbox mCheckBox;
	private bool mbPopListActive;
	
	private WebAdvanced mHttpcon;


	enum ARROW_STATE{
		DOWN,
		PUSH_DOWN,
		UP,
		PUSH_UP,
	}
	
	/// <summary>
	/// Maps each arrow state to its sprite name; the pressed variants are shown while the finger is
	/// down.
	/// </summary>
	private static Dictionary<SpeedReSendMessageWriteItem.ARROW_STATE, string> ARROW_SPRITE = new Dictionary<ARROW_STATE, string> {
		{ ARROW_STATE.DOWN, "Btn_Dropdown1" },
		{ ARROW_STATE.PUSH_DOWN, "Btn_Dropdown1_Click" },
		{ ARROW_STATE.UP, "Btn_Dropdown2" },
		{ ARROW_STATE.PUSH_UP, "Btn_Dropdown2_Click" } };

	/// <summary>
	/// The base class's parameterless click does nothing here; the dialog's buttons use the
	/// GameObject overload below.
	/// </summary>
	protected override void OnClick(){
		
	}
		
	/// <summary>
	/// Ons the click.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	void OnClick(GameObject go){
		
		if(go.name.Equals("BtnCancel")){
			DestroyImmediate(gameObject);	
		}else if(go.name.Equals("BtnSend")){
            string message = string.Empty;
            // Checked means free typing, and empty text opens a popup without sending anything.
            // Unchecked sends the selected list label, including its three-space prefix.
            if (mCheckBox.isChecked)
            {
                message = this.mUserInput.text;
                if (message.Length < 0 || string.IsNullOrEmpty(message))
                {
                    UIPopup.makeOneMessagePopup(UError.getEMessage(UError.NOT_EXISTS_TYPED_MSG));
                    return;
                }
            }
            else
            {
                message = this.mPopList.textLabel.text;
            }
			
			mHttpcon.onConnection(mHttpcon.Parser.ReqSendSpeedMsg(this.UserSN, message ));
		}else if(go.name.Equals("Popup List")){
			// Flips the open flag, then shows the up arrow while the list is open and the down
			// arrow when it is closed.
			mbPopListActive = mbPopListActive ? false : true;
			mArrowSprite.spriteName = mbPopListActive == true ? OnArrowUp(false) : OnArrowDown(false);
		}else{
			// The remaining listener is the checkbox. Checked shows the input and hides the list,
			// unchecked does the reverse, and an open list is also marked closed.
			if(go.GetComponent<UICheckbox>().isChecked){
				disblePopList();
			}else{
				visiblePopList();
			}

			if(mbPopListActive == true ){
				mbPopListActive = (mbPopListActive == true) ? false : true;
				mArrowSprite.spriteName = OnArrowDown(false);
			}
		}
	}
	
	private void visiblePopList(){
		NGUITools.SetActive(mPopList.gameObject, true);
		NGUITools.SetActive(mArrowSprite.gameObject, true);
		NGUITools.SetActive(mUserInput.gameObject, false);
	}
	
	private void disblePopList(){
		NGUITools.SetActive(mPopList.gameObject, false);
		NGUITools.SetActive(mArrowSprite.gameObject, false);
		NGUITools.SetActive(mUserInput.gameObject, true);
	}
	
	private string OnArrowDown( bool state ){
		return state == true ? ARROW_SPRITE[ SpeedReSendMessageWriteItem.ARROW_STATE.PUSH_DOWN] : ARROW_SPRITE[ SpeedReSendMessageWriteItem.ARROW_STATE.DOWN];
	}
	
	private string OnArrowUp( bool state ){
		return state == true ? ARROW_SPRITE[ SpeedReSendMessageWriteItem.ARROW_STATE.PUSH_UP] : ARROW_SPRITE[ SpeedReSendMessageWriteItem.ARROW_STATE.UP];
	}
	
	/// <summary>
	/// Only an exact DOWN name selects the down pair; any other name, PUSH_DOWN included, selects
	/// the up pair. The pressed flag picks the _Click sprite within the pair.
	/// </summary>
	void OnPress(GameObject go, bool pressed){
		if(mArrowSprite.spriteName.Equals(ARROW_SPRITE[ SpeedReSendMessageWriteItem.ARROW_STATE.DOWN])){
			mArrowSprite.spriteName = OnArrowDown(pressed);	
		}else{
			mArrowSprite.spriteName = OnArrowUp(pressed);
		}
	}

	/// <summary>
	/// Ons the input.
	/// </summary>
	/// <param name='input'>
	/// Input.
	/// </param>
	void OnInput(GameObject go, string input ){
		string text = this.mUserInput.text;
		// Counts UTF-16 bytes of the whole field, two per character for common text, so 10
		// characters show (20/45byte). The limit is only displayed here, not enforced.
		byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
		go.transform.FindChild("viewbyte").GetComponent<UILabel>().text = "(" + bytes.Length + "/45byte)";
	}
	
	/// <summary>
	/// Sets the text.
	/// </summary>
	private void setText(){
		lbMessageNick.text = MessageNick + " " + MessageTime;
		lbMessageTitle.text = MessageTitle;
	}
	
	/// <summary>
	/// Ons the pop list item select.
	/// </summary>
	/// <param name='s'>
	/// Selecteditem.
	/// </param>
	public void onPopListItemSelect(string s){
		if(mbPopListActive == true ){
			mbPopListActive = (mbPopListActive == true) ? false : true;
			mArrowSprite.spriteName = OnArrowDown(false);
		}	
	}
	
	protected override void init(){
		mPopList.onSelectionChange += new UIPopupList.OnSelectionChange(onPopListItemSelect);
		// Every entry gets a three-space prefix, and the original message is added first and
		// preselected.
		mPopList.items.Add("   " + MessageTitle);
		mPopList.selection = "   " + MessageTitle;
		
		for(int i=0; i<onClickListener.Length; i++){
			onClickListener[i].onClick = OnClick;
		}
		onPressListener.onPress = OnPress;
		onInputListener.onInput = OnInput;

        List<string> list = new List<string>();
        SortedDictionary<string, string> SpeedMacroList = PrefsManager.Instance.getSpeedMacroList() as SortedDictionary<string, string>;
        // SortedDictionary enumerates by key, so the macros appear in key order after the original
        // message.
        foreach (KeyValuePair<string, string> pair in SpeedMacroList)
        {
            list.Add("   " + pair.Value);
        }
        mPopList.items.AddRange(list);
		
		mHttpcon = GetComponent("UPost") as WebAdvanced;
		mHttpcon.OnResponse += OnResponse;
		
		setText();	
	}

    private void OnResponse(WWW www, int errortype)
    {
        if (errortype == UError.NOT_ERROR)
        {
            // On success, dismissing the popup closes the dialog through OnFinished. On error, the
            // dialog stays open.
            UIPopup.makeOneMessagePopup(UError.getEMessage(UError.SENDED_SPEED_MSG)).SetClickDelegate(new ClickDelegate(OnFinished));
        }
        else
        {
            UIPopup.makeOneMessagePopup(errortype);
        }

        www.Dispose();
        www = null;
        ProgressManager.Instance.StopAllprogress();
    }

    private void OnFinished(UIPopupState state)
    {
        DestroyImmediate(gameObject);
    }
}
