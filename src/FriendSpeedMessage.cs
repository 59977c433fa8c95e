/*
 * Quick-message popup built on MessageItem. Its init hook wires the listeners, fills the drop-down
 * from the saved macros and subscribes to the "UPost" web component. Send posts either the typed
 * text, with slang masked, or the selected macro for UserSN. OnResponse shows the result, and on
 * success OnFinished passes the popup's state to the listeners added through setPopListener before
 * destroying the popup. The arrow sprite follows mbPopListActive and the pressed state through the
 * ARROW_SPRITE table.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class FriendSpeedMessage : MessageItem {

    public UIEventListener[] onClickListener;
    public UIEventListener onPressListener;
    public UIEventListener onInputListener;

    /* 화살표 스프라이트 */
    public UISprite mArrowSprite;
    public UIPopupList mPopList;
    public UIInput mUserInput;
    public UICheckbox mCheckBox;

    /* pop list 활성화상태 */
    private bool mbPopListActive;
    private WebAdvanced mHttpcon;

    /* 화살표 스프라이트 id */
    private enum ARROW_STATE {
        DOWN = 0,
        PUSH_DOWN,
        UP,
        PUSH_UP
    };

    /* 화살표 스프라이트 id 바인딩 */
    private static Dictionary<ARROW_STATE, string> ARROW_SPRITE;
    /// <summary>
    /// The static constructor builds the sprite-name table once, before any instance runs.
    /// </summary>
    static FriendSpeedMessage() {
        Dictionary<ARROW_STATE, string> bind = new Dictionary<ARROW_STATE, string>();

        bind.Add( ARROW_STATE.DOWN, "Btn_Dropdown1" );
        bind.Add( ARROW_STATE.PUSH_DOWN, "Btn_Dropdown1_Click" );
        bind.Add( ARROW_STATE.UP, "Btn_Dropdown2" );
        bind.Add( ARROW_STATE.PUSH_UP, "Btn_Dropdown2_Click" );

        ARROW_SPRITE = bind;
    }

    /// <summary>
    /// Overrides the base hook with an empty body; clicks are handled by the GameObject overload
    /// below.
    /// </summary>
    protected override void OnClick() {

    }

    /* 이벤트 리스너 */
    void OnClick( GameObject go ) {
        // Close
        if (go.name.Equals( "BtnCancel" )) {
            DestroyImmediate( gameObject );
        }
        // 스피드 메세지 전송
        else if (go.name.Equals( "BtnSend" )) {

            string strContent = string.Empty;
            // A checked box means free text from the input field; an unchecked box means the
            // selected macro.
            if(mCheckBox.isChecked) {
                strContent = mUserInput.text;

                if(strContent.Length < 0 || string.IsNullOrEmpty( strContent )) {
                    UIPopup.makeOneMessagePopup( UError.getEMessage( UError.NOT_EXISTS_TYPED_MSG ) );
                    return;
                }


                ArrayList slanglist = DataManager.Instance.getSlangList();

                // Each trimmed slang entry is replaced by one ♡ per character, so a four-letter
                // word becomes ♡♡♡♡; string.Replace matches case-sensitively in list order, and
                // the masked text is written back to the input field.
                foreach( string slang in slanglist ) {
                    string slangconvert = slang.Trim();
                    string hearts = string.Empty;

                    for(int i=0, n=slangconvert.Length; i < n; ++i) {
                        hearts += "♡";
                    }

                    strContent = strContent.Replace( slangconvert, hearts );
                }

                mUserInput.text = strContent;
            }
            else {
                // Drops the first three characters, which are the three leading spaces init puts
                // before every macro.
                strContent = mPopList.textLabel.text.Remove(0,3);
            }

            // The result arrives later in OnResponse.
            mHttpcon.onConnection(
                mHttpcon.Parser.ReqSendSpeedMsg( UserSN, strContent ) );
        }
        // 팝업 리스트 오픈
        else if (go.name.Equals( "Popup List" )) {
            // Clicking the drop-down flips the open flag and shows the up arrow while the list is
            // open.
            mbPopListActive = !mbPopListActive;
            mArrowSprite.spriteName = mbPopListActive ? OnArrowUp( false ) : OnArrowDown( false );
        }
        // 체크박스
        else {
            // Any other clicked listener is treated as the checkbox: checked hides the drop-down
            // and shows the input field, unchecked does the reverse, and either way an open list
            // is marked closed.
            if(go.GetComponent<UICheckbox>().isChecked == true) {
                disblePopList();
            } else {
                visiblePopList();
            }

            if(mbPopListActive) {
                mbPopListActive = !mbPopListActive;
                mArrowSprite.spriteName = OnArrowDown( false );
            }
        }
    }

    void Update() {
        // Escape is ignored while a PopupM1 message popup exists; the response handler is removed
        // before the popup is destroyed so replies stop reaching this object.
        if( Input.GetKeyUp ( KeyCode.Escape ) && GameObject.Find("PopupM1(Clone)") == false ) {
            mHttpcon.OnResponse -= OnResponse;

            if (ProgressManager.Instance.isProgress()) {
                ProgressManager.Instance.StopAllprogress();
            }

            DestroyImmediate( gameObject );
        }
    }


    private ClickDelegate mPopUpListener;

    public void setPopListener(ClickDelegate listener) {
        // Delegates accumulate, and all of them run in OnFinished.
        mPopUpListener += listener;
    }

    /* 코멘트 입력으로 토글 기능 제한 */
    private void visiblePopList() {
        NGUITools.SetActive(mPopList.gameObject, true);
        NGUITools.SetActive(mArrowSprite.gameObject, true);
        NGUITools.SetActive(mUserInput.gameObject, false);
    }

    private void disblePopList() {
        NGUITools.SetActive(mPopList.gameObject, false);
        NGUITools.SetActive(mArrowSprite.gameObject, false);
        NGUITools.SetActive(mUserInput.gameObject, true);
    }

    private string OnArrowDown( bool state ) {
        return ( (state) ? ARROW_SPRITE[ARROW_STATE.PUSH_DOWN]
                         : ARROW_SPRITE[ARROW_STATE.DOWN] );
    }

    private string OnArrowUp( bool state ) {
        return ( (state) ? ARROW_SPRITE[ARROW_STATE.PUSH_UP]
                         : ARROW_SPRITE[ARROW_STATE.UP] );
    }

    void OnPress( GameObject go, bool pressed ) {
        // The sprite name itself records the list state: the plain down arrow selects the down
        // pair with the pressed or released look, and any other name selects the up pair.
        if (mArrowSprite.spriteName.Equals( ARROW_SPRITE[ARROW_STATE.DOWN] )) {
            mArrowSprite.spriteName = OnArrowDown( pressed );
        } else {
            mArrowSprite.spriteName = OnArrowUp( pressed );
        }
    }

    void OnInput( GameObject go, string input ) {
        string text = mUserInput.text;
        // Counts UTF-8 bytes, so three Hangul syllables count as 9; the counter label must be a
        // child named "viewbyte" of the event's object.
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);

        UILabel viewbyte = go.transform.FindChild("viewbyte").GetComponent<UILabel>();
        viewbyte.text = "(" + bytes.Length + "/100byte)";
    }

    void setText() {
        lbMessageNick.text = MessageNick + " " + MessageTime;
    }

    public void onPopListItemSelect( string s ) {
        /* 팝업 리스트 활성화 시 화살표 스프라이트 반전 */
        if (mbPopListActive == true) {
            // Selecting an item closes the list, so the arrow returns to down.
            mbPopListActive = !mbPopListActive;
            mArrowSprite.spriteName = OnArrowDown( false );
        }
    }

    protected override void init() {
        mPopList.onSelectionChange += onPopListItemSelect;

        foreach( UIEventListener listener in onClickListener ) {
            listener.onClick = OnClick;
        }

        onPressListener.onPress = OnPress;
        onInputListener.onInput = OnInput;

        // PopupList 에 item 삽입
        List<string> strItemList = new List<string>();
        // The cast requires getSpeedMacroList to return a SortedDictionary, so macros appear in
        // key order; each gets three leading spaces, which BtnSend strips.
        SortedDictionary<string, string> items
                = (SortedDictionary<string, string>) PrefsManager.Instance.getSpeedMacroList();

        foreach (KeyValuePair<string, string> item in items) {
            strItemList.Add("   " + item.Value);
        }
        // 리스트 개체에 아이템 추가
        mPopList.items = strItemList;
        // items[0] throws when there are no macros.
        mPopList.selection = mPopList.items[0];

        // 코렛 설정
        mHttpcon = (WebAdvanced) GetComponent( "UPost" );
        mHttpcon.OnResponse += this.OnResponse;

        setText();
    }

    private void OnResponse( WWW www, int errortype ) {
        if (errortype == UError.NOT_ERROR) {
            // On success the popup stays until the message popup is clicked and OnFinished
            // destroys it; on error the popup stays open.
            UIPopup.makeOneMessagePopup( UError.getEMessage( UError.SENDED_SPEED_MSG ) ).SetClickDelegate( OnFinished );
        } else {
            UIPopup.makeOneMessagePopup( errortype );
        }

        www.Dispose();
        www = null;

        ProgressManager.Instance.StopAllprogress();
    }

    void OnFinished( UIPopupState state ) {
        if (mPopUpListener != null) {
            mPopUpListener( state );
        }

        NGUITools.Destroy( gameObject );
    }
}
